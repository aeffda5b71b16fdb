/*
 * Shows a scrollable gallery of characters from GalleryManager's dictionary, with filtering
 * through a search popup and sorting by id or fan count, ascending or descending. Start consumes
 * saved TempData state, builds both popups in InitStart, then runs AlbumLoadTask; on success
 * GalleryManager fills its data and SceneManager.StartLoad is called. FinishLoad loads atlases and
 * icon textures and then calls InitViewing, which needs the popups from InitStart and builds the
 * list. Sort and order live in TempData.galleryTempData, which CompareGalleryData reads on every
 * comparison. Input is gated by _backKeyFlag, _popupState, _slideFlag and _isChangingView.
 */
namespace Stage
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using static Cute.Toolbox;

	public class Gallery : ViewBase
	{
		/// <summary>
		/// Key read by CompareGalleryData; InitStart maps Id to sort radio index 0 and Fan to index
		/// 1.
		/// </summary>
		public enum SortType
		{
			Id,
			Fan
		}
		
		/// <summary>
		/// Desc makes CompareGalleryData negate its result, reversing the whole order including the
		/// id tie-break.
		/// </summary>
		public enum OrderType
		{
			Asc,
			Desc
		}
		
		/// <summary>
		/// Chooses which filters DecideSearchPopup copies: IdolName takes the name text, Status
		/// takes attribute and voice, Profile takes attribute plus the profile ranges.
		/// </summary>
		public enum SearchType
		{
			IdolName,
			Status,
			Profile
		}
		
		/// <summary>
		/// Name filtering runs only when this is Enable and the filter string is non-empty.
		/// </summary>
		public enum NameFilterType
		{
			Enable,
			Disable
		}
		
		/// <summary>
		/// All skips the attribute filter; each other value keeps only characters with that master
		/// attribute.
		/// </summary>
		public enum AttributeFilterType
		{
			Cute,
			Cool,
			Passion,
			All
		}
		
		/// <summary>
		/// Voice keeps only characters whose master voice is not the empty string.
		/// </summary>
		public enum VoiceFilterType
		{
			All,
			Voice
		}

		/// <summary>
		/// Values index _popup and _popupData, and ToString of each value names the popup
		/// GameObject; Max equals POPUP_NUM.
		/// </summary>
		public enum ePopupType
		{
			None = -1,

			SearchPopup,
			SortPopup,

			Max,
		}

		/// <summary>
		/// Tracks which popup is open; None is the only state in which the sort or search popup may
		/// be opened. Its values are offset by one from ePopupType, so the two are not cast into
		/// each other.
		/// </summary>
		public enum ePopupState
		{
			None = 0,
			SearchPopup,
			SortPopup
		}

		private const string DEFAULT_CARD_NAME = "Card/Default/icon_card_default_s";

		/// <summary>
		/// Indexes _prefabPopup, which Max sizes.
		/// </summary>
		public enum ePopupBaseType
		{
			None = -1,

			TitleL = 0,
			TitleS = 1,
			NoTitleL = 2,
			NoTitleS = 3,

			Max = 4,
		}

		// ポップアップ情報構造体
		private struct PopupData
		{
			/// <summary>
			/// Each callback name must match a method on Gallery, because InitStart binds it with
			/// EventDelegate(this, name).
			/// </summary>
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			public string _callbackFuncNameForButton1;
			public string _callbackFuncNameForButton2;
			public string _callbackFuncNameForButton3;

			public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1,
				string callbackFuncNameForButton2, string callbackFuncNameForButton3)
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
				_callbackFuncNameForButton1 = callbackFuncNameForButton1;
				_callbackFuncNameForButton2 = callbackFuncNameForButton2;
				_callbackFuncNameForButton3 = callbackFuncNameForButton3;
			}
		}

		private const int POPUP_BASE_TYPE_NUM = 4;

		/// <summary>
		/// Loop count in InitStart and size of _popup; it must match the number of entries in
		/// _popupData.
		/// </summary>
		private const int POPUP_NUM = 2;

		/// <summary>
		/// Sort order and depth below are given to every popup created in InitStart.
		/// </summary>
		private const int POPUP_SORT_ORDER = 11100;

		private const int POPUP_DEPTH = 1120;

		/// <summary>
		/// Index of the search popup's entry in _popupData, used by InitViewing to rebind its
		/// decide button with a parameter.
		/// </summary>
		private const int SEARCHPOPUP_POPUPDATA = 0;

		// ポップアップ情報.
		private readonly PopupData[] _popupData = 
		{
			// 検索ポップアップ.(00)
			new PopupData(ePopupBaseType.TitleL,
			              Popup.eButtonType.SEARCH_CANCEL,
			              593,
			              "CancelSearchPopup",
			              "DecideSearchPopup",
			              null),

			// ソートポップアップ.(01)
			new PopupData(ePopupBaseType.TitleS,
			              Popup.eButtonType.DECIDE_CANCEL,
			              380,
			              "OnPopupCancel",
			              "CallbackDecideButton",
			              null),
		};

		private const StaticText.TextId TITLE_BAR = StaticText.TextId.Gallery0001;

		private const StaticText.TextId TITLE_EXPLAIN = StaticText.TextId.Gallery0015;

		private const StaticText.TextId SORT_IDOL_STRING = StaticText.TextId.Gallery0013;

		private const StaticText.TextId SORT_FAN_STRING = StaticText.TextId.Gallery0014;

		private const StaticText.TextId ORDER_ASC = StaticText.TextId.Common0040;

		private const StaticText.TextId ORDER_DESC = StaticText.TextId.Common0039;

		/// <summary>
		/// Text for _emptyListLabel, shown by SetListEmptyText when no character passes the
		/// filters.
		/// </summary>
		private const StaticText.TextId LIST_EMPTY = StaticText.TextId.Idle0076;

		/// <summary>
		/// Delay in seconds passed to Invoke for SetSlideFlag after the view starts.
		/// </summary>
		private const float SLIDE_FLAG_CALLBACK = 0.8f;

		[SerializeField]
		private ViewInOutAnime _viewInOutRightList;

		// ポップアップ一覧(0:検索 1:ソート)(050:ギャラリー)
		private Popup[] _popup = new Popup[POPUP_NUM];

		/// <summary>
		/// Reuses plate objects: InitPlate runs once per clone and PlateSetData fills a clone for a
		/// data index.
		/// </summary>
		[SerializeField]
		private WrapScrollManager _scrollManager;

		[SerializeField]
		private UILabel _sortButtonLabel;

		[SerializeField]
		private UILabel _orderButtonLabel;

		[SerializeField]
		private UILabel _emptyListLabel;

		[SerializeField]
		private GameObject _searchPopupPrefab;
		
		/// <summary>
		/// Created in InitViewing, so it is null until the load finishes.
		/// </summary>
		private GalleryFilterPopupDialog _galleryFilterPopupScript;

		[SerializeField]
		private GameObject _sortPopupPrefab;
		
		private GalleryPopupSort _galleryPopupSortScript;

		private Dictionary<int, GalleryManager.GalleryData> _galleryDictionary;

		/// <summary>
		/// Full count, used only to size the first CreateList; later rebuilds use the filtered
		/// count.
		/// </summary>
		private int _charaCount;

		private Gallery.ePopupState _popupState;

		private RadioButton _sortRadioButton;

		/// <summary>
		/// Last confirmed sort radio index, restored into the radio button when the sort popup is
		/// cancelled.
		/// </summary>
		private int _sortRadioSelectIndex;

		/// <summary>
		/// Set in FinishLoad; while true, plate clicks, order, sort, search and the back key are
		/// ignored. SetSlideFlag or FinishSceneInAnime clears it.
		/// </summary>
		private bool _slideFlag;

		/// <summary>
		/// Set when PrepareEndView begins, blocking the same inputs as _slideFlag while the view
		/// leaves.
		/// </summary>
		private bool _isChangingView;

		private NameFilterType _nameFilterType = NameFilterType.Disable;

		private string _filterString = string.Empty;

		private AttributeFilterType _attributeFilterType = AttributeFilterType.All;

		private VoiceFilterType _voiceFilterType;

		/// <summary>
		/// Profile filter values copied from the dialog in DecideSearchPopup. In ResetFilterData a
		/// min or selection of -1 is a special mode, and any other min and max form an inclusive
		/// range.
		/// </summary>
		private bool _enableHeight = false;

		private int _minHeight = 0;

		private int _maxHeight = 0;
		
		private bool _enableAge = false;
		
		private int _minAge = 0;
		
		private int _maxAge = 0;
		
		private bool _enableBirth = false;
		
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

		/// <summary>
		/// The list the scroll indices refer to; PlateSetData and CallbackPlateClick index it
		/// directly.
		/// </summary>
		private List<GalleryManager.GalleryData> _filteredGalleryDatas = new List<GalleryManager.GalleryData>();
		
		/// <summary>
		/// Character id to scroll to once after the list is next filtered, then cleared.
		/// </summary>
		private int _prevSelectedCharaId;

		/// <summary>
		/// Kept so FinishLoadFadeIn unloads the same atlases FinishLoad loaded.
		/// </summary>
		private List<string> _assetList;

		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[(int)ePopupBaseType.Max];

		// ---------------------------------------- 

		private Dictionary<GameObject, GalleryPlate> _plate = new Dictionary<GameObject, GalleryPlate>();

		/// <summary>
		/// Entry coroutine: consumes saved TempData state, builds the popups, then waits for the
		/// album load.
		/// </summary>
		private IEnumerator Start()
		{
			TempData.GalleryTempData galleryTempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			// Clears any pending return view so it is not reused later.
			if (galleryTempData.returnViewId != StageSceneDefine.eViewId.None)
			{
				galleryTempData.returnViewId = StageSceneDefine.eViewId.None;
			}
			
			// Takes the id stored by CallbackPlateClick when detail was opened, and clears it so
			// it applies only once.
			if (galleryTempData.charaId != 0)
			{
				_prevSelectedCharaId = galleryTempData.charaId;
				galleryTempData.charaId = 0;
			}
			
			// Must run before LoadAlbum, because InitViewing later uses the popups created here.
			InitStart();

			yield return StartCoroutine(LoadAlbum());
		}

		private IEnumerator LoadAlbum()
		{
			AlbumLoadTask task = new AlbumLoadTask();
			// Waits for the network task; only the success callback continues the load.
			yield return StartCoroutine(NetworkManager.Connect(task, CallbackSuccessLoadAlbum, CallbackFail, CallbackError));
		}

		/// <summary>
		/// Fills GalleryManager in this order, character load then gallery data, before starting
		/// the scene load.
		/// </summary>
		private void CallbackSuccessLoadAlbum(Cute.NetworkTask.ResultCode result)
		{

			GalleryManager galleryManager = GalleryManager.Instance;
			galleryManager.SetLoadCharacter();
			galleryManager.SetGalleryData();

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.StartLoad ();
		}

		private void CallbackError(int errorCode)
		{
		}

		private void CallbackFail(Cute.NetworkTask.ResultCode error)
		{
		}
		
		/// <summary>
		/// ロード終了時に(Start前に)コールバックされる関数.
		/// </summary>
		public override void FinishLoad()
		{
			// Base runs first, then atlases load, then icon textures, and InitViewing runs only
			// after both complete.
			base.FinishLoad();

			_assetList = new List<string> { "Atlas/Gallery/Gallery", "Atlas/CardIconCommon/CardIconCommon", "Atlas/Detail/Detail" };

			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( _assetList, () =>
			{
				// If GalleryResourceController.Instance is null, the icon load and InitViewing are
				// skipped.
				if (GalleryResourceController.Instance != null)
				{
					StartCoroutine(GalleryResourceController.Instance.LoadIconTexture(() =>
					{
						InitViewing();
					}));
				}
			});

			// Blocks input from this point until the slide-in finishes or SetSlideFlag runs.
			_slideFlag = true;
		}

		/// <summary>
		/// ビュー開始時の処理.
		/// </summary>
		public override void StartViewProcess()
		{
			// Sets the short title bar with its title and explanation, slides the list in, and
			// plays the title bar in-animation.
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			
			//タイトルバー表示.
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.SetLengthType(TitleBar.eLengthType.Short);
			sceneManager.SetTitleBarTitle(masterDataManager.GetStaticText(TITLE_BAR));
			sceneManager.SetTitleBarExplain(masterDataManager.GetStaticText(TITLE_EXPLAIN));

            // リストが右から入ってくるアニメーション
            _viewInOutRightList.PlayInAnimation(true);

			sceneManager.PlayTitleBarSceneInAnimation();

			// Clears the input-blocking flags after this delay, whether or not the list's
			// in-animation callback has fired.
			Invoke("SetSlideFlag", SLIDE_FLAG_CALLBACK);
		}

		/// <summary>
		/// Sets the list's animation state, fills the sort and order labels from saved TempData,
		/// and creates both popups from _popupData.
		/// </summary>
		public void InitStart()
		{
			// ------ ビューのアニメーション設定 ------
			// リスト
			_viewInOutRightList.Init(false, true);
			
			// ------ 表示の初期化 ------
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.GalleryTempData galleryTempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			
			// Restores the saved sort into the label and the radio index; InitViewing later passes
			// that index to the radio button.
			switch (galleryTempData.sortType)
			{
			case SortType.Id:
				_sortButtonLabel.text = masterDataManager.GetStaticText(SORT_IDOL_STRING);
				_sortRadioSelectIndex = 0;
				break;
			case SortType.Fan:
				_sortButtonLabel.text = masterDataManager.GetStaticText(SORT_FAN_STRING);
				_sortRadioSelectIndex = 1;
				break;
			}

			NGUISurpport.SetTextFormat(_sortButtonLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);

			switch (galleryTempData.orderType)
			{
			case OrderType.Asc:
				_orderButtonLabel.text = masterDataManager.GetStaticText(ORDER_ASC);
				break;
			case OrderType.Desc:
				_orderButtonLabel.text = masterDataManager.GetStaticText(ORDER_DESC);
				break;
			}

			NGUISurpport.SetTextFormat(_orderButtonLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);

			_emptyListLabel.text = masterDataManager.GetStaticText(LIST_EMPTY);
			NGUISurpport.SetTextFormat(_emptyListLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);

			// ポップアップ作成.
			for (int i = 0; i < POPUP_NUM; i++)
			{
				GameObject go = null;
				// The popup shell comes from the prefab for its base type: TitleL for search and
				// TitleS for sort.
				go = GameObject.Instantiate(_prefabPopup[(int) _popupData[i]._baseType]);
				Popup popup = go.GetComponent<Popup>();
				popup.transform.SetParent(gameObject.transform);
				popup.transform.localScale = Vector3.one;
				popup.height = _popupData[i]._height;
				popup.buttonType = _popupData[i]._buttonType;
				popup.SetSortOrder(POPUP_SORT_ORDER);
				popup.SetDepth(POPUP_DEPTH);
				
				_popup[i] = popup;
				
				// Names the object after its ePopupType, for example "SearchPopup" for index 0.
				_popup[i].name = ((ePopupType)i).ToString();
				
				// popupにイベントを登録する.
				if (_popupData[i]._callbackFuncNameForButton1 != null)
				{
					// The first button gets the cancel handler and the second the decide handler;
					// the third name is not bound.
					EventDelegate eventDelegate = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate);
				}

				if (_popupData[i]._callbackFuncNameForButton2 != null)
				{
					EventDelegate eventDelegate = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate);
				}
				
				// Opening completion re-enables _backKeyFlag and closing resets the popup state,
				// so both popups share these handlers.
				_popup[i].SetCallbackFuncAfterOpningPopup(CallbackOpeningPopup);
				_popup[i].SetCallbackFuncAfterClosingPopup(OnCallbackPopupClose);
			}
		}

		/// <summary>
		/// Builds the list from GalleryManager, attaches the filter and sort dialogs to their
		/// popups, and applies the saved search.
		/// </summary>
		public void InitViewing()
		{
			// ------ データの初期化 ------
			_galleryDictionary = GalleryManager.Instance.dictionary;
			_charaCount = _galleryDictionary.Count;

			_filteredGalleryDatas = new List<GalleryManager.GalleryData>(_galleryDictionary.Values);
			_filteredGalleryDatas.Sort(CompareGalleryData);
			// The list is first created for every character, then DecideSearchPopup below rebuilds
			// it for the filtered count.
			_scrollManager.CreateList(_charaCount, InitPlate, PlateSetData);

			// フィルターポップアップを配置する
			GameObject obj = GameObject.Instantiate(_searchPopupPrefab);
			_popup[(int)(ePopupType.SearchPopup)].AddChild(obj, 0, 0);
			_galleryFilterPopupScript = obj.GetComponent< GalleryFilterPopupDialog>();

			// Replaces the second-button binding from InitStart with one that passes the dialog
			// object, because DecideSearchPopup takes a GameObject.
			EventDelegate eventDelegate = new EventDelegate(this, _popupData[SEARCHPOPUP_POPUPDATA]._callbackFuncNameForButton2);
			eventDelegate.parameters[0].value = obj;
				_popup[(int)(ePopupType.SearchPopup)].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND,eventDelegate);

			
			_galleryFilterPopupScript.Init();
			// Applies the saved search at once; this clears _backKeyFlag, so the next line sets it
			// again.
			DecideSearchPopup(obj);
			_backKeyFlag = true;

			GameObject sortObj = GameObject.Instantiate(_sortPopupPrefab);
			_popup[(int)(ePopupType.SortPopup)].AddChild(sortObj, 0, 0);
			_galleryPopupSortScript = sortObj.GetComponent<GalleryPopupSort>();
			_sortRadioButton = _galleryPopupSortScript.GetParameterRadioButton();
			// Selects the saved sort index in the fresh sort dialog.
			_sortRadioButton.Init(_sortRadioSelectIndex);

			// ------ ロード中に階層された一時リストの解放 ------
			// Listには角変更時されているので早い段階で解放.
			GalleryResourceController.Instance.ReleaseLiveCharacterTemporaryList();

			// 右からくるリストアニメーション後スライドを可能にする
			EventDelegate eventDelegateInCallBack = new EventDelegate(this, "FinishSceneInAnime");
            _viewInOutRightList.SetInCallBack(eventDelegateInCallBack);
		}

		// 複製されたキャストオブジェクトが通知する関数.
		public void InitPlate(GameObject clone)
		{
			// Registers each clone once, so PlateSetData can find its GalleryPlate by GameObject.
			GalleryPlate galleryPlate = clone.GetComponent<GalleryPlate>();
			galleryPlate.CallbackOnClick = CallbackPlateClick;	// コールバック登録.
			_plate.Add(clone, galleryPlate);
		}
		
		public void PlateSetData(GameObject plateObj, int dataIndex)
		{
			// dataIndex is a position in the filtered, sorted list, not a character id.
			_plate[plateObj].SetGalleryPlateData(_filteredGalleryDatas[dataIndex], dataIndex);
		}

		/// <summary>
		/// Saves the chosen id in TempData and opens the detail view; on return Start reads it back
		/// to restore the scroll.
		/// </summary>
		public void CallbackPlateClick(int index)
		{
			if (_slideFlag || _isChangingView) { return; }
			GalleryManager.GalleryData data = _filteredGalleryDatas[index];
			SingletonMonoBehaviour<TempData>.instance.galleryTempData.charaId = (int)data.id;
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.IdolGalleryDetail, false);
		}

		/// <summary>
		/// Rebuilds the filtered list from every character, applying each enabled filter in turn;
		/// loops run backwards so RemoveAt does not shift unvisited entries.
		/// </summary>
		private void ResetFilterData()
		{
			Dictionary<int, MasterCharaData.CharaData> charaDictionary = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary;

			_filteredGalleryDatas = new List<GalleryManager.GalleryData>(_galleryDictionary.Values);
			// 名前
			if (_nameFilterType == NameFilterType.Enable && _filterString != string.Empty)
			{
				// Filter and names go through the same Kana.HiraganaToHankatakana conversion, and
				// a character stays if either its kana or its name contains the filter.
				string hiraFilterString = Kana.HiraganaToHankatakana(_filterString);
				
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					// Indexed directly, so every gallery id must exist in master data here; the
					// attribute filters below check ContainsKey and keep unknown ids.
					string hiraName = Kana.HiraganaToHankatakana((string)charaDictionary[(int)_filteredGalleryDatas[i].id].nameKana);
					string name = Kana.HiraganaToHankatakana((string)charaDictionary[(int)_filteredGalleryDatas[i].id].name);
					if (hiraName.IndexOf(hiraFilterString) == -1 && name.IndexOf(hiraFilterString) == -1)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			// 属性(全属性以外)
			// 属性
			if (_attributeFilterType == AttributeFilterType.Cute)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					if (charaDictionary.ContainsKey((int)_filteredGalleryDatas[i].id)
					    && charaDictionary[(int)_filteredGalleryDatas[i].id].attribute != DefineCommon.eAttribute.Cute)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			else if (_attributeFilterType == AttributeFilterType.Cool)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					if (charaDictionary.ContainsKey((int)_filteredGalleryDatas[i].id)
					    && charaDictionary[(int)_filteredGalleryDatas[i].id].attribute != DefineCommon.eAttribute.Cool)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			else if (_attributeFilterType == AttributeFilterType.Passion)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					if (charaDictionary.ContainsKey((int)_filteredGalleryDatas[i].id)
					    && charaDictionary[(int)_filteredGalleryDatas[i].id].attribute != DefineCommon.eAttribute.Passion)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			// 声を持つアイドルのみ
			if (_voiceFilterType == VoiceFilterType.Voice)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					if (charaDictionary[(int)_filteredGalleryDatas[i].id].voice == string.Empty)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			// 身長
			if (_enableHeight)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					// A min of -1 keeps only heights of 1000 or more; otherwise the range is
					// inclusive, so with 150 to 160, 150 and 160 stay and 149 and 161 go.
					if (_minHeight == -1)
					{
						if (data.height < 1000)
						{
							_filteredGalleryDatas.RemoveAt(i);
						}
					}
					else if (data.height < _minHeight || data.height > _maxHeight)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			// 年齢
			if (_enableAge)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					// Same rule as height, applied to age.
					if (_minAge == -1)
					{
						if (data.age < 1000)
						{
							_filteredGalleryDatas.RemoveAt(i);
						}
					}
					else if (data.age < _minAge || data.age > _maxAge)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			// 誕生日
			if (_enableBirth)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					// -1 keeps only birth months of 1000 or more; otherwise only an exact month
					// match stays.
					if (_selectBirth == -1)
					{
						if (data.birthMonth < 1000)
						{
							_filteredGalleryDatas.RemoveAt(i);
						}
					}
					else if (_selectBirth != data.birthMonth)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			//血液型
			if (_enableBlood)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					if (_selectBlood == -1)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
					else if (_selectBlood != data.bloodType)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}

			//バスト 1
			if (_enableSizeB)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					// Bust, waist and hip use the same -1 and inclusive range rule as height.
					if (_minSizeB == -1)
					{
						if (data.bodySize1 < 1000)
						{
							_filteredGalleryDatas.RemoveAt(i);
						}
					}
					else if (data.bodySize1 < _minSizeB || data.bodySize1 > _maxSizeB)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}

			//ウエスト 2
			if (_enableSizeW)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					if (_minSizeW == -1)
					{
						if (data.bodySize2 < 1000)
						{
							_filteredGalleryDatas.RemoveAt(i);
						}
					}
					else if (data.bodySize2 < _minSizeW || data.bodySize2 > _maxSizeW)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}

			//ヒップ 3
			if (_enableSizeH)
			{
				for (int i = _filteredGalleryDatas.Count - 1; i >= 0; i--)
				{
					MasterCharaData.CharaData data = charaDictionary[(int)_filteredGalleryDatas[i].id];
					if (_minSizeH == -1)
					{
						if (data.bodySize3 < 1000)
						{
							_filteredGalleryDatas.RemoveAt(i);
						}
					}
					else if (data.bodySize3 < _minSizeH || data.bodySize3 > _maxSizeH)
					{
						_filteredGalleryDatas.RemoveAt(i);
					}
				}
			}
			
			// Filtering starts from dictionary values, so the list is sorted again before display.
			_filteredGalleryDatas.Sort(CompareGalleryData);
			
			{
				int tempFilteredCharaCount = _filteredGalleryDatas.Count;
				// Rebuilds the scroll for the new count, then scrolls to a character kept from the
				// detail view, if any.
				_scrollManager.RecreateScrollView(tempFilteredCharaCount, true);
				SetScrollPositionPrevCharacter();
			}
		}

		private void SetListEmptyText()
		{
			// Shows the empty message only when no character passed the filters.
			if (_filteredGalleryDatas.Count == 0)
			{
				_emptyListLabel.gameObject.SetActive(true);
			}
			else
			{
				_emptyListLabel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Turns off every filter first, so only those for the current search type apply, then
		/// copies the dialog values, closes the popup and refilters.
		/// </summary>
		public void DecideSearchPopup(GameObject dialogObj)
		{
			_backKeyFlag = false;
			
			// 値を取得
			GalleryFilterPopupDialog PopupFilterScript = dialogObj.GetComponent<GalleryFilterPopupDialog>();
			_nameFilterType = NameFilterType.Disable;
			_filterString = string.Empty;
			_attributeFilterType = AttributeFilterType.All;
			_voiceFilterType = VoiceFilterType.All;
			_enableHeight = false;
			_enableAge = false;
			_enableBirth = false;
			_enableBlood = false;
			_enableSizeB = false;
			_enableSizeW = false;
			_enableSizeH = false;
			
			TempData.GalleryTempData galleryTempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			// アイドル名
			if (galleryTempData.searchType == SearchType.IdolName)
			{
				// Submits the pending text input before its filter type and label are read.
				PopupFilterScript.OnSubmitInput();
				_nameFilterType = PopupFilterScript._nameFilterType;
				_filterString = PopupFilterScript._labelFilterString.text;
			}
			else if (galleryTempData.searchType == SearchType.Status)
			{
				_attributeFilterType = galleryTempData.attributeFilterType;
				_voiceFilterType = galleryTempData.voiceFilterType;
			}
			else if (galleryTempData.searchType == SearchType.Profile)
			{
				_attributeFilterType = galleryTempData.attributeFilterType;
				
				_enableHeight = PopupFilterScript._enableHeight;
				_minHeight = PopupFilterScript._minHeight;
				_maxHeight = PopupFilterScript._maxHeight;
				
				_enableAge = PopupFilterScript._enableAge;
				_minAge = PopupFilterScript._minAge;
				_maxAge = PopupFilterScript._maxAge;
				
				_enableBirth = PopupFilterScript._enableBirth;
				_selectBirth = PopupFilterScript._selectBirth;
				
				_enableBlood = PopupFilterScript._enableBlood;
				_selectBlood = PopupFilterScript._selectBlood;

				_enableSizeB = PopupFilterScript._enableSizeB;
				_minSizeB = PopupFilterScript._minSizeB;
				_maxSizeB = PopupFilterScript._maxSizeB;

				_enableSizeW = PopupFilterScript._enableSizeW;
				_minSizeW = PopupFilterScript._minSizeW;
				_maxSizeW = PopupFilterScript._maxSizeW;

				_enableSizeH = PopupFilterScript._enableSizeH;
				_minSizeH = PopupFilterScript._minSizeH;
				_maxSizeH = PopupFilterScript._maxSizeH;
			}

			// ポップアップを閉じます
			_popup[(int)ePopupType.SearchPopup].Close();
			// リストを更新
			ResetFilterData();
			// 該当アイドル0人のときのメッセージ
			SetListEmptyText();
		}

		/// <summary>
		/// Only "ToggleAll" is handled; it reruns the filters with the current settings without
		/// changing them.
		/// </summary>
		public void OnToggleChanged(UIToggle objFilter)
		{
			switch (objFilter.gameObject.name)
			{
			// 絞込みを解除
			case "ToggleAll":
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);

				// リストを更新
				ResetFilterData();
				// 該当アイドル0人のときのメッセージ
				SetListEmptyText();
				break;
			}
		}

		public void OnSortButton()
		{
			// Opens only when input is allowed and no popup is open.
			if (!_backKeyFlag || _popupState != ePopupState.None || _slideFlag || _isChangingView) { return; }
			_backKeyFlag = false;
			_popupState = ePopupState.SortPopup;
			_popup[(int)ePopupType.SortPopup].Open();
		}

		/// <summary>
		/// Bound to the sort popup's decide button: stores the chosen index and sort type, reorders
		/// the already filtered list and closes the popup.
		/// </summary>
		public void CallbackDecideButton()
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_sortRadioButton = _galleryPopupSortScript.GetParameterRadioButton();
			_sortRadioSelectIndex = _sortRadioButton.selectIndex;
			TempData.GalleryTempData galleryTempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			// The radio index is cast to GalleryPopupSort.eParameterSort, so index 0 means Id and
			// 1 means Fan.
			switch ((GalleryPopupSort.eParameterSort)_sortRadioButton.selectIndex)
			{
			case GalleryPopupSort.eParameterSort.Id:
				galleryTempData.sortType = SortType.Id;
				_sortButtonLabel.text = masterDataManager.GetStaticText(SORT_IDOL_STRING);
				break;
			case GalleryPopupSort.eParameterSort.Fan:
				galleryTempData.sortType = SortType.Fan;
				_sortButtonLabel.text = masterDataManager.GetStaticText(SORT_FAN_STRING);
				break;
			}

			_filteredGalleryDatas.Sort(CompareGalleryData);
			int tempFilteredCharaCount = _filteredGalleryDatas.Count;
			_scrollManager.RecreateScrollView(tempFilteredCharaCount, true);
			_popup[(int)ePopupType.SortPopup].Close();
		}
		
		public void OnOrderButton()
		{
			// Needs no popup check; it flips the saved order and re-sorts at once.
			if (_slideFlag || _isChangingView) { return; }
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.GalleryTempData galleryTempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			switch (galleryTempData.orderType)
			{
			case OrderType.Asc:
				galleryTempData.orderType = OrderType.Desc;
				_orderButtonLabel.text = masterDataManager.GetStaticText(ORDER_DESC);
				break;
			case OrderType.Desc:
				galleryTempData.orderType = OrderType.Asc;
				_orderButtonLabel.text = masterDataManager.GetStaticText(ORDER_ASC);
				break;
			}
			
			_filteredGalleryDatas.Sort(CompareGalleryData);
			int tempFilteredCharaCount = _filteredGalleryDatas.Count;
			_scrollManager.RecreateScrollView(tempFilteredCharaCount, true);
		}

		/// <summary>
		/// 検索ボタンが押された時の処理.
		/// </summary>
		public void OnSearchOpen()
		{
			// Same gating as the sort button; the filter dialog is reinitialised on each open.
			if (!_backKeyFlag || _popupState != ePopupState.None || _slideFlag || _isChangingView) { return; }
			_backKeyFlag = false;
			_popupState = ePopupState.SearchPopup;

			// Lets the filter dialog enable or disable the search popup's decide button.
			_galleryFilterPopupScript.CallbackButtonFlag = CallbackButtonOnOff;
			_galleryFilterPopupScript.Init();
			
			_popup[(int)ePopupType.SearchPopup].Open();
		}

		public void CallbackButtonOnOff(bool flag)
		{
			_popup[(int)ePopupType.SearchPopup].SetEnabledButton(Popup.eButtonIndex.SECOND,flag);
		}

		/// <summary>
		/// Reverts the dialog's filter choices before closing, so cancelled edits are not kept.
		/// </summary>
		public void CancelSearchPopup()
		{
			_galleryFilterPopupScript.CancelFilterType();
			OnPopupCancel();
		}
		
		/// <summary>
		/// Runs after either popup closes and returns to the idle state only if a popup was tracked
		/// as open.
		/// </summary>
		private void OnCallbackPopupClose()
		{
			if (_popupState != ePopupState.None)
			{
				_backKeyFlag = true;
				_popupState = ePopupState.None;
			}
		}

		/// <summary>
		/// ポップアップ キャンセル ボタンが押された時の処理
		/// </summary>
		private void OnPopupCancel()
		{
			// Ignored until CallbackOpeningPopup has set _backKeyFlag, so cancel during the open
			// animation does nothing.
			if (_backKeyFlag)
			{
				_backKeyFlag = false;
				
				switch (_popupState)
				{
				case ePopupState.SearchPopup:
					_popup[(int)ePopupType.SearchPopup].Close();
					break;
				case ePopupState.SortPopup:
					_popup[(int)ePopupType.SortPopup].Close();
					// Puts the radio button back on the last confirmed index, discarding the
					// unconfirmed choice.
					_galleryPopupSortScript.SetRadioButton(_sortRadioSelectIndex);
					break;
				}
			}
		}
		
		public void CallbackOpeningPopup()
		{
			_backKeyFlag = true;
		}

		public override void OnClickBackButton()
		{
			base.OnClickBackButton();
			// 戻る.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Menu_Top, false);
		}

		private void FinishSceneInAnime()
		{
			_slideFlag = false;
			_backKeyFlag = true;
		}

		// Callback
		
		#region Flag Operation

		private void SetSlideFlag()
		{
			// Clears the input-blocking flags if they are still set.
			if (_slideFlag) { _slideFlag = false;}
			if (_backKeyFlag == false) { _backKeyFlag = true;}
		}

		#endregion
		
		// Override -------------------------------------

		public override void PrepareEndView()
		{
			// Blocks input at once; the base PrepareEndView runs only from the list's
			// out-animation callback.
			_isChangingView = true;

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.PlayTitleBarSceneOutAnimation();

            _viewInOutRightList.SetOutCallBack(new EventDelegate(delegate{
                base.PrepareEndView();
            }));

            _viewInOutRightList.PlayOutAnimation(true);
		}

		/// <summary>
		/// タイトル開き始めで使用. シーン遷移のタイミングで読みこみを優先させる対応
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// Unloads the atlases from FinishLoad, and releases the temporary load list only when
			// CheckNextScene returns false.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_assetList);
			
			if (GalleryManager.Instance.CheckNextScene() == false)
			{
				GalleryResourceController.Instance.ReleaseLoadTemporaryList();
			}
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// バックキーが押された時の処理.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// A nested filter dialog closes first, if it allows closing; otherwise an open popup
			// is cancelled, and with no popup the view returns to the menu top.
			if (!_backKeyFlag || _slideFlag || _isChangingView) { return; }
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
			if (_backKeyFlag && _popupState != ePopupState.None)
			{
				switch (_popupState)
				{
				case  ePopupState.SearchPopup:
					if (_galleryFilterPopupScript.IsOpenChildPopup() == true)
					{
						//現在開いているポップアップが閉じれるかどうか
						if(_galleryFilterPopupScript.CanCloseChildPopup() == true)
						{
							_galleryFilterPopupScript.CloseChildPopup();
						}
					}
					else
					{
						CancelSearchPopup();
					}
					break;
				case ePopupState.SortPopup:
					OnPopupCancel();
					break;
				}
			}
			else
			{
				OnClickBackButton();
			}
		}
	
		// ------ Private ----------

		private int CompareGalleryData(GalleryManager.GalleryData a, GalleryManager.GalleryData b)
		{
			// Compares by the selected key, breaks ties by id, then negates for Desc. With Fan
			// ascending, fans 300 and 500 give -200, so a comes first; equal fans with ids 7 and 3
			// give 4, so b comes first, and Desc turns that into -4.
			int result = 0;
			int valueA = 0;
			int valueB = 0;
			
			TempData.GalleryTempData galleryTempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			switch (galleryTempData.sortType)
			{
			case SortType.Id:
				valueA = (int)a.id;
				valueB = (int)b.id;
				break;
				
			case SortType.Fan:
				valueA = (int)a.fan;
				valueB = (int)b.fan;
				break;
			}
			
			result = valueA - valueB;
			
			// 同じ値のときはIDで順番を決める.
			if (result == 0)
			{
				valueA = (int)a.id;
				valueB = (int)b.id;
				result = valueA - valueB;
			}
			
			// 降順のときはプラスマイナスを反転.
			if (galleryTempData.orderType == Gallery.OrderType.Desc)
			{
				result *= -1;
			}
			
			return result;
		}

		private void SetScrollPositionPrevCharacter()
		{
			// Zero means no pending character; the id is cleared even when that character was
			// filtered out and no scroll happens.
			if (_prevSelectedCharaId == 0) { return; }
			
			for (int i = 0; i < _filteredGalleryDatas.Count; i++)
			{
				if ((int)_filteredGalleryDatas[i].id == _prevSelectedCharaId)
				{
					_scrollManager.SetVScrollPosition(i);
					break;
				}
			}
			
			_prevSelectedCharaId = 0;
		}
	}
}
