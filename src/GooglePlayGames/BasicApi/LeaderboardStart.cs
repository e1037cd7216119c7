namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Where a page of leaderboard scores begins.
    /// </summary>
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}
