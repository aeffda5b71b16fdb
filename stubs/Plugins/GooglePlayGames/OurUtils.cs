// Stand-in for the Google Play Games plug-in's GooglePlayGames.OurUtils namespace, which src names in a using only.
namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
    }
}
