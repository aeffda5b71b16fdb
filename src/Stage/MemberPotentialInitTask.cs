/*
 * Resets one idol's potential on the server and, on success, sets all four local potential values
 * to zero.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberPotentialInitTask : BaseTask
	{
		private int _charaId;
	

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MemberPotentialInitTask ()
		{
			type = ApiType.Type.MemberPotentialInit;
		}
	
		/// <param name="charaId">アイドルID</param>
		public void SetParameter (int charaId)
		{
			// The id is kept so that Parse can reset the same character after the response.
			_charaId = charaId;

			MemberPotentialInitTaskParam param = new MemberPotentialInitTaskParam ();
			param.chara_id = charaId;
			
			Params = param;
		}

		/// <summary>
		/// レスポンスのパラメータ
		/// </summary>
		/// <returns>処理結果</returns>
		protected override int Parse ()
		{
			// タスク完了処理
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}
			
			// 作業用メモリ
			WorkCharaData workCharaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
			// All four values are reset locally to zero rather than read from the response.
			workCharaData.SetCharaPotential(_charaId, 0, 0, 0, 0);
			
			return result;
		}
	}
}
