using UnityEngine;

namespace Stage {
	public class LiveRankingTaskParam : BaseParam {
		
		// パラメータ
		public int live_detail_id;	// [NotNull] ライブ詳細ID
		/// <summary>
		/// Page number chooses which slice of the ranking the server returns.
		/// </summary>
		public int page;			// [NotNull] ページ番号
	}
	
}
