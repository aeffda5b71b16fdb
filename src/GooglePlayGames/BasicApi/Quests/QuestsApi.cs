namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The state of a quest
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// The quest hasn't started yet
        /// </summary>
        Upcoming = 1,

        /// <summary>
        /// The quest has started but the user hasn't accepted it yet
        /// </summary>
        Open = 2,

        /// <summary>
        /// The user has accepted the quest
        /// </summary>
        Accepted = 3,

        /// <summary>
        /// The quest has successfully completed
        /// </summary>
        Completed = 4,

        /// <summary>
        /// The quest has expired
        /// </summary>
        Expired = 5,

        /// <summary>
        /// The quest did not succeed in time.
        /// </summary>
        Failed = 6
    }

    /// <summary>
    /// The state of progress towards a quest milestone
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// The user still hasn't started advancing towards this milestone yet
        /// </summary>
        NotStarted = 1,

        /// <summary>
        /// The user has started advancing to this milestone but hasn't reached
        /// it yet
        /// </summary>
        NotCompleted = 2,

        /// <summary>
        /// The user has reached this milestone but hasn't claimed its reward
        /// yet
        /// </summary>
        CompletedNotClaimed = 3,

        /// <summary>
        /// The user has already claimed this milestone's reward.
        /// </summary>
        Claimed = 4
    }

    /// <summary>
    /// The status of a quest acceptance request
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// The quest was successfully accepted
        /// </summary>
        Success,

        /// <summary>
        /// The request could not be completed because of invalid input
        /// </summary>
        BadInput,

        /// <summary>
        /// The request could not be completed due to an internal error
        /// </summary>
        InternalError,

        /// <summary>
        /// The request could not be completed because the user is not
        /// authorized.
        /// </summary>
        NotAuthorized,

        /// <summary>
        /// The request could not be completed because it timed out
        /// </summary>
        Timeout,

        /// <summary>
        /// This quest is no longer available for acceptance because it has expired, completed,
        /// or failed.
        /// </summary>
        QuestNoLongerAvailable,

        /// <summary>
        /// This quest has not started yet.
        /// </summary>
        QuestNotStarted
    }

    /// <summary>
    /// The status of a milestone claim request
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        /// <summary>
        /// The milestone was successfully claimed.
        /// </summary>
        Success,

        /// <summary>
        /// The request could not be completed because of invalid input
        /// </summary>
        BadInput,

        /// <summary>
        /// The request could not be completed due to an internal error
        /// </summary>
        InternalError,

        /// <summary>
        /// The request could not be completed because the user is not
        /// authorized.
        /// </summary>
        NotAuthorized,

        /// <summary>
        /// The request could not be completed because it timed out
        /// </summary>
        Timeout,

        /// <summary>
        /// The quest milestone has already been claimed.
        /// </summary>
        MilestoneAlreadyClaimed,

        /// <summary>
        /// The server could not claim a milestone because the corresponding
        /// quest is not in the right state.
        /// </summary>
        MilestoneClaimFailed
    }
}
