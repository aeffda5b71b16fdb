/*
 * Reports an abandoned live to the server and then clears all live state. SetParameter reads the
 * persisted play data rather than the temp data. Parse sets the tour notice when leaving a tour
 * and resets the play mode and ids. It then clears party or tour data according to the error state
 * and resets both local live stores.
 */
using UnityEngine;
using LitJson;
using System;

namespace Stage
{
	public class LiveDiscardEndTask : BaseTask
	{
		public LiveDiscardEndTask()
		{
			this.type = ApiType.Type.LiveDiscardEnd;
		}
		
		/// <summary>
		/// ライブ中断の際の終了.
		/// </summary>
		public void SetParameter()
		{
			LiveDiscardEndTaskParam param;
			
			param = new LiveDiscardEndTaskParam( );
			
			LocalData.LivePlayData live_play = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			
			param.live_detail_id = live_play.liveDetailId;
			param.event_type = live_play.eventType;
			// The bool is sent as 1 or 0 via fnBToI.
			param.is_rehearsal = fnBToI( live_play.isRehearsalPlay );
			
			param.live_datas.score = live_play.score;
			param.live_datas.combo = live_play.combo;
			param.live_datas.perfect = live_play.perfect;
			param.live_datas.great = live_play.great;
			param.live_datas.nice = live_play.nice;
			param.live_datas.bad = live_play.bad;
			param.live_datas.miss = live_play.miss;
			
			this.Params = param;
		}
		
		private Func<bool, int> fnBToI = delegate(bool bValue) {
			return (bValue == true) ? 1 : 0;
		};
		
		override protected int Parse()
		{
			int ret = base.Parse();
			if ( ret != (int)GameDefine.RESULT_API_PARSE.OK ) return ret;
			
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			
			// Checked before the play mode is reset to normal below, which would hide the tour
			// case.
			if( liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour )
			{
				LocalData.TourLocalUserData tourLocalData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
				tourLocalData.SetTourMVNotice();
			}
			
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
			liveTemp._liveId = 0;
			liveTemp._liveDetailId = 0;
			switch( liveTemp._liveErrorApiState )
			{
			case LiveDefine.eLiveErrorApiState.PartyEnd:	//パーティ中だったらリセット
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetPartyPlayData();
				// The LocalDataManager copy is reset only when that instance exists.
				if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
				{
					LocalLiveData partyLocalLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					partyLocalLiveData.ResetPartyPlayData( false );
				}
				break;
			// TourBreak and TourEnd share the same cleanup.
			case LiveDefine.eLiveErrorApiState.TourBreak:
			case LiveDefine.eLiveErrorApiState.TourEnd:
				liveTemp.TourDataClear();
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData();
				break;
			default:
				break;
			}
			
			// The full reset runs after the targeted resets, whatever the error state.
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
			
			if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.Reset();
			}
			
			LiveUtils.ResetPinyaRequestStatus();

			return ret;
		}

		public class LiveDiscardEndTaskParam : BaseParam
		{
			public int live_detail_id;

			public int event_type;
			
			public int is_rehearsal;
			
			/// <summary>
			/// Created with the object so SetParameter can assign its fields directly.
			/// </summary>
			public LiveDatas live_datas = new LiveDatas();
			
			public class LiveDatas
			{
				public int score;
				public int combo;
				public int perfect;
				public int great;
				public int nice;
				public int bad;
				public int miss;
			}
		}
	}
}
