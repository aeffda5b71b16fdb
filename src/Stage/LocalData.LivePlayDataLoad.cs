/*
 * Restores an interrupted live-play session from the key-value store in
 * Cute.Toolbox.SavedataManager. Load reads every scalar, array and list field back under fixed
 * "LIVEPLAY_" keys and copies a few values into TempData's liveTemp. LoadPartyPlayData and
 * LoadTourPlayData rebuild the per-slot party members and the tour legs inside liveTemp.
 * GetLoadPartyUserStatus reads only the viewer IDs and statuses from the same party keys.
 * ResetScore clears the in-memory judgement and combo state. A key that was never written reads
 * back as its default (0, 0.0f, empty string or false), so an empty store yields a zeroed session.
 */
using Cute;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public partial class LocalData : SingletonMonoBehaviour<LocalData>
    {
        /// <summary>
        /// ライブプレイ画面データ
        /// </summary>
        public partial class LivePlayData
        {
            /// <summary>
            /// ライブプレイデータのローカル保存からのロード
            /// ライブプレイ開始時に最初に読み込む部分
            /// </summary>
            public void Load()
            {
                // The stored int is cast to eStep without a range check, so an unsaved key becomes
                // whichever enum member has value 0. Each key string must match the one used when
                // saving, because a mismatched key silently returns the default instead of
                // failing.
                _step = (LocalData.LivePlayData.eStep)Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_STEP", 0);

                _liveStartToken   = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_LIVE_START_TOKEN", 0);
                _livePlayMode     = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_LIVE_PLAY_MODE", 0);
                _liveId           = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_LIVEID", 0);
                _liveDetailId     = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_LIVEDETAILID", 0);
                _eventId          = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_EVENT_ID", 0);
                _eventType        = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_EVENT_TYPE", 0);
                _selectEventItemRatio = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_EVENT_ITEM_RATIO", 0);
                _selectStaminaRatio   = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_STAMINARATIO", 0);
                _selectUnitId     = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_UNIT_ID", 0);
                _selectGuestId    = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_ID", 0);
                // The guest name defaults to string.Empty rather than null, so later string use
                // does not need a null check.
                _selectGuestName	  = Cute.Toolbox.SavedataManager.GetString("LIVEPLAY_SELECT_GUEST_NAME", string.Empty);
                _selectGuestRank  = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_RANK", 0);
                _selectGuestLevel = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_LEVEL", 0);
                _selectGuestFriendFlag = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_FRIEND_FLAG", 0);
                _selectGuestSerialId   = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_SERIAL_ID", 0);

                _selectGuestEmblemId = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_EMBLEM_ID", 0);
                _selectGuestCardId = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_ID", 0);
                _selectGuestCardExp = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_EXP", 0);
                _selectGuestCardLove = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_LOVE", 0);
                _selectGuestCardStep = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_STEP", 0);
                _selectGuestCardSkilLevel = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL", 0);
                _selectGuestCardPotentialVocal = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL", 0);
                _selectGuestCardPotentialDance = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE", 0);
                _selectGuestCardPotentialVisual = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL", 0);
                _selectGuestCardPotentialLife = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE", 0);

                // Per-judgement counts are restored so a resumed live continues from the counts
                // reached before the interruption.
                _miss    = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MISS", 0);
                _bad     = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_BAD", 0);
                _nice    = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_NICE", 0);
                _great   = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_GREAT", 0);
                _perfect = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_PERFECT", 0);

                // Music position and invincible time are the only values stored as floats, and
                // both default to 0.0f.
                _playMusicTime = Cute.Toolbox.SavedataManager.GetFloat("LIVEPLAY_MUSIC_TIME", 0.0f);
                _invincibleMusicTime = Cute.Toolbox.SavedataManager.GetFloat("LIVEPLAY_INVINCIBLE_TIME", 0.0f);

                _combo    = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_COMBO", 0);
                _nowCombo = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_NOW_COMBO", 0);

                _continueHash  = Cute.Toolbox.SavedataManager.GetString("LIVEPLAY_CONTINUE_HASH", string.Empty);
                // Flags are stored as ints and only the value 1 reads as true, so 0, 2 or a
                // missing key all give false.
                _isSuccessContinue = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SUCCESS_CONTINUE", 0) == 1;

                _score = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SCORE", 0);

                // Keys carry the slot index as a suffix, e.g. slot 0 is "LIVEPLAY_TAP_NOTE_ID_0".
                // _tapNoteIdArray must hold at least SAVE_TAP_ID_NUM elements, or the indexer
                // throws.
                for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
                {
                    _tapNoteIdArray[i] = Cute.Toolbox.SavedataManager.GetInt(string.Format("LIVEPLAY_TAP_NOTE_ID_{0}", i), 0);
                }

                _hakoyure	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_HAKOYURE", 0);
                _hakoyureValue	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_HAKOYURE_VALUE", 0);
                _medleyMaxCombo	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_MAX_COMBO", 0);
                _medleyLotNum	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_LOT_NUM", 0);
                _life = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_LIFE", 0);
                _lifeMax = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_LIFE_MAX", 0);
                _notesNumber   = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_NOTES_NUMBER", 0);
                _medleyRetireFlag = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_RETIRE_FLAG", 0);
                _tention = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_TENTION", 0);
                _medleyStep = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_STEP", 0);
                _isMedleySelectedGroove = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE", 0);

                _selectDifficulty = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SELECT_DIFFICULTY", 0);
                // A null medley array skips these keys entirely. Otherwise the array's current
                // length decides how many indexed keys are read, so it must already have the
                // length that was saved.
                if (_medleyNotesNumArray != null)
                {
                    for (int i = 0; i < _medleyNotesNumArray.Length; i++)
                    {
                        _medleyNotesNumArray[i] = Cute.Toolbox.SavedataManager.GetInt(string.Format("LIVEPLAY_MEDLEY_NOTES_NUM_{0}", i), 0);
                    }
                }
                _medleyTotalNotes  = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_TOTAL_NOTES", 0);
                _medleySRankScore  = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_SRANK_SCORE", 0);
                _medleyMaxHakoyure = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_MAX_HAKOYURE", 0);
                _medleyType        = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_TYPE", 0);

                _selectedMedleyUnitId = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_SELECTED_UNIT_ID", 0);
                // Clearing first keeps repeated Load calls from appending to old data. The list
                // always ends with exactly 5 entries, zeros included.
                _medleyUnitMemberSerialIdList.Clear();
                for (int i = 0; i < 5; i++)
                {
                    _medleyUnitMemberSerialIdList.Add(Cute.Toolbox.SavedataManager.GetInt(string.Format("LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID_{0}", i), 0));
                }
                _medleyUnitMemberCardIdList.Clear();
                for (int i = 0; i < 5; i++)
                {
                    _medleyUnitMemberCardIdList.Add(Cute.Toolbox.SavedataManager.GetInt(string.Format("LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID_{0}", i), 0));
                }

                // Only positive IDs are kept, so the list can be shorter than SAVE_TAP_ID_NUM and
                // loses the slot each ID came from. For example, saved values 0, 12, 0, 7 give the
                // list [12, 7].
                _supporterMemberSerialIdList.Clear();
                for (int i = 0; i < SAVE_TAP_ID_NUM; ++i)
                {
                    int id = Cute.Toolbox.SavedataManager.GetInt(string.Format("LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID_{0}", i), 0);
                    if (id > 0)
                    {
                        _supporterMemberSerialIdList.Add(id);
                    }
                }

                _medleyLiveDetailId1	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1", 0);
                _medleyLiveDetailId2	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2", 0);
                _medleyLiveDetailId3	= Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3", 0);

                _medleyVocalBonusPercent = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT", 0);
                _medleyDanceBonusPercent = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT", 0);
                _medleyVisualBonusPercent = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT", 0);

                // This is an unchecked cast like _step, so a missing key maps to the eNodeStep
                // member with value 0.
                _nodeStep = (LocalData.LivePlayData.eNodeStep)Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_NODE_STEP", 0);
                _isPartySinglePlayed = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_SINGLE_PLAYED_FLAG", 0) == 1;

                //ツアー
                _tourStep = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_TOUR_STEP", 0);
                _tourLiveDetailId = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_TOUR_LIVE_DETAIL_ID", 0);

                //ピニャランダム用
                _pinyaRandomFilterType = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_PINYA_RANDOM_FILTER_TYPE", 0);
                _pinyaRequestCurrentSelectedLiveId = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_PINYA_RANDOM_CURRENT_SELECT_LIVE_ID", 0);
                // The selected live ID is copied into TempData, and random-select mode is turned
                // on whenever that ID is nonzero.
                SingletonMonoBehaviour<TempData>.instance.liveTemp._pinyaRequestCurrentSelectedLiveId = _pinyaRequestCurrentSelectedLiveId;
                SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect = (_pinyaRequestCurrentSelectedLiveId != 0);

                //チュートリアル
                _liveTutorialId = Cute.Toolbox.SavedataManager.GetInt("LIVE_TUTORIAL_ID", 0);

                // The tutorial and rehearsal keys use a "LIVE_" prefix instead of "LIVEPLAY_", so
                // they must be saved under exactly these names.
                _isRehearsalPlay = Cute.Toolbox.SavedataManager.GetInt("LIVE_IS_REHEARSAL", 0) == 1;

                _isSaveError = Cute.Toolbox.SavedataManager.GetInt("LIVEPLAY_IS_SAVE_ERROR", 0) == 1;

				//ライブ所属ユニット
				SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId = SingletonMonoBehaviour<LocalData>.instance.livePlay.selectUnitId;
			}

			/// <summary>
			/// Walks 5 party slots and skips each slot whose viewer ID is 0. For the other slots it
			/// reads profile, score, room-effect and card values and builds a PartyUserInfo that
			/// uses the slot index as its position. It then stores that user in liveTemp keyed by
			/// viewer ID and writes its card and dress into the slot arrays. Finally it refills the
			/// unit card ID list for all 5 slots.
			/// </summary>
			public void LoadPartyPlayData()
			{
				var temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				var savedata = Cute.Toolbox.SavedataManager;

				for (int i = 0; i < 5; i++)
				{
					int viewerId = savedata.GetInt(string.Format("PARTY_PLAY_VIEWER_ID_{0}", i), 0);
					// An empty slot is skipped before any other key is read, so whatever liveTemp
					// already holds for that slot stays unchanged.
					if (viewerId == 0)
					{
						continue;
					}

					string name = savedata.GetString(string.Format("PARTY_PLAY_USER_NAME_{0}", i), string.Empty);
					// The slot index becomes the user's position, which is later used to index
					// _dressID and the unit card data, so it stays within 0 to 4.
					int pos = i;
					int level = savedata.GetInt(string.Format("PARTY_PLAY_USER_LEVEL_{0}", i), 0);
					int rank = savedata.GetInt(string.Format("PARTY_PLAY_USER_RANK_{0}", i), 0 );
					int serialId = savedata.GetInt(string.Format("PARTY_PLAY_CARD_SERIAL_ID_{0}", i ), 0);
					int score = savedata.GetInt(string.Format("PARTY_PLAY_SCORE_{0}", i), 0);
					int combo = savedata.GetInt(string.Format("PARTY_PLAY_COMBO_{0}", i), 0);
					int maxCombo = savedata.GetInt(string.Format("PARTY_PLAY_MAX_COMBO_{0}", i), 0);
					int eventPoint = savedata.GetInt(string.Format("PARTY_PLAY_EVENT_POINT_{0}", i), 0);
					int emblemId = savedata.GetInt(string.Format("PARTY_PLAY_EMBLEM_ID_{0}", i), 0);
					int costumeId = savedata.GetInt(string.Format("PARTY_PLAY_COSTUME_ID_{0}", i), 0);
					bool isFriend = savedata.GetInt(string.Format("PARTY_PLAY_IS_FRIEND_{0}", i), 0) == 1;
					int userStatus = savedata.GetInt(string.Format("PARTY_PLAY_USER_STATUS_{0}", i), 0);
					bool isHost = savedata.GetInt(string.Format("PARTY_PLAY_IS_HOST_{0}", i), 0) == 1;

					int vocal = savedata.GetInt(string.Format("PARTY_PLAY_ROOM_VOCAL_{0}", i), 0);
					int dance = savedata.GetInt(string.Format("PARTY_PLAY_ROOM_DANCE_{0}", i), 0);
					int visual = savedata.GetInt(string.Format("PARTY_PLAY_ROOM_VISUAL_{0}", i), 0);

					int cardId = savedata.GetInt(string.Format("PARTY_PLAY_CARD_ID_{0}", i), 0);
					int cardExp = savedata.GetInt(string.Format("PARTY_PLAY_CARD_EXP_{0}", i), 0);
					int cardStep = savedata.GetInt(string.Format("PARTY_PLAY_CARD_STEP_{0}", i), 0);
					int cardLove = savedata.GetInt(string.Format("PARTY_PLAY_CARD_LOVE_{0}", i), 0);
					int cardSkillLv = savedata.GetInt(string.Format("PARTY_PLAY_CARD_SKILL_LEVEL_{0}", i), 0);
					int cardPmV = savedata.GetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_VOCAL_{0}", i), 0);
					int cardPmD = savedata.GetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_DANCE_{0}", i), 0);
					int cardPmVi = savedata.GetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_VISUAL_{0}", i), 0);
					int cardPmL = savedata.GetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_LIFE_{0}", i), 0);

					var user = new TempData.LiveTempData.PartyUserInfo(pos, name, level, serialId, score);
					user.userRank = rank;
					user.eventPoint = eventPoint;
					user.emblemId = emblemId;
					user.costumeId = costumeId;
					user.isFriend = isFriend;
					user.userStatus = userStatus;
					user.isHost = isHost;
					user.combo = combo;
					user.maxCombo = maxCombo;
					user.roomEffectVocal = vocal;
					user.roomEffectDance = dance;
					user.roomEffectVisual = visual;

					// Card fields are applied only when a card ID was saved. With cardId 0 the
					// cardData keeps whatever the PartyUserInfo constructor gave it.
					if (cardId != 0)
					{
						user.cardData.SetCardId(cardId);
						user.cardData.exp = cardExp;
						user.cardData.step = cardStep;
						user.cardData.love = cardLove;
						user.cardData.SetLiveSkillLevel(cardSkillLv);
						user.cardData.SetPotential(GameDefine.ePotentialType.Vocal, cardPmV);
						user.cardData.SetPotential(GameDefine.ePotentialType.Dance, cardPmD);
						user.cardData.SetPotential(GameDefine.ePotentialType.Visual, cardPmVi);
						user.cardData.SetPotential(GameDefine.ePotentialType.Life, cardPmL);
					}

					// Replacing an existing entry, instead of always calling Add, prevents an
					// ArgumentException when the dictionary already holds this viewer from an
					// earlier load. If two slots share a viewer ID, the later slot wins in the
					// dictionary, but both slots still write their card and dress below.
					if (temp._partyUserList.ContainsKey(viewerId))
					{
						temp._partyUserList[viewerId] = user;
					}
					else
					{
						temp._partyUserList.Add(viewerId, user);
					}

					// The card data and costume are placed by the user's position, so the slot
					// arrays line up with the saved slot order.
					temp.SetUnitCardData((int)user.position, user.cardData);
					temp._dressID[(int)user.position] = (int)user.costumeId;
				}

				// The list is cleared and refilled with exactly 5 IDs, whether or not a slot had a
				// viewer. Each ID is mirrored into temp._unitCardId[i], which needs at least 5
				// elements.
				_partyMemberLiveUnitIdList.Clear();
				for (int i = 0; i < 5; i++)
				{
					_partyMemberLiveUnitIdList.Add(savedata.GetInt(string.Format("PARTY_PLAY_UNIT_CARD_ID_{0}", i), 0));
					// 表示用にユニットのカードIDを設定する。
					temp._unitCardId[i] = (int)_partyMemberLiveUnitIdList[i];
				}
			}

			/// <summary>
			/// Clears the tour data in liveTemp, reads the leg count and the current detail ID, and
			/// then fills one _tourLiveList entry per leg. Each leg gets its live IDs, unit, 5
			/// member serial and dress IDs, and positive supporter IDs. _tourLiveList must already
			/// hold at least _tourStepMax entries, since the loop indexes it directly.
			/// </summary>
			public void LoadTourPlayData()
			{
				var temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				temp.TourDataClear();

				Cute.SavedataManager savedata = Cute.Toolbox.SavedataManager;
				_tourStepMax = savedata.GetInt("LIVEPLAY_TOUR_STEP_MAX", 0);
				// This key is also read in Load, and this call refreshes the same field from it.
				_tourLiveDetailId = savedata.GetInt("LIVEPLAY_TOUR_LIVE_DETAIL_ID", 0);

				// A saved maximum of 0, or a missing key, runs no iterations and leaves the tour
				// list as TourDataClear left it.
				for (int i = 0; i < _tourStepMax; i++)
				{
					var info = temp._tourLiveList[i];
					info.liveId = savedata.GetInt(string.Format("LIVEPLAY_TOUR_LIVE_ID_{0}", i), 0);
					info.liveDetailId = savedata.GetInt(string.Format("LIVEPLAY_TOUR_LIVE_DETAIL_ID_{0}", i), 0);
					info.settingUnit = savedata.GetInt(string.Format("LIVEPLAY_TOUR_LIVE_UNIT_ID_{0}", i), 0);

					// Clearing stops a leg's lists from keeping entries from before this load.
					// After the loops each member list has exactly 5 entries, while the supporter
					// list has only the positive IDs.
					info.liveSerialIdList.Clear();
					info.liveDressIdList.Clear();
					info.supporterSerialIdList.Clear();

					for (int j = 0; j < 5; j++)
					{
						// Keys carry two indexes, leg then member, e.g. leg 1 member 3 reads
						// "LIVEPLAY_TOUR_UNIT_MEMBER_SERIAL_ID_1_3".
						int serialId = savedata.GetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_SERIAL_ID_{0}_{1}", i, j), 0);
						int dressId = savedata.GetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_DRESS_ID_{0}_{1}", i, j), 0);
						info.liveSerialIdList.Add(serialId);
						info.liveDressIdList.Add(dressId);
					}
					for(int j = 0; j < SAVE_TAP_ID_NUM; ++j)
					{
						int id = savedata.GetInt(string.Format("LIVEPLAY_TOUR_SUPPORT_MEMBER_SERIAL_ID_{0}_{1}", i, j), 0);
						if(id > 0)
						{
							info.supporterSerialIdList.Add(id);
						}
					}
					// The filled info is written back into its list slot, so the update is stored
					// whether the element type is a value type or a reference type.
					temp._tourLiveList[i] = info;
				}
			}
			/// <summary>
			/// パーティ情報からViewerIDと紐付いているユーザーステータスを取得する。
			/// </summary>
			public Dictionary<int, int> GetLoadPartyUserStatus()
			{
				// Works in two passes. The first pass maps each nonzero viewer ID to the first
				// slot where it appears. The second pass reads the status saved for that slot. For
				// example, if slots 0 and 2 both hold viewer 700, the result is 700 paired with
				// PARTY_PLAY_USER_STATUS_0. When every slot is empty, it returns an empty
				// dictionary.
				Cute.SavedataManager savedata = Cute.Toolbox.SavedataManager;
				var partyPositionByViewerID = new Dictionary<int, int>();
				var partyUserStatusByViewerID = new Dictionary<int, int>();
				for (int i = 0; i < 5; i++)
				{
					int viewerId = savedata.GetInt(string.Format("PARTY_PLAY_VIEWER_ID_{0}", i), 0);
					if (viewerId == 0)
					{
						continue;
					}
					int position = i;
					// Keeping only the first occurrence means a duplicated viewer ID takes its
					// position from the lowest slot index.
					if (!partyPositionByViewerID.ContainsKey(viewerId))
					{
						partyPositionByViewerID.Add(viewerId, position);
					}
				}
				foreach (var pair in partyPositionByViewerID)
				{
					var viewerId = pair.Key;
					var position = partyPositionByViewerID[viewerId];
					int userStatus = savedata.GetInt(string.Format("PARTY_PLAY_USER_STATUS_{0}", position), 0);
					if (!partyUserStatusByViewerID.ContainsKey(viewerId))
					{
						partyUserStatusByViewerID.Add(viewerId, userStatus);
					}
				}
				return partyUserStatusByViewerID;
			}

			/// <summary>
			/// ピニャリクエスト初回確認ポップアップ開いたことがあるか
			/// </summary>
			public void LoadPinyaRequestFirstConfirmPopupInfo()
			{
				// Uses GetBool with a false default, so the popup counts as never opened until the
				// flag has been saved.
				_isPinyaRequestFirstConfirmPopupOpen = Cute.Toolbox.SavedataManager.GetBool("LIVEPLAY_PINYA_REQUEST_FIRST_CONFIRM_POPUP_OPEN", false);
			}

			/// <summary>
			/// スコアのリセット
			/// </summary>
			public void ResetScore()
			{
				// Resets only the in-memory fields and writes nothing to SavedataManager. Life,
				// music time, medley, tour and selection fields are left unchanged.
				_miss	= 0;
				_bad	= 0;
				_nice	= 0;
				_great	= 0;
				_perfect= 0;

				_combo		= 0;
				_nowCombo	= 0;

				_score		= 0;
				_tention	= 0;

				_hakoyure = 0;
				_hakoyureValue = 0;
				_medleyMaxCombo = 0;

				_notesNumber	= 0;

				// Tap note IDs are zeroed over the same SAVE_TAP_ID_NUM range that Load reads.
				for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
				{
					_tapNoteIdArray[i] = 0;
				}

				// コンティニュー復帰用情報初期化
				_continueHash = string.Empty;
				// Clearing the hash and flag together keeps a reset score from being paired with
				// continue data from an earlier attempt.
				_isSuccessContinue = false;
			}
		}
    }
}
