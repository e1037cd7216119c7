namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Indicates preference on where to load data from (cache or network)
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Indicates that the caller prefers to read a (possibly stale) version of the data
        /// from the local device cache, if it is allowed and if the cached version is stale,
        /// then the data is fetched from network and replaces the cached version.
        /// By default, this is the mode of operation.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Indicates that the caller prefers the latest snapshot from the server. In this case,
        /// a connection to the server is required. If the server cannot be reached, the
        /// load operation will fail with <see cref="CommonStatusCodes.NetworkError"/>.
        /// Note that there may be other  reasons for the operation failure.
        /// </summary>
        ReadNetworkOnly,
    }
}
