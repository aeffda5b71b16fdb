using UnityEngine;

namespace Stage {
	public class LiveFriendListTaskParam : BaseParam {

		// パラメータ
		public int live_detail_id;	// [NotNull] ライブ詳細ID
		/// <summary>
		/// 1 asks the server to include effect_info, 0 skips it.
		/// </summary>
		public int get_effect_info;	// ライブパラメータ取得モード
		public int is_reload;		// リロード有無
	}

}
