/*
 * Holds the reset and settings logic for two nested parts of LocalData. LivePlayData returns the
 * in-progress live state to its defaults. It also zeroes the party and tour keys in
 * Toolbox.SavedataManager, keeps a short history of tapped note ids and replaces its member-id
 * lists with copies of caller lists. OptionData holds sound, live, control, notice and MV settings
 * behind plain accessors. Its helpers rebuild the per-entry song-speed table from
 * MasterDataManager and pass quality levels to Cute.QualityManager. Reset writes through Save()
 * after changing fields; the two save-key resets write only when isSave is true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;

namespace Stage
{
	public partial class LocalData : SingletonMonoBehaviour<LocalData>
	{
		public partial class LivePlayData
		{

			/// <summary>
			/// Puts every per-live field back to its start value and then calls Save(). Most
			/// counters go to 0, but the two select ratios go to 100 and the guest emblem id to
			/// 1000001. _partyMemberLiveUnitIdList is not cleared here; SetPartyUnitMemberCardId
			/// replaces its contents.
			/// </summary>
			public void Reset()
			{
				//ライブ情報リセット
				_step = eStep.None;
				_nodeStep = eNodeStep.None;
				_liveStartToken = 0;
				_livePlayMode = 0;
				_liveId = 0;
				_liveDetailId = 0;
				_eventId = 0;
				_eventType = 0;
				_selectEventItemRatio = 100;
				_selectStaminaRatio = 100;
				_selectGuestId = 0;
				_selectGuestName = string.Empty;
				_selectGuestRank = 0;
				_selectGuestLevel = 0;
				_selectGuestFriendFlag = 0;
				_selectGuestSerialId = 0;
				_selectGuestEmblemId = 1000001;
				_selectGuestCardId = 0;
				_selectGuestCardExp = 0;
				_selectGuestCardLove = 0;
				_selectGuestCardStep = 0;
				_selectGuestCardSkilLevel = 0;
				_selectGuestCardPotentialVocal = 0;
				_selectGuestCardPotentialDance = 0;
				_selectGuestCardPotentialVisual = 0;
				_selectGuestCardPotentialLife = 0;

				// The medley notes array may be null, so it is zeroed only if it exists. Its
				// length is kept and each slot is set to 0.
				if (_medleyNotesNumArray != null)
				{
					for (int i = 0; i < _medleyNotesNumArray.Length; i++)
					{
						_medleyNotesNumArray[i] = 0;
					}
				}

				// Expects _tapNoteIdArray to hold at least SAVE_TAP_ID_NUM entries. After this
				// loop every slot is 0, so IsContainsTapNoteId(0) returns true until the history
				// is refilled.
				for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
                {
					_tapNoteIdArray[i] = 0;
                }
				
				_miss = 0;
				_bad = 0;
				_nice = 0;
				_great = 0;
				_perfect = 0;

				_playMusicTime = 0f;
				_invincibleMusicTime = 0f;

				_combo = 0;
				_nowCombo = 0;
				_continueHash = string.Empty;
				_isSuccessContinue = false;

				_score = 0;
				_hakoyure = 0;
				_hakoyureValue = 0;
                _medleyMaxCombo = 0;
				_life = 0;
				_lifeMax = 0;
				_notesNumber = 0;
				_medleyRetireFlag = 0;
				_tention = 0;
				_medleyStep = 0;
				_isMedleySelectedGroove = 0;
				_selectDifficulty = 0;
				_medleyTotalNotes = 0;
				_medleySRankScore = 0;
				_medleyMaxHakoyure = 0;
				_medleyType = 0;

				// The member lists are emptied in place rather than replaced, so any caller that
				// holds these list objects sees them go empty.
				_medleyUnitMemberSerialIdList.Clear();
				_medleyUnitMemberCardIdList.Clear();
				_supporterMemberSerialIdList.Clear();

				_medleyLiveDetailId1 = 0;
				_medleyLiveDetailId2 = 0;
				_medleyLiveDetailId3 = 0;
				_medleyVocalBonusPercent = 0;
				_medleyDanceBonusPercent = 0;
				_medleyVisualBonusPercent = 0;
				_medleyLotNum = 0;
				_tourStep = 0;
				_tourStepMax = 0;
				_tourLiveDetailId = 0;

				_isRehearsalPlay = false;

				// Save runs last, after every field has been reset.
				Save();
			}

			// パーティプレイデータリセット
			public void ResetPartyPlayData(bool isSave = true)
			{
				// Each of the 5 party slots, index 0 to 4, has 27 save keys built by appending the
				// index, such as PARTY_PLAY_SCORE_3. All of them are set to 0 or to an empty
				// string.
				var savedataManager = Toolbox.SavedataManager;

				for (int i = 0; i < 5; i++)
				{
					savedataManager.SetInt(string.Format("PARTY_PLAY_VIEWER_ID_{0}", i), 0);
					savedataManager.SetString(string.Format("PARTY_PLAY_USER_NAME_{0}", i), string.Empty);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_POSITION_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_LEVEL_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_RANK_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_SERIAL_ID_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_SCORE_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_COMBO_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_MAX_COMBO_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_EVENT_POINT_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_EMBLEM_ID_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_COSTUME_ID_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_IS_FRIEND_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_USER_STATUS_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_IS_HOST_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_ROOM_VOCAL_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_ROOM_DANCE_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_ROOM_VISUAL_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_ID_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_EXP_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_STEP_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_LOVE_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_SKILL_LEVEL_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_VOCAL_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_DANCE_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_VISUAL_{0}", i), 0);
					savedataManager.SetInt(string.Format("PARTY_PLAY_CARD_POTENTIAL_LIFE_{0}", i), 0);
				}

				// The unit card ids use their own set of 5 keys, PARTY_PLAY_UNIT_CARD_ID_0 to
				// PARTY_PLAY_UNIT_CARD_ID_4, apart from the per-slot keys above.
				for (int j = 0; j < 5; j++)
				{
					savedataManager.SetInt(string.Format("PARTY_PLAY_UNIT_CARD_ID_{0}", j), 0);
				}

				// With isSave false the values are only staged in the manager. This lets a caller
				// run more resets and call Save once at the end.
				if (isSave)
				{
					savedataManager.Save();
				}
			}

			// ツアーデータ
			public void ResetTourPlayData(bool isSave = true)
			{
				// Zeroes the 12 tour-wide keys first, then the keys for each of the 3 tour lives.
				var savedataManager = Toolbox.SavedataManager;
				savedataManager.SetInt("LIVEPLAY_TOUR_STEP_MAX", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_LIVE_DETAIL_ID", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_LIVE_USE_ITEM", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_PERFECT", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_GREAT", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_NICE", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_BAD", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_MISS", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_MAX_COMBO", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_LIFE_CLEAR_COUNT", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_FULL_COMBO_CLEAR_COUNT", 0);
				savedataManager.SetInt("LIVEPLAY_TOUR_SCORE", 0);
				// For each live j from 0 to 2, three keys carry the suffix _j. The member keys
				// carry the suffix _j_i for i from 0 to 4, so the last one is
				// LIVEPLAY_TOUR_UNIT_MEMBER_SERIAL_ID_2_4.
				for (int j = 0; j < 3; j++)
				{
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_ID_{0}", j), 0);
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_DETAIL_ID_{0}", j), 0);
					savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_LIVE_UNIT_ID_{0}", j), 0);
					for (int i = 0; i < 5; i++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_SERIAL_ID_{0}_{1}", j, i), 0);
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_UNIT_MEMBER_DRESS_ID_{0}_{1}", j, i), 0);
					}
					// The count of support-member keys for each live follows SAVE_TAP_ID_NUM, not
					// the 5 used for unit members.
					for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
					{
						savedataManager.SetInt(string.Format("LIVEPLAY_TOUR_SUPPORT_MEMBER_SERIAL_ID_{0}_{1}", j, i), 0);
					}

				}
				// Saving is optional here for the same reason as in ResetPartyPlayData.
				if (isSave)
				{
					savedataManager.Save();
				}
			}

			// Note数のチェック用のNoteIdを保存
			public void SetLastTapNoteId(int noteId)
			{
				// Shifts indexes 0 to 8 up by one, from the top down so that no value is
				// overwritten before it is copied; the value at index 9 is dropped. This needs an
				// array of at least 10 entries. For example, [a,b,...,j] becomes [n,a,b,...,i]
				// after a call with n.
				for (int i = 9; i > 0; i--)
				{
					_tapNoteIdArray[i] = _tapNoteIdArray[i - 1];
				}

				_tapNoteIdArray[0] = noteId;
			}

			// Note数のチェック用のNoteIdか判定
			public bool IsContainsTapNoteId(int noteId)
			{
				// Linear scan of the first SAVE_TAP_ID_NUM entries, which returns on the first
				// match. Slots that are still 0 from Reset match a noteId of 0.
				for (int i = 0; i < SAVE_TAP_ID_NUM; i++)
				{
					if (_tapNoteIdArray[i] == noteId)
					{
						return true;
					}
				}

				return false;
			}

			// 使用ユニットメンバーIdリスト
			public void SetMedleyUnitMemberSerialId(List<ObscuredInt> memberList)
			{
				// Clears before copying, so the stored list ends up with the same count and order
				// as memberList. If memberList is null, the list has already been emptied when
				// Count throws.
				_medleyUnitMemberSerialIdList.Clear();
				for (int i = 0; i < memberList.Count; i++)
				{
					_medleyUnitMemberSerialIdList.Add(memberList[i]);
				}
			}

			// 使用ユニットメンバーカードIdリスト
			public void SetMedleyUnitMemberCardId(List<ObscuredInt> unitCardIdList)
			{
				// Same clear-then-copy pattern as the serial id list; a call with an empty list
				// leaves the stored list empty.
				_medleyUnitMemberCardIdList.Clear();
				for (int i = 0; i < unitCardIdList.Count; i++)
				{
					_medleyUnitMemberCardIdList.Add(unitCardIdList[i]);
				}
			}

			// サポーターメンバーSerialIdリスト
			public void SetSupporterMemberSerialId(List<ObscuredInt> supporterSerialIdList)
			{
				// Copies the supporter serial ids into the existing list object, so the caller can
				// change its own list later without affecting this one.
				_supporterMemberSerialIdList.Clear();
				for (int i = 0; i < supporterSerialIdList.Count; i++)
				{
					_supporterMemberSerialIdList.Add(supporterSerialIdList[i]);
				}
			}

			/// <summary>
			/// Fills _partyMemberLiveUnitIdList, not a list with "card" in its name, using the same
			/// clear-then-copy pattern.
			/// </summary>
			public void SetPartyUnitMemberCardId(List<ObscuredInt> cardList)
			{
				_partyMemberLiveUnitIdList.Clear();
				for (int i = 0; i < cardList.Count; i++)
				{
					_partyMemberLiveUnitIdList.Add(cardList[i]);
				}
			}

			/// <summary>
			/// Values are grouped by mode in ranges: plain live 0 to 4, rehearsal 10 to 12, Pinya
			/// 20 to 24, medley 31 to 37, party 41 to 47 and tour 51 to 55.
			/// </summary>
			public enum eStep
			{
				None,						// 何もなし
				LiveStart,					// ライブ開始準備
				LivePlaying,            //	ライブプレイ中
				LiveEnd,                //	ライブ終了
				LiveContinueSend,		// コンテニュー

				LiveRehearsalStart = 10,		//	リハーサルライブ開始準備
				LiveRehearsalPlaying = 11,		//	リハーサルライブプレイ中
				LiveRehearsalEnd = 12,			//	リハーサルライブ終了

				PinyaRandomLotStart = 20,	// ピニャ抽選開始
				PinyaRandomLotFix = 21,		// ピニャ抽選結果確定待ち
				PinyaRandomLiveStart = 22,	// ピニャライブ開始準備
				PinyaRandomLivePlaying = 23,	//	ピニャライブプレイ中
				PinyaRandomLiveEnd = 24,        //	ピニャライブ終了

				MedleyStart = 31,				// メドレー開始
				MedleyPlaying = 32,				// メドレー演奏
				MedleyEnd = 33,					// メドレー終了
				MedleyBreak = 34,				// メドレー休憩
				MedleyPrepSend = 35,			// メドレー準備送信
				MedleyPrep = 36,				// メドレー準備
				MedleyContinueSend = 37,		// メドレーコンテニュー

				PartyStartSend = 41,		// パーティプレイ開始送信
				PartyMatchingWait = 42,		// パーティプレイマッチング待機
				PartyMatchingExec = 43,		// パーティプレイマッチング実行
				PartyResultSend = 44,		// パーティプレイ結果送信
				PartyEndWait = 45,			// パーティプレイ終了待機
				PartyEndSend = 46,			// パーティプレイ終了送信
				PartyLivePlaying = 47,      // パーティプレイ演奏

				TourStart = 51,				// ツアー開始
				TourPlaying = 52,			// ツアー演奏
				TourEnd = 53,				// ツアー終了
				TourBreak = 54,				// ツアー休憩
				TourContinueSend = 55,		// ツアーコンテニュー
				/// <summary>
				/// RandomSelect and Start are aliases with the same values as PinyaRandomLiveStart
				/// (22) and LiveStart (1), so they compare equal to those members.
				/// </summary>
				RandomSelect = PinyaRandomLiveStart,
				Start = LiveStart,
			}

			/// <summary>
			/// Implicit values run from 0 (None) to 5 (PartyLiveResultSend). Reset sets this back
			/// to None.
			/// </summary>
			public enum eNodeStep
			{
				None,							// 何もなし
				PartyMatchingStart,      // マッチング開始
				PartyMatchingFullMemberJoin,    // マッチング参加完了
				PartyMatchingDataRecieve,       // マッチングデータの受信完了
				PartyLiveStart,			// ライブ開始
				PartyLiveResultSend,	// ライブ結果登録完了
			}


			/// <summary>
			/// Implicit values run from 0 to 5. The field Reset clears, _livePlayMode, is set to 0,
			/// which matches Normal.
			/// </summary>
			public enum eLivePlayMode
			{
				Normal,         /**< 通常ライブ */
				Solo,		    /**< ソロ */
				Mirror,         /**< ミラー */
				MirrorSolo,     /**< ソロ */
				Another,		/**< アナザーソング */
				MirrorAnother,  /**< アナザーソング */
			};

		}

		public partial class OptionData
		{

			/// <summary>
			/// The plain and _Live volume and mute fields are separate, so each set can be changed
			/// without touching the other.
			/// </summary>
			private ObscuredInt _bgmVolume;
			private ObscuredInt _seVolume;
			private ObscuredInt _voiceVolume;
			private ObscuredInt _bgmVolume_Live;
			private ObscuredInt _seVolume_Live;
			private ObscuredInt _voiceVolume_Live;
			private ObscuredBool _muteBgm;
			private ObscuredBool _muteSe;
			private ObscuredBool _muteVoice;
			private ObscuredBool _muteBgm_Live;
			private ObscuredBool _muteSe_Live;
			private ObscuredBool _muteVoice_Live;

			// ライブ設定
			private eQualityType _quality = eQualityType.Quality_Unknown;
			/// <summary>
			/// Starts at eSongSpeed.None. SetSongSpeedAll and ResetSongSpeed change it together
			/// with the dictionary below.
			/// </summary>
			private ObscuredInt _allSongSpeed = (int)eSongSpeed.None;  //	全体の速度
			private ObscuredBool _isMirror;         //	ミラー
			/// <summary>
			/// The keys are the keys of the master live-detail dictionary. Both speed helpers
			/// rebuild it so that every master entry has exactly one value.
			/// </summary>
			private Dictionary<int, ObscuredInt> _songSpeedDictionary = new Dictionary<int, ObscuredInt>();	//	ライブIDごとの速度
			private ObscuredBool _isSmallNoteLine;	//	縮小ノーツラインを表示するかどうか
			private ObscuredBool _showCutin;		//	カットインの再生
			private ObscuredBool _downloadVoice;	//	ボイスを事前にダウンロードする

			// 操作設定
			private eScreenDirection _screenDirection;	//	画面方向
			private ObscuredInt _delayTime;         //	演奏が始まるまでの時間
			private ObscuredBool _isTouchSound;		//	タッチ時のサウンドを再生する
			private ObscuredInt _liveSeType;		//	再生効果音
			private ObscuredInt _liveNoteType;		//	ノーツのタイプ
			private ObscuredBool _isEffect;			//	特殊なエフェクトを再生するか
			private ObscuredBool _isComboNormal;	//	ライブ中にコンボ表示抜き
			private ObscuredBool _isAndroidBackKey;	//	AndroidBackキーを有効にするか
			private ObscuredBool _isIdolCenter;     //	ソロライブ時のセンター位置の扱いをアイドルセンターにするか

			// ユーザー設定
			private ObscuredBool _isNoticeGuerrilla;	// ゲリラライブ通知
			private ObscuredBool _isNoticeStamina;		// スタミナ通知
			private ObscuredBool _isNoticetRoom;		// トークルーム通知
			private ObscuredBool _isNoticeEvent;		// イベント通知
			private ObscuredBool _isDisplaySpeedPopup;	// ライブ開始時の速度ポップアップを表示
			private ObscuredBool _isSkipGacha;			// ガチャ演出をスキップ

			// MV設定
			private eQualityType _mv_quality = eQualityType.Quality_Unknown;	// 品質レベル
			private eFpsType _mv_fps;	// フレームレート
			private bool _mv_confetti = true;    // 	金テープ演出
			private bool _mv_lyrics;			// 歌詞
			private PostEffectLive3D.FilterType _mv_image_filter = PostEffectLive3D.FilterType.DofBloom;	// フィルタ

			/// <summary>
			/// Turns a bool into 1 for true or 0 for false.
			/// </summary>
			private Func<bool, int> fnBToI = (bValue) => { return bValue ? 1 : 0; };

			public eQualityType quality
			{
				get { return _quality; }
				set { _quality = value; }
			}

			public ObscuredInt bgmVolume
			{
				get { return _bgmVolume; }
				set { _bgmVolume = value; }
			}

			public ObscuredInt seVolume
			{
				get { return _seVolume; }
				set { _seVolume = value; }
			}

			public ObscuredInt voiceVolume
			{
				get { return _voiceVolume; }
				set { _voiceVolume = value; }
			}

			public ObscuredInt bgmVolume_Live
			{
				get { return _bgmVolume_Live; }
				set { _bgmVolume_Live = value; }
			}

			public ObscuredInt seVolume_Live
			{
				get { return _seVolume_Live; }
				set { _seVolume_Live = value; }
			}

			public ObscuredInt voiceVolume_Live
			{
				get { return _voiceVolume_Live; }
				set { _voiceVolume_Live = value; }
			}

			public ObscuredBool muteBgm
			{
				get { return _muteBgm; }
				set { _muteBgm = value; }
			}

			public ObscuredBool muteSe
			{
				get { return _muteSe; }
				set { _muteSe = value; }
			}

			public ObscuredBool muteVoice
			{
				get { return _muteVoice; }
				set { _muteVoice = value; }
			}

			public ObscuredBool muteBgm_Live
			{
				get { return _muteBgm_Live; }
				set { _muteBgm_Live = value; }
			}

			public ObscuredBool muteSe_Live
			{
				get { return _muteSe_Live; }
				set { _muteSe_Live = value; }
			}

			public ObscuredBool muteVoice_Live
			{
				get { return _muteVoice_Live; }
				set { _muteVoice_Live = value; }
			}

			public ObscuredInt allSongSpeed
			{
				get { return _allSongSpeed; }
				set { _allSongSpeed = value; }
			}

			/// <summary>
			/// The getter hands out the dictionary itself, so changes made by callers are stored.
			/// The setter replaces the reference, and later speed helpers then clear and refill the
			/// assigned dictionary.
			/// </summary>
			public Dictionary<int, ObscuredInt> songSpeedDictionary
			{
				get { return _songSpeedDictionary; }
				set { _songSpeedDictionary = value; }
			}

			public ObscuredBool isMirror
			{
				get { return _isMirror; }
				set { _isMirror = value; }
			}

			public ObscuredBool isSmallNoteLine
			{
				get { return _isSmallNoteLine; }
				set { _isSmallNoteLine = value; }
			}

			public ObscuredBool showCutin
			{
				get { return _showCutin; }
				set { _showCutin = value; }
			}

			public ObscuredBool downloadVoice
			{
				get { return _downloadVoice; }
				set { _downloadVoice = value; }
			}

			public eScreenDirection screenDirection
			{
				get { return _screenDirection; }
				set { _screenDirection = value; }
			}

			public ObscuredInt delayTime
			{
				get { return _delayTime; }
				set { _delayTime = value; }
			}

			public ObscuredBool isTouchSound
			{
				get { return _isTouchSound; }
				set { _isTouchSound = value; }
			}

			public ObscuredInt liveSeType
			{
				get { return _liveSeType; }
				set { _liveSeType = value; }
			}

			public ObscuredInt liveNoteType
			{
				get { return _liveNoteType; }
				set { _liveNoteType = value; }
			}

			public ObscuredBool isEffect
			{
				get { return _isEffect; }
				set { _isEffect = value; }
			}

			public ObscuredBool isComboNormal
			{
				get { return _isComboNormal; }
				set { _isComboNormal = value; }
			}

			public ObscuredBool isAndroidBackKey
			{
				get { return _isAndroidBackKey; }
				set { _isAndroidBackKey = value; }
			}

			public ObscuredBool isIdolCenter
			{
				get { return _isIdolCenter; }
				set { _isIdolCenter = value; }
			}

			public ObscuredBool isNoticeGuerrilla
			{
				get { return _isNoticeGuerrilla; }
				set { _isNoticeGuerrilla = value; }
			}

			public ObscuredBool isNoticeStamina
			{
				get { return _isNoticeStamina; }
				set { _isNoticeStamina = value; }
			}

			public ObscuredBool isNoticetRoom
			{
				get { return _isNoticetRoom; }
				set { _isNoticetRoom = value; }
			}

			public ObscuredBool isNoticeEvent
			{
				get { return _isNoticeEvent; }
				set { _isNoticeEvent = value; }
			}

			public ObscuredBool isDisplaySpeedPopup
			{
				get { return _isDisplaySpeedPopup; }
				set { _isDisplaySpeedPopup = value; }
			}

			public ObscuredBool isSkipGacha
			{
				get { return _isSkipGacha; }
				set { _isSkipGacha = value; }
			}

			public eQualityType mv_quality
			{
				get { return _mv_quality; }
				set { _mv_quality = value; }
			}

			public eFpsType mv_fps
			{
				get { return _mv_fps; }
				set { _mv_fps = value; }
			}

			public bool mv_confetti
			{
				get { return _mv_confetti; }
				set { _mv_confetti = value; }
			}

			public bool mv_lyrics
			{
				get { return _mv_lyrics; }
				set { _mv_lyrics = value; }
			}

			public PostEffectLive3D.FilterType mv_image_filter
			{
				get { return _mv_image_filter; }
				set { _mv_image_filter = value; }
			}

			/// <summary>
			/// Sets only the three non-live volumes to 7. The _Live volumes and all mute flags keep
			/// their values.
			/// </summary>
			public void InitSetting()
			{
				// SE/BGMの初期設定
				_bgmVolume = 7;
				_seVolume = 7;
				_voiceVolume = 7;

				// Asks AudioManager to apply the volumes after they are assigned; calling it first
				// would apply the old values.
				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
			}

			/// <summary>
			/// Index 0 maps to 60 and index 1 to 30.
			/// </summary>
			public static readonly int[] FPS_COUNTS = { 60, 30 };

			// ライブ速度を反映
			public void SetSongSpeedAll(int speed)
			{
				// Every entry gets the same speed. For example, a speed of 3 with 200 master
				// entries gives 200 keys that all hold 3.
				_allSongSpeed = speed;
				// Clearing first is required: Dictionary.Add throws ArgumentException when a key
				// is already present.
				_songSpeedDictionary.Clear();
				foreach (KeyValuePair<int, MasterLiveDetail.LiveDetail> data in SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary)
				{
					_songSpeedDictionary.Add(data.Key, speed);
				}
			}

			public void ResetSongSpeed()
			{
				// Sets the global speed back to None and gives each entry the speed value of its
				// own master record, so the entries can differ.
				_allSongSpeed = (int)eSongSpeed.None;
				_songSpeedDictionary.Clear();
				foreach (KeyValuePair<int, MasterLiveDetail.LiveDetail> data in SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary)
				{
					_songSpeedDictionary.Add(data.Key, data.Value.speed);
				}
			}

			public ObscuredInt GetAssetQuality()
			{
				// The enum from QualityManager is cast to int and returned as ObscuredInt; no
				// value is stored in OptionData.
				return (int)Cute.QualityManager.GetAssetQualityLevel();
			}

			public ObscuredInt GetSoundQuality()
			{
				return (int)Cute.QualityManager.GetSoundQualityLevel();
			}

			public void SetAssetQuality(int nLevel)
			{
				// Only levels 0, 1 and 2 are passed on. Any other value, such as -1 or 3, is
				// silently ignored and the current level stays.
				if (0 <= nLevel && nLevel < 3)
				{
					Cute.QualityManager.SetAssetQualityLevel((Cute.QualityManager.AssetQualityLevel)nLevel);
				}
			}

			public void SetSoundQuality(int nLevel)
			{
				// Uses the same 0 to 2 range check as SetAssetQuality before casting to
				// SoundQualityLevel.
				if (0 <= nLevel && nLevel < 3)
				{
					Cute.QualityManager.SetSoundQualityLevel((Cute.QualityManager.SoundQualityLevel)nLevel);
				}
			}
		}
	}
}
