namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Which set of players a leaderboard is drawn from.
    /// </summary>
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
