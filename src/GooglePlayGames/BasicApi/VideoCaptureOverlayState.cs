namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// State of the video capture overlay.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4
    }
}
