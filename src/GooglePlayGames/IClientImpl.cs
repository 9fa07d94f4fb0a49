/*
 * Internal per-platform hooks: build the platform configuration and a token client, fetch player
 * stats through a native client pointer with a callback, and set popup gravity. A delegate type
 * for reporting progress is also declared.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
