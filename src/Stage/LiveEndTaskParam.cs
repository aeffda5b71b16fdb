using UnityEngine;
using LitJson;

#region Parameter

namespace Stage {
	public class LiveEndTaskParam : BaseParam {

		// パラメータ
		public int live_detail_id;				// [NotNull] ライブ詳細ID
		/// <summary>
		/// Result counts are sent as plain ints; each judgement bucket is a separate field so the
		/// server can check them against the score.
		/// </summary>
		public LiveDatas live_datas = new LiveDatas { };
		public LogParams log_params = new LogParams { };

		public class LiveDatas {
			// パラメータ
			public int score;						// 獲得スコア
			public int combo;						// コンボ数
			public int perfect;					// パーフェクト数
			public int great;						// グレート数
			public int nice;						// ノーマル数
			public int bad;						// バッド数
			public int miss;						// ミス数
			public string conf_rand;				// 判定作成時のコンフィグランダムの保証
		}

		/// <summary>
		/// Skill log data sent alongside the result so the skill outcome can be replayed from the
		/// seed.
		/// </summary>
		public class LogParams {
			// パラメータ
			public int skill_seed;					// スキルの結果に影響を与えているシード値
			public int[] skill_appear_array;		// スキルが発動しているキーのインデックス
		}

	}

}

#endregion
