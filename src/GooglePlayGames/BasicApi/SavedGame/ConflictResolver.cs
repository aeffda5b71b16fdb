namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// A delegate to be invoked when a conflict is detected while opening a
    /// saved game with manual conflict resolution.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original,
        byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    /// <summary>
    /// A conflict resolver. Implementors of this interface interact with
    /// the conflict resolution system in Google Play Games.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Chooses the given metadata as the final metadata for the conflict
        /// and resolves the conflict. After calling this method,
        /// no more calls should be made to this conflict resolver.
        /// </summary>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
