/*
 * Internal interface through which platform code supplies a token client, a callback-based player
 * stats lookup and a platform configuration.
 */
using GooglePlayGames.OurUtils;
using System;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    interface IClientImpl
    {
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(System.IntPtr apiClient,
                            System.Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
        PlatformConfiguration CreatePlatformConfiguration();
    }
}
