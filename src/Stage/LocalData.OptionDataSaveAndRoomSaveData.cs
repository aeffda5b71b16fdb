/*
 * Persists option settings and room state as key/value pairs through Cute.Toolbox.SavedataManager.
 * In OptionData, Save stages every option key (volumes through SetVolumeSetting, speeds through
 * SetSpeedSetting, MV settings through SaveMV) and commits once at the end; Load reads the same
 * keys back with defaults and pushes the delay and volumes to AudioManager. SaveVolumeSetting and
 * SaveSpeedSetting stage a subset and commit on their own. LoadSongSpeed rebuilds per-song speeds
 * from master live data, so it depends on the _allSongSpeed value read by Load. RoomSaveData holds
 * in-memory dictionaries of looked music, delivery boxes, ticket boards and gifts, where a serial
 * id of -1 marks a free slot, and answers readiness queries against the server timestamp.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage 
{
	/// <summary>
	/// ローカルデータ.
	/// </summary>
	public partial class LocalData : SingletonMonoBehaviour<LocalData>
	{
		public partial class OptionData
		{
			// フレームレートタイプ
			public enum eFpsType
			{
				/// <summary>
				/// Fps_60 is 0 and Fps_30 is 1; LoadMV resets any stored value at or above the
				/// member count (2) to Fps_60.
				/// </summary>
				Fps_60, // 60FPS
				Fps_30, // 30FPS
			}
			// ノートタイプ
			public enum eNoteType
			{
				/// <summary>
				/// None (0) is the value Load falls back to when LIVE_NOTE_TYPE has never been
				/// saved.
				/// </summary>
				None			= 0,
				DefaultType		= 1,
				ReleaseType		= 2,
				SimpleType		= 3,
			}
			// 全体の速度: None (0, as ResetSongSpeed leaves it) plays each song at its master speed
			public enum eSongSpeed
			{
				None			= 0,
			}
			// QualityType
			public enum eQualityType
			{
				/// <summary>
				/// Several names share values: Quality3D_Normal equals Quality3D (3), while LOW,
				/// Low and Quality3D_Low all equal Quality2D_Light (0).
				/// </summary>
				Quality2D_Light		= 0,
				Quality2D			= 1,
				Quality3D_Light		= 2,
				Quality3D			= 3,
				Quality3D_Normal = Quality3D,
				LOW = Quality2D_Light,
				Quality3D_Low = Quality2D_Light,
				Low = LOW,
				
				/// <summary>
				/// Quality_Unknown (-1) is the default Load uses for QUALITY and LoadMV uses for
				/// MV_QUALITY when nothing is stored.
				/// </summary>
				Quality_Unknown		= -1,
			}
			
			/// <summary>
			/// Stored under SCREEN_DIRECTION as 0 to 2 and turned into a Unity orientation by
			/// SetScreenDirection.
			/// </summary>
			public enum eScreenDirection
			{
				Auto		= 0,
				RightUp		= 1,
				LeftUp		= 2,
			}

			/// <summary>
			/// 画面の向きを端末の端末の向きに合わせて変更する.
			/// </summary>
			public void SetScreenDirection()
			{
				// RightUp maps to LandscapeLeft and LeftUp to LandscapeRight; any other value,
				// including an out-of-range int cast from save data, falls through to
				// AutoRotation.
				switch( _screenDirection )
				{
				case eScreenDirection.RightUp:
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					break;
				case eScreenDirection.LeftUp:
					Screen.orientation = ScreenOrientation.LandscapeRight;
					break;
				case eScreenDirection.Auto:
				default:
					Screen.orientation = ScreenOrientation.AutoRotation;
					break;
				}
			}
			
			/// <summary>
			/// Reads SCREEN_DIRECTION (default 0, Auto) only when the save manager exists;
			/// otherwise the current field value is applied as it is.
			/// </summary>
			public void SetScreenDirectionWithLoad()
			{
				if(Cute.Toolbox.SavedataManager != null)
				{
					_screenDirection = (eScreenDirection)Cute.Toolbox.SavedataManager.GetInt( "SCREEN_DIRECTION", 0 );
				}
				SetScreenDirection();
			}

			#region スピード関係

			/// <summary>
			/// Only stages values; nothing reaches storage until SavedataManager.Save is called by
			/// SaveSpeedSetting or Save.
			/// </summary>
			private void SetSpeedSetting()
			{
				Cute.Toolbox.SavedataManager.SetInt( "ALL_SONG_SPEED", (int)_allSongSpeed );
				// Writes one key per dictionary entry, e.g. live 101 becomes SONG_SPEED_101;
				// entries filled by LoadSongSpeed from defaults are written back too, which fixes
				// those defaults in storage.
				foreach(KeyValuePair<int, ObscuredInt> temp in _songSpeedDictionary)
				{
					Cute.Toolbox.SavedataManager.SetInt( string.Format("SONG_SPEED_{0}", temp.Key),  (int)temp.Value);
				}
			}
			/// <summary>
			/// 個別の曲速度のセーブ.
			/// </summary>
			public void SaveSpeedSetting()
			{
				// Stage then commit; calling SetSpeedSetting alone would leave the values
				// uncommitted.
				SetSpeedSetting();
				Cute.Toolbox.SavedataManager.Save();
			}
			#endregion
			/// <summary>
			/// 音量設定.
			/// </summary>
			private void SetVolumeSetting()
			{
				// Booleans are stored as 1 or 0; Load compares the stored int with 1, so any other
				// stored value reads back as false.
				Func<bool, int> fnBToI = (bValue) =>
				{
					return bValue ? 1 : 0;
				};
				// 音量
				Cute.Toolbox.SavedataManager.SetInt( "BGM_VOLUME", (int)_bgmVolume );
				Cute.Toolbox.SavedataManager.SetInt( "SE_VOLUME", (int)_seVolume );
				Cute.Toolbox.SavedataManager.SetInt( "VOICE_VOLUME", (int)_voiceVolume );
				Cute.Toolbox.SavedataManager.SetInt( "BGM_VOLUME_LIVE", (int)_bgmVolume_Live );
				Cute.Toolbox.SavedataManager.SetInt( "SE_VOLUME_LIVE", (int)_seVolume_Live );
				Cute.Toolbox.SavedataManager.SetInt( "VOICE_VOLUME_LIVE", (int)_voiceVolume_Live );
				Cute.Toolbox.SavedataManager.SetInt( "MUTE_BGM", fnBToI(_muteBgm) );
				Cute.Toolbox.SavedataManager.SetInt( "MUTE_SE", fnBToI(_muteSe) );
				Cute.Toolbox.SavedataManager.SetInt( "MUTE_VOICE", fnBToI(_muteVoice) );
				Cute.Toolbox.SavedataManager.SetInt( "MUTE_BGM_LIVE", fnBToI(_muteBgm_Live) );
				Cute.Toolbox.SavedataManager.SetInt( "MUTE_SE_LIVE", fnBToI(_muteSe_Live) );
				Cute.Toolbox.SavedataManager.SetInt( "MUTE_VOICE_LIVE", fnBToI(_muteVoice_Live) );
			}
			/// <summary>
			/// 音量のセーブ.
			/// </summary>
			public void SaveVolumeSetting()
			{
				// Stages only the volume and mute keys, but the commit also flushes anything else
				// staged earlier.
				SetVolumeSetting();
				Cute.Toolbox.SavedataManager.Save();
			}
			
			/// <summary>
			/// オプションのセーブ.
			/// </summary>
			public void Save()
			{
				// 品質
				Cute.Toolbox.SavedataManager.SetInt( "QUALITY", (int)_quality );
				// サウンドの品質
				Cute.Toolbox.SavedataManager.SetInt( "SOUNDQUALIY", (int)Cute.QualityManager.GetSoundQualityLevel() );

				// 音量
				SetVolumeSetting();
				// ライブ再生中のSE音量
				Cute.Toolbox.SavedataManager.SetInt( "LIVE_SE_TYPE", (int)_liveSeType );
				// ライブ再生中のノートタイプ
				Cute.Toolbox.SavedataManager.SetInt( "LIVE_NOTE_TYPE", (int)_liveNoteType );
				// ノート鏡面反転
				Cute.Toolbox.SavedataManager.SetInt( "NOTE_MIRROR", fnBToI(_isMirror) );
				// ノートライン縮小
				Cute.Toolbox.SavedataManager.SetInt( "NOTE_LINE_SMALL", fnBToI(_isSmallNoteLine) );
				// CutIn
				Cute.Toolbox.SavedataManager.SetInt( "SHOW_CUTIN", fnBToI(_showCutin) );
				// 向き
				Cute.Toolbox.SavedataManager.SetInt( "SCREEN_DIRECTION", (int)_screenDirection );
				// Touch Sound
				Cute.Toolbox.SavedataManager.SetInt( "TOUCH_SOUND", fnBToI(_isTouchSound) );
				// Effect
				Cute.Toolbox.SavedataManager.SetInt( "DRAW_EFFECT", fnBToI(_isEffect) );
				// Combo
				Cute.Toolbox.SavedataManager.SetInt( "IS_COMBO_NORMAL", fnBToI(_isComboNormal) );
				// Android Back key
				Cute.Toolbox.SavedataManager.SetInt( "ANDROID_BACK_KEY", fnBToI(_isAndroidBackKey) );
				//センター情報
				Cute.Toolbox.SavedataManager.SetInt( "IS_IDOL_CENTER", fnBToI(_isIdolCenter) );
				// ゲーム内遅延時間
				Cute.Toolbox.SavedataManager.SetInt( "DELAY_TIME", (int)_delayTime );
				// ボイスダウンロードフラグ
				Cute.Toolbox.SavedataManager.SetInt( "DOWNLOAD_VOICE", fnBToI(_downloadVoice) );
				
				#region スピードの保存
				SetSpeedSetting();
				#endregion スピードの保存
				#region 通知の保存
				// ゲリラ
				Cute.Toolbox.SavedataManager.SetInt( "NOTICE_GUERRILLA", fnBToI(_isNoticeGuerrilla) );
				// スタミナ
				Cute.Toolbox.SavedataManager.SetInt( "NOTICE_STAMINA", fnBToI(_isNoticeStamina) );
				// ルーム
				Cute.Toolbox.SavedataManager.SetInt( "NOTICE_ROOM", fnBToI(_isNoticetRoom) );
				// イベント
				Cute.Toolbox.SavedataManager.SetInt( "NOTICE_EVENT", fnBToI(_isNoticeEvent) );
				#endregion 通知の保存
				// スピードポップアップ
				Cute.Toolbox.SavedataManager.SetInt( "DISPLAY_SPEED_POPUP_FLAG", fnBToI(_isDisplaySpeedPopup) );
				// SSR確定ガチャ
				Cute.Toolbox.SavedataManager.SetInt( "GACHA_SKIP_FLAG", fnBToI(_isSkipGacha) );
				// MV関係
				SaveMV();
				
				// One commit after every key, including the MV keys staged by SaveMV, has been
				// set.
				Cute.Toolbox.SavedataManager.Save();
			}
			
			/// <summary>
			/// オプションのロード.
			/// </summary>
			public void Load()
			{
				// 品質
				_quality = (eQualityType)Cute.Toolbox.SavedataManager.GetInt( "QUALITY", (int)eQualityType.Quality_Unknown );
				// サウンドの品質
				Cute.QualityManager.SetSoundQualityLevel( (Cute.QualityManager.SoundQualityLevel)Cute.Toolbox.SavedataManager.GetInt( "SOUNDQUALIY", (int)Cute.QualityManager.SoundQualityLevel.TwoD ) );

				// 音量
				_bgmVolume			= Cute.Toolbox.SavedataManager.GetInt( "BGM_VOLUME", 7 );
				// All six volume levels default to 7 when no value is stored.
				_seVolume			= Cute.Toolbox.SavedataManager.GetInt( "SE_VOLUME", 7 );
				_voiceVolume		= Cute.Toolbox.SavedataManager.GetInt( "VOICE_VOLUME", 7 );
				_bgmVolume_Live		= Cute.Toolbox.SavedataManager.GetInt( "BGM_VOLUME_LIVE", 7 );
				_seVolume_Live		= Cute.Toolbox.SavedataManager.GetInt( "SE_VOLUME_LIVE", 7 );
				_voiceVolume_Live	= Cute.Toolbox.SavedataManager.GetInt( "VOICE_VOLUME_LIVE", 7 );
				_muteBgm			= (Cute.Toolbox.SavedataManager.GetInt( "MUTE_BGM", 0 ) == 1);
				_muteSe				= (Cute.Toolbox.SavedataManager.GetInt( "MUTE_SE", 0 ) == 1);
				_muteVoice			= (Cute.Toolbox.SavedataManager.GetInt( "MUTE_VOICE", 0 ) == 1);
				_liveSeType			= Cute.Toolbox.SavedataManager.GetInt( "LIVE_SE_TYPE", 0 );
				_liveNoteType		= Cute.Toolbox.SavedataManager.GetInt( "LIVE_NOTE_TYPE", (int)OptionData.eNoteType.None );
				_muteBgm_Live		= (Cute.Toolbox.SavedataManager.GetInt( "MUTE_BGM_LIVE", 0 ) == 1);
				_muteSe_Live		= (Cute.Toolbox.SavedataManager.GetInt( "MUTE_SE_LIVE", 0 ) == 1);
				_muteVoice_Live 	= (Cute.Toolbox.SavedataManager.GetInt( "MUTE_VOICE_LIVE", 1 ) == 1); // ここはデフォルトtrue
				// ノートの鏡面反転
				_isMirror 			= (Cute.Toolbox.SavedataManager.GetInt( "NOTE_MIRROR", 0 ) == 1);
				// ノートライン縮小
				_isSmallNoteLine 	= (Cute.Toolbox.SavedataManager.GetInt( "NOTE_LINE_SMALL", 0 ) == 1);
				// カットイン
				_showCutin 			= ( Cute.Toolbox.SavedataManager.GetInt( "SHOW_CUTIN", 1 ) == 1 );
				
				// Must be read before LoadSongSpeed runs; None (0) makes each song's master speed
				// the fallback there.
				_allSongSpeed		= Cute.Toolbox.SavedataManager.GetInt( "ALL_SONG_SPEED", (int)eSongSpeed.None );

				// Sound quality was set from SOUNDQUALIY earlier in this method, so this compares
				// the loaded level: below TwoD, touch sound and effects default to off, otherwise
				// to on. A stored value overrides either default.
				if(Cute.QualityManager.GetSoundQualityLevel() < Cute.QualityManager.SoundQualityLevel.TwoD) // 項目を隠した時用
				{
					_isTouchSound 		= ( Cute.Toolbox.SavedataManager.GetInt( "TOUCH_SOUND", 0 ) == 1 );
					_isEffect 			= ( Cute.Toolbox.SavedataManager.GetInt( "DRAW_EFFECT", 0 ) == 1 );
				}
				else
				{
					_isTouchSound 		= ( Cute.Toolbox.SavedataManager.GetInt( "TOUCH_SOUND", 1 ) == 1 );
					_isEffect 			= ( Cute.Toolbox.SavedataManager.GetInt( "DRAW_EFFECT", 1 ) == 1 );
				}
				_isComboNormal 		= ( Cute.Toolbox.SavedataManager.GetInt( "IS_COMBO_NORMAL", 1 ) == 1 );
				_isAndroidBackKey	= ( Cute.Toolbox.SavedataManager.GetInt( "ANDROID_BACK_KEY", 1 ) == 1 );
				
				_isIdolCenter		= ( Cute.Toolbox.SavedataManager.GetInt( "IS_IDOL_CENTER", 0 ) == 1 );
				// ゲーム内遅延時間
				_delayTime			= Cute.Toolbox.SavedataManager.GetInt( "DELAY_TIME", SingletonMonoBehaviour<AudioManager>.instance.GetDelayTimeFromCRI() );
				// ボイスの再ダウンロードフラグ
				_downloadVoice		= Cute.Toolbox.SavedataManager.GetInt( "DOWNLOAD_VOICE", 1 ) == 1;
				// The DELAY_TIME fallback comes from AudioManager.GetDelayTimeFromCRI, so a fresh
				// save takes the audio layer's own delay; the loaded value is then pushed back to
				// AudioManager.
				SingletonMonoBehaviour<AudioManager>.instance.delayTime = (int)_delayTime;
				// Runs after the volume and mute fields above are loaded, so the update sees the
				// saved values.
				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
				#region 通知
				// ゲリラ
				_isNoticeGuerrilla	= ( Cute.Toolbox.SavedataManager.GetInt( "NOTICE_GUERRILLA", 1 ) == 1 );
				// Every notification flag defaults to on when not yet saved.
				_isNoticeStamina	= ( Cute.Toolbox.SavedataManager.GetInt( "NOTICE_STAMINA", 1 ) == 1 );
				_isNoticetRoom		= ( Cute.Toolbox.SavedataManager.GetInt( "NOTICE_ROOM", 1 ) == 1 );
				_isNoticeEvent		= ( Cute.Toolbox.SavedataManager.GetInt( "NOTICE_EVENT", 1 ) == 1 );
				#endregion
				// スピードポップアップ
				_isDisplaySpeedPopup	= ( Cute.Toolbox.SavedataManager.GetInt( "DISPLAY_SPEED_POPUP_FLAG", 1 ) == 1 );

				// SSR確定ガチャ
				_isSkipGacha	= ( Cute.Toolbox.SavedataManager.GetInt( "GACHA_SKIP_FLAG", 1 ) == 1 );
				// MV関係
				LoadMV();
			}

			// MV関係のセーブ
			public void SaveMV()
			{
				// 品質
				Cute.Toolbox.SavedataManager.SetInt( "MV_QUALITY", (int)_mv_quality );
				// fps
				Cute.Toolbox.SavedataManager.SetInt( "MV_FPS", (int)_mv_fps );
				// matsuri
				Cute.Toolbox.SavedataManager.SetBool( "MV_CONFETTI", _mv_confetti );
				// lyrics
				Cute.Toolbox.SavedataManager.SetBool( "MV_LYRICS", _mv_lyrics );
				// 画像フィルター
				Cute.Toolbox.SavedataManager.SetInt( "MV_IMAGE_FILTER", (int)mv_image_filter );
			}
			// MV関係のロード
			public void LoadMV()
			{
				// Only fps and image filter are range-checked below; the quality value is cast
				// from storage as it is.
				_mv_quality = (eQualityType)Cute.Toolbox.SavedataManager.GetInt( "MV_QUALITY", (int)eQualityType.Quality_Unknown );
				_mv_fps = (eFpsType)Cute.Toolbox.SavedataManager.GetInt( "MV_FPS", (int)eFpsType.Fps_60 );
				_mv_confetti = Cute.Toolbox.SavedataManager.GetBool("MV_CONFETTI", false );
				_mv_lyrics = Cute.Toolbox.SavedataManager.GetBool("MV_LYRICS", true );
				mv_image_filter = (PostEffectLive3D.FilterType)Cute.Toolbox.SavedataManager.GetInt( "MV_IMAGE_FILTER", (int)PostEffectLive3D.FilterType.DofBloom );

				// Compares the stored int with the number of enum names, e.g. a stored 5 with two
				// names resets to Fps_60; only the upper bound is tested.
				if( (int)_mv_fps >= System.Enum.GetNames( typeof(eFpsType) ).Length )
				{
					_mv_fps = eFpsType.Fps_60;
				}
				// Same rule for the image filter, falling back to DofBloom when the stored int is
				// at or above the FilterType name count.
				if( (int)_mv_image_filter >= System.Enum.GetNames( typeof(PostEffectLive3D.FilterType) ).Length )
				{
					_mv_image_filter = PostEffectLive3D.FilterType.DofBloom;
				}
			}
			
			
			public void LoadSongSpeed()
			{
				// Cleared first so repeated calls don't hit duplicate-key exceptions from Add; if
				// master live data is null the dictionary stays empty.
				_songSpeedDictionary.Clear();
				// 選曲データのロードが終わっていてほしい
				if(MasterDataManager.instance.masterLiveDetail == null)
				{
					return;
				}
				foreach(KeyValuePair<int, MasterLiveDetail.LiveDetail> temp in MasterDataManager.instance.masterLiveDetail.dictionary)
				{
					// A stored SONG_SPEED_n always wins; otherwise the fallback is the live's
					// master speed when _allSongSpeed is None, else the global speed. Example:
					// _allSongSpeed 0, live 5 with master speed 3 and no saved key gives 3; with
					// _allSongSpeed 4 it gives 4.
					if( _allSongSpeed == (int)eSongSpeed.None)
					{
						_songSpeedDictionary.Add(temp.Key, Cute.Toolbox.SavedataManager.GetInt(string.Format("SONG_SPEED_{0}", temp.Key), (int)temp.Value.speed));
					}
					else
					{
						_songSpeedDictionary.Add(temp.Key, Cute.Toolbox.SavedataManager.GetInt(string.Format("SONG_SPEED_{0}", temp.Key), (int)_allSongSpeed));
					}
				}
			}

			/// <summary>
			/// ノーツの種類
			/// </summary>
			public enum eLiveNoteType
			{
				Notype_Start = 0,	// values not shown by the code
				Normal = 1,	// eNoteType.DefaultType
				Notype_End = 4,
			}
		}
		

		public partial class RoomSaveData
		{
			/// <summary>
			/// Templates filled through string.Format; KEY_GIFT gets the slot number passed to
			/// AddReceivableGiftData.
			/// </summary>
			private const string KEY_SOUND = "LOOKED_MUSIC_{0}";
			private const string KEY_DELIVERY_BOX = "DELIVERY_BOX_{0}";
			private const string KEY_TICKET_BOARD = "TICKET_BOARD_{0}";
			private const string KEY_GIFT = "ROOM_GIFT_{0}";
			private const string KEY_LEVEL_UP_TIME = "LEVEL_UP_TIME";
			private const string KEY_ROOM_SHOP_NEW = "ROOM_SHOP_NEW";
			private const string KEY_ROON_ITEM_ANNOUNCEMENT_INFO = "ROON_ITEM_ANNOUNCEMENT_INFO";
			private const string KEY_AFTER_NAME_SERIALID = "_SerialId";
			private const string KEY_AFTER_NAME_ROOM_ITEM_ID = "_RoomItemId";
			private const string KEY_MYSET_THUMBNAIL_PASS = "KEY_ROOM_MYSET_THUMBNAIL_PASS_{0}";
			private const string KEY_MYSET_SAVE_TIME = "KEY_ROOM_MYSET_SAVE_TIME_{0}";

			// プレゼントは3つまで保持しておけるので
			private const int ROOM_GIFT_SAVE_MAX = 3;

			/// <summary>
			/// Value 1 marks a live as looked, 0 as not looked; CheckALLMusicTrue flips every 0 to
			/// 1.
			/// </summary>
			private Dictionary<int, ObscuredInt> _lookedMusicDic = new Dictionary<int, ObscuredInt>();
			private Dictionary<string, DeliveryBoxData> _receivableDeliveryBoxDic = new Dictionary<string, DeliveryBoxData>();
			private Dictionary<string, TicketBoardData> _receivableTicketBoardDic = new Dictionary<string, TicketBoardData>();
			private Dictionary<string, GiftData> _receivableGiftDic = new Dictionary<string, GiftData>();
			/// <summary>
			/// Unix timestamp kept as a string; empty means no level-up time is set, and
			/// IsLevelupComplete parses it with long.Parse.
			/// </summary>
			private ObscuredString _levelupCompleteTime = string.Empty;
			private ObscuredString _roomShopNewTime = string.Empty;
			private ObscuredInt _roomAnnouncementInfoID = 0;
			private Dictionary<int, MysetData> _mysetThumbnailDataDic = new Dictionary<int, MysetData>();

			public ObscuredString levelupCompleteTime
			{
				get { return _levelupCompleteTime; }
				set { _levelupCompleteTime = value; }
			}

			public ObscuredString roomItemShopNewTime
			{
				get { return _roomShopNewTime; }
			}

			public ObscuredInt roomAnnouncementInfoID
			{
				get { return _roomAnnouncementInfoID; }
				set { _roomAnnouncementInfoID = value; }
			}

			public Dictionary<int, MysetData> mysetThumbnailDataDic
			{
				get { return _mysetThumbnailDataDic; }
			}

			/// <summary>
			/// Remove followed by Add acts as an overwrite, so the entry always ends as 1 whether
			/// or not it existed.
			/// </summary>
			public void AddLookedMusicData(int liveId)
			{
				if (_lookedMusicDic.ContainsKey(liveId))
				{
					_lookedMusicDic.Remove(liveId);
				}
				_lookedMusicDic.Add(liveId, (ObscuredInt)1);
			}

			/// <summary>
			/// Unknown ids and entries holding 0 both return false.
			/// </summary>
			public ObscuredBool IsAlreadyLookedMusic(int liveId)
			{
				if (!_lookedMusicDic.ContainsKey(liveId))
				{
					return false;
				}

				if (_lookedMusicDic[liveId] == 1)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Only entries holding 0 count as unlooked, so an empty dictionary returns true.
			/// </summary>
			public ObscuredBool IsAlreadyLookedAllMusic()
			{
				if (_lookedMusicDic.ContainsValue(0))
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Keys are collected first because assigning into the dictionary while enumerating its
			/// Keys would throw InvalidOperationException.
			/// </summary>
			public void CheckALLMusicTrue()
			{
				List<int> keyList = null;
				foreach (int key in _lookedMusicDic.Keys)
				{
					if (_lookedMusicDic[key] == 0)
					{
						if (keyList == null)
						{
							keyList = new List<int>();
						}
						keyList.Add(key);
					}
				}

				// Save runs only when at least one entry was changed from 0 to 1.
				if (keyList != null && keyList.Count > 0)
				{
					for (int i = 0; i < keyList.Count; ++i) 
					{
						_lookedMusicDic[keyList[i]] = 1;
					}

					//Loadからラッパー先にデータを書き込んでる為、ここでセーブを呼ぶ
					//※競合チェック(-1)を先に入れる為
					Save();
				}
			}


			/// <summary>
			/// Complete only when the stored time is strictly earlier than server time: stored 1000
			/// with server 1001 gives true, equal values give false.
			/// </summary>
			public ObscuredBool IsLevelupComplete()
			{
				// 初期状態
				if (_levelupCompleteTime == (ObscuredString)string.Empty)
				{
					return false;
				}
				// サーバー時間の取得
				if (long.Parse(_levelupCompleteTime) < TimeUtil.GetServerTimeStamp())
				{
					return true;
				}
				return false;
			}

			public void ResetLevelupData()
			{
				_levelupCompleteTime = string.Empty;
			}

			/// <summary>
			/// Negative times are ignored and the previous value is kept.
			/// </summary>
			public void SetRoomItemShopNew( long shopNewTime )
			{
				if( shopNewTime < 0 )
				{
					return ;
				}
				_roomShopNewTime = shopNewTime.ToString();
			}

			/// <summary>
			/// First pass looks for a slot already holding SerialId; second pass takes the first
			/// free slot (serial -1). Slots are never created here, so if neither pass finds one,
			/// nothing is stored.
			/// </summary>
			public void AddReceivableDeliveryBoxData(int SerialId, string unixTime)
			{
				string deliveryBoxIndex = string.Empty;
				foreach (string key in _receivableDeliveryBoxDic.Keys)
				{
					if (_receivableDeliveryBoxDic[key]._serialId == SerialId)
					{
						deliveryBoxIndex = key;
						break;
					}
				}

				//既にキーがある時は、そこに上書きをかける
				if (deliveryBoxIndex == string.Empty)
				{
					//同じキーがない場合、-1で空いている部分に入れる
					foreach (string key in _receivableDeliveryBoxDic.Keys)
					{
						if (_receivableDeliveryBoxDic[key]._serialId == -1)
						{
							// Removing and re-adding under the same key replaces the slot; the
							// break right after keeps the modified dictionary from being
							// enumerated again.
							_receivableDeliveryBoxDic.Remove(key);
							_receivableDeliveryBoxDic.Add(key, new DeliveryBoxData(unixTime, SerialId));
							break;
						}
					}
				}
				else
				{
					_receivableDeliveryBoxDic.Remove(deliveryBoxIndex);
					_receivableDeliveryBoxDic.Add(deliveryBoxIndex, new DeliveryBoxData(unixTime, SerialId));
				}
			}
			
			
			/// <summary>
			/// Frees the slot by resetting it to an empty time and serial -1 but keeps its key, so
			/// a later Add can reuse it; the break stops enumeration right after the change.
			/// </summary>
			public void RemoveReceivableDeliveryBoxData(int serialId)
			{
				foreach (string key in _receivableDeliveryBoxDic.Keys)
				{
					if (_receivableDeliveryBoxDic[key]._serialId == serialId)
					{
						_receivableDeliveryBoxDic.Remove(key);
						_receivableDeliveryBoxDic.Add(key, new DeliveryBoxData(string.Empty, -1));
						break;
					}
				}
			}


			/// <summary>
			/// True as soon as any occupied slot's time is strictly earlier than server time; slots
			/// with an empty time, i.e. freed ones, are skipped.
			/// </summary>
			public ObscuredBool IsReceiveDeliveryBox()
			{

				long dataBaseTime = TimeUtil.GetServerTimeStamp();
				foreach (string key in _receivableDeliveryBoxDic.Keys)
				{
					DeliveryBoxData value = _receivableDeliveryBoxDic[key];
					if (value._gettingTime == "")
					{
						continue;
					}
					DeliveryBoxData data = _receivableDeliveryBoxDic[key];
					if (long.Parse(data._gettingTime) < dataBaseTime)
					{
						return true;
					}
				}
				return false;
			}


			/// <summary>
			/// Same two-pass slot scheme as the delivery box: overwrite the slot holding SerialId,
			/// else fill the first slot with serial -1, else store nothing.
			/// </summary>
			public void AddReceivableTicketBoardData(int SerialId, string unixTime)
			{
				string ticketBoardIndex = string.Empty;
				foreach (string key in _receivableTicketBoardDic.Keys)
				{
					if (_receivableTicketBoardDic[key]._serialId == SerialId)
					{
						ticketBoardIndex = key;
						break;
					}
				}

				//既にキーがある時は、そこに上書きをかける
				if (ticketBoardIndex == string.Empty)
				{
					//同じキーがない場合、-1で空いている部分に入れる
					foreach (string key in _receivableTicketBoardDic.Keys)
					{
						if (_receivableTicketBoardDic[key]._serialId == -1)
						{
							_receivableTicketBoardDic.Remove(key);
							_receivableTicketBoardDic.Add(key, new TicketBoardData(unixTime, SerialId));
							break; 
						}
					}
				}
				else
				{
					_receivableTicketBoardDic.Remove(ticketBoardIndex);
					_receivableTicketBoardDic.Add(ticketBoardIndex, new TicketBoardData(unixTime, SerialId));
				}
			}


			/// <summary>
			/// Marks the matching slot free with an empty time and serial -1, keeping its key for
			/// reuse.
			/// </summary>
			public void RemoveReceivableTicketBoardData(int serialId)
			{
				foreach (string key in _receivableTicketBoardDic.Keys)
				{
					if (_receivableTicketBoardDic[key]._serialId == serialId)
					{
						_receivableTicketBoardDic.Remove(key);
						_receivableTicketBoardDic.Add(key, new TicketBoardData(string.Empty, -1));
						break;
					}
				}
			}


			/// <summary>
			/// Same rule as IsReceiveDeliveryBox: skip freed slots and return true for the first
			/// time strictly earlier than server time.
			/// </summary>
			public ObscuredBool IsReceiveTicketBoard()
			{
				long dataBaseTime = TimeUtil.GetServerTimeStamp();
				foreach (string key in _receivableTicketBoardDic.Keys)
				{
					TicketBoardData value = _receivableTicketBoardDic[key];
					if (value._gettingTime == "")
					{
						continue;
					}
					TicketBoardData data = _receivableTicketBoardDic[key];
					if (long.Parse(data._gettingTime) < dataBaseTime)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// 新規で獲得出来るプレゼントの情報をリストに追加する.
			/// </summary>
			/// <param name="serialId"></param>
			/// <param name="unixTime"></param>
			public void AddReceivableGiftData(int serialId, int roomItemId, int saveNewId, string unixTime)
			{
				// 保存するキーを決定する（1～3の数値が格納される）
				string giftKey = string.Format(KEY_GIFT, saveNewId);

				// すでに受取期限を過ぎているようであれば、入れない
				MasterRoomItemGift.RoomItemGift itemGiftData = MasterDataManager.instance.masterRoomItemGift.GetItemDataFirst(roomItemId);
				// unixTime must parse as a long; a gift whose getting time is at or after the
				// master reward limit is dropped, e.g. getting 2000 against limit 2000 is not
				// stored.
				long unixGettingTime = long.Parse(unixTime);
				long unixLimitTime = TimeUtil.ToUnixTime(itemGiftData.rewardLimitDate);
				if (unixGettingTime >= unixLimitTime)
				{
					return;
				}

				// The slot key comes from saveNewId, so new data replaces that slot's old gift;
				// unlike the box and board tables, a missing key is created here.
				if (_receivableGiftDic.ContainsKey(giftKey) == false)
				{
					_receivableGiftDic.Add( giftKey, new GiftData(unixTime, serialId, roomItemId) );
				}
				else
				{
					_receivableGiftDic.Remove(giftKey);
					_receivableGiftDic.Add(giftKey, new GiftData(unixTime, serialId, roomItemId));
				}
			}

			/// <summary>
			/// プレゼントのデータを一時的に消す.
			/// </summary>
			/// <param name="serialId"></param>
			public void RemoveReceivableGiftData(int serialId)
			{
				// Freed gift slots keep their key with an empty time and -1 ids, which
				// IsReceiveGift skips.
				foreach (string key in _receivableGiftDic.Keys)
				{
					if (_receivableGiftDic[key]._serialId == serialId)
					{
						_receivableGiftDic.Remove(key);
						_receivableGiftDic.Add(key, new GiftData(string.Empty, -1, -1));
						break;
					}
				}
			}

			/// <summary>
			/// プレゼントを受け取ることが出来るか.
			/// (受け取りリストに保持されている表示中のアイテムの中に受け取ることが出来るものがあるか)
			/// </summary>
			/// <returns><c>true</c> if this instance is receive gift item; otherwise, <c>false</c>.</returns>
			public ObscuredBool IsReceiveGift()
			{
				// For each slot with a time, the master gift list for its room item feeds the
				// count; a null list ends the whole check with false at once, without looking at
				// later slots.
				MasterRoomItemGift masterRoomItemGift = MasterDataManager.instance.masterRoomItemGift;
				long unixTimeStamp = TimeUtil.GetServerTimeStamp();
				foreach (GiftData value in _receivableGiftDic.Values)
				{
					if (value._gettingTime == "")
					{
						continue;
					}

					List<MasterRoomItemGift.RoomItemGift> masterGiftItemList = masterRoomItemGift.GetListWithRoomItemIdOrderByIdAsc(value._roomItemId);
					if (masterGiftItemList == null)
					{
						return false;
					}

					// プレゼント数の取得
					int giftNum = RoomUpdateGift.GetGiftNumCalc(long.Parse(value._gettingTime), unixTimeStamp, masterGiftItemList);
					// Any positive count from RoomUpdateGift.GetGiftNumCalc, given the getting
					// time and current server time, is enough to report a receivable gift.
					if (giftNum > 0)
					{
						return true;
					}
				}

				return false;
			}
		}
	}
}
