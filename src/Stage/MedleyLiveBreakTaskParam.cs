using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyLiveBreakTaskParam : BaseParam
	{
		public int 	live_detail_id;					// 今から終了するライブの live_detail_id

		/// <summary>
		/// Being a struct, this is always present in the request with zero defaults even when
		/// unset.
		/// </summary>
		public struct LiveDatas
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
		}
		public LiveDatas live_datas;
		public int 	client_state;					// 状態

		/// <summary>
		/// ログ用パラメータ
		/// </summary>
		public class LogParams
		{
			public int	skill_seed;						// 演出抽選のシード値
			public int[]	skill_appear_array;				// スキル演出発動履歴
		}
		/// <summary>
		/// Created up front so SetParameter can fill it without a null check.
		/// </summary>
		public LogParams log_params = new LogParams();
		/// <summary>
		/// Zero on a first send; only resends carry the saved token.
		/// </summary>
		public int 	live_start_token;
	}
}
