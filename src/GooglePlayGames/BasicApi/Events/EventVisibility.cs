namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Visibility of an event
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event is hidden from the player
        /// </summary>
        Hidden = 1,
        /// <summary>
        /// The event is visible to the player
        /// </summary>
        Revealed = 2
    }
}
