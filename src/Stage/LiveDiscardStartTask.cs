/*
 * Builds and sends the request that discards a started live, then clears the live state left from
 * that play once the server accepts it. SetParameter must run first: it copies the current play
 * from LocalData into a LiveDicardStartParam and stores it as Params. Parse runs on the response.
 * It clears the discard flag, returns the temp data to normal mode, resets party or tour data
 * based on the recorded error state, and then resets the shared play data.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class LiveDiscardStartTask : BaseTask
	{
		/// <summary>
		/// Maps a flag to the 0/1 integer the request uses: true becomes 1 and false becomes 0.
		/// </summary>
		private Func<bool, int> fnBToI = (bool bValue) => bValue ? 1 : 0;

		public LiveDiscardStartTask()
		{
			type = global::ApiType.Type.LiveDiscardStart;
		}

		public void SetParameter()
		{
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			LiveDicardStartParam liveDicardStartParam = new LiveDicardStartParam();
			liveDicardStartParam.live_id = livePlay.liveId;
			liveDicardStartParam.live_detail_id = livePlay.liveDetailId;
			liveDicardStartParam.live_info.supporter_id = livePlay.selectGuestId;
			liveDicardStartParam.live_info.unit_id = livePlay.selectUnitId;
			liveDicardStartParam.live_info.supporter_serial_id = livePlay.selectGuestSerialId;
			List<ObscuredInt> supporterMemberSerialIdList = livePlay.supporterMemberSerialIdList;
			// With no back-member list the array stays null rather than becoming empty.
			if (supporterMemberSerialIdList != null)
			{
				liveDicardStartParam.live_info.backmember_serial_ids = new int[supporterMemberSerialIdList.Count];
				for (int i = 0; i < supporterMemberSerialIdList.Count; i++)
				{
					// Each ObscuredInt is converted to a plain int for the request.
					liveDicardStartParam.live_info.backmember_serial_ids[i] = supporterMemberSerialIdList[i];
				}
			}
			liveDicardStartParam.live_start_token = livePlay.liveStartToken;
			liveDicardStartParam.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			liveDicardStartParam.live_play_mode = (int)livePlay.livePlayMode;
			liveDicardStartParam.event_type = livePlay.eventType;
			liveDicardStartParam.is_rehearsal = fnBToI(livePlay.isRehearsalPlay);
			base.Params = liveDicardStartParam;
		}

		protected override int Parse()
		{
			int num = base.Parse();
			// Any result other than 1 is passed straight back, so a failed discard leaves all live
			// data untouched.
			if (num != 1)
			{
				return num;
			}
			SingletonMonoBehaviour<TempData>.instance.liveTemp._sendDiscardStartFlag = false;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// This check runs before _playMode is forced to normal below; moving that assignment
			// above it would skip the tour notice.
			if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
			{
				LocalData.TourLocalUserData tourLocalUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
				tourLocalUserData.SetTourMVNotice();
			}
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
			liveTemp._liveId = 0;
			liveTemp._liveDetailId = 0;
			// Only party and tour error states clear mode-specific data. For example, PartyResult
			// resets party data in LocalData and, if one exists, in LocalDataManager, then
			// continues to the general reset.
			switch (liveTemp._liveErrorApiState)
			{
			case LiveDefine.eLiveErrorApiState.PartyNodeReset:
			case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
			case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
			case LiveDefine.eLiveErrorApiState.PartyResult:
			case LiveDefine.eLiveErrorApiState.PartyEndCheck:
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetPartyPlayData(false);
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
				{
					LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					localLiveData.ResetPartyPlayData(false);
				}
				break;
			case LiveDefine.eLiveErrorApiState.TourStart:
			case LiveDefine.eLiveErrorApiState.TourBreak:
			case LiveDefine.eLiveErrorApiState.TourEnd:
				liveTemp.TourDataClear();
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData(false);
				break;
			default:
				break;
			}
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.Reset();
			}
			LiveUtils.ResetPinyaRequestStatus();
			return num;
		}
	}
}
