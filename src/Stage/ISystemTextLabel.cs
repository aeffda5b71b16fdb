 
/*
 * Interface for a label that sets text by a system text ID with optional arguments, or sets the
 * arguments alone.
 */
namespace Stage {
    /// <summary>
    /// システムテキストラベル.
    /// </summary>
    public interface ISystemTextLabel {
   		void SetArgs(object[] args);
        bool SetText(string systemTextTextId, object[] args = null);
    }
}
