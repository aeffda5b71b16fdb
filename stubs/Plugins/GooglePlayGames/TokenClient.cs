// Stand-in for the Google Play Games plug-in's TokenClient (the sign-in token source named by src's IClientImpl).
namespace GooglePlayGames
{
    internal interface TokenClient
    {
    }
}
