/*
 * Reports to the server that a live was stopped partway, sending how far it got and the judgement
 * counts so far. SetParameter reads the live detail id and scores from TempData.liveTemp, and also
 * reads the note index and music time when a LiveController exists. It maps the play mode to
 * event_type. After a successful reply, Parse resets the pinya request status; for tour play it
 * also clears the selected event item and updates the tour music-video flags.
 */
using UnityEngine;
using LitJson;

#region Parameter

namespace Stage {
	public class LiveInterruptTaskParam : BaseParam {

		// パラメータ
		public int live_detail_id;	// [NotNull] ライブ詳細ID
		public int notes_number;	// ライブのどこまで完了したかを再生された譜面数で格納
		public int music_time;		// 楽曲時間
		/// <summary>
		/// Set by SetParameter to 5 for tour, 3 for medley, and 0 for rehearsal or any other mode.
		/// </summary>
		public int event_type;
		public LiveDatas live_datas = new LiveDatas { };

		public class LiveDatas {
			// パラメータ
			public int score;		// 獲得スコア
			public int combo;		// コンボ数
			public int perfect;	// パーフェクト数
			public int great;		// グレート数
			public int nice;		// ノーマル数
			public int bad;		// バッド数
			public int miss;		// ミス数
		}
	}

}
#endregion

namespace Stage {

	public class LiveInterruptTask : BaseTask {

		public LiveInterruptTask() : base(){
			type = ApiType.Type.LiveInterrupt;
		}

		public void SetParameter(){
			LiveInterruptTaskParam param = new LiveInterruptTaskParam();

			TempData.LiveTempData data = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			param.live_detail_id = (int)data._liveDetailId;

			// Without a LiveController, notes_number and music_time keep their default of 0.
			if(!SingletonMonoBehaviour<LiveController>.IsInstanceEmpty()) {
				param.notes_number = SingletonMonoBehaviour<LiveController>.instance.musicScore.appearKeyIndex;
				param.music_time = (int)SingletonMonoBehaviour<LiveController>.instance.GetCurrentMusicScoreTime();
			}

			param.live_datas.score = (int)data._score;
			param.live_datas.combo = (int)data._combo;
			param.live_datas.perfect = (int)data._perfect;
			param.live_datas.great = (int)data._great;
			param.live_datas.nice = (int)data._nice;
			param.live_datas.bad = (int)data._bad;
			param.live_datas.miss = (int)data._miss;

			// Rehearsal takes precedence, so it sends 0 even in tour or medley mode.
			if(data._isRehearsal) {
				param.event_type = 0;
			} else {
				switch(data._playMode) {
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
		
		protected override int Parse(){
			//リクエストやネットワークエラー
			int result = base.Parse();
			if(result != 1) return result;


			// Runs for every play mode, but only once the interrupt has been accepted.
			LiveUtils.ResetPinyaRequestStatus();
			TempData.LiveTempData data = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if(data._playMode == TempData.LiveTempData.eLivePlayMode.tour) {
				var tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				// Any positive selected event item id is set back to None.
				if((int)tourUserData.eventUseItemId > 0) {
					tourUserData.eventUseItemId = (int)WorkTourUserData.TourUserData.eSelectEventDefine.None;
				}
				LocalData.TourLocalUserData tourLocalUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
				if(tourLocalUserData.IsCanMVReceive()){
					tourUserData.mvEnable = true;
				}

				// Called for every tour interrupt, whether or not mvEnable was just set.
				tourLocalUserData.SetTourMVNotice ();
			}

			return result;
		}
		
	}

}
