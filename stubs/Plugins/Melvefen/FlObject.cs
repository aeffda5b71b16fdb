// Stand-in for the flash-animation runtime's FlObject: a plain object of an animation tree.
namespace MELVEFEN.Main
{
    public class FlObject : FlBase
    {
    }
}
