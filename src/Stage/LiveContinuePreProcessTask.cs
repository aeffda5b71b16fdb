/*
 * First step of a continue: sends the live position and jewel total, then stores the continue_hash
 * the server returns in the live temp data. LiveContinueGameTask.SetParameter reads that hash for
 * the actual continue request.
 */
using LitJson;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class LiveContinuePreProcessTask : BaseTask
	{
		public LiveContinuePreProcessTask()
		{
			this.type = ApiType.Type.LivePreContinueProcess;
		}
		
		/// <summary>
		/// コンティニュー時のAPI.
		/// </summary>
		public void SetParameter()
		{
			// Uses LiveContinueGameTaskParam with continue_hash left unassigned, since this call
			// is what obtains the hash.
			LiveContinueGameTaskParam param;

			param = new LiveContinueGameTaskParam();
			
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			
			param.live_detail_id = liveTemp._liveDetailId;
			
			param.notes_number = SingletonMonoBehaviour<LiveController>.instance.musicScore.appearKeyIndex;
			WorkUserData.UserData wkUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			param.total_jewel = (int)wkUserData.GetJewelCount();
			
			// event_type follows the same mapping as in LiveContinueGameTask.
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
			
			this.Params = param;
		}
		
		override protected int Parse()
		{
			int ret = base.Parse();
			if ( ret != (int)GameDefine.RESULT_API_PARSE.OK ) return ret;
			
			JsonData data = this.ResponseData[ "data" ];

			SingletonMonoBehaviour<TempData>.instance.liveTemp._continueHash = data[ "continue_hash" ].ToString();

			return ret;
		}
	}
}
