namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// How a video capture is delivered.
    /// </summary>
    public enum VideoCaptureMode
    {
        Unknown = -1,
        File = 0,
        Stream = 1
    }
}
