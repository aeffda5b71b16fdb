using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyNextTaskParam : BaseParam
	{
		/// <summary>
		/// Sent from the current play quality setting.
		/// </summary>
		public int 	live_setting;					// 設定値を決める
		public int 	live_detail_id;				// これから始まるライブの live_detail_id
		public int 	client_state;					// 状態
		public int	medley_step;					// メドレー時何曲目か
		public int	live_start_token;				// ライブ開始時のトークン
		public int	live_play_mode;				// ライブプレイオプション	0: 通常 2: ミラーモード
		/// <summary>
		/// Sent again so the server knows the difficulty, which may change before the final song.
		/// </summary>
		public int difficulty_type;					// ライブタイプ
	 }
}
