/*
 * Gathers the data the gallery screens show, held in a lazily created singleton: per-character
 * statistics, unlocked song jackets and voice lists. SetLoadCharacter builds one GalleryData per
 * character from the master cards and the player's album and character data, and queues each
 * character's icon for loading; SetGalleryData then adds event-story memorial counts to those same
 * entries. SetJacketDataList and SetVoiceList rebuild their lists on every call, while the
 * character dictionary and memorial counts are built once per instance. DestroyInstance releases
 * the resource controller's temporary lists and drops the instance, so the next Instance access
 * starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage {
	public class GalleryManager {
		/// <summary>
		/// キャラアイコン画像フォルダ.
		/// </summary>
		private const string CHARA_ICON_PATH = "Chara/{0:000}/icon/chara_icon_{0:000}";

		/// <summary>
		/// キャラアイコン画像ファイル名.
		/// </summary>
		private const string CHARA_ICON_FILENAME = "chara_icon_{0:000}.unity3d";

		/// <summary>
		/// アルバム未解放のID.
		/// </summary>
		private const int UNRELEASED_ALBUM_ID = 0;

		/// <summary>
		/// 初期ファン数.
		/// </summary>
		private const int INITIAL_FAN_COUNT = 1;


		/** 初期化済み？ */
		private bool _isInit;
		/** 計算済み */
		private bool _isCalc;

		/** アイドル辞書 */
		private Dictionary<int, GalleryData> _dictionary;
		/** イベントストーリー管理データリスト */
		private List<WorkStoryData.StoryDetailData> _tempWorkStoryData;
		/** ポップアップから戻る先のステート */
		private eReturnPopup _returnPopupState;
		/** 戻る先のアニメーションステート */
		private eAnimeState _returnAnimeState;
		/** 楽曲ジャケットデータリスト */
		private List<GalleryJacketData> _jacketDataList = new List<GalleryJacketData>();
		/** 非公開のライブID */
		private List<int> _nonOpenLiveDataIdList = new List<int>();
		/** 解放済みのLiveList */
		private List<WorkLiveData.LiveData> _liveDataList = new List<WorkLiveData.LiveData>();

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		private GalleryManager() {
		}

		/// <summary>
		/// ボイスデータ.
		/// </summary>
		public class VoiceTable {
			/// <summary>
			/// チェック用デリゲート.
			/// </summary>
			/// <returns>条件達成状態.</returns>
			public delegate bool Check();

			/// <summary>
			/// _soundVoiceid holds the cue id of either enum as an int, so _isChara is the only
			/// record of which enum it belongs to; the shown tables pass true for every character
			/// cue and false for every card cue.
			/// </summary>
			public bool _isChara;
			public int _soundVoiceid;
			public StaticText.TextId _title;

			public VoiceTable( bool isChara, SoundDefine.eCardVoiceCueId id, StaticText.TextId title ) {
				_isChara = isChara;
				_soundVoiceid = ( int )id;
				_title = title;
			}
			public VoiceTable( bool isChara, SoundDefine.eCharaVoiceCueId id, StaticText.TextId title ) {
				_isChara = isChara;
				_soundVoiceid = ( int )id;
				_title = title;
			}
		};

		/// <summary>
		/// カードボイスリスト.
		/// </summary>
		public static readonly VoiceTable[] voiceTableListCard = new VoiceTable[]{
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Home_Comment1, StaticText.TextId.Gallery0024 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Room_Comment1, StaticText.TextId.Gallery0025 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Live_Start1, StaticText.TextId.Gallery0027 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Live_Skill1, StaticText.TextId.Gallery0039 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Live_Skill2, StaticText.TextId.Gallery0040 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Live_Skill3, StaticText.TextId.Gallery0041 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Live_Clear1, StaticText.TextId.Gallery0042 ),
			new VoiceTable( false, SoundDefine.eCardVoiceCueId.Live_Clear2, StaticText.TextId.Gallery0043 )
		};

		/// <summary>
		/// キャラボイスリスト.
		/// </summary>
		public static readonly VoiceTable[] voiceTableListChara = new VoiceTable[]{
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Live_ScoreD, StaticText.TextId.Gallery0044 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Live_ScoreC, StaticText.TextId.Gallery0045 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Live_ScoreB, StaticText.TextId.Gallery0046 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Live_ScoreA, StaticText.TextId.Gallery0047 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Live_LvUpProducer, StaticText.TextId.Gallery0048 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Etc_Name2, StaticText.TextId.Gallery0030 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Etc_CallProducer, StaticText.TextId.Gallery0031 ),
			new VoiceTable( true, SoundDefine.eCharaVoiceCueId.Etc_CallTitle, StaticText.TextId.Gallery0032 )
		};


		/// <summary>
		/// Null until SetVoiceList runs; the voiceList property returns it as it stands.
		/// </summary>
		private List<VoiceTable> _voiceList;



		/// <summary>
		/// アイドル用データ.
		/// </summary>
		public class GalleryData {
			/// <summary>
			/// GalleryData is a class, so the entries fetched from _dictionary in SetLoadCharacter
			/// and SetGalleryData are updated in place without being stored back. albumMaxCount and
			/// loveMaxCount count the character's released cards, albumCount counts those in the
			/// album, loveCount counts the love-maxed ones among them, and the memorial counts come
			/// only from SetGalleryData.
			/// </summary>
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _fan;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _memorialCount;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _memorialMaxCount;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _loveCount;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _loveMaxCount;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _albumCount;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _albumMaxCount;
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isAlbum;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get {
					return _id;
				}
				set {
					_id = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt fan {
				get {
					return _fan;
				}
				set {
					_fan = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt memorialCount {
				get {
					return _memorialCount;
				}
				set {
					_memorialCount = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt memorialMaxCount {
				get {
					return _memorialMaxCount;
				}
				set {
					_memorialMaxCount = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt loveCount {
				get {
					return _loveCount;
				}
				set {
					_loveCount = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt loveMaxCount {
				get {
					return _loveMaxCount;
				}
				set {
					_loveMaxCount = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt albumCount {
				get {
					return _albumCount;
				}
				set {
					_albumCount = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt albumMaxCount {
				get {
					return _albumMaxCount;
				}
				set {
					_albumMaxCount = value;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isAlbum {
				get {
					return _isAlbum;
				}
				set {
					_isAlbum = value;
				}
			}
		}

		/// <summary>
		/// ジャケットアイテム用データ.
		/// </summary>
		public struct GalleryJacketData {
			/// <summary>
			/// Being a struct, each value is filled completely in SetJacketDataList before it is
			/// added; changing an element read back from jacketDataList changes only that copy.
			/// </summary>
			private int _musicDataId;
			private int _jacketId;
			private bool _open;

			public int musicDataId {
				get{ return _musicDataId; }
				set{ _musicDataId = value; }
			}

			public int jacketId {
				get{ return _jacketId; }
				set{ _jacketId = value; }
			}

			public bool open {
				get{ return _open; }
				set{ _open = value; }
			}
		}


		/// <summary>
		/// ポップアップを挟んでアニメーションに戻るステート.
		/// </summary>
		public enum eReturnPopup {
			/// <summary>
			/// The manager itself only stores this value and an eAnimeState through the
			/// returnPopupState and returnAnimeState properties, with no logic attached.
			/// </summary>
			None = 0,
			Anime
		}

		/// <summary>
		/// アニメーションステート.
		/// </summary>
		public enum eAnimeState {
			Evolution = 0,
			Dearness,
			Event,
            Gasha,
		}

		/// <summary>
		/// 親密度ステート.
		/// </summary>
		public enum eDearnessType {
			None = 0,
			Half,
			Max
		}

		/// <summary>
		/// アニメーション解放情報構造体.
		/// </summary>
		public struct GalleryAnimeData {
			/// <summary>
			/// A plain value holder with no logic of its own; as a struct, its copies do not share
			/// later flag changes.
			/// </summary>
			private int _cardId;
			private string _cardName;
			private eAnimeState _animeState;
			private eDearnessType _dearnessType;
			private int _needLove;
			private bool _watchFlag;			// アニメ閲覧フラグ
			private bool _albumFlag;			// アルバム登録フラグ

			public int cardId {
				get {
					return _cardId;
				}
				set {
					_cardId = value;
				}
			}
			public string cardName {
				get {
					return _cardName;
				}
				set {
					_cardName = value;
				}
			}
			public eAnimeState animeState {
				get {
					return _animeState;
				}
				set {
					_animeState = value;
				}
			}
			public eDearnessType dearnessType {
				get {
					return _dearnessType;
				}
				set {
					_dearnessType = value;
				}
			}
			public int needLove {
				get {
					return _needLove;
				}
				set {
					_needLove = value;
				}
			}
			public bool watchFlag {
				get {
					return _watchFlag;
				}
				set {
					_watchFlag = value;
				}
			}
			public bool albumFlag {
				get {
					return _albumFlag;
				}
				set {
					_albumFlag = value;
				}
			}

		}

		/// <summary>
		/// アイドル辞書を取得する
		/// </summary>
		public Dictionary<int, GalleryData> dictionary {
			// Keyed by character id; it stays empty until SetLoadCharacter fills it.
			get {
				return _dictionary;
			}
		}

		/// <summary>
		/// ボイスリストを取得する
		/// </summary>
		public List<VoiceTable> voiceList {
			get {
				return _voiceList;
			}
		}

		/// <summary>
		/// 非公開のライブIDリストを取得する
		/// </summary>
		public List<int> nonOpenLiveDataIdList {
			// SetJacketDataList clears and refills this list and _jacketDataList in place, so a
			// reference taken earlier sees the new contents.
			get {
				return _nonOpenLiveDataIdList;
			}
		}

		/// <summary>
		/// 楽曲ジャケットデータリストを取得する
		/// </summary>
		public List<GalleryJacketData> jacketDataList {
			get {
				return _jacketDataList;
			}
		}

		/// <summary>
		/// ライブ一覧に遷移する前のライブリストを取得する
		/// </summary>
		/// <returns>ライブ一覧に遷移する前のライブリスト</returns>
		public List<WorkLiveData.LiveData> liveDataList {
			// SetJacketDataList reassigns this field rather than refilling it, so a list fetched
			// here before that call is not guaranteed to be the one used afterwards.
			get {
				return _liveDataList;
			}
        }

		/// <summary>
		/// ポップアップから戻る先のステート
		/// </summary>
		public eReturnPopup returnPopupState {
			get {
				return _returnPopupState;
			}
			set {
				_returnPopupState = value;
			}
		}

		/// <summary>
		/// 戻る先のアニメーションステート
		/// </summary>
		public eAnimeState returnAnimeState {
			get {
				return _returnAnimeState;
			}
			set {
				_returnAnimeState = value;
			}
		}


        /// シングルトン用変数
		private static GalleryManager _instance = null;
		/// シングルトンプロパティ
		public static GalleryManager Instance {
			// The first access creates the instance and runs Init; after DestroyInstance, the next
			// access builds a fresh one with an empty dictionary and _isCalc false.
			get {
				if( _instance == null ) {
					_instance = new GalleryManager();
					_instance.Init();
				}
				return _instance;
			}
		}


        /// <summary>
        /// メモリ開放.
        /// </summary>
        public static void DestroyInstance() {
            // The controller's temporary lists are released before the controller is destroyed,
            // then the manager reference is cleared so its dictionary and flags go with it.
            GalleryResourceController.Instance.ReleaseLoadTemporaryList();
            GalleryResourceController.Instance.ReleaseLiveCharacterTemporaryList();
            GalleryResourceController.DestroyInstance();
            _instance = null;
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init() {
			// Guarded by _isInit so that a repeated call keeps the existing dictionary.
			if( _isInit ) {
				return;
			}
			_dictionary = new Dictionary<int, GalleryData>();
			_isInit = true;
		}

		/// <summary>
		/// キャラ読み込み準備.
		/// </summary>
		public void SetLoadCharacter() {
			// The character dictionary is built only while it is empty, so later calls reuse it
			// and only queue the gallery atlas and register the load list again.
			GalleryResourceController controller = GalleryResourceController.Instance;


			if( dictionary.Count == 0 ) {
				WorkDataManager dataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

				//登録済みのアルバム情報を取得
				WorkAlbumData work = dataManager.albumData;
				int count = work.dictionary.Count;
				int[] albumTable = new int[ count ];
				work.dictionary.Keys.CopyTo( albumTable, 0 );

				//所持カード情報を取得
				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterCardData masterCardData = masterDataManager.masterCardData;
				int r = masterCardData.dictionary.Count;

				var cardDatas = new MasterCardData.CardData[ r ];
				masterCardData.dictionary.Values.CopyTo( cardDatas, 0 );

				//所属キャラ情報を取得
				WorkCharaData charaData = dataManager.charaData;

				for( int i = 0; i < r; i++ ) {
					MasterCardData.CardData card = cardDatas[ i ];
					// Cards with album id 0 count nowhere for their character, not even in the
					// maximum counts.
					if( card.albumId == UNRELEASED_ALBUM_ID ) {
						continue;
					}

					// Worked example: a character with three released cards, two of them in the
					// album and one of those love-maxed, ends with albumMaxCount 3, loveMaxCount
					// 3, albumCount 2, loveCount 1 and isAlbum true; the first card creates the
					// entry in the else branch and the other two pass through here.
					if( _dictionary.ContainsKey( ( int )card.charaId ) ) {
						//各キャラの情報を作る
						GalleryData datas = _dictionary[ ( int )card.charaId ];
						datas.albumMaxCount++;

						datas.loveMaxCount++;
						//登録済みもチェック
						if( work.dictionary.ContainsKey( ( int )card.id ) ) {
							datas.albumCount++;
							datas.isAlbum = true;
							//ファン数は一人分でいい
							if( datas.fan == 0 ) {
								// fan is filled on the character's first album-registered card,
								// from the player's character data, or INITIAL_FAN_COUNT (1) when
								// that data has no entry.
								if( charaData.dictionary.ContainsKey( ( int )card.charaId ) ) {
									WorkCharaData.CharaData cData = charaData.dictionary[ ( int )card.charaId ];
									datas.fan = cData.fan;
								} else {
									datas.fan = INITIAL_FAN_COUNT;
								}
							}

							if( work.dictionary[ ( int )card.id ].isLoveMax ) {
								datas.loveCount++;
							}
						}
					} else {
						//新規抽出
						GalleryData data = new GalleryData();
						data.id = card.charaId;
						data.memorialCount = 0;
						data.memorialMaxCount = 0;

						data.albumMaxCount = 1;

						data.loveMaxCount = 1;
						//登録済みもチェック
						if( work.dictionary.ContainsKey( ( int )card.id ) ) {
							
							if( charaData.dictionary.ContainsKey( ( int )card.charaId ) ) {
								WorkCharaData.CharaData cData = charaData.dictionary[ ( int )card.charaId ];
								data.fan = cData.fan;
							} else {
								data.fan = INITIAL_FAN_COUNT;
							}
							data.albumCount = 1;
							data.isAlbum = true;

							if( work.dictionary[ ( int )card.id ].isLoveMax ) {
								data.loveCount = 1;
							}
						} else {
							//ファン数だけ取得用意
							data.fan = 0;
							// Leaving fan at 0 lets a later album-registered card of the same
							// character fill it through the fan == 0 check above.
							data.albumCount = 0;
							data.isAlbum = false;
							data.loveCount = 0;
						}

						_dictionary.Add( ( int )data.id, data );

						// Icons are queued once per new character: id 7 gives bundle
						// chara_icon_007.unity3d and path Chara/007/icon/chara_icon_007 under key
						// 7.
						controller.AddLoadResourceList( string.Format( CHARA_ICON_FILENAME, data.id ), true );
						controller.AddLoadPathList( ( int )data.id, string.Format( CHARA_ICON_PATH, data.id ) );
					}
				}
			}

			// The gallery atlas is queued on every call, even when the dictionary already existed,
			// and the queued list is then registered with the controller.
			controller.AddLoadResourceList( "atlas_gallery.unity3d", false );
			controller.RegistLoadResourceList();
		}

		/// <summary>
		/// ギャラリー用に計算.
		/// </summary>
		public void SetGalleryData() {
			// Runs once per instance and sets _isCalc before reading any data, so it must follow
			// SetLoadCharacter: characters missing from _dictionary at that point get no memorial
			// counts until DestroyInstance.
			if( !_isCalc ) {
				_isCalc = true;
				MasterStoryDetail masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				List<MasterStoryDetail.StoryDetail> list = masterStoryDetail.GetListWithStoryDetailTypeOrderByIdAsc( ( int )MasterStoryDetail.LiveDetailType.EVENT_STORY );
				_tempWorkStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetReleasedIdolStoryDataList();

				int eventCount = _tempWorkStoryData.Count;
				// For each released event-story master entry, a matching released-story work
				// record adds one to its character's memorialMaxCount, and also to memorialCount
				// when its status is OPEN or FINISH; an entry with no matching record adds only to
				// memorialMaxCount of its openCharaId. E.g. three released stories for one
				// character, one finished, one matched with another status and one unmatched, give
				// memorialCount 1 and memorialMaxCount 3.
				for( int j = 0; j < list.Count; j++ ) {
					bool isExist = false;
					MasterStoryDetail.StoryDetail masterStoryData = list[ j ];
					if( !masterStoryData.isRelease ) {
						continue;
					}

					for( int k = 0; k < eventCount; k++ ) {
						if( _tempWorkStoryData[ k ].data.id == masterStoryData.id ) {	//未開始もあり
							WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

							// For matched records the character comes from the story's category,
							// not from the master entry's openCharaId used in the unmatched case
							// below.
							WorkStoryData.StoryCategoryData c = workStoryData.dictionaryCategory[ _tempWorkStoryData[ k ].data.categoryId ];
							int charaID = c.data.charaId;

							isExist = true;

							if( _dictionary.ContainsKey( charaID ) ) {
								GalleryData data = _dictionary[ charaID ];
								if( _tempWorkStoryData[ k ].status == StoryDefine.STATUS.OPEN
									|| _tempWorkStoryData[ k ].status == StoryDefine.STATUS.FINISH ) {
									data.memorialCount++;
									data.memorialMaxCount++;
								} else {
									data.memorialMaxCount++;
								}
							}
						}
					}

					if( isExist == false ) {
						if( _dictionary.ContainsKey( masterStoryData.openCharaId ) == true ) {
							GalleryData data = _dictionary[ masterStoryData.openCharaId ];
							data.memorialMaxCount++;
						}
					}
				}
			}
		}

		/// <summary>
		/// 楽曲ジャケットをマスターとマージ
		/// </summary>
		public void SetJacketDataList() {
			// マスターと比較するリストを用意
			var masterRoomItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem;
			// Live ids that appear as room-item rewards of type LiveData; only jackets for these
			// lives can start closed.
			var masterRoomItemDict = masterRoomItemData.GetAllData();
			List<int> masterRoomLiveIds = new List<int>();
			foreach ( int id in masterRoomItemDict.Keys ) {
				if (masterRoomItemDict[ id ].rewardType != GameDefine.eRewardType.LiveData) {
					continue;
				}
				masterRoomLiveIds.Add(masterRoomItemDict[ id ].rewardID);
			}
			_jacketDataList.Clear();
			_nonOpenLiveDataIdList.Clear();

			_liveDataList = WorkDataUtil.GetSoundBoothList();

			for( int i = 0; i < _liveDataList.Count; i++ ) {
				GalleryJacketData data = new GalleryJacketData();
				WorkLiveData.LiveData work = _liveDataList[ i ];
				data.jacketId = work.GetJacketId();
				data.musicDataId = work.GetMusicId();
				data.open = true;
				// A jacket stays open unless its live is such a reward; then it opens on the first
				// non-null detail whose status is not NONE, and otherwise its live id goes to
				// _nonOpenLiveDataIdList. Every live, open or not, gets exactly one jacket entry,
				// in list order.
				if ( masterRoomLiveIds.Contains( work.GetId() ) ) {
					data.open = false;
					WorkLiveDetailData.LiveDetailData[] liveDetailData = work.GetLiveDetailDataList();
					for ( int detailIndex = 0; detailIndex < liveDetailData.Length; ++detailIndex ) {
						if ( liveDetailData[ detailIndex ] == null ) {
							continue;
						}

						LiveDefine.eLiveStatus status = ( LiveDefine.eLiveStatus )(int)liveDetailData[ detailIndex ].status;

						// ライブを受けていない場合は何もしない
						if ( status == LiveDefine.eLiveStatus.NONE ) {
							continue;
						}

						if ( !data.open ) {
							data.open = true;
							break;
						}
					}
					if ( !data.open ) {
						_nonOpenLiveDataIdList.Add(work.GetId());
					}
				}
				_jacketDataList.Add( data );
			}
		}

		/// <summary>
		/// ボイスリスト用計算.
		/// </summary>
		/// <param name="isCardVoice">カードボイスも表示.</param>
		public void SetVoiceList( bool isCardVoice ) {
			// Builds a new list on each call: with isCardVoice the 8 card entries come first,
			// followed by the 8 character entries for 16 in all; otherwise only the 8 character
			// entries. The entries are the shared static VoiceTable objects themselves.
			_voiceList = new List<VoiceTable>();

			VoiceTable[] list = null;
			if( isCardVoice ) {
				list = voiceTableListCard;
				foreach( VoiceTable data in list ) {
					_voiceList.Add( data );
				}
			}

			list = voiceTableListChara;
			foreach( VoiceTable data in list ) {
				_voiceList.Add( data );
			}
		}

		/// <summary>
		/// 現在ギャラリー関連シーンにいるか？
		/// </summary>
		/// <returns><c>true</c>, if destroy change was checked, <c>false</c> otherwise.</returns>
		public bool CheckDestroyChange() {
			// True while the current view is any of the four gallery-related views, and false for
			// any other view.
			bool res = true;
			StageSceneDefine.eViewId id = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
			if( id != StageSceneDefine.eViewId.IdolGallery 
				&& id != StageSceneDefine.eViewId.IdolGalleryDetail
                && id != StageSceneDefine.eViewId.Gacha_Anim
                && id != StageSceneDefine.eViewId.Member_Evolution_Anim ) {
				res = false;
			}
			return res;
		}

		/// <summary>
		/// 次がギャラリー関連シーンか？
		/// </summary>
		/// <returns><c>true</c>, if next scene, <c>false</c> otherwise.</returns>
		public bool CheckNextScene() {
			// Same test as CheckDestroyChange, applied to the view the scene manager reports as
			// next.
			bool res = true;
			StageSceneDefine.eViewId id = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();
			if( id != StageSceneDefine.eViewId.IdolGallery 
				&& id != StageSceneDefine.eViewId.IdolGalleryDetail
                && id != StageSceneDefine.eViewId.Gacha_Anim
                && id != StageSceneDefine.eViewId.Member_Evolution_Anim ) {
				res = false;
			}
			return res;
		}

		/// <summary>
		/// プレハブの生成.
		/// </summary>
		/// <returns>結果.</returns>
		/// <param name="prefab">Prefab.</param>
		/// <param name="parent">親.</param>
		/// <param name="posX">位置X.</param>
		/// <param name="posY">位置Y.</param>
		public static GameObject CreatePrefab( GameObject prefab, GameObject parent, float posX = 0, float posY = 0 ) {
			// The clone is parented with SetParent's default world-position handling, then
			// activated, given a local scale of one, and its local x and y set to posX and posY;
			// local z keeps whatever value parenting produced.
			GameObject res = Object.Instantiate( prefab );
			res.transform.SetParent( parent.transform );
			res.SetActive( true );
			res.transform.localScale = Vector3.one;

			//位置
			Vector3 pos = res.transform.localPosition;
			pos.x = posX;
			pos.y = posY;
			res.transform.localPosition = pos;

			return res;
		}

		/// <summary>
		/// UIオブジェクトをNGUIの子供に追加してから、指定成分を取る.
		/// </summary>
		/// <returns>結果正解時のみ返す.</returns>
		/// <param name="parent">親.</param>
		/// <param name="path">パス.</param>
		/// <param name="loadFlag">ロードフラグ.</param>
		/// <typeparam name="T">成分型.</typeparam>
		public static T AddChildGetComponent<T>( GameObject parent, string path, bool loadFlag ) where T : Component {
			// Loads the prefab by path with loadFlag, lets NGUITools.AddChild instantiate it under
			// parent, and returns T from the new object's root, which is null when the root lacks
			// that component.
			return NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<GameObject>( path, loadFlag ) ).GetComponent<T>();
		}

	}




}
