/*
 * Requests the medley song lot and stores its result. SetParameter either starts a fresh medley
 * record with a token taken from the server timestamp or, for resends and re-lots, reuses the
 * saved token; it then marks the play step MedleyPrepSend and saves it. Parse resets the medley
 * step to 0, rebuilds the live detail id list from the reply, updates effect info, lot count,
 * retry cost, stamina and gold, and saves the play record in both stores.
 */
using UnityEngine;
using System;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyLiveLotTaskParam : BaseParam
	{
		public int 	live_start_token;					// ライブ開始時の token
		public int	difficulty_type;					// ライブタイプ
		public int 	client_state;						// 状態
		public int 	medley_step;						// 何曲目か
		public int get_effect_info;						// effect_info 取得要求 (1 で要求）
		public int	lot_num;							// 抽選回数
		public int	gold;								// 現在の所持しているゴールド
	}

	public class MedleyLiveLotTask : BaseTask
	{
		public MedleyLiveLotTask() 
		{
			type = ApiType.Type.MedleyLiveLot;
		}
		
		public void SetParameter( bool resendFlag = false, bool bReLot = false )
		{
			// Cast to int and used only on a fresh lot; otherwise it is replaced by the saved
			// token below.
			ObscuredInt liveStartToken = (int)TimeUtil.GetServerTimeStamp();
			
			TempData.LiveTempData liveTemp		= TempData.instance.liveTemp;
			LocalData.LivePlayData localLivePlay= LocalData.instance.livePlay;
			WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;
			
			// Only a first lot (neither resend nor re-lot) resets the saved play record, copies
			// the difficulty and the three bonus percents, and zeroes the lot count.
			if( resendFlag == false && bReLot == false )
			{
				localLivePlay.Reset();
				localLivePlay.liveStartToken			= liveStartToken;
				localLivePlay.selectDifficulty 			= (int)liveTemp._selectDifficulty;
				localLivePlay.medleyVocalBonusPercent	= liveTemp._medleyVocalBonusPercent;
				localLivePlay.medleyDanceBonusPercent	= liveTemp._medleyDanceBonusPercent;
				localLivePlay.medleyVisualBonusPercent	= liveTemp._medleyVisualBonusPercent;
				localLivePlay.medleyLotNum				= 0;
				
				if( LocalDataManager.IsInstanceEmpty() == false )
				{
					// ローカル情報に保存(更新）
					LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
					localLiveData.Reset();
					localLiveData.liveStartToken			= liveStartToken ;
					localLiveData.selectDifficulty 			= (int)liveTemp._selectDifficulty;
					localLiveData.medleyVocalBonusPercent	= liveTemp._medleyVocalBonusPercent;
					localLiveData.medleyDanceBonusPercent	= liveTemp._medleyDanceBonusPercent;
					localLiveData.medleyVisualBonusPercent	= liveTemp._medleyVisualBonusPercent;
					localLiveData.medleyLotNum				= 0 ;
				}
			}
			else
			{
				// 保存タイムから取得
				liveStartToken = localLivePlay.liveStartToken ;
			}
			
			// メドレー抽選中
			localLivePlay.step = LocalData.LivePlayData.eStep.MedleyPrepSend ;		// ライブ準備中
			
			MedleyLiveLotTaskParam param = new MedleyLiveLotTaskParam();
			param.live_start_token = (int)liveStartToken ;
			param.difficulty_type 	= (int)liveTemp._selectDifficulty;
			// Sends the lot count held in the local play record, which Parse updates from lot_num.
			param.lot_num			= (int)localLivePlay.medleyLotNum;
			// client_state 35 is sent only for a resend that is not a re-lot; a re-lot sends 0
			// even when resendFlag is set.
			if( resendFlag && bReLot == false )
			{
				param.client_state = 35;
			}
			else
			{
				param.client_state = 0;
			}
			param.medley_step		= (int)liveTemp._medleyStep;
			// Effect info is requested only while the room temp data has none; Parse stores it
			// when the reply contains effect_info.
			if( TempData.instance.roomTemp.isSetLiveParameter )
			{
				param.get_effect_info = 0;
			}
			else
			{
				param.get_effect_info = 1;
			}
			
			param.gold				= (int)userData.money ;
			
			this.Params = param ;
			
			// ローカルに保存
			localLivePlay.Save() ;
			
			if( LocalDataManager.IsInstanceEmpty() == false )
			{
				// ローカル情報に保存(更新）
				LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
				localLiveData.step = LocalData.LivePlayData.eStep.MedleyPrepSend ;
				localLiveData.Save() ;
			}
		}
		
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}

			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;

			// エラーなし
			liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

			liveTemp._isAudience = true;
			liveTemp._playMode	= TempData.LiveTempData.eLivePlayMode.medley;
			// The step restarts at 0 for a new lot, and the id list is cleared and refilled in
			// reply order, which later tasks index by step.
			liveTemp._medleyStep = 0;

			LocalData.instance.livePlay.isMedleySelectedGroove = 0;
			LocalData.instance.livePlay.Save();

			liveTemp._medleyType = ResponseData ["data"] [ "type" ].ToInt (); 

			liveTemp._medleyLiveDetailIdList.Clear ();
			JsonData lives = ResponseData ["data"] ["live_detail_ids"];
			for( int index = 0; index < lives.Count; index++ )
			{
				liveTemp._medleyLiveDetailIdList.Add( lives[index].ToInt () );
			}

			if (ResponseData ["data"].Keys.Contains ("effect_info")) 
			{
				JsonData effect_info = ResponseData ["data"] ["effect_info"];
				TempData.instance.roomTemp.SetLiveParameter (effect_info);
			}

			if (ResponseData ["data"].Keys.Contains ("lot_num")) 
			{
				// When lot_num is missing, the previous count stays in _medleyGrooveLotNum and
				// still drives the stamina checks below.
				liveTemp._medleyGrooveLotNum = ResponseData ["data"] ["lot_num"].ToInt ();
				LocalData.instance.livePlay.medleyLotNum = liveTemp._medleyGrooveLotNum;
			}
			if (ResponseData ["data"].Keys.Contains ("next_retry_cost_value")) {
				liveTemp._medleyGrooveChangeNeedMoney = ResponseData ["data"] ["next_retry_cost_value"].ToInt ();
			}
			// The stamina block is read, and must be present, only when the lot count is 1; the
			// same condition later requests the stamina notification.
			if (liveTemp._medleyGrooveLotNum == 1 ) 
			{
				JsonData stamina = ResponseData ["data"] [ "stamina" ] ;
				WorkUserData.UserData userData = WorkDataManager.instance.userData.userData ;
				int staminaValue = stamina["stamina"].ToInt();
				long recoveryTime = stamina["time"].ToLong();
				userData.recoveryTime = recoveryTime ;
				userData.stamina = staminaValue ;
				
			}
			if (ResponseData ["data"].Keys.Contains ("gold")) 
			{
				JsonData gold = ResponseData ["data"] [ "gold" ] ;
				WorkUserData.UserData userData = WorkDataManager.instance.userData.userData ;
				userData.money = gold.ToInt() ;
			}

			// 画面表示
			SceneManager.instance.UpdateDispUserData ();		

			if (liveTemp._medleyGrooveLotNum == 1 ) 
			{
				PushNotificationManager.instance.ReqLocalNotificationStamina ();
			}

			// Persists medleyLotNum and the other LocalData changes above; the LocalDataManager
			// copy gets the lot count only when the reply had one.
			LocalData.instance.livePlay.Save ();

			if( LocalDataManager.IsInstanceEmpty() == false )
			{
				// ローカル情報に保存(更新）
				LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
				localLiveData.isMedleySelectedGroove = 0;
				if (ResponseData ["data"].Keys.Contains ("lot_num")) 
				{
					localLiveData.medleyLotNum = liveTemp._medleyGrooveLotNum;
				}
				localLiveData.Save();
			}

			return resultCode;
		}
	}
}
