namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Quality of a video capture.
    /// </summary>
    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3
    }
}
