/*
 * Builds and sends the request that ends a rehearsal play, then clears play data and prepares
 * result state once the server accepts it. SetParameter takes its numbers from TempData.liveTemp
 * and records in _isErrorApi whether the error state was RehearsalEnd. In that case it first
 * refills those numbers from the LocalData play record. Parse resets tour and play data in both
 * stores, clears the error state, and stops there in the error case. Otherwise non_update_flag in
 * the response decides between a non-update popup and preparing liveResultTemp.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using LitJson;

namespace Stage
{
	public class LiveEndRehearsalTask : BaseTask
	{
		private const int DAILY_BONUS_DEFAULT_VALUE = 1000;

		/// <summary>
		/// Set by SetParameter and read by Parse, so both must run on the same instance.
		/// </summary>
		private bool _isErrorApi;

		public LiveEndRehearsalTask()
		{
			type = global::ApiType.Type.LiveEndRehearsal;
		}

		public void SetParameter()
		{
			LiveEndRehearsalTaskParam liveEndRehearsalTaskParam = new LiveEndRehearsalTaskParam();
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Cleared before every send; Parse later sets it to Recieve or NonUpdate based on the
			// response.
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			// When resending after an error, results saved in LocalData overwrite the temp values,
			// so the request carries the persisted score and judgement counts.
			if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalEnd)
			{
				liveTemp._liveDetailId = SingletonMonoBehaviour<LocalData>.instance.livePlay.liveDetailId;
				liveTemp._score = SingletonMonoBehaviour<LocalData>.instance.livePlay.score;
				liveTemp._combo = SingletonMonoBehaviour<LocalData>.instance.livePlay.combo;
				liveTemp._perfect = SingletonMonoBehaviour<LocalData>.instance.livePlay.perfect;
				liveTemp._great = SingletonMonoBehaviour<LocalData>.instance.livePlay.great;
				liveTemp._nice = SingletonMonoBehaviour<LocalData>.instance.livePlay.nice;
				liveTemp._bad = SingletonMonoBehaviour<LocalData>.instance.livePlay.bad;
				liveTemp._miss = SingletonMonoBehaviour<LocalData>.instance.livePlay.miss;
				_isErrorApi = true;
			}
			else
			{
				_isErrorApi = false;
			}
			liveEndRehearsalTaskParam.live_detail_id = liveTemp._liveDetailId;
			liveEndRehearsalTaskParam.live_datas.score = liveTemp._score;
			liveEndRehearsalTaskParam.live_datas.combo = liveTemp._combo;
			liveEndRehearsalTaskParam.live_datas.perfect = liveTemp._perfect;
			liveEndRehearsalTaskParam.live_datas.great = liveTemp._great;
			liveEndRehearsalTaskParam.live_datas.nice = liveTemp._nice;
			liveEndRehearsalTaskParam.live_datas.bad = liveTemp._bad;
			liveEndRehearsalTaskParam.live_datas.miss = liveTemp._miss;
			liveEndRehearsalTaskParam.log_params.skill_seed = liveTemp._logSkillRandomSeed;
			// Copied element by element into a new int array of the same length.
			liveEndRehearsalTaskParam.log_params.skill_appear_array = new int[liveTemp._logSkillAppearArray.Length];
			for (int i = 0; i < liveTemp._logSkillAppearArray.Length; i++)
			{
				liveEndRehearsalTaskParam.log_params.skill_appear_array[i] = liveTemp._logSkillAppearArray[i];
			}
			base.Params = liveEndRehearsalTaskParam;
		}

		protected override int Parse()
		{
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			WorkUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData;
			if (tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
			{
				localData.livePlay.ResetTourPlayData(false);
			}
			localData.livePlay.Reset();
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.Reset();
			}
			tempData.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
			// After an error resend no result data is prepared; the method ends once state has
			// been reset.
			if (_isErrorApi)
			{
				return num;
			}
			TempData.LiveTempData liveTemp = tempData.liveTemp;
			if (ResponseData.Keys.Contains("data"))
			{
				JsonData jsonData = ResponseData["data"];
				// The flag is only read when data is a non-boolean value with at least one entry.
				if (!jsonData.IsBoolean && jsonData.Count > 0 && jsonData.Keys.Contains("non_update_flag") && jsonData["non_update_flag"].ToInt() == 1)
				{
					// If the state is already Recieve, the flag is only recorded. From any other
					// state, such as the None set by SetParameter, it also opens an error popup
					// whose TITLE button triggers a software reset.
					if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.Recieve)
					{
						liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
					}
					else
					{
						liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
						SceneManager instance = SingletonMonoBehaviour<SceneManager>.instance;
						MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
						instance.OpenErrorPopup(masterDataManager.GetStaticText(StaticText.TextId.System0008), masterDataManager.GetStaticText(StaticText.TextId.System0012), Popup.eButtonType.TITLE, null, delegate
						{
							ISoftwareReset.SoftwareReset();
						}, true);
					}
					return num;
				}
			}
			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;
			tempData.liveResultTemp.Clear();
			// PRP before and after are zeroed, and the user's current total is kept as the
			// starting total.
			tempData.liveResultTemp._beforeLivePrp = 0;
			tempData.liveResultTemp._livePrp = 0;
			tempData.liveResultTemp._beforeTotalLivePrp = userData.userData.totalPrp;
			return num;
		}
	}
}
