// Stand-in for the Spine runtime's AtlasPage: a texture page of an atlas, as a texture loader receives it.
namespace Spine
{
    public class AtlasPage
    {
    }
}
