/*
 * Restores medley life: SetParameter sends the player's current jewel count, and Parse stores the
 * returned life in the live temp data and both saved play records, then sets purchased and free
 * jewels from the reply and refreshes the shown user data.
 */
using UnityEngine;

using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// API実行クラス - サーバに対する問い合わせ/応答を行う（ライフ回復）
	/// </summary>
	public class MedleyRecoverLifeTask : BaseTask
	{
		public MedleyRecoverLifeTask() 
		{
			type = ApiType.Type.MedleyLifeRecover;
		}
				
		public void SetParameter() 
		{
			MedleyRecoverLifeTaskParam param = new MedleyRecoverLifeTaskParam();
			param.total_jewel = (int)WorkDataManager.instance.userData.userData.GetJewelCount();
			this.Params = param;
		}
	
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}

			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;

			JsonData data = this.ResponseData [ "data" ] ;

			liveTemp._life = data [ "life" ].ToInt ();
			
			LocalData.instance.livePlay.life = liveTemp._life ;
			LocalData.instance.livePlay.Save();
			if( LocalDataManager.IsInstanceEmpty() == false )
			{
				// ローカル情報に保存(更新）
				LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
				localLiveData.life = liveTemp._life ;
				localLiveData.Save();
			}

			// Both jewel balances are taken from the reply instead of being reduced locally.
			WorkDataManager.instance.userData.userData.jewelPurchase = data [ "jewel" ].ToInt ();
			WorkDataManager.instance.userData.userData.jewelFree = data [ "free_jewel" ].ToInt ();
			SceneManager.instance.UpdateDispUserData();

			return resultCode;
		}
	}
}
