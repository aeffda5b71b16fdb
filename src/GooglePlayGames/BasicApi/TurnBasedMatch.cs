using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Invoked when the user receives an invitation.
    /// </summary>
    /// <param name="invitation">Invitation object.</param>
    /// <param name="shouldAutoAccept">Whether or not we should automatically
    /// accept the invitation. This is true if the user indicated their intent
    /// to accept the invitation by invoking AcceptFromInbox, or false if he/she
    /// viewed the invitation through "See invitations" in the notifications popup.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Invoked when the user wishes to begin a match, either by responding to an
    /// invitation (accepting or rejecting it) or by starting a new match using their
    /// list of existing matches.
    /// </summary>
    /// <param name="match">Match.</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
