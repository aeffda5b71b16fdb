using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Every operation finishes through a callback except Delete, which reports neither completion
    /// nor failure. Per the notes below, some callbacks may run on the calling thread or at the
    /// next Update on the main thread, so code after a call must not assume the callback has or has
    /// not run yet. SavedGameRequestStatus.Success is 1 and its errors are negative, so compare
    /// with Success rather than testing for nonzero. In SelectUIStatus both SavedGameSelected (1)
    /// and UserClosedUI (2) are positive, so a positive status alone does not mean a game was
    /// chosen. With manual resolution, ChooseMetadata settles the conflict and the resolver must
    /// not be called again. ConflictResolutionStrategy starts at 0, so an unset strategy means
    /// UseLongestPlaytime.
    /// </summary>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Opens the game with the specified filename and resolves conflicts by
        /// automatically applying the strategy given by resolutionStrategy.
        /// Note that the callback may be invoked in the calling thread or may be
        /// scheduled to be invoked in the main Unity thread at the next Update().
        /// </summary>
        /// <param name="filename">The filename of the file to open in the game's
        /// associated cloud storage.</param>
        /// <param name="source">The data source to use when opening the game.</param>
        /// <param name="resolutionStrategy">The automatic strategy to use in the
        /// event of a conflict.</param>
        /// <param name="callback">A callback to invoke when the open operation
        /// is complete.</param>
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Opens the game with the specified filename, resolving conflicts by
        /// delegating to the given conflict callback.
        /// Note that the callback may be invoked in the calling thread or may be
        /// scheduled to be invoked in the main Unity thread at the next Update().
        /// </summary>
        /// <param name="filename">The filename of the file to open in the game's
        /// associated cloud storage.</param>
        /// <param name="source">The data source to use when opening the game.</param>
        /// <param name="prefetchDataOnConflict">If true, the system will fetch the data
        /// for the conflicting revisions and pass it to the conflict callback.</param>
        /// <param name="conflictCallback">Conflict callback. This is the callback that
        /// will be called to resolve any conflicts.</param>
        /// <param name="completedCallback">A callback to invoke when the open operation
        /// is complete or when a conflict resolution has been completed and the game has
        /// been opened.</param>
        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the binary data from the given saved game metadata.
        /// </summary>
        /// <param name="metadata">The metadata of the saved game whose data
        /// is to be read.</param>
        /// <param name="completedCallback">A callback to invoke when the read operation
        /// is complete.</param>
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus,
            byte[]> completedCallback);

        /// <summary>
        /// Shows the select saved game UI. This is the standard UI for letting
        /// the player select a saved game or create a new one, as defined by the
        /// Saved Games API.
        /// Note that the callback may be invoked in the calling thread or may be
        /// scheduled to be invoked in the main Unity thread at the next Update().
        /// </summary>
        /// <param name="uiTitle">The title to be displayed on the UI.</param>
        /// <param name="maxDisplayedSavedGames">The maximum number of games to display.</param>
        /// <param name="showCreateSaveUI">Whether to show the button that allows the player to
        /// create a saved game.</param>
        /// <param name="showDeleteSaveUI">Whether to show the button that allows the player to
        /// delete a saved game.</param>
        /// <param name="callback">A callback to invoke when a saved game has been
        /// selected and the corresponding metadata obtained.</param>
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames,
            bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Writes the given data to the cloud with the corresponding metadata
        /// update. Commits to the cloud the metadata changes specified by
        /// the updateForMetadata as well as the binary data specified by
        /// updatedBinaryData.
        /// </summary>
        /// <param name="metadata">The metadata of the game whose data is to be
        /// pushed to the cloud.</param>
        /// <param name="updateForMetadata">The dictionary used to represent the changes
        /// to be made to the game's metadata.</param>
        /// <param name="updatedBinaryData">The array containing the updated binary data
        /// of the game.</param>
        /// <param name="callback">A callback to invoke when the write operation is
        /// complete.</param>
        void CommitUpdate(ISavedGameMetadata metadata,
                          SavedGameMetadataUpdate updateForMetadata,
                          byte[] updatedBinaryData,
                          Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all of the saved game metadata for the saved games.
        /// </summary>
        /// <param name="source">The data source to use when retrieving
        /// the metadata.</param>
        /// <param name="callback">A callback to invoke when the retrieving
        /// operation is complete. This callback will be invoked once per
        /// saved game for which metadata was found.</param>
        void FetchAllSavedGames(DataSource source,
                                Action<SavedGameRequestStatus,
                                    List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Deletes the given saved game from the cloud.
        /// </summary>
        /// <param name="metadata">The metadata of the game to delete.</param>
        void Delete(ISavedGameMetadata metadata);
    }

    /// <summary>
    /// The saved game metadata interface. This interface is used to represent
    /// the metadata of saved game stored in the cloud. The metadata includes
    /// such things as user-provided description, time played, game played,
    /// last modified time, etc.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Indicates whether the corresponding saved game is currently open.
        /// </summary>
        /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
        bool IsOpen { get; }

        /// <summary>
        /// Returns the filename of the saved game associated with this metadata.
        /// </summary>
        /// <value>The filename.</value>
        string Filename { get; }

        /// <summary>
        /// Returns the player-provided description of the saved game.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// Gets the cover image URL. This can be used to download the cover image
        /// bitmap from the network.
        /// </summary>
        /// <value>The cover image URL.</value>
        string CoverImageURL { get; }

        /// <summary>
        /// Returns the total time played from all users of the game.
        /// </summary>
        /// <value>The total time played.</value>
        TimeSpan TotalTimePlayed { get; }

        /// <summary>
        /// Returns the timestamp indicating when the saved game was last modified.
        /// </summary>
        /// <value>The last modified timestamp.</value>
        DateTime LastModifiedTimestamp { get; }
    }

    /// <summary>
    /// The saved game request status. This enum indicates whether a request to
    /// the Saved Games Api was successful or if an error occurred.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// The request was successfully completed.
        /// </summary>
        Success = 1,

        /// <summary>
        /// The request failed due to an operation timeout error.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// The request failed due to an internal error.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// The user is not authenticated or does not have permissions
        /// to perform the operation they requested.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The code submitted in the request is invalid or not recognized.
        /// </summary>
        BadInputError = -4,
    }

    /// <summary>
    /// UI status. This enum indicates the status of an operation
    /// involving a standard UI request.
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// The user has successfully selected a saved game.
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// The user has closed the UI.
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// The user has encountered an internal error. This could include
        /// failing to obtain sufficient disk space to cache the user's saved
        /// games, for example.
        /// </summary>
        InternalError = -1,

        /// <summary>
        /// The request failed due to a timeout error.
        /// </summary>
        TimeoutError = -2,

        /// <summary>
        /// The user is not authenticated or does not have permissions
        /// to perform the operation they requested.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The code submitted in the request is invalid or not recognized.
        /// </summary>
        BadInputError = -4,
    }

    /// <summary>
    /// The strategy to take when encountering a conflict in saved games and there
    /// are no conflict handlers for the conflicts.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Use the metadata and data for the revision of the saved game which has
        /// the highest total time played.
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// Use the metadata and data for the "original" version when a conflicting
        /// snapshot is being resolved. A conflicting snapshot occurs when a snapshot
        /// is committed that is based on version A of the data, but a version B
        /// (conflicting with A) already exists in the cloud.  Another way of looking
        /// at this is that there are two versions of the data in the cloud that do
        /// not contain each other's changes.
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// Use the metadata and data for the "unmerged" version when a conflicting
        /// snapshot is being resolved. A conflicting snapshot occurs when a snapshot
        /// is committed that is based on version A of the data, but a version B
        /// (conflicting with A) already exists in the cloud.  Another way of looking
        /// at this is that there are two versions of the data in the cloud that do
        /// not contain each other's changes.
        /// </summary>
        UseUnmerged = 2
    }
}
