using UnityEngine;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
	/// <summary>
	/// アナウンス定義クラス.
	/// </summary>
	public class AnnounceDefine
	{
		#region Member variables.
		/// <summary>
		/// Count of AnimType values including None (5); per-type arrays indexed by AnimType need
		/// this many entries.
		/// </summary>
		public const int ANNOUNCE_ANIM_TYPE_NUM = (int)AnimType.Max;

		#endregion
		
		#region Define.
		/// <summary>
		/// アニメーションの種別.
		/// </summary>
		public enum AnimType : int
		{
			/// <summary>いずれでもない.</summary>
			None = 0,
			/// <summary>ガチャ.</summary>
			Gacha,
			/// <summary>ルーム.</summary>
			Room,
			/// <summary>ストーリー.</summary>
			Story,
			/// <summary>汎用.</summary>
			Extra,
			/// <summary>最大の数.</summary>
			Max,
			/// <summary>No type filter: GetActiveList skips its filter when the type is 0.</summary>
			NONE = 0,
			Element = 4,
		}
		#endregion
	}
}
