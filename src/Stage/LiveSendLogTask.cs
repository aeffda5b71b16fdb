/*
 * Builds the live play log request and interprets the server's reply. SetParameter reloads the
 * persisted play record, copies its counters and selections into a LiveSendLogParam and stores it
 * as Params. Parse reads the reply's next_api code and moves TempData's liveTemp into the matching
 * recovery state, then applies medley step, life, continue, encore and recovery jewel data. When
 * any branch changes the record, Parse saves LocalData's play record once at the end and mirrors
 * key fields into LocalLiveData. SetParameter must run before the request is sent, and Parse acts
 * only after base.Parse returns 1.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage
 {
	public class LiveSendLogTask : BaseTask
	{
		/// <summary>
		/// Only the API type is set here; the parameters are built later by SetParameter.
		/// </summary>
		public LiveSendLogTask()
		 {
			type = ApiType.Type.LiveSendLog;
		}

		public void SetParameter ()
		{
			LiveSendLogParam param = new LiveSendLogParam ();
			// Reloading first makes every field below reflect the persisted record rather than
			// stale in-memory values.
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Load ();
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			param.live_detail_id = ( int )livePlay.liveDetailId;
			param.client_state = ( int )livePlay.step;
			param.medley_step = ( int )livePlay.medleyStep;
			param.vibrartion = ( int )livePlay.hakoyure;
			param.continue_hash = ( string )livePlay.continueHash;
			param.live_start_token = ( int )livePlay.liveStartToken;
			param.event_id = ( int )livePlay.eventId;
			param.tour_live_step = ( int )livePlay.tourStep;
			param.party_live_node_step = ( int )livePlay.nodeStep;
			param.tour_live_detail_id = ( int )livePlay.tourLiveDetailId;
			// The time is converted to float and then truncated toward zero, so 12.7 becomes 12.
			param.music_time = ( int )( float )livePlay.playMusicTime;
			param.perfect = ( int )livePlay.perfect;
			param.great = ( int )livePlay.great;
			param.nice = ( int )livePlay.nice;
			param.bad = ( int )livePlay.bad;
			param.miss = ( int )livePlay.miss;
			param.score = ( int )livePlay.score;
			param.life = ( int )livePlay.life;
			param.select_unit_id = ( int )livePlay.selectUnitId;
			param.note_number = ( int )livePlay.notesNumber;
			param.max_combo = ( int )livePlay.combo;
			param.now_combo = ( int )livePlay.nowCombo;

			// Everything from here on is best effort: an exception ends copying, its message goes
			// to error_text, and the base fields above are still sent. An exception before this
			// point is not caught, and then Params is not assigned by this call.
			try {
				// Tour play data is loaded into the same record before the tour and medley fields
				// are read.
				SingletonMonoBehaviour<LocalData>.instance.livePlay.LoadTourPlayData ();
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				param.live_id = ( int )livePlay.liveId;
				param.live_play_mode = ( int )livePlay.livePlayMode;
				param.event_type = ( int )livePlay.eventType;
				param.select_event_item_ratio = ( int )livePlay.selectEventItemRatio;
				param.select_stamina_ratio = ( int )livePlay.selectStaminaRatio;
				param.select_guest_id = ( int )livePlay.selectGuestId;
				param.select_guest_name = ( string )livePlay.selectGuestName;
				param.select_guest_rank = ( int )livePlay.selectGuestRank;
				param.select_guest_level = ( int )livePlay.selectGuestLevel;
				param.select_guest_friend_flag = ( int )livePlay.selectGuestFriendFlag;
				param.select_guest_serial_id = ( int )livePlay.selectGuestSerialId;
				param.select_guest_emblem_id = ( int )livePlay.selectGuestEmblemId;
				param.select_guest_card_id = ( int )livePlay.selectGuestCardId;
				param.select_guest_card_exp = ( int )livePlay.selectGuestCardExp;
				param.select_guest_card_love = ( int )livePlay.selectGuestCardLove;
				param.select_guest_card_step = ( int )livePlay.selectGuestCardStep;
				param.select_guest_card_skil_level = ( int )livePlay.selectGuestCardSkilLevel;
				param.select_guest_card_potential_vocal = ( int )livePlay.selectGuestCardPotentialVocal;
				param.select_guest_card_potential_dance = ( int )livePlay.selectGuestCardPotentialDance;
				param.select_guest_card_potential_visual = ( int )livePlay.selectGuestCardPotentialVisual;
				param.select_guest_card_potential_life = ( int )livePlay.selectGuestCardPotentialLife;
				param.invincible_music_time = ( int )( float )livePlay.invincibleMusicTime;
				// Copies up to ten ids and stops early at the end of the source. With four source
				// ids, indices four to nine stay zero.
				for (int i = 0; i < param.tap_note_id_array.Length; i++) {
					if (livePlay.tapNoteIdArray.Length <= i) {
						break;
					}
					param.tap_note_id_array [i] = ( int )livePlay.tapNoteIdArray [i];
				}
				param.hakoyure = ( int )livePlay.hakoyure;
				param.hakoyure_value = ( int )livePlay.hakoyureValue;
				param.medley_max_combo = ( int )livePlay.medleyMaxCombo;
				param.medley_lot_num = ( int )livePlay.medleyLotNum;
				param.life_max = ( int )livePlay.lifeMax;
				param.tention = ( int )livePlay.tention;
				param.is_medley_selected_groove = ( int )livePlay.isMedleySelectedGroove;
				param.select_difficulty = ( int )livePlay.selectDifficulty;
				// The same bounded copy as the tap ids, capped at three entries.
				for (int i = 0; i < param.medley_notes_num_array.Length; i++) {
					if (livePlay.medleyNotesNumArray.Length <= i) {
						break;
					}
					param.medley_notes_num_array [i] = ( int )livePlay.medleyNotesNumArray [i];
				}
				param.medley_total_notes = ( int )livePlay.medleyTotalNotes;
				param.medley_srank_score = ( int )livePlay.medleySRankScore;
				param.medley_max_hakoyure = ( int )livePlay.medleyMaxHakoyure;
				param.medley_type = ( int )livePlay.medleyType;
				param.selected_medley_unitid = ( int )livePlay.selectedMedleyUnitId;
				// These three arrays are sized from the source counts, so an empty source gives an
				// empty array rather than null.
				param.medley_unit_member_serial_id_list = new int[livePlay.medleyUnitMemberSerialIdList.Count];
				for (int i = 0; i < param.medley_unit_member_serial_id_list.Length; i++) {
					param.medley_unit_member_serial_id_list [i] = ( int )livePlay.medleyUnitMemberSerialIdList [i];
				}
				param.medley_unit_member_card_id_list = new int[livePlay.medleyUnitMemberCardIdList.Count];
				for (int i = 0; i < param.medley_unit_member_card_id_list.Length; i++) {
					param.medley_unit_member_card_id_list [i] = ( int )livePlay.medleyUnitMemberCardIdList [i];
				}
				param.supporter_member_serial_id_list = new int[livePlay.supporterMemberSerialIdList.Count];
				for (int i = 0; i < param.supporter_member_serial_id_list.Length; i++) {
					param.supporter_member_serial_id_list [i] = ( int )livePlay.supporterMemberSerialIdList [i];
				}
				// The medley ids come from three separate fields and fill the fixed three-slot
				// array in order.
				param.medley_live_detail_id_list [0] = ( int )livePlay.medleyLiveDetailId1;
				param.medley_live_detail_id_list [1] = ( int )livePlay.medleyLiveDetailId2;
				param.medley_live_detail_id_list [2] = ( int )livePlay.medleyLiveDetailId3;

				param.medley_vocal_bonus_percent = ( int )livePlay.medleyVocalBonusPercent;
				param.medley_dance_bonus_percent = ( int )livePlay.medleyDanceBonusPercent;
				param.medley_visual_bonus_percent = ( int )livePlay.medleyVisualBonusPercent;

				param.node_step = ( int )livePlay.nodeStep;
				// The flag is sent as 1 for true and 0 for false.
				param.is_party_single_played = ( bool )livePlay.isPartySinglePlayed ? 1 : 0;

				param.tour_step_max = ( int )livePlay.tourStepMax;
				// Each tour entry fills the slot at the same index. The list must therefore hold
				// at most three entries, and each entry's member lists must hold at least five;
				// otherwise indexing throws and the catch records the message.
				for (int i = 0; i < liveTemp._tourLiveList.Count; i++) {
					TempData.LiveTempData.TourLiveInfo l = liveTemp._tourLiveList [i];
					param.live_unit_set_list [i] = new LiveSendLogParam.LiveUnitSetList ();
					param.live_unit_set_list [i].live_detail_id = ( int )l.liveDetailId;
					param.live_unit_set_list [i].unit_id = ( int )l.settingUnit;
					for (int j = 0; j < 5; j++) {
						param.live_unit_set_list [i].mainmember_serial_ids [j] = ( int )l.liveSerialIdList [j];
						param.live_unit_set_list [i].mainmember_dress_types [j] = ( int )l.liveDressIdList [j];
					}
					param.live_unit_set_list [i].backmember_serial_ids = new int[l.supporterSerialIdList.Count];
					for (int j = 0; j < l.supporterSerialIdList.Count; j++) {
						param.live_unit_set_list [i].backmember_serial_ids [j] = ( int )l.supporterSerialIdList [j];
					}
				}
				// Reached only when every copy succeeded, so an empty error_text marks the
				// extended fields as complete.
				param.error_text = string.Empty;
			} catch (System.Exception e) {
				param.error_text = e.Message;
			}

			// The built parameters are stored whether or not the extended copy failed.
			Params = param;
		}

		/// <summary>
		/// Returns base.Parse's result unchanged. Any result other than 1 returns before any state
		/// is touched. On success, the next_api code picks a recovery state, and the later checks
		/// on optional keys may mark the record for saving.
		/// </summary>
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1) {
				return result;
			}

			JsonData d = ResponseData[ "data" ];

			// Effect data is optional; when present, it goes to roomTemp before the next_api
			// switch.
			if (ResponseData[ "data" ].Keys.Contains("effect_info"))
			{
				JsonData info = ResponseData["data"]["effect_info"];
				SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(info);
			}

			int nextApi = d[ "next_api" ].ToInt();
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData live = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// Set by any branch that changes the persisted record, so that a single save runs at
			// the end.
			bool save = false;
			switch (nextApi) {
			case 1: //ライブスタート
				// Only a reply for the live detail id on record counts. For example, a record at
				// id 100 and a reply carrying 101 leave the state at None. Play time is cleared
				// only while the record's step is LivePlaying.
				if (live.liveDetailId == d[ "live_detail_id" ].ToInt()) {
					//プレイ時間を削除
					if (live.step == LocalData.LivePlayData.eStep.LivePlaying) {
						save = true;
                        live.playMusicTime = 0f;
					}

					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.Start;
				} else {
					//同IDじゃない場合退避した時間などのリセットが走っている
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
				}
				break;
			case 2: //ライブ終了
				if (live.liveDetailId == d[ "live_detail_id" ].ToInt()) {
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.End;
				} else {
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
				}
				break;
			case 3: //メドレー曲進める時
				// Advancing the medley clears play time only in the middle of a medley. The
				// MedleyNext state also keeps the server's life from overwriting local life
				// further down.
				if (live.step == LocalData.LivePlayData.eStep.MedleyPlaying) {
					save = true;
                    live.playMusicTime = 0f;
				}
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.MedleyNext;
				break;
			case 8:
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.MedleyLiveLot;
				break;
			case 4: //メドレースタート
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.MedleyStart;
				break;
			case 5: //3人目以降編成中、SetUnitから来た
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.MedleySetUnit;
				// As in case 3, the MedleySetUnit state set above blocks the life update further
				// down.
				if (live.step == LocalData.LivePlayData.eStep.MedleyPlaying) {
					save = true;
                    live.playMusicTime = 0f;
				}
				break;
			case 6: //メドレー中断時
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.MedleyBreak;
				break;
			case 7: //メドレー終了
				SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyRetireFlag = false;
				// The retire flag is reset first, so it is true only when this reply carries
				// retire_flag equal to 1.
				if (d.Keys.Contains("retire_flag") && d[ "retire_flag" ].ToInt() == 1) {
					//リタイアフラグを設定
					SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyRetireFlag = true;
				}
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.MedleyEnd;
				break;
			case 9: //通し練習開始
				// Rehearsal uses the same id check as case 1 and clears play time only while the
				// step is LiveRehearsalPlaying.
				if (SingletonMonoBehaviour<LocalData>.instance.livePlay.liveDetailId == d[ "live_detail_id" ].ToInt()) {
					//プレイ時間を削除
					if (live.step == LocalData.LivePlayData.eStep.LiveRehearsalPlaying) {
						save = true;
                        live.playMusicTime = 0f;
					}
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.RehearsalStart;
				} else {
					//同IDじゃない場合退避した時間などのリセットが走っている
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
				}
				break;
			case 10: //通し練習終了
				if (SingletonMonoBehaviour<LocalData>.instance.livePlay.liveDetailId == d[ "live_detail_id" ].ToInt()) {
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.RehearsalEnd;
				} else {
					//同IDじゃない場合退避した時間などのリセットが走っている
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
				}
				break;
			case 11://[ピンチの始まり]
			case 12://[ターン開始..終了]
			case 13://[スキル終了後]
			case 14://[通常終了時]
			case 15://[メドレー途中リタイア時]
			case 16://[エンコール開始時]
			case 17://[コンティニュー開始時]
				// A supplied node URL replaces the stored preference before the state changes.
				if (d.Keys.Contains("user_node_url")) {
					string user_noge_url = d [ "user_node_url" ].ToString();
					Cute.CustomPreference.SetNodeServerURL(user_noge_url);
				}
				// The code is cast straight to the state enum, so the enum members for these codes
				// must share the numeric values 11 to 17.
				temp._liveErrorApiState = (LiveDefine.eLiveErrorApiState)nextApi;

				TempData.EventDeckData ed = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
				JsonData rootData = ResponseData [ "data" ];
				//パーティ加成情報
				if (rootData.Keys.Contains("param_rate_info")) {
					JsonData boost = rootData [ "param_rate_info" ];
					int center = boost["center_boost_rate"].ToInt();
					int singer = boost["singer_boost_rate"].ToInt();
					int dancer = boost["dancer_boost_rate"].ToInt();
					int actor = boost["actor_boost_rate"].ToInt();
					// Each rate at or above 1000 becomes (rate - 1000) / 10 with integer division,
					// so 1055 gives 5. A rate below 1000 leaves the previous bonus in place.
					if (center >= 1000) {
						ed.centerBonus = (center - 1000) / 10;
					}
					if (singer >= 1000) {
						ed.singerBonus = (singer - 1000) / 10;
					}
					if (dancer >= 1000) {
						ed.dancerBonus = (dancer - 1000) / 10;
					}
					if (actor >= 1000) {
						ed.performerBonus = (actor - 1000) / 10;
					}
				}
					
				break;
			case 21://ツアー誘惑中断コール
			case 22://ツアー誘惑終了時
			case 23://[誘惑別ユニット編成で成功した時]
				// Tour data is reloaded from storage before the state changes, and the play mode
				// is forced to tour.
				SingletonMonoBehaviour<LocalData>.instance.LoadTourData ();
				live.LoadTourPlayData ();
				// As with codes 11 to 17, the enum members must share the numeric values 21 to 23.
				temp._liveErrorApiState = (LiveDefine.eLiveErrorApiState)nextApi;
				temp._playMode = TempData.LiveTempData.eLivePlayMode.tour;
				//プレイ時間を削除
				if (live.step == LocalData.LivePlayData.eStep.TourPlaying) {
					save = true;
                    live.playMusicTime = 0f;
				}
				if (d.Keys.Contains("live_step")) {
					// When sent, live_step overwrites the temp tour step.
					temp._tourStep = ( CodeStage.AntiCheat.ObscuredTypes.ObscuredInt )d["live_step"].ToInt();
				}
					
				break;
			case 24://ツアー途中ピンチガチャでリロードアクセス時
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.PinyaRandomLot;
				break;
			default:
				// Any code not listed above clears the recovery state and wipes the local play
				// data.
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
				//ローカル
				switch (live.step) {
				case LocalData.LivePlayData.eStep.PartyStartSend:
				case LocalData.LivePlayData.eStep.PartyMatchingWait:
				case LocalData.LivePlayData.eStep.PartyMatchingExec:
				case LocalData.LivePlayData.eStep.PartyResultSend:
				case LocalData.LivePlayData.eStep.PartyEndWait:
				case LocalData.LivePlayData.eStep.PartyEndSend:
					live.ResetPartyPlayData (false);
					if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty ()) {
						LocalLiveData data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						data.ResetPartyPlayData (false);
					}
					break;
				case LocalData.LivePlayData.eStep.TourStart:
				case LocalData.LivePlayData.eStep.TourPlaying:
				case LocalData.LivePlayData.eStep.TourEnd:
				case LocalData.LivePlayData.eStep.TourBreak:
				case LocalData.LivePlayData.eStep.TourContinueSend:
					live.ResetTourPlayData (false);
					break;
				default:
					break;
				}
				// The general reset follows the mode-specific one, both in LocalData and, when
				// present, in LocalLiveData.
				live.Reset();
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty ()) {
					LocalLiveData data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					data.Reset ();
				}
				break;
			}

			// This block runs after the switch because the life check reads the state the switch
			// has just set.
			if (d.Keys.Contains("medley_step")) {
				SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyStep = (ObscuredInt)d ["medley_step"].ToInt ();
				// Steps 1 to 3 select the matching medley id as the current live detail id; any
				// other value leaves it unchanged.
				switch ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyStep) {
				case 1://次の曲
						live.liveDetailId = live.medleyLiveDetailId1;
					break;
				case 2:
						live.liveDetailId = live.medleyLiveDetailId2;
					break;
				case 3:
						live.liveDetailId = live.medleyLiveDetailId3;
					break;
				default:
					break;
				}
				//ライフが0の時は、更新しない。
				if (d.Keys.Contains("life")) {
					int recvLife = d ["life"].ToInt ();
					// A reply with life 0 during MedleyStart keeps the local value. A positive
					// life is also ignored while the state is MedleySetUnit or MedleyNext.
					if (recvLife > 0
					    && SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState != LiveDefine.eLiveErrorApiState.MedleySetUnit
					    && SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState != LiveDefine.eLiveErrorApiState.MedleyNext) {
						//ライフ変更
						live.life = recvLife;
					}
				}
				//進む時はセーブが必要なのですべてのケースで処理を通す
				save = true;
			}
			// Only the key's presence matters; its value is not read.
			if (d.Keys.Contains("is_continue")) {
				//コンティニュー実行
				save = true;
				live.isSuccessContinue = true;
			}
			// Without encore_type, the encore type is reset to 0 so that a previous reply's value
			// does not carry over.
			if (d.Keys.Contains("encore_type")) {
				temp._medleyEncoreType = (ObscuredInt)d ["encore_type"].ToInt();
			} else {
				temp._medleyEncoreType = (ObscuredInt)0;
			}
			if (d.Keys.Contains("recovery_jewel")) {
				SingletonMonoBehaviour<TempData>.instance.liveTemp._recoveryNeedJewel = (ObscuredInt)d ["recovery_jewel"].ToInt();
			}

			// One save covers all branches. LocalLiveData receives the medley step, live detail
			// id, life and continue flag only when LocalDataManager has an instance.
			if (save) {
				live.Save ();
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty ()) {
					LocalLiveData data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					data.medleyStep = SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyStep;
					data.liveDetailId = live.liveDetailId;
					data.life = live.life;
					data.isSuccessContinue = live.isSuccessContinue;
					data.Save ();
				}
			}

			return result;
		}
	}
}
