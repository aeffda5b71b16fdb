/*
 * Runs the album screen, which lists collectible cards from master data in rows of eight icons and
 * lets the player filter them and open a detail popup for each card. Start queues atlases and
 * sends an album load request, and its success callback starts AlbumInit. AlbumInit builds the
 * card list, downloads the owned cards' bundles, fills the count labels and does the first
 * filtering pass. Every filter change goes through ResetFilterData, which rebuilds
 * _filteredCardDatas from _albumCardDatas and the filter fields that DecideSearchPopup copies from
 * the filter dialog. The detail popup is guarded by _openingDetailPopup, and TempData's returnFlag
 * makes the screen reopen the last card's popup after coming back from the album detail view.
 */
using System.Linq;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Stage;

namespace Stage
{
	using static Cute.Toolbox;
	// アルバム一覧画面クラス
	public class AlbumList : ViewBaseWithPopupManage
	{
		// Unityで設定するもの
		[SerializeField] WrapScrollManager _wrapScrollManager;	// スクロール用のクラス
		[SerializeField] UIScrollView _scrollView;	// なんかスクロールやるのに必要なクラス
		[SerializeField] GameObject _prefabCardIcon;	// なんかスクロールやるのに必要なプレハブ
		[SerializeField] UILabel _labelCompleteCard;	// コンプリートしたカード枚数のラベル
		[SerializeField] UILabel _labelMaxSinaiNum;	//MAXロックしたカード枚数のラベル
		[SerializeField] UIToggle _togglePossess;	// 所持のみトグル
		[SerializeField] UIToggle _toggleAll;	// 全SHOWトグル
		[SerializeField] GameObject _instanceAlbumFilterPopupDialog;	// 絞り込みダイアログの格納先
		[SerializeField] Popup _idolDetailPopup;	// アイドル詳細ポップアップ
		[SerializeField] AlbumPopupIdolDetail _idolDetail;	// アイドル詳細ポップアップクラス
		[SerializeField] GameObject _noAlbumText;	// アルバムカード0件時に表示するテキスト
		[SerializeField] UIButton _buttonIdolSearch;	// 絞り込みボタン

		/// <summary>
		/// Each scroll row holds this many icons. InitPlate creates this many children per row, and
		/// SetPlateData turns a row index into a data offset with it.
		/// </summary>
		private const int TABLE_ICON_NUM = 8;	// テーブル一つのアイコン個数
		private WorkAlbumData _workAlbumData;	// 所持しているアルバム情報
		private MasterCardData _masterCardData;	// マスターカードデータ
		private Popup _filterPopup;	// 絞り込み画面


		// 絞り込みダイアログ用フィルタータイプ
		public enum ShowIconType : int
		{	// 表示内容タイプ
			All 	= 0,
			Possess = 1,
		}

		public enum SearchType : int
		{	// 検索内容タイプ
			IdolName = 0,
			Status,
			Profile,
		}

		public enum NameFilterType : int
		{	// 名前での絞り込みタイプ
			Enable		= 0,
			Disable,
		}

		public enum SinaiFilterType : int
		{	// シナイマックスタイプ
			Max		= 0,
			NonMax,
			All,
		}
		
		public enum AttributeFilterType : int
		{	// 属性での絞り込みタイプ
			Cute		= 0,
			Cool,
			Passion,
			All,
		}

		// 声のあるアイドルのみ
		public enum VoiceFilterType:int
		{
			All = 0,
			Voice,
		}
		
		public bool _enableOutAnimation = true;	// 外に移動するときにアニメーションをするか
		/// <summary>
		/// Master cards whose albumId equals this value are dropped in AlbumInit and never appear
		/// in the list.
		/// </summary>
		private const int UNRELEASED_ALBUM_ID = 0;	// アルバム開放なし
		/// <summary>
		/// The card id is zero-padded to five digits, so card 123 becomes card_00123_s.unity3d.
		/// </summary>
		private const string CARD_ASSET_NAME = "card_{0:00000}_s.unity3d";//バンドル名（フォーマット）
		/// <summary>
		/// Holds whether the scroll view was enabled before the detail popup opened, so the close
		/// callback re-enables it only in that case.
		/// </summary>
		private bool _defaultEnabledScrollView	= true;
		private NameFilterType _nameFilterType 		= NameFilterType.Disable;
		private string _filterString				= string.Empty;
		private AttributeFilterType _attributeFilterType	= AttributeFilterType.All;
		private SinaiFilterType _sinaiFilterType    = SinaiFilterType.All;
		/// <summary>
		/// The rows actually shown. It is rebuilt from _albumCardDatas on every ResetFilterData
		/// call and is indexed by SetPlateData.
		/// </summary>
		private List<MasterCardData.CardData> _filteredCardDatas	= new List<MasterCardData.CardData>();
		/// <summary>
		/// Every released album card, sorted by albumId. It stays unchanged after AlbumInit and is
		/// the source for each filtering pass.
		/// </summary>
		private List<MasterCardData.CardData> _albumCardDatas 		= new List<MasterCardData.CardData>();
		/// <summary>
		/// Bundle names downloaded in AlbumInit. The same list is handed back to RemoveAssetGroup
		/// in EndView.
		/// </summary>
		private List<string> _requestList 	= new List<string>();	// カードデータPrefabのリクエストリストを作る

		private VoiceFilterType _voiceFilterType = VoiceFilterType.All;

		/// <summary>
		/// For each profile range below, a minimum of -1 switches ResetFilterData to a branch that
		/// keeps only values of at least 1000 instead of checking the range.
		/// </summary>
		private bool _enableHeight = false;
		private int _minHeight = 0;
		private int _maxHeight = 0;
		
		private bool _enableAge = false;
		private int _minAge = 0;
		private int _maxAge = 0;
		
		private bool _enableBirth = false;
		/// <summary>
		/// The birth month that must match exactly, or -1 for the special branch.
		/// </summary>
		private int _selectBirth = 0;

		private bool _enableBlood = false;
		private int _selectBlood = 0;
		
		private bool _enableSizeB = false;
		private int _minSizeB = 0;
		private int _maxSizeB = 0;
		
		private bool _enableSizeW = false;
		private int _minSizeW = 0;
		private int _maxSizeW = 0;
		
		private bool _enableSizeH = false;
		private int _minSizeH = 0;
		private int _maxSizeH = 0;

		private IconDownloadManager iconDownloadManager;
		/// <summary>
		/// The manager is found by GameObject name on first access and cached in the field after
		/// that.
		/// </summary>
		public IconDownloadManager IconDownloadManager {
			get{ 
				return this.iconDownloadManager ??
					(this.iconDownloadManager = GameObject.Find("IconDownloadManager").GetComponent<IconDownloadManager>());
			}
		}
		/// <summary>
		/// Stays false until AlbumInit finishes. Until then, toggle changes only record the show
		/// type, with no sound and no refiltering.
		/// </summary>
		private bool started = false;

		//-----------------------------
		//チュートリアル用に追加
		[SerializeField] GameObject _tutorialTextureManagerOrigin;
		private TutorialTextureManager _tutorialManager;
		private bool _isTutorial = false;
		//-----------------------------

		private bool _openingDetailPopup = false;

		/// <summary>
		/// 生成してすぐのイベント
		/// </summary>
		void Awake()
		{
			// Sets the shared title bar's title and explanation text from static text entries.
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Album0001));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Album0002));
			
			// 前回どのタグだったか
			if(SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.showIconType == ShowIconType.All)
			{
				// Restores the tab chosen last time from TempData, so coming back to this screen
				// keeps the All or Possess mode.
				_toggleAll.value = true;
			}
			else if (SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.showIconType == ShowIconType.Possess)
			{
				_togglePossess.value = true;
			}

			// The search button stays disabled until OnEndInAnimation or the first detail popup
			// finishes opening.
			_buttonIdolSearch.isEnabled = false;
		}
		
		/// <summary>
		/// Use this for initialization
		/// </summary>
		IEnumerator Start()
		{
			Init();
			//--------------------------------
			//チュートリアル用マネージャーの生成
			if(IsTutorialView())
			{
				// The tutorial overlay is created only while the album tutorial is not recorded as
				// finished. FinishLoad opens it later.
				_tutorialManager = NGUITools.AddChild(gameObject, _tutorialTextureManagerOrigin).GetComponent<TutorialTextureManager>();
				_tutorialManager.Create();
				_tutorialManager.Init(TutorialTextureView.TutorialId.OtherAlbumTop);
				_tutorialManager.StartLoad(null, true);
			}
			//-------------------------------
			
			// Popup内のアイドル図鑑をWrapScrollと共通なIconDownloadManagerを使うように再設定
			_idolDetail.CreateDetailFrame(this.IconDownloadManager);
			// Lets the detail popup switch whether the back key and the detail close path are
			// allowed.
			_idolDetail.CallbackBackKeyFlag = this.SetBackKeyFlag;
			
			//-----------------------------------
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_album.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_detail.unity3d");
			//-----------------------------------
			yield return StartCoroutine(LoadAlbum());
		}
		
		/// <summary>
		/// Builds the card list from master data, then downloads bundles, sets up the scroll, fills
		/// the labels and filters. It runs only from the album load success callback.
		/// </summary>
		IEnumerator AlbumInit()
		{
			_workAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
			_masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			
			// マスターからアルバム対象カードを収集する
			_albumCardDatas = new List<MasterCardData.CardData>(_masterCardData.dictionary.Values);
			// Sorts ascending by albumId using subtraction. For albumIds 5 and 3 the comparer
			// returns 2, so the card with albumId 3 comes first.
			_albumCardDatas.Sort((x, y) => (int)x.albumId - (int)y.albumId);

			// アルバム未解放のカードは除外する
			for (int i = _albumCardDatas.Count - 1; i >= 0; i--)
			{
				if (_albumCardDatas[i].albumId == UNRELEASED_ALBUM_ID)
				{
					_albumCardDatas.RemoveAt(i);
				}
			}

			// Prefab読み込み
			foreach (var pair in _workAlbumData.dictionary)
			{
				// Only cards in the player's album get their bundle requested, not every master
				// card.
				_requestList.Add(string.Format(CARD_ASSET_NAME, pair.Value.cardId));
			}
			// Waits until all requested bundles are downloaded before the list is built.
			yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_requestList, null, true, false));
			
			//-----------------------------------
			// WrapScrollのInit
			_wrapScrollManager.CreateList(0, InitPlate, SetPlateData);

			// カード枚数表示の設定
			int allCardNum = _albumCardDatas.Count;			// 全カード枚数
			int haveCardNum = _workAlbumData.dictionary.Count;	// 所持しているカード枚数
			// The ##0 format always prints at least one digit, so 42 owned out of 150 shows as
			// 42/150.
			_labelCompleteCard.text = haveCardNum.ToString("##0") + "/" + allCardNum.ToString("##0");
			
			// MAXシナイ
			int maxSinaiNum = 0;
			// Counts owned cards whose isLoveMax is set. Cards not in the album never count.
			foreach(var pair in _workAlbumData.dictionary)
			{
				if(pair.Value.isLoveMax == true)
				{
					maxSinaiNum += 1;
				}
			}
			_labelMaxSinaiNum.text = maxSinaiNum.ToString("##0");
			
			// フィルタリング
			ResetFilterData();
			
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_member.unity3d");
			
			//---------- エフェクト登録追加 ----------//
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_sinaidomax_flowerpetal_00.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_sinaidomax_heart_00.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_sinaidomax_main_00.unity3d");
			
			//-----------------------------------
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
			
			// From here on, toggle changes trigger refiltering.
			started = true;
		}
		
		IEnumerator LoadAlbum()
		{
			// A success result starts AlbumInit through CallbackSuccessLoadAlbum. The fail and
			// error callbacks do nothing, so the list stays empty in those cases.
			var task = new AlbumLoadTask();
			yield return StartCoroutine(
				NetworkManager.Connect(task, 
				                       CallbackSuccessLoadAlbum, 
				                       CallbackFail, 
				                       CallbackError));
		}

		void CallbackSuccessLoadAlbum(NetworkTask.ResultCode result)
		{
			// AlbumInit is started as its own coroutine and is not awaited by Start.
			StartCoroutine(AlbumInit());
		}
		
		void CallbackError(int errorCode)
		{
		}
		
		void CallbackFail(NetworkTask.ResultCode error)
		{
		}

		public override void FinishLoad()
		{
			// The base FinishLoad, the tutorial handling and the mission check all run inside the
			// callback, after these atlases have loaded.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList (new List<string>(){
				"Atlas/Album/Album",
				"Atlas/Detail/Detail",	// アイテム詳細のために
				"Atlas/CardIconCommon/CardIconCommon"	},	// アイドルのアイコン表示のために
				() =>
				{
					// Unity5アップデート後の不具合対応（一瞬だけ全てのオブジェクトが表示されてしまう）
					gameObject.SetActive(false);
					// Turning the object off and on again hides everything for a moment, so
					// objects do not flash into view all at once.
					gameObject.SetActive(true);

					base.FinishLoad();

					//-------------チュートリアル用追記--------------
					if(IsTutorialView())
					{
						// The tutorial is marked finished and saved as soon as it opens, so
						// IsTutorialView is false on later visits.
						_tutorialManager.FinishLoad();
						_tutorialManager.Open(FinishTutorial, null, null);
						SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.Album,true);
						SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
						// While this is set, OnPushOsBackKey ignores the back key. FinishTutorial
						// clears it.
						_isTutorial = true;
					}
					else
					{
						// Without a tutorial, the mission reward check runs right away. With one,
						// it waits for FinishTutorial.
						CheckMissionReward();
					}
					//----------------------------------------------
				});

			// アルバムアイドルコンプバッジ 5個全取得 基本アイドルコンプ確認＆付与
			SingletonMonoBehaviour<AchievementImpl>.instance.CheckAndReleaseAchievementIdolNum();
		}

		//チュートリアル終了
		private void FinishTutorial()
		{
			_isTutorial = false;
			CheckMissionReward();
		}
		
		public override void FinishLoadFadeIn()
		{
			// Unloads the same three atlases that FinishLoad loaded, so this list has to match
			// that one.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList (new List<string>(){
				"Atlas/Album/Album",
				"Atlas/Detail/Detail",	// アイテム詳細のために
				"Atlas/CardIconCommon/CardIconCommon" });

			base.FinishLoadFadeIn();
		}

		public override void OnClickBackButton()
		{
			base.OnClickBackButton();
			ChangeView(StageSceneDefine.eViewId.Menu_Top);
		}

		protected override void EndView()
		{
			// Releases the bundles that AlbumInit downloaded, using the same name list.
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_requestList);//解放
			base.EndView();
		}

		/// <summary>
		/// フィルターによってカードを絞り込み、WrapScrollのListを作り直す
		/// </summary>
		private void ResetFilterData()
		{
			// Each block below removes non-matching cards in a backward pass, so all active
			// conditions must hold together (AND). Character fields are looked up by charaId in
			// this dictionary.
			Dictionary<int, MasterCharaData.CharaData> charaDicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary;

			// 初期化
			_filteredCardDatas = new List<MasterCardData.CardData>(_albumCardDatas);
			
			//　〜　表示　〜
			if(SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.showIconType == ShowIconType.Possess)
			{	// 所持のみ
				// Possess mode keeps only cards whose id is a key in the player's album
				// dictionary.
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					// アルバムにカードが存在しない
					if(!_workAlbumData.dictionary.ContainsKey((int)_filteredCardDatas[index].id))
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}
			
			// 名前による絞り込み
			if(_nameFilterType == NameFilterType.Enable && _filterString != string.Empty)
			{
				// 復参照を避けるためにここで紐づける
				string filterString = Kana.HiraganaToHankatakana(_filterString);
				
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					// 文字列としてInStrするために、平仮名は半片カタカナに変更する
					string idolNameKana = Kana.HiraganaToHankatakana(charaDicData[(int)_filteredCardDatas[index].charaId].nameKana);
					// IndexOf searches anywhere in the string, so a card stays when either its
					// kana reading or its name contains the converted filter text.
					string idolName = Kana.HiraganaToHankatakana(charaDicData[(int)_filteredCardDatas[index].charaId].name);

					// ふりがなと名前どちらかの先頭文字が含まれていればOKなので、どちらでも含まれていないケースを除外する
					if(idolNameKana.IndexOf(filterString) == -1 && idolName.IndexOf(filterString) == -1)
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}

			// 属性による絞り込み
			if(_attributeFilterType == AttributeFilterType.Cute)
			{
				// Each attribute branch compares against CardAttributeId by its int value.
				// AttributeFilterType.All skips all three branches.
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					// 絞り込み属性が違っている物を除外して行く
					if((int)_filteredCardDatas[index].attribute != (int)CardAttributeId.Cute)
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}
			else if(_attributeFilterType == AttributeFilterType.Cool)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					// 絞り込み属性が違っている物を除外して行く
					if((int)_filteredCardDatas[index].attribute != (int)CardAttributeId.Cool)
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}
			else if(_attributeFilterType == AttributeFilterType.Passion)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					// 絞り込み属性が違っている物を除外して行く
					if((int)_filteredCardDatas[index].attribute != (int)CardAttributeId.Passion)
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}
			
			// sinaiによる絞り込み
			if(_sinaiFilterType == SinaiFilterType.Max)
			{
				// Max keeps only owned cards with isLoveMax set. Cards not in the album are
				// removed.
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					//アルバム内にカードが存在しているか
					if(_workAlbumData.dictionary.ContainsKey((int)_filteredCardDatas[index].id))
					{
						//存在しているカードがMAXになっているか
						if(_workAlbumData.dictionary[(int)_filteredCardDatas[index].id].isLoveMax == false)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					//アルバム内にカードが存在しなかったら除外
					else
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}
			else if(_sinaiFilterType == SinaiFilterType.NonMax)
			{
				// NonMax removes only owned cards at max. Cards not in the album stay.
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					//アルバム内にカードが存在するなら判定
					if(_workAlbumData.dictionary.ContainsKey((int)_filteredCardDatas[index].id))
					{
						//Maxになっている物を除外して行く
						if(_workAlbumData.dictionary[(int)_filteredCardDatas[index].id].isLoveMax == true)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			
			
			
			if(_voiceFilterType == VoiceFilterType.Voice)
			{
				for(int index = _filteredCardDatas.Count - 1; index >= 0; index--)
				{
					// Voice mode drops characters whose voice field is the empty string.
					if(charaDicData[(int)_filteredCardDatas[index].charaId].voice == string.Empty)
					{
						_filteredCardDatas.RemoveAt(index);
					}
				}
			}
			
			if(_enableHeight == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					// With min -1, only heights of at least 1000 are kept. Otherwise the range is
					// inclusive, so min 150 and max 160 keep 150 and 160 but drop 161.
					if(_minHeight == -1)
					{
						if(cData.height < 1000)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					else
					{
						if( (cData.height < _minHeight) || (cData.height > _maxHeight) )
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			if(_enableAge == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					// Same rule as height, applied to age.
					if(_minAge == -1)
					{
						if(cData.age < 1000)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					else
					{
						if( (cData.age < _minAge) || (cData.age > _maxAge) )
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			if(_enableBirth == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					// With -1, only birthMonth values of at least 1000 are kept. Otherwise the
					// month must equal the selection exactly.
					if(_selectBirth == -1)
					{
						if(cData.birthMonth < 1000)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					else
					{
						if(_selectBirth != cData.birthMonth)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			if(_enableBlood == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					if(_selectBlood == -1)
					{
						_filteredCardDatas.RemoveAt(index);
					}
					else
					{
						// The blood type must equal the selection exactly.
						if(_selectBlood != cData.bloodType)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			if(_enableSizeB == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					// The three size filters follow the height rule, on bodySize1, bodySize2 and
					// bodySize3 respectively.
					if(_minSizeB == -1)
					{
						if(cData.bodySize1 < 1000)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					else
					{
						if( (cData.bodySize1 < _minSizeB) || (cData.bodySize1 > _maxSizeB) )
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			if(_enableSizeW == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					if(_minSizeW == -1)
					{
						if(cData.bodySize2 < 1000)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					else
					{
						if( (cData.bodySize2 < _minSizeW) || (cData.bodySize2 > _maxSizeW) )
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}
			if(_enableSizeH == true)
			{
				for(int index = _filteredCardDatas.Count-1; index >= 0; index--)
				{
					MasterCharaData.CharaData cData = charaDicData[(int)_filteredCardDatas[index].charaId];
					if(_minSizeH == -1)
					{
						if(cData.bodySize3 < 1000)
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
					else
					{
						if( (cData.bodySize3 < _minSizeH) || (cData.bodySize3 > _maxSizeH) )
						{
							_filteredCardDatas.RemoveAt(index);
						}
					}
				}
			}


			// Rounds up to whole rows. For example, 17 cards give ceil(17 / 8) = 3 rows, and the
			// last row shows one icon.
			int wrapItemCount = Mathf.CeilToInt((float)_filteredCardDatas.Count / TABLE_ICON_NUM);//１つのスクロールビューに８個のアイコン
			_wrapScrollManager.RecreateScrollView(wrapItemCount, true, null, false);

			//0件なら文字描画を行う
			if (wrapItemCount > 0)
			{
				_noAlbumText.SetActive(false);
			}
			else
			{
				_noAlbumText.SetActive(true);
			}
		}

		// カードアイコンクリック
		private void OnClickCardIcon(MasterCardData.CardData cardData)
		{
			// アルバム詳細から帰還の時にもクリックイベントが走ってしまうので回避
			if (SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag == true) {
				return;
			}

			//押下処理中：不正を回避
			if( _openingDetailPopup == true ) {
				return;
			}
			// Blocks further taps, toggles and the filter button until the popup has finished
			// opening.
			_openingDetailPopup = true;

			BoxCollider allCollider = _toggleAll.GetComponent<BoxCollider>();
			BoxCollider possessCollider = _togglePossess.GetComponent<BoxCollider>();

			// コライダー無効化
			allCollider.enabled = false;
			// The All and Possess toggles cannot be tapped while the popup is opening, so the list
			// cannot be refiltered underneath it. The after-open callback turns them back on.
			possessCollider.enabled = false;

			_idolDetailPopup.height = 600;
			_idolDetailPopup.buttonType = Popup.eButtonType.OK;
			// ポップアップが完全に開ききった後に実行する
			_idolDetailPopup.SetCallbackFuncAfterOpningPopup(  () => {
				if ( ! _buttonIdolSearch.isEnabled ) {
					_buttonIdolSearch.isEnabled = true;
				}

				// 押下処理終了
				_openingDetailPopup = false;

				// コライダー有効化
				allCollider.enabled = true;
				possessCollider.enabled = true;
			} );
			// ポップアップが完全に閉じきった後に実行する
			_idolDetailPopup.SetCallbackFuncAfterClosingPopup(  () => {
				
				AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
				if(audioManager.isPlayingVoice())
				{
					audioManager.StopVoice();
				}
				
				// スクロールビューが元々有効だったら再度有効化する
				if (_defaultEnabledScrollView == true) {
					_scrollView.enabled = true;
					StageUtil.RestrictWithinBounds(_scrollView);	// 範囲外に出ていないかチェックして戻す
				}
			} );
			
			// 現時点のスクロールの状態を保存
			_defaultEnabledScrollView = _scrollView.enabled;
			
			if (_defaultEnabledScrollView == true) {
				_scrollView.enabled = false;
			}
			
			// Three loads are chained: the large card icon, then the petit texture, then the voice
			// data. SetCardData receives both textures and opens the popup through its callback,
			// so the popup appears only after all three have finished.
			IconDownloadManager.RequestGetSingleTexture(
				cardData.id, 
				IconDownloadManager.DownloadType.CardIconL, 
				delegate(Texture2D texture, int cardId) {
					IconDownloadManager.RequestGetSingleTexture(
						cardData.id,
						IconDownloadManager.DownloadType.Petit, 
						delegate(Texture2D texturePetit, int cardIdPetit) {
							// ポップアップにカードデータを設定してやる
							IconDownloadManager.DownloadVoiceData(
								cardData.id,
								()=>{
									_idolDetail.SetCardData(cardData, 
									                        // ポップアップが開く前（テクスチャ読込完了後）に実行する
									                        () => {
																_idolDetailPopup.Open();
									                        },
									                        texture, 
									                        texturePetit);
								}
							);
						},
						4);
				},
				2);
			
			// 詳細ポップアップのボタン押下で閉じる経路
			EventDelegate del = new EventDelegate(this, "CloseDetailPopup");
			del.parameters[0].value = _idolDetailPopup;
			_idolDetailPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, del);

			// 詳細ポップアップのArrow押下で、閉じる経路
			EventDelegate closeDetailCallback = new EventDelegate(this, "CloseDetailPopup");
			_idolDetail.SetScriptAndDelegate(closeDetailCallback);

		}
		
		// 詳細ポップアップを閉じる処理
		public void CloseDetailPopup(Popup popup)
		{	// ポップアップを閉じる処理
			// Closing is refused while the back key flag is off. The detail view switches that
			// flag through SetBackKeyFlag.
			if (_backKeyFlag)	// 戻るキーフラグを使う
				popup.Close();
		}
		
		public override void PrepareEndView()
		{
			// With the out animation turned off, the view ends at once instead of going through
			// the base preparation.
			if(_enableOutAnimation == false)
			{
				EndView();
			}
			else
			{
				base.PrepareEndView();
			}
		}

		private void InitPlate(GameObject plate)
		{
			for(int i=0; i<TABLE_ICON_NUM; i++)
			{
				// Creates the row's eight icon children. Each one forwards drags to the shared
				// scroll view, so dragging an icon scrolls the list.
				GameObject obj = NGUITools.AddChild(plate, _prefabCardIcon);
				
				// カードアイコンにドラッグでスクロールビューをスクロールさせる
				obj.GetComponent<UIDragScrollView>().scrollView = _scrollView;
			}
		}
		
		private void SetPlateData(GameObject obj, int index)
		{
			// With 17 cards and row index 2, dataIdx is 16. Because 17 < 24, iconCount becomes 1,
			// so one icon is shown and the other seven are hidden.
			int iconCount = TABLE_ICON_NUM;	// ８個で初期化
			int dataIdx = index * TABLE_ICON_NUM;	// データのセットするインデックスを算出
			if(_filteredCardDatas.Count < (index + 1) * TABLE_ICON_NUM)
			{	// テーブル一つ分のアイコン数が足りなければ
				iconCount = _filteredCardDatas.Count - dataIdx;	// アイコン表示数を減らしてあげる
			}
			
			for(int i=0; i<obj.transform.childCount; i++)
			{
				GameObject iconObj = obj.transform.GetChild(i).gameObject;
				if(i < iconCount)
				{	// アイコン表示
					iconObj.SetActive(true);

					// アルバムで取得済みかどうか
					bool isGetPrefab = false;
					// Cards in the player's album are shown as obtained. All others are shown as
					// not owned.
					if(_workAlbumData.dictionary.ContainsKey((int)_filteredCardDatas[dataIdx + i].id))
					{
						isGetPrefab = true;
					}
					iconObj.GetComponent<AlbumCardIcon>().SetShowIcon(_filteredCardDatas[dataIdx + i], isGetPrefab, this.OnClickCardIcon, IconDownloadManager);	// カードアイコン初期化関数
				}
				else
				{	// アイコン非表示
					iconObj.SetActive(false);
				}
			}
		}

		
		//--------------------------------------------
		//--             ボタン周り
		//--------------------------------------------

		/// <summary>
		/// ボタンダウン！
		/// </summary>
		/// <param name="button">ボタンオブジェクト</param>
		public void OnButtonPressed(Object button)
		{
			// Button presses are ignored while the detail popup is opening.
			if( _openingDetailPopup == true ) {
				return;
			}

			switch(button.name)
			{
			case "OpenFilterButton":
				if( _openingDetailPopup == true ) {
					return;
				}
				// The FIRST button cancels the filter dialog and the SECOND applies it. Both
				// handlers are bound by method name and receive the dialog object.
				_filterPopup = _instanceAlbumFilterPopupDialog.GetComponent<Popup>();
				_filterPopup.height = 593;
				_filterPopup.buttonType = Popup.eButtonType.SEARCH_CANCEL;
				// SEARCHなら検索する、CANCELだったらCancelFilterType実行
				EventDelegate closeSearchCallback = new EventDelegate(this, "CloseSearchPopup");
				closeSearchCallback.parameters[0].value = _instanceAlbumFilterPopupDialog;
				_filterPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeSearchCallback);
				EventDelegate decideSearchCallback = new EventDelegate(this, "DecideSearchPopup");
				decideSearchCallback.parameters[0].value = _instanceAlbumFilterPopupDialog;
				_filterPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, decideSearchCallback);
				// DecideSearchPopup turns the back key flag off, and it comes back on only here,
				// once the dialog has fully closed.
				_filterPopup.SetCallbackFuncAfterClosingPopup( () => {
					//戻るボタンの排他制御
					_backKeyFlag = true;
				});
				
				// ポップアップにボタンのフラグ切替処理を渡す
				var filterPopup = _instanceAlbumFilterPopupDialog.GetComponent<AlbumFilterPopupDialog>();
				// The dialog can enable or disable the search (SECOND) button through
				// CallbackButtonOnOff.
				filterPopup.CallbackButtonFlag = this.CallbackButtonOnOff;
				filterPopup.Init();
				_instanceAlbumFilterPopupDialog.GetComponent<Popup>().SetCallbackFuncAfterOpningPopup( () => {
					filterPopup.SetTogglesInstantTween(false);
				});
				_filterPopup.Open();
				break;
			default:
				break;
			}
		}


		/// <summary>
		/// ボタンのフラグ切替
		/// </summary>
		/// <param name="flag"></param>
		public void CallbackButtonOnOff(bool flag)
		{	//フラグ設定
			// Depends on _filterPopup, which is set only when OnButtonPressed opens the filter
			// dialog.
			_filterPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
		}

		/// <summary>
		/// 表示切替
		/// </summary>
		/// <param name="objFilter"></param>
		public void OnToggleChanged(UIToggle objFilter)
		{	// 詳細ポップアップを開いている最中は受け付けない
			if( _openingDetailPopup == true ) {
				return;
			}

			switch(objFilter.gameObject.name)
			{
			case "ToggleAll":
				// Only ToggleAll is handled. On means All mode, and off means Possess mode.
				if(objFilter.value == true)
				{	// 全表示
					SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.showIconType = ShowIconType.All;					
					if(started == true) {
						// フィルタリング
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
						ResetFilterData();
					}
				}
				else
				{	// 所持表示
					SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.showIconType = ShowIconType.Possess;
					if(started == true) {
						// フィルタリング
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
						ResetFilterData();
					}
				}
				break;

			default:
				break;
			}
		}

		public override void OnEndInAnimation()
		{	// 戻る時用
			bool returnFlag = SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag;
			
			// 前がアルバム詳細じゃなかったら、戻らない
			if(SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() != StageSceneDefine.eViewId.Album_Detail)
			{
				returnFlag = false;
				SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag = false;
			}
			
			// 前回表示したアイコンのポップアップを立ち上げる
			if(returnFlag == true)
			{
				// Cleared before OnClickCardIcon, because that method returns early while the flag
				// is set.
				SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag = false;
				
				int idolId = (int)SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.cardId;
				MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(idolId);
				
				// Reopens the popup for the card id stored in TempData. The search button is then
				// enabled by the popup's after-open callback.
				OnClickCardIcon(cardData);
			}
			else
			{
				_buttonIdolSearch.isEnabled = true;
			}
		}
		
		// 絞り込みキャンセル処理
		public void CloseSearchPopup(GameObject dialogObj)
		{
			// Cancel tells the dialog to revert its own filter settings. The screen's filter
			// fields stay as they were.
			AlbumFilterPopupDialog filterPopup = dialogObj.GetComponent<AlbumFilterPopupDialog>();
			
			// フィルター条件の変更を取り消す
			filterPopup.CancelFilterType();
			
			// ポップアップを閉じる
			dialogObj.GetComponent<Popup>().Close();
		}
		
		// 絞り込み決定処理
		public void DecideSearchPopup(GameObject dialogObj)
		{
			AlbumFilterPopupDialog filterPopup = dialogObj.GetComponent<AlbumFilterPopupDialog>();
			
			// フィルター条件を適用する
			_backKeyFlag = false;
			
			// All conditions are reset first, so only the active tab's settings are applied. The
			// other tabs' previous values no longer count.
			_nameFilterType 	 	= NameFilterType.Disable;
			_filterString 		 	= string.Empty;
			_attributeFilterType 	= AttributeFilterType.All;
			_sinaiFilterType 		= SinaiFilterType.All;
			_voiceFilterType		= VoiceFilterType.All;
			_enableHeight = false;
			_enableAge = false;
			_enableBirth = false;
			_enableBlood = false;
			_enableSizeB = false;
			_enableSizeW = false;
			_enableSizeH = false;
			
			// 名前で検索の処理
			if(filterPopup._searchType == SearchType.IdolName)
			{
				// Submits the input before its label text is read as the filter string.
				filterPopup.OnSubmitInput();	// 空文字に対応できなかったので
				
				_nameFilterType = filterPopup._nameFilterType;
				_filterString = filterPopup._labelFilterString.text;
			}
			else if(filterPopup._searchType == SearchType.Status)
			{	// ステータスで検索
				_attributeFilterType = filterPopup._attributeFilterType;
				_sinaiFilterType = filterPopup._sinaiFilterType;
				_voiceFilterType = filterPopup._voiceFilterType;
			}
			else if(filterPopup._searchType == SearchType.Profile)
			{
				// The profile tab brings its own attribute choice along with its ranges. Sinai and
				// voice stay at All.
				_attributeFilterType = filterPopup._attributeFilterType;
				_enableHeight = filterPopup._enableHeight;
				_minHeight = filterPopup._minHeight;
				_maxHeight = filterPopup._maxHeight;
				
				_enableAge = filterPopup._enableAge;
				_minAge = filterPopup._minAge;
				_maxAge = filterPopup._maxAge;
				
				_enableBirth = filterPopup._enableBirth;
				_selectBirth = filterPopup._selectBirth;

				_enableBlood = filterPopup._enableBlood;
				_selectBlood = filterPopup._selectBlood;
				
				_enableSizeB = filterPopup._enableSizeB;
				_minSizeB = filterPopup._minSizeB;
				_maxSizeB = filterPopup._maxSizeB;
				
				_enableSizeW = filterPopup._enableSizeW;
				_minSizeW = filterPopup._minSizeW;
				_maxSizeW = filterPopup._maxSizeW;
				
				_enableSizeH = filterPopup._enableSizeH;
				_minSizeH = filterPopup._minSizeH;
				_maxSizeH = filterPopup._maxSizeH;
			}
			
			// ポップアップを閉じる
			dialogObj.GetComponent<Popup>().Close();

			// フィルター
			ResetFilterData();

		}


		/// <summary>
		/// このページでチュートリアルを行うかどうか
		/// </summary>
		/// <returns><c>true</c>, if tutorial view was ised, <c>false</c> otherwise.</returns>
		private bool IsTutorialView()
		{
			// True while the album tutorial is not yet recorded as finished. FinishLoad records it
			// on the first visit.
			return !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.Album);
		}
		
		public override void OnPushOsBackKey()
		{
			// Does nothing while a popup has turned the back key off, or while the tutorial is
			// showing.
			if(!_backKeyFlag)
			{
				return;
			}
			//----------------------------------
			//チュートリアル中は送れないようにする
			if(_isTutorial) { return; }
			//----------------------------------

			//絞り込みポップアップが出ている場合は直接どうにかする
			if(_instanceAlbumFilterPopupDialog.activeSelf)
			{
				// If the filter dialog is open, its pending changes are reverted before the base
				// class handles the back key.
				_instanceAlbumFilterPopupDialog.GetComponent<AlbumFilterPopupDialog>().CancelFilterType();
			}

			// アルバム詳細ポップアップを消した時に、最初からやり直しになる問題対応
			// ポップアップ全消しの時に戻るフラグを解除する
			if( _openPopupList.Count == 0 && _openDialogList.Count == 0 ) {
				SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag = false;
			}

			base.OnPushOsBackKey();
		}

		// Popup内に設定する戻るキーを使っていいかフラグを書き換える関数
		public void SetBackKeyFlag(bool flag) {
			_backKeyFlag = flag;
		}

		//--------------------------------------
		//ミッション報酬チェック
		//--------------------------------------
		private void CheckMissionReward()
		{
			// The reward popup is prepared once, and the clear flag is reset so later calls do not
			// show it again.
			if(SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}
	}  
}
