// Stand-in for the Google Play Games plug-in's native PlatformConfiguration (named by src's IClientImpl).
namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration
    {
    }
}
