namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Called when an invitation arrives for the player.
    /// </summary>
    /// <param name="invitation">The invitation that was received.</param>
    /// <param name="shouldAutoAccept">Whether the invitation should be accepted right away.</param>
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
