/*
 * Writes the state of a live in progress to the key-value save store, so that play can be resumed
 * after an interruption. It also exposes the medley, tour, party, pinya, tutorial and rehearsal
 * fields that go into that state. Save copies the general play state field by field under fixed
 * LIVEPLAY_ keys. The tour, party and pinya-popup writers each store only their own group, partly
 * taken from the live temp data singleton. The tour and party writers take isSave, so a caller can
 * stage several groups of Set calls and call the manager's Save once at the end.
 * SavePartyUserStatus reads back the viewer id slots that SavePartyPlayData writes, so it depends
 * on those slots having been stored first.
 */
using System;
using System.Collections.Generic;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// プレイシーンのデータを保持するローカルデータ
/// </summary>
namespace Stage
{
	public partial class LocalData : SingletonMonoBehaviour<LocalData>
	{
		// プレイ中のライブ情報を保存、取得するクラス
		// いつ何が原因で終了しても良いようライブプレイの開始
		// ライブで得た獲得ポイントはなどの各結果を
		// 更新されたタイミングでここに書き込む
		// そしてクリアしたら結果データに書き込む
		// リザルトに遷移した後に結果データからローカルデータのライブ情報を削除
		public partial class LivePlayData
		{
			/// <summary>
			/// Each property here passes straight through to its backing field. The values are
			/// ObscuredInt or ObscuredBool, which keep the number encoded in memory and convert
			/// implicitly to and from int or bool. Nothing reaches storage until Save or one of the
			/// other writers runs.
			/// </summary>
			public ObscuredInt medleyMaxCombo
			{
				get { return _medleyMaxCombo; }
				set { _medleyMaxCombo = value; }
			}

			public ObscuredInt medleyLotNum
			{
				get { return _medleyLotNum; }
				set { _medleyLotNum = value; }
			}

			public ObscuredInt life
			{
				get { return _life; }
				set { _life = value; }
			}

			public ObscuredInt lifeMax
			{
				get { return _lifeMax; }
				set { _lifeMax = value; }
			}

			public ObscuredInt notesNumber
			{
				get { return _notesNumber; }
				set { _notesNumber = value; }
			}

			public ObscuredInt medleyRetireFlag
			{
				get { return _medleyRetireFlag; }
				set { _medleyRetireFlag = value; }
			}

			public ObscuredInt tention
			{
				get { return _tention; }
				set { _tention = value; }
			}

			public ObscuredInt medleyStep
			{
				get { return _medleyStep; }
				set { _medleyStep = value; }
			}

			public ObscuredInt isMedleySelectedGroove
			{
				get { return _isMedleySelectedGroove; }
				set { _isMedleySelectedGroove = value; }
			}

			public ObscuredInt selectDifficulty
			{
				get { return _selectDifficulty; }
				set { _selectDifficulty = value; }
			}

			public ObscuredInt medleyTotalNotes
			{
				get { return _medleyTotalNotes; }
				set { _medleyTotalNotes = value; }
			}

			/// <summary>
			/// Setting a new array changes how many LIVEPLAY_MEDLEY_NOTES_NUM_ keys Save writes,
			/// because it writes one per element. Replacing a 3-element array with a 2-element one
			/// leaves an index-2 key from an earlier save as it was.
			/// </summary>
			public ObscuredInt[] medleyNotesNumArray
			{
				get { return _medleyNotesNumArray; }
				set { _medleyNotesNumArray = value; }
			}

			public ObscuredInt medleySRankScore
			{
				get { return _medleySRankScore; }
				set { _medleySRankScore = value; }
			}

			public ObscuredInt medleyMaxHakoyure
			{
				get { return _medleyMaxHakoyure; }
				set { _medleyMaxHakoyure = value; }
			}

			public ObscuredInt medleyType
			{
				get { return _medleyType; }
				set { _medleyType = value; }
			}

			/// <summary>
			/// This property has a getter only, so callers fill or clear the existing list in
			/// place. Save writes one indexed key per current element.
			/// </summary>
			public List<ObscuredInt> medleyUnitMemberSerialIdList
			{
				get { return _medleyUnitMemberSerialIdList; }
			}

			public List<ObscuredInt> medleyUnitMemberCardIdList
			{
				get { return _medleyUnitMemberCardIdList; }
			}

			/// <summary>
			/// Save always writes SAVE_TAP_ID_NUM supporter keys. It pads with 0 past the end of
			/// this list, and any elements beyond that count are not written.
			/// </summary>
			public List<ObscuredInt> supporterMemberSerialIdList
			{
				get { return _supporterMemberSerialIdList; }
			}

			public ObscuredInt medleyLiveDetailId1
			{
				get { return _medleyLiveDetailId1; }
				set { _medleyLiveDetailId1 = value; }
			}

			public ObscuredInt medleyLiveDetailId2
			{
				get { return _medleyLiveDetailId2; }
				set { _medleyLiveDetailId2 = value; }
			}

			public ObscuredInt medleyLiveDetailId3
			{
				get { return _medleyLiveDetailId3; }
				set { _medleyLiveDetailId3 = value; }
			}
			public ObscuredInt medleyVocalBonusPercent
			{
				get { return _medleyVocalBonusPercent; }
				set { _medleyVocalBonusPercent = value; }
			}
			public ObscuredInt medleyDanceBonusPercent
			{
				get { return _medleyDanceBonusPercent; }
				set { _medleyDanceBonusPercent = value; }
			}
			public ObscuredInt medleyVisualBonusPercent
			{
				get { return _medleyVisualBonusPercent; }
				set { _medleyVisualBonusPercent = value; }
			}

			/// <summary>
			/// Save writes only tourStep. The tourStepMax and tourLiveDetailId properties below are
			/// stored by SaveTourPlayData instead.
			/// </summary>
			public ObscuredInt tourStep
			{
				get { return _tourStep; }
				set { _tourStep = value; }
			}

			/// <summary>
			/// SaveTourPlayData also uses this value as the number of tour live slots to copy from
			/// the live temp list.
			/// </summary>
			public ObscuredInt tourStepMax
			{
				get { return _tourStepMax; }
				set { _tourStepMax = value; }
			}

			public ObscuredInt tourLiveDetailId
			{
				get { return _tourLiveDetailId; }
				set { _tourLiveDetailId = value; }
			}

			/// <summary>
			/// This enum is stored as its integer value under LIVEPLAY_NODE_STEP.
			/// </summary>
			public LocalData.LivePlayData.eNodeStep nodeStep
			{
				get { return _nodeStep; }
				set { _nodeStep = value; }
			}

			public ObscuredBool isPartySinglePlayed
			{
				get { return _isPartySinglePlayed; }
				set { _isPartySinglePlayed = value; }
			}

			/// <summary>
			/// This property has a getter only. SavePartyPlayData writes one
			/// PARTY_PLAY_UNIT_CARD_ID_ key per element, indexed from 0 in list order.
			/// </summary>
			public List<ObscuredInt> partyMemberLiveUnitIdList
			{
				get { return _partyMemberLiveUnitIdList; }
			}

			public ObscuredInt pinyaRandomFilterType
			{
				get { return _pinyaRandomFilterType; }
				set { _pinyaRandomFilterType = value; }
			}

			public ObscuredInt pinyaRequestCurrentSelectedLiveId
			{
				get { return _pinyaRequestCurrentSelectedLiveId; }
				set { _pinyaRequestCurrentSelectedLiveId = value; }
			}

			/// <summary>
			/// This flag is written only by SavePinyaRequestPopupInfo, not by Save.
			/// </summary>
			public ObscuredBool isPinyaRequestFirstConfirmPopupOpen
			{
				get { return _isPinyaRequestFirstConfirmPopupOpen; }
				set { _isPinyaRequestFirstConfirmPopupOpen = value; }
			}

			/// <summary>
			/// Save stores this flag as 1 or 0 through fnBToI, like the other ObscuredBool flags.
			/// </summary>
			public ObscuredBool isSaveError
			{
				get { return _isSaveError; }
				set { _isSaveError = value; }
			}

			public ObscuredInt liveTutorialId
			{
				get { return _liveTutorialId; }
				set { _liveTutorialId = value; }
			}

			public ObscuredBool isRehearsalPlay
			{
				get { return _isRehearsalPlay; }
				set { _isRehearsalPlay = value; }
			}

			// 各情報が差し変わったところで
			// ローカルに保存して更新していく
			public void Save()
			{
				// Each value is cast to a plain int or float before it is handed to the store, so
				// the stored keys hold ordinary numbers rather than the encoded form.
				Toolbox.SavedataManager.SetInt("LIVEPLAY_STEP", (int)_step);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_LIVE_START_TOKEN", (int)_liveStartToken);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_LIVE_PLAY_MODE", (int)_livePlayMode);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_LIVEID", (int)_liveId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_LIVEDETAILID", (int)_liveDetailId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_EVENT_ID", (int)_eventId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_EVENT_TYPE", (int)_eventType);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_EVENT_ITEM_RATIO", (int)_selectEventItemRatio);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_STAMINARATIO", (int)_selectStaminaRatio);

				// ゲスト選択
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_UNIT_ID", (int)_selectUnitId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_ID", (int)_selectGuestId);
				// Strings such as the guest name are stored as they are with SetString.
				Toolbox.SavedataManager.SetString("LIVEPLAY_SELECT_GUEST_NAME", _selectGuestName);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_RANK", (int)_selectGuestRank);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_LEVEL", (int)_selectGuestLevel);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_FRIEND_FLAG", (int)_selectGuestFriendFlag);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_SERIAL_ID", (int)_selectGuestSerialId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_EMBLEM_ID", (int)_selectGuestEmblemId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_ID", (int)_selectGuestCardId);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_EXP", (int)_selectGuestCardExp);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_LOVE", (int)_selectGuestCardLove);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_STEP", (int)_selectGuestCardStep);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL", (int)_selectGuestCardSkilLevel);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL", (int)_selectGuestCardPotentialVocal);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE", (int)_selectGuestCardPotentialDance);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL", (int)_selectGuestCardPotentialVisual);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE", (int)_selectGuestCardPotentialLife);

				Toolbox.SavedataManager.SetInt("LIVEPLAY_MISS", (int)_miss);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_BAD", (int)_bad);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_NICE", (int)_nice);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_GREAT", (int)_great);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_PERFECT", (int)_perfect);
				// The music and invincibility times are the float values in this method and go
				// through SetFloat.
				Toolbox.SavedataManager.SetFloat("LIVEPLAY_MUSIC_TIME", (float)_playMusicTime);
				Toolbox.SavedataManager.SetFloat("LIVEPLAY_INVINCIBLE_TIME", (float)_invincibleMusicTime);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_COMBO", (int)_combo);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_NOW_COMBO", (int)_nowCombo);
				Toolbox.SavedataManager.SetString("LIVEPLAY_CONTINUE_HASH", _continueHash);
				// Booleans are stored as integers through fnBToI rather than with SetBool.
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SUCCESS_CONTINUE", fnBToI(_isSuccessContinue));
				Toolbox.SavedataManager.SetInt("LIVEPLAY_NOW_COMBO", (int)_nowCombo);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SCORE", (int)_score);

				// This loop writes exactly SAVE_TAP_ID_NUM keys, from LIVEPLAY_TAP_NOTE_ID_0
				// upward, so _tapNoteIdArray must hold at least that many entries.
				for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
				{
					var key = string.Format("LIVEPLAY_TAP_NOTE_ID_{0}", i);
					Toolbox.SavedataManager.SetInt(key, (int)_tapNoteIdArray[i]);
				}

				Toolbox.SavedataManager.SetInt("LIVEPLAY_HAKOYURE", (int)_hakoyure);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_HAKOYURE_VALUE", (int)_hakoyureValue);

				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_MAX_COMBO", (int)_medleyMaxCombo);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_LOT_NUM", (int)_medleyLotNum);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_LIFE", (int)_life);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_LIFE_MAX", (int)_lifeMax);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_NOTES_NUMBER", (int)_notesNumber);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_RETIRE_FLAG", (int)_medleyRetireFlag);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_TENTION", (int)_tention);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_STEP", (int)_medleyStep);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE", (int)_isMedleySelectedGroove);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SELECT_DIFFICULTY", (int)_selectDifficulty);

				// A null array writes no notes-count keys at all, and any such keys from an
				// earlier save stay as they were.
				if (_medleyNotesNumArray != null)
				{
					for (int i = 0; i < _medleyNotesNumArray.Length; i++)
					{
						var key = string.Format("LIVEPLAY_MEDLEY_NOTES_NUM_{0}", i);
						Toolbox.SavedataManager.SetInt(key, (int)_medleyNotesNumArray[i]);
					}
				}

				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_TOTAL_NOTES", (int)_medleyTotalNotes);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_SRANK_SCORE", (int)_medleySRankScore);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_MAX_HAKOYURE", (int)_medleyMaxHakoyure);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_TYPE", (int)_medleyType);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_SELECTED_UNIT_ID", (int)_selectedMedleyUnitId);

				// These two medley lists write only as many indexed keys as they currently hold,
				// with no zero padding, unlike the supporter loop below.
				for (int i = 0; i < _medleyUnitMemberSerialIdList.Count; i++)
				{
					var key = string.Format("LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID_{0}", i);
					Toolbox.SavedataManager.SetInt(key, (int)_medleyUnitMemberSerialIdList[i]);
				}

				for (int i = 0; i < _medleyUnitMemberCardIdList.Count; i++)
				{
					var key = string.Format("LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID_{0}", i);
					Toolbox.SavedataManager.SetInt(key, (int)_medleyUnitMemberCardIdList[i]);
				}

				// Supporter slots use SAVE_TAP_ID_NUM as their count. If it were 5 and the list
				// held 3 ids, indices 0 to 2 would get the serial ids and indices 3 and 4 would
				// get 0, clearing earlier values.
				for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
				{
					var key = string.Format("LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID_{0}", i);
					if (i < _supporterMemberSerialIdList.Count)
					{
						Toolbox.SavedataManager.SetInt(key, (int)_supporterMemberSerialIdList[i]);
					}
					else
					{
						Toolbox.SavedataManager.SetInt(key, 0);
					}
				}

				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1", (int)_medleyLiveDetailId1);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2", (int)_medleyLiveDetailId2);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3", (int)_medleyLiveDetailId3);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT", (int)_medleyVocalBonusPercent);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT", (int)_medleyDanceBonusPercent);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT", (int)_medleyVisualBonusPercent);

				Toolbox.SavedataManager.SetInt("LIVEPLAY_NODE_STEP", (int)_nodeStep);

				// シングル用
				Toolbox.SavedataManager.SetInt("LIVEPLAY_SINGLE_PLAYED_FLAG", fnBToI(_isPartySinglePlayed));

				// ツアー用
				Toolbox.SavedataManager.SetInt("LIVEPLAY_TOUR_STEP", (int)_tourStep);

				// ピニャ用
				Toolbox.SavedataManager.SetInt("LIVEPLAY_PINYA_RANDOM_FILTER_TYPE", (int)_pinyaRandomFilterType);
				Toolbox.SavedataManager.SetInt("LIVEPLAY_PINYA_RANDOM_CURRENT_SELECT_LIVE_ID", (int)_pinyaRequestCurrentSelectedLiveId);

				// チュートリアル
				Toolbox.SavedataManager.SetInt("LIVE_TUTORIAL_ID", (int)_liveTutorialId);

				Toolbox.SavedataManager.SetInt("LIVE_IS_REHEARSAL", fnBToI(_isRehearsalPlay));

				Toolbox.SavedataManager.SetInt("LIVEPLAY_IS_SAVE_ERROR", fnBToI(_isSaveError));

				// This is called once, after every Set above, so the whole group is handed to the
				// store's Save in one step.
				Toolbox.SavedataManager.Save();
			}

			// パーティライブ用、プレイ後のスコアを保存
			public void SavePartyPlayData(bool isSave = true)
			{
				// Party members come from the live temp data, in a dictionary keyed by viewer id.
				// Each member's values go under keys suffixed with that member's position slot
				// number, not with the member's order in the dictionary.
				TempData.LiveTempData work = SingletonMonoBehaviour<TempData>.instance.liveTemp;

				var savedataManager = Toolbox.SavedataManager;
				var partyMemberList = work._partyUserList;

				foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> data in partyMemberList)
				{
					var viewerId = data.Key;
					var memberData = data.Value;
					var position = (int)memberData.position;

					savedataManager.SetInt(string.Format("PARTY_PLAY_VIEWER_ID_{0}", position), viewerId);
					savedataManager.SetString(string.Format("PARTY_PLAY_USER_NAME_{0}", position), memberData.userName);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_LEVEL_{0}", position), (int)memberData.userLevel);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_RANK_{0}", position), (int)memberData.userRank);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_SERIAL_ID_{0}", position), (int)memberData.cardSerialId);

					// スコアは自分とメンバーで取得方法が違うので分岐させている
					if (viewerId == Certification.ViewerId)
					{
						// For the local player, the score and max combo come from the live temp
						// totals of this device's own play. For other members they come from each
						// member's PartyUserInfo entry.
						savedataManager.SetInt(string.Format("PARTY_PLAY_SCORE_{0}", position), (int)work._score);
						savedataManager.SetInt(string.Format("PARTY_PLAY_MAX_COMBO_{0}", position), (int)work._combo);
					}
					else
					{
						savedataManager.SetInt(string.Format("PARTY_PLAY_SCORE_{0}", position), (int)memberData.score);
						savedataManager.SetInt(string.Format("PARTY_PLAY_MAX_COMBO_{0}", position), (int)memberData.maxCombo);
					}

					savedataManager.SetInt(string.Format("PARTY_PLAY_COMBO_{0}", position), (int)memberData.combo);
					savedataManager.SetInt(string.Format("PARTY_PLAY_EVENT_POINT_{0}", position), (int)memberData.eventPoint);
					savedataManager.SetInt(string.Format("PARTY_PLAY_EMBLEM_ID_{0}", position), (int)memberData.emblemId);
					savedataManager.SetInt(string.Format("PARTY_PLAY_COSTUME_ID_{0}", position), (int)memberData.costumeId);
					savedataManager.SetInt(string.Format("PARTY_PLAY_IS_FRIEND_{0}", position), fnBToI(memberData.isFriend));
					savedataManager.SetInt(string.Format("PARTY_PLAY_IS_HOST_{0}", position), fnBToI(memberData.isHost));
					savedataManager.SetInt(string.Format("PARTY_PLAY_ROOM_VOCAL_{0}", position), (int)memberData.roomEffectVocal);
					savedataManager.SetInt(string.Format("PARTY_PLAY_ROOM_DANCE_{0}", position), (int)memberData.roomEffectDance);
					savedataManager.SetInt(string.Format("PARTY_PLAY_ROOM_VISUAL_{0}", position), (int)memberData.roomEffectVisual);

					// Card values are read from cardData. The potential array is indexed by the
					// parameter type enum cast to int, so it needs an element for each of VOCAL,
					// DANCE, VISUAL and LIFE.
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_ID_{0}", position), (int)memberData.cardData.GetCardId());
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_EXP_{0}", position), (int)memberData.cardData.exp);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_STEP_{0}", position), (int)memberData.cardData.step);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_LOVE_{0}", position), (int)memberData.cardData.love);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_SKILL_LEVEL_{0}", position), (int)memberData.cardData.GetLiveSkillLevel());
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_VOCAL_{0}", position), (int)memberData.cardData.potential[(int)TempData.Due.eParamType.VOCAL]);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_DANCE_{0}", position), (int)memberData.cardData.potential[(int)TempData.Due.eParamType.DANCE]);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_VISUAL_{0}", position), (int)memberData.cardData.potential[(int)TempData.Due.eParamType.VISUAL]);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_LIFE_{0}", position), (int)memberData.cardData.potential[(int)TempData.Due.eParamType.LIFE]);
				}

				// Unit card ids are indexed by list order from 0, independent of member positions,
				// and only as many keys as the list holds are written.
				for (int i = 0; i < _partyMemberLiveUnitIdList.Count; i++)
				{
					savedataManager.SetInt(string.Format("PARTY_PLAY_UNIT_CARD_ID_{0}", i), (int)_partyMemberLiveUnitIdList[i]);
				}

				// With isSave false the values are only set on the manager, and a later Save call
				// is needed to store them.
				if (isSave)
				{
					savedataManager.Save();
				}
			}

			// ツアーライブ用、保存
			public void SaveTourPlayData(bool isSave = true)
			{
				TempData.LiveTempData work = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				SavedataManager savedataManager = Toolbox.SavedataManager;

				// The implicit ObscuredInt conversion gives the number of tour lives to copy, so
				// work._tourLiveList must have at least this many entries.
				int tourLiveNum = _tourStepMax;

				// 詳細の保存
				savedataManager.SetInt("LIVEPLAY_TOUR_STEP_MAX", _tourStepMax);
				// These two values are written here rather than in Save, together with the
				// per-live slots below.
				savedataManager.SetInt("LIVEPLAY_TOUR_LIVE_DETAIL_ID", _tourLiveDetailId);

				// ツアー情報を保存
				for (int i = 0; i < tourLiveNum; i++)
				{
					TempData.LiveTempData.TourLiveInfo tourLiveInfo = work._tourLiveList[i];

					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_ID_{0}", i), tourLiveInfo.liveId);
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_DETAIL_ID_{0}", i), tourLiveInfo.liveDetailId);
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_UNIT_ID_{0}", i), tourLiveInfo.settingUnit);
					// Each tour live stores exactly five member serial ids and five dress ids, so
					// both lists need at least five entries.
					for (int j = 0; j < 5; j++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_SERIAL_ID_{0}_{1}", i, j), tourLiveInfo.liveSerialIdList[j]);
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_DRESS_ID_{0}_{1}", i, j), tourLiveInfo.liveDressIdList[j]);
					}

					// Supporter ids are written up to the list's count, and the next loop pads the
					// remaining slots with 0 up to SAVE_TAP_ID_NUM. A list longer than
					// SAVE_TAP_ID_NUM still has every element written.
					int scoreidnuminworkbuf = tourLiveInfo.supporterSerialIdList.Count;

					for (int j = 0; j < scoreidnuminworkbuf; j++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_SUPPORT_MEMBER_SERIAL_ID_{0}_{1}", i, j), tourLiveInfo.supporterSerialIdList[j]);
					}

					for (int j = scoreidnuminworkbuf; j < SAVE_TAP_ID_NUM; j++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_SUPPORT_MEMBER_SERIAL_ID_{0}_{1}", i, j), 0);
					}
				}

				// クリアしたツアーライブの情報は空にしておく
				for (int i = tourLiveNum; i < 3; i++)
				{
					// Slots from tourLiveNum up to index 2 are zeroed. With _tourStepMax at 2 only
					// slot 2 is cleared, with 3 or more no slot is cleared, and with 0 all three
					// slots are cleared.
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_ID_{0}", i), 0);
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_DETAIL_ID_{0}", i), 0);
					for (int j = 0; j < 5; j++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_SERIAL_ID_{0}_{1}", i, j), 0);
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_DRESS_ID_{0}_{1}", i, j), 0);
					}
					for (int j = 0; j < SAVE_TAP_ID_NUM; j++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_SUPPORT_MEMBER_SERIAL_ID_{0}_{1}", i, j), 0);
					}
				}

				// This is the same deferred-save choice as in the party writer: without isSave the
				// values stay staged until someone calls Save.
				if (isSave)
				{
					savedataManager.Save();
				}
			}

			// 現在のパーティライブのスコアを保存
			public void SavePartyScoreResultData(List<TempData.LiveTempData.PartyUserInfo> partyUserList, bool isSave = true)
			{
				// Only score, max combo and user status are overwritten for each position. The
				// other PARTY_PLAY_ fields written by SavePartyPlayData stay as they were.
				var savedataManager = Toolbox.SavedataManager;

				for (int i = 0; i < partyUserList.Count; i++)
				{
					savedataManager.SetInt(string.Format("PARTY_PLAY_SCORE_{0}", partyUserList[i].position), (int)partyUserList[i].score);
					savedataManager.SetInt(string.Format("PARTY_PLAY_MAX_COMBO_{0}", partyUserList[i].position), (int)partyUserList[i].maxCombo);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_STATUS_{0}", partyUserList[i].position), (int)partyUserList[i].userStatus);
				}

				// あとでコールするので呼ばない場合もある
				if (isSave)
				{
					savedataManager.Save();
				}
			}

			// パーティーユーザの進行状態を保存する
			public void SavePartyUserStatus(Dictionary<int, TempData.LiveTempData.ePartyUserStep> partyUserStatusDic, bool isSave = true)
			{
				var savedataManager = Toolbox.SavedataManager;

				// The status dictionary is keyed by viewer id, but status keys are per position.
				// So this first rebuilds a viewer id to position map from the
				// PARTY_PLAY_VIEWER_ID_ slots already in the store.
				Dictionary<int, int> partyUserDic = new Dictionary<int, int>();
				for (int i = 0; i < (int)TempData.LiveTempData.eMember.Num; i++)
				{
					var viewerId = savedataManager.GetInt(string.Format("PARTY_PLAY_VIEWER_ID_{0}", i), 0);
					// A stored 0, or a missing key read with the default 0, marks an empty slot
					// and is skipped.
					if (viewerId == 0)
					{
						continue;
					}

					var position = i;

					// If one viewer id appears in two slots, the lower position wins. For example,
					// slots 0:101, 1:0, 2:205 and 3:101 give the map {101:0, 205:2}.
					if (!partyUserDic.ContainsKey(viewerId))
					{
						partyUserDic.Add(viewerId, position);
					}
				}

				foreach (KeyValuePair<int, TempData.LiveTempData.ePartyUserStep> data in partyUserStatusDic)
				{
					var viewerId = data.Key;

					// Statuses for viewers not found in any stored slot are dropped. So this
					// writes nothing for a viewer until that viewer's id has been stored in a
					// slot.
					if (!partyUserDic.ContainsKey(viewerId))
					{
						continue;
					}

					var position = partyUserDic[viewerId];
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_STATUS_{0}", position), (int)data.Value);
				}

				// あとでコールするので呼ばない場合もある
				if (isSave)
				{
					savedataManager.Save();
				}
			}

			// ピニャリクエストフラグを保存
			public void SavePinyaRequestPopupInfo()
			{
				var savedataManager = Toolbox.SavedataManager;

				// The flag goes through SetBool here, unlike the fnBToI integers in Save, and this
				// method calls the manager's Save straight away with no isSave option.
				Toolbox.SavedataManager.SetBool("LIVEPLAY_PINYA_REQUEST_FIRST_CONFIRM_POPUP_OPEN", _isPinyaRequestFirstConfirmPopupOpen);

				savedataManager.Save();
			}
		}
	}
}
