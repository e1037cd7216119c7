namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    /// <summary>
    /// Internal interface that needs to be implemented by concrete client
    /// implementations of Google Play Game Services.
    ///
    /// <para>This interface is internal as it would not be used publically.</para>
    /// </summary>
    internal interface IClientImpl
    {
        Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(
            global::System.IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

	void SetGravityForPopups(global::System.IntPtr apiClient, Gravity gravity);
    }
}
