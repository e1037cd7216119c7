namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The period of time a leaderboard covers.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}
