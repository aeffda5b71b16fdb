/*
 * Sends the break request between medley songs and applies the reply. SetParameter copies the
 * running score counters and the skill log from the live temp data into a MedleyLiveBreakTaskParam
 * and clears the non-update state. Parse either stops on a server non-update flag, or records
 * success, moves the saved live detail id and medley step forward, and marks the MedleyBreak step
 * in the LocalData play record and, when present, the LocalDataManager copy.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyLiveBreakTask : BaseTask
	{
		public MedleyLiveBreakTask() 
		{
			type = global::ApiType.Type.MedleyLiveBreak;
		}

		public void SetParameter( bool resendFlag = false )
		{
			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;
			LocalData.LivePlayData localLivePlay = LocalData.instance.livePlay;

			// Reset before every send; Parse later sets Recieve on success or NonUpdate when the
			// server reports no update.
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

			MedleyLiveBreakTaskParam param = new MedleyLiveBreakTaskParam();
			param.live_detail_id 			= (int)liveTemp._liveDetailId ;

			// A resend carries client_state 33 and the token saved in the local play record; a
			// first send carries 0 for both.
			if( resendFlag ) 
			{
				param.client_state = 33;
				param.live_start_token = (int)localLivePlay.liveStartToken ;
			}
			else 
			{
				param.client_state = 0;
				param.live_start_token = 0 ;
			}

			param.live_datas.life 			= (int)liveTemp._life ;
			param.live_datas.score 			= (int)liveTemp._score ;
			param.live_datas.combo 			= (int)liveTemp._combo ;
			param.live_datas.vibrartion 		= (int)liveTemp._hakoyure ;
			param.live_datas.vibrartion_value	= (int)liveTemp._hakoyureValue ;
			param.live_datas.perfect 			= (int)liveTemp._perfect ;
			param.live_datas.great 			= (int)liveTemp._great ;
			param.live_datas.nice 			= (int)liveTemp._nice ;
			param.live_datas.bad 			= (int)liveTemp._bad ;
			param.live_datas.miss 			= (int)liveTemp._miss ;
			param.log_params.skill_seed 		= (int)liveTemp._logSkillRandomSeed ;
			// The log is copied element by element into a new int array of the same length, so an
			// empty log sends an empty array.
			param.log_params.skill_appear_array 	= new int[ liveTemp._logSkillAppearArray.Length ] ;
			for( int i = 0 ; i < liveTemp._logSkillAppearArray.Length ; i++ )
			{
				param.log_params.skill_appear_array[i] = (int)liveTemp._logSkillAppearArray[i] ;
			}
			this.Params = param ;
		}

		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}

			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;

			// non_update_flag is only examined when data is a non-empty object; boolean or empty
			// data falls through to the success path.
			if (this.ResponseData.Keys.Contains("data")) 
			{
				JsonData responseData = this.ResponseData ["data"];
				if (responseData.IsBoolean == false && responseData.Count > 0) 
				{
					if (responseData.Keys.Contains ("non_update_flag")) 
					{
						bool nonUpdateFlag = responseData ["non_update_flag"].ToInt () == 1;
						if (nonUpdateFlag) 
						{
							// Both branches set NonUpdate, but only when the state was not already
							// Recieve (SetParameter leaves it at None) does the error popup open,
							// whose button resets the software. Either way Parse returns here,
							// leaving the step and saved data unchanged.
							if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.Recieve) 
							{
								liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
							} 
							else 
							{
								liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
								SceneManager.instance.OpenErrorPopup (MasterDataManager.instance.GetStaticText (StaticText.TextId.System0008),
									MasterDataManager.instance.GetStaticText (StaticText.TextId.System0012), Popup.eButtonType.TITLE, null, () => {
									// ソフトウェアリセットする
									Cute.ISoftwareReset.SoftwareReset ();
								}, true);
							}

							return resultCode;
						}
					}
				}
			}

			// レスポンスだけわたし、問題ない場合：マスタの変更は終わっている
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;

			liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

			// ライブの情報更新
			if( liveTemp._medleyLiveDetailIdList.Count > liveTemp._medleyStep )
			{
				LocalData.instance.livePlay.liveDetailId = (int)liveTemp._medleyLiveDetailIdList[ liveTemp._medleyStep ] ;

				if( LocalDataManager.IsInstanceEmpty() == false )
				{
					// ローカル情報に保存(更新）
					LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
					localLiveData.liveDetailId = (int)liveTemp._medleyLiveDetailIdList[ liveTemp._medleyStep ] ;
				}
			}
			if (this.ResponseData.Keys.Contains("data")) 
			{
				JsonData responseData = this.ResponseData ["data"];
				LocalData localData = LocalData.instance;
				if (responseData.IsBoolean == false && responseData.Count > 0) 
				{
					// When medley_step is absent, the step and the saved music time keep their old
					// values.
					if( responseData. Keys . Contains ( "medley_step" ) ) 
					{
						// リタイアしていない。ステップ数更新
						int medleyStep = responseData ["medley_step"].ToInt ();
						liveTemp._medleyStep = medleyStep;
						localData.livePlay.medleyStep = liveTemp._medleyStep;
						// The saved music time is zeroed together with the new step, in both
						// stores.
						localData.livePlay.playMusicTime = 0.0f;
						localData.livePlay.Save ();
						if( LocalDataManager.IsInstanceEmpty() == false )
						{
							// ローカル情報に保存(更新）
							LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
							localLiveData.playMusicTime = 0.0f;
							localLiveData.medleyStep = liveTemp._medleyStep;
							localLiveData.Save();
						}
					}
				}
			}

			// Set on every successful reply, whether or not the step changed.
			LocalData.instance.livePlay.step = LocalData.LivePlayData.eStep.MedleyBreak ;
			LocalData.instance.livePlay.Save();
			if( LocalDataManager.IsInstanceEmpty() == false )
			{
				// ローカル情報に保存(更新）
				LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
				localLiveData.step = LocalData.LivePlayData.eStep.MedleyBreak ;
				localLiveData.Save();
			}

			liveTemp._isAudience = true;
			liveTemp._playMode	= TempData.LiveTempData.eLivePlayMode.medley;
			
			return resultCode;
		}

	}
}
