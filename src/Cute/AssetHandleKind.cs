namespace Cute
{
    /// <summary>
    /// The attr column of the asset manifest DB, read as is and handed to AssetHandle.Create as its
    /// attribute bits (see AssetHandle.AttributeFlag).
    /// </summary>
    public enum AssetHandleKind
    {
    }
}
