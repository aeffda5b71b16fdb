/*
 * Holds a constant of ten and a view state enum of tens or ones.
 */
namespace Stage
{
	/// <summary>
	/// メインストーリーのconst.
	/// </summary>
	public static class MainStoryConsts {
		public const int STORY_SEPARATE = 10;

		public enum ViewState {
			Tens = 0,
			Ones,
		}
	}
}
