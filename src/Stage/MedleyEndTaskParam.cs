/*
 * Request payload for ending one medley song: the live detail id, retire flag, score and judgement
 * counters, note count, client state, skill-log data, medley step and start token.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyEndTaskParam : BaseParam
	{
		public int 	live_detail_id;					// 今から終了するライブの live_detail_id
		public int 	retire_flag;
		/// <summary>
		/// Created together with the param, like log_params, so callers can set nested fields at
		/// once; skill_appear_array inside LogParams stays null until it is assigned.
		/// </summary>
		public MedleyEndTaskParam.LiveDatas live_datas = new MedleyEndTaskParam.LiveDatas();		// ライブスコアなど
		public class LiveDatas
		{
			public int 	life;						// 残りライフ
			public int 	score;						// スコア（クライアント計算値）
			public int 	combo;						// コンボ数
			public int 	vibrartion;					// 倍率
			public int 	vibrartion_value;			// 倍率値
            public int 	perfect;					// パーフェクト数
			public int 	great;						// グレート数
			public int	nice;						// ナイス数
			public int 	bad;						// バット数
			public int 	miss;						// ミス数
			public int	max_combo;
		}
		public int 	notes_number;					// ノーツ数
		public int 	client_state;					// 状態
		public MedleyEndTaskParam.LogParams log_params = new MedleyEndTaskParam.LogParams();	// ログ用パラメータ
		public class LogParams
		{
			public int 	skill_seed;						// 演出抽選のシード値
			public int[]	skill_appear_array;				// スキル演出発動履歴
		}
		public int medley_step;				// 現在のステップ数
		public int live_start_token;			
	}
}
