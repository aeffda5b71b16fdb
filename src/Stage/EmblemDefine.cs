/*
 * Shared emblem constants: icon kinds and sizes, the resource path pattern, and the reserved ids
 * that the emblem classes fall back on when a master entry is missing.
 */
namespace Stage
{
    public class EmblemDefine
    {
    	public enum IconType{
    		Normal,
    		Ranking,
    	}

        public enum IconSize
        {
            Size_L,
            Size_S,
        }

    	/// <summary>
    	/// The id is padded to seven digits: id 1000001 with second argument l gives
    	/// Emblem/1000001/emblem_1000001_l.
    	/// </summary>
    	public const string EMBLEM_PATH = "Emblem/{0:D7}/emblem_{0:D7}_{1}";

    	public const int UNKNOWN_EMBLEM_ID = 0;
        // 通常のエンブレムID
        public const int DEFAULT_EMBLEM_ID = 1000001;
        // チュートリアル用のエンブレムID
        public const int TUTORIAL_EMBLEM_ID = 1000001;

    	public const int GENERAL_ICON_ID = 7;

        /// <summary>
        /// 用意されている称号ID
        /// </summary>
        public enum Prepare
        {
            /// <summary>
            /// Prepare takes its values from the two id constants, so changing UNKNOWN_EMBLEM_ID or
            /// DEFAULT_EMBLEM_ID changes these members as well.
            /// </summary>
            Empty_Id = UNKNOWN_EMBLEM_ID,
            Emblem_Id = DEFAULT_EMBLEM_ID,
        }
    }
}
