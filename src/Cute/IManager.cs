namespace Cute
{
    /// <summary>
    /// Toolboxに登録されるマネージャー
    /// </summary>
    public interface IManager
    {
    }
}
