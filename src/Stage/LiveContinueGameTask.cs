/*
 * Sends the continue request during a live and prepares local state so the live can resume.
 * SetParameter builds the request from the live temp data, including the hash stored by
 * LiveContinuePreProcessTask.Parse. It also records the continue step and an invincibility window
 * in both local stores and saves them. Parse updates the jewel counts from the response.
 */
using LitJson;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class LiveContinueGameTask : BaseTask
	{
		public LiveContinueGameTask()
		{
			this.type = ApiType.Type.LiveContinue;
		}
		
		/// <summary>
		/// コンティニュー時のAPI.
		/// </summary>
		public void SetParameter()
		{
			LiveContinueGameTaskParam param;

			param = new LiveContinueGameTaskParam();
			
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			
			param.live_detail_id = liveTemp._liveDetailId;
			
			param.notes_number = SingletonMonoBehaviour<LiveController>.instance.musicScore.appearKeyIndex;
			WorkUserData.UserData wkUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			param.total_jewel = (int)wkUserData.GetJewelCount();
			param.continue_hash = SingletonMonoBehaviour<TempData>.instance.liveTemp._continueHash;
			// A rehearsal always sends event_type 0; otherwise tour sends 5, medley 3 and any
			// other mode 0.
			if( liveTemp._isRehearsal == true )
			{
				param.event_type = 0;
			}
			else
			{				
				switch( liveTemp._playMode )
				{
				case TempData.LiveTempData.eLivePlayMode.tour:
					param.event_type = 5;
					break;
				case TempData.LiveTempData.eLivePlayMode.medley:
					param.event_type = 3;
					break;
				default:
					param.event_type = 0;
					break;
				}
			}
			
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// The step follows the play mode even during a rehearsal, unlike event_type above.
			switch ( SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode )
			{
			case TempData.LiveTempData.eLivePlayMode.medley:
				livePlay.step = LocalData.LivePlayData.eStep.MedleyContinueSend;
				break;
			case TempData.LiveTempData.eLivePlayMode.tour:
				livePlay.step = LocalData.LivePlayData.eStep.TourContinueSend;
				break;
			default:
				livePlay.step = LocalData.LivePlayData.eStep.LiveContinueSend;
				break;
			}
			
			// ライブ終了/失敗判定 無敵時間を設定
			livePlay.invincibleMusicTime = livePlay.playMusicTime + 3f;
			livePlay.continueHash = SingletonMonoBehaviour<TempData>.instance.liveTemp._continueHash;
			
			// The LocalDataManager copy is written only when that instance exists.
			if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() ) 
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.step = livePlay.step;
				localLiveData.invincibleMusicTime = livePlay.invincibleMusicTime;
				localLiveData.continueHash = SingletonMonoBehaviour<TempData>.instance.liveTemp._continueHash;
				localLiveData.Save();
			}
			
			this.Params = param;
			
			// 万が一のネットワーク切断時対策にローカルにも入れとく。
			livePlay.Save();
		}
		
		override protected int Parse()
		{
			int ret = base.Parse();
			if ( ret != (int)GameDefine.RESULT_API_PARSE.OK ) return ret;
			
			JsonData data = this.ResponseData[ "data" ];
			
			// Both jewel counts are overwritten with the values the response carries.
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelPurchase = data[ "jewel" ].ToInt();
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelFree = data[ "free_jewel" ].ToInt();
			
			return ret;
		}
	}
}
