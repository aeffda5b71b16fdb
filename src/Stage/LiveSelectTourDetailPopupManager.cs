/*
 * Drives the tour live-select screen's modal dialogs. Init builds three host Popup instances once.
 * Each kind of content (info, live item choice, start confirmation, recommendation options,
 * music/unit settings, level and unit pick lists, title edit) is instantiated lazily into one host
 * as a child keyed by its ePopupType value. Every Open method records the kind in _openPopupType,
 * shows only that child, sets button type, height and depth, then opens the host, and the shared
 * button, open and close handlers branch on that field. Working selections are committed only by
 * the decide button, either to owner callbacks, to locally saved tour data or to a server rename
 * request. Init must run before any Create or Open call.
 */
using System;
using Cute;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage
{
	public class LiveSelectTourDetailPopupManager : MonoBehaviour
	{
		/// <summary>
		/// Heights assigned to Popup.height when each kind of content is shown; LIVE_START_CONFIRM
		/// and TITLE_EDIT_POPUP are heights too, and the recommendation and music/unit settings
		/// dialogs share LIVE_RECOMMEND_HEIGHT.
		/// </summary>
		private const int LIVE_ITEM_SELECT_HEIGHT = 580;
		private const int LIVE_START_CONFIRM = 550;
		private const int INFO_POPUP_HEIGHT = 440;
		private const int LIVE_RECOMMEND_HEIGHT = 580;
		private const int POPUP_LIST_HEIGHT = 472;
		private const int TITLE_EDIT_POPUP = 320;

		/// <summary>
		/// Every host gets POPUP_SORT_ORDER; dialogs opened over the settings dialog get
		/// POPUP_ON_POPUP as depth instead of POPUP_DEPTH so they draw above it.
		/// </summary>
		private const int POPUP_SORT_ORDER = 11100;
		private const int POPUP_DEPTH = 1120;
		private const int POPUP_ON_POPUP = 1140;

		/// <summary>
		/// Indices into the EventTour category of the master strings: the info popup's
		/// decide-button label, the text shown for unit value 98 and for level value 0, and the
		/// text shown for unit value 99.
		/// </summary>
		private const int INDEX_STR_TO_TOUR_SETTING = 5;
		private const int INDEX_STR_NOTHING = 23;
		private const int INDEX_STR_MAIN = 146;

		/// <summary>
		/// NO_INDEX marks that no live item is chosen; LIMIT_INPUT_LENGTH_TOUR caps the tour title
		/// length in characters, spaces included.
		/// </summary>
		private const int NO_INDEX = -1;
		private const int LIMIT_INPUT_LENGTH_TOUR = 15;

		/// <summary>
		/// Depth and sort order of the rename error popup, both above the values used for the tour
		/// popups so it appears on top of them.
		/// </summary>
		private const int ERR_POPUP_DEPTH = 2500;
		private const int ERR_POPUP_SORT_ORDER = 11500;
		private const StaticText.TextId ERR_MESSAG_NG_WORD_ERROR = StaticText.TextId.ServerError0207;
		private const StaticText.TextId ERR_POPUP_TITLE = StaticText.TextId.System0005;

		/// <summary>
		/// Names the content kind; its int value is also the child key inside the host popups, so
		/// all three hosts share one numbering.
		/// </summary>
		public enum ePopupType
		{
			Information,
			ItemSelect,
			LiveStartConfirm,
			RecommendSelect,
			MusicUnitSetting,

			PopupListDialog,
			UnitPopupListDialog,
			TitleEdit
		}

		// Member on Inspector
		[SerializeField]
		private GameObject _popup;

		[SerializeField]
		private GameObject _popupS;

		[SerializeField]
		private GameObject _popupNoTitleS;

		/// <summary>
		/// Content prefabs, each instantiated at most once by its Create method and added as a
		/// child of one host popup.
		/// </summary>
		[SerializeField]
		private GameObject _liveItemPopup;

		[SerializeField]
		private GameObject _liveInfoPopup;

		[SerializeField]
		private GameObject _liveStartConfirmPopup;

		[SerializeField]
		private GameObject _liveRecommendSelectPopup;

		[SerializeField]
		private GameObject _liveEventMusicUnitSetting;

		[SerializeField]
		private GameObject _livePopupListDialog;

		[SerializeField]
		private GameObject _livePopupUnitListDialog;

		[SerializeField]
		private GameObject _liveTitleEditPopup;

		// Member on Program
		private bool _isExistInformationPopup = false;
		/// <summary>
		/// Each flag is set when its Create method has built the content, so later Open calls reuse
		/// the same instance.
		/// </summary>
		private bool _isExistTourLiveItemPopup = false;
		private bool _isExistTourLiveStartConfirmPopup = false;
		private bool _isExistTourRecommendPopup = false;
		private bool _isExistMusicUnitSettingPopup = false;
		private bool _isExistListPopup = false;
		private bool _isExistUnitListPopup = false;
		private bool _isTitleEditPopup = false;

		/// <summary>
		/// Set by every Open call and cleared by OnFinishClose when a non-stacked dialog finishes
		/// closing; IsOpen reports it.
		/// </summary>
		private bool _isActive = false;

		private int _tourDetailId = 0;
		/// <summary>
		/// _liveItemIndex is the working selection in _itemList; _beforeLiveItemIndex is the last
		/// committed one, which Close restores on cancel.
		/// </summary>
		private int _liveItemIndex = NO_INDEX;
		private int _beforeLiveItemIndex = NO_INDEX;
		/// <summary>
		/// Read by Close, OnFinishOpen, OnFinishClose and both button handlers to decide what each
		/// of them does.
		/// </summary>
		private ePopupType _openPopupType = ePopupType.Information;

		/// <summary>
		/// Host popups created in Init: _popupClass holds item, recommendation and settings
		/// content, _popupClassS holds info, start confirmation and title edit, _popupNoTitleClassS
		/// holds the two pick lists.
		/// </summary>
		private Popup _popupClass = null;
		private Popup _popupClassS = null;
		private Popup _popupNoTitleClassS = null;

		private LiveTourLiveItemPopup _tourLiveItemPopupScript = null;
		private TourAreaSelectInfoPopup _tourAreaSelectInfoScript = null;
		private LiveTourStartConfirmPopup _tourLiveStartConfirmPopupScript = null;
		private TourRecommendSelectPopup _tourRecommendSelectScript = null;
		private TourTopMusicLevelSetting _tourMusicLevelSettingScript = null;
		private TourPopupListDialog _tourPopupListDialogScript = null;
		private TourPopupUnitListDialog _tourPopupUnitListDialogScript = null;
		private TourTitleEditPopup _tourTitleEditPopupScript = null;

		/// <summary>
		/// Live items offered by the item-select content; set through SetLiveItemList and indexed
		/// by _liveItemIndex and _beforeLiveItemIndex.
		/// </summary>
		private List<MasterTourLiveItem.TourLiveItem> _itemList = null;
		/// <summary>
		/// Owner callbacks, invoked only from OnPushDecideButton and skipped when null.
		/// </summary>
		private Action<int, bool, bool> _callbackRecommendIndex = null;
		private Action<int> _callbackLiveItemSet = null;
		private Action _callbackLiveStart = null;

		/// <summary>
		/// Asset paths whose download was already started, so each reward icon is requested once
		/// per manager.
		/// </summary>
		private List<string> _downloadList;
		/// <summary>
		/// Working values of the recommendation dialog, loaded from local data on open and handed
		/// to the owner callback on decide.
		/// </summary>
		private int _radioButtonIndex;
		private bool _musicFlag;
		private bool _unitFlag;

		/// <summary>
		/// Working values of the settings dialog; _unitIntList and _unitStringList are parallel,
		/// one entry per unit slot, and _settingType tells which level bound the level list is
		/// editing.
		/// </summary>
		private int _minLevel;
		private int _maxLevel;
		private List<int> _unitIntList = new List<int>();
		private List<string> _unitStringList = new List<string>();
		private TourPopupListDialog.eSettingType _settingType;

		/// <summary>
		/// Title edit state: the input field, the title when the editor opened and the current text
		/// length; _resultFlag is the settings dialog's working result flag.
		/// </summary>
		private UIInput _mInput = null;
		private string _beforeName = string.Empty;
		private int _inputNum = 0;
		private bool _resultFlag = false;

		/// <summary>
		/// Returns the list object itself, so callers see and can change the same path list this
		/// manager checks.
		/// </summary>
		public List<string> downloadList {
			get { return _downloadList; }
		}

		/// <summary>
		/// Builds the three hosts from their prefabs under this object. On every host the FIRST
		/// button goes to OnPushCloseButton, the SECOND to OnPushDecideButton, and the after-open
		/// and after-close callbacks to OnFinishOpen and OnFinishClose; each Open method later
		/// replaces the button type set here.
		/// </summary>
		public void Init()
		{
			GameObject popup = GameObject.Instantiate(_popup);
			popup.transform.SetParent(gameObject.transform);
			popup.transform.localScale = Vector3.one;

			_popupClass = popup.GetComponent<Popup>();
			_popupClass.buttonType = Popup.eButtonType.DECIDE_CANCEL;

			// NGUI EventDelegate binds the handler by method name, so renaming OnPushCloseButton
			// or OnPushDecideButton silently breaks the button.
			EventDelegate cancelEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelEvent);

			EventDelegate closeEvent = new EventDelegate(this, "OnPushDecideButton");
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, closeEvent);

			_popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			_popupClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
			_popupClass.SetSortOrder(POPUP_SORT_ORDER);

			GameObject popupS = GameObject.Instantiate(_popupS);
			popupS.transform.SetParent(gameObject.transform);
			popupS.transform.localScale = Vector3.one;

			_popupClassS = popupS.GetComponent<Popup>();
			_popupClassS.buttonType = Popup.eButtonType.LIVE_CANCEL;

			cancelEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupClassS.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelEvent);

			closeEvent = new EventDelegate(this, "OnPushDecideButton");
			_popupClassS.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, closeEvent);

			_popupClassS.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			_popupClassS.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
			_popupClassS.SetSortOrder(POPUP_SORT_ORDER);

			GameObject popupN = GameObject.Instantiate(_popupNoTitleS);
			popupN.transform.SetParent(gameObject.transform);
			popupN.transform.localScale = Vector3.one;

			_popupNoTitleClassS = popupN.GetComponent<Popup>();
			_popupNoTitleClassS.buttonType = Popup.eButtonType.LIVE_CANCEL;

			cancelEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupNoTitleClassS.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelEvent);

			closeEvent = new EventDelegate(this, "OnPushDecideButton");
			_popupNoTitleClassS.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, closeEvent);

			_popupNoTitleClassS.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			_popupNoTitleClassS.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
			_popupNoTitleClassS.SetSortOrder(POPUP_SORT_ORDER);

			_isExistInformationPopup = false;
			_isExistTourLiveItemPopup = false;
			_isExistTourRecommendPopup = false;
			_isExistMusicUnitSettingPopup = false;

			_isExistListPopup = false;
			_isExistUnitListPopup = false;

			// OpenTourLiveDataPopup reads and extends this list, so it must exist before the first
			// info popup.
			_downloadList = new List<string>();
		}

		/// <summary>
		/// Builds the item-select content once, and only after SetLiveItemList has supplied items;
		/// it starts from _liveItemIndex and reports taps to CallbackLiveItem.
		/// </summary>
		public void CreateTourLiveItemPopup()
		{
			if(_isExistTourLiveItemPopup) return;
			if(_itemList == null) return;

			_isExistTourLiveItemPopup = true;

			GameObject liveItem = Instantiate(_liveItemPopup);
			_tourLiveItemPopupScript = liveItem.GetComponent<LiveTourLiveItemPopup>();
			_tourLiveItemPopupScript.Init(_itemList, _liveItemIndex);
			_tourLiveItemPopupScript.CallbackOnButton = CallbackLiveItem;
			_popupClass.AddChild((int)ePopupType.ItemSelect, liveItem, 0.0f, 0.0f);
		}

		/// <summary>
		/// Info, start confirmation and recommendation content are built only after SetTourDetailId
		/// has stored a nonzero id; before that these calls do nothing.
		/// </summary>
		public void CreateLiveInformationPopup()
		{
			if(_isExistInformationPopup) return;
			if(_tourDetailId == 0) return;

			_isExistInformationPopup = true;

			GameObject liveInfo = Instantiate(_liveInfoPopup);
			_tourAreaSelectInfoScript = liveInfo.GetComponent<TourAreaSelectInfoPopup>();
			_tourAreaSelectInfoScript.Init();
			_popupClassS.AddChild((int)ePopupType.Information, liveInfo, 0.0f, 0.0f);
		}

		public void CreateLiveStartConfirmPopup()
		{
			if(_isExistTourLiveStartConfirmPopup) return;
			if(_tourDetailId == 0) return;

			_isExistTourLiveStartConfirmPopup = true;

			GameObject liveStartConfirm = Instantiate(_liveStartConfirmPopup);
			_tourLiveStartConfirmPopupScript = liveStartConfirm.GetComponent<LiveTourStartConfirmPopup>();
			_tourLiveStartConfirmPopupScript.Init();
			_popupClassS.AddChild((int)ePopupType.LiveStartConfirm, liveStartConfirm, 0.0f, 0.0f);
		}

		public void CreateRecommendSelectPopup()
		{
			if(_isExistTourRecommendPopup) return;
			if(_tourDetailId == 0) return;

			_isExistTourRecommendPopup = true;

			GameObject livetourRecommendSelect = Instantiate(_liveRecommendSelectPopup);
			_tourRecommendSelectScript = livetourRecommendSelect.GetComponent<TourRecommendSelectPopup>();
			_tourRecommendSelectScript.Init();
			_tourRecommendSelectScript.CallbackOnButton = CallbackRecommendIndex;
			_tourRecommendSelectScript.CallbackMusicButton = CallbackRecommendMusic;
			_tourRecommendSelectScript.CallbackUnitButton = CallbackRecommendUnit;
			_popupClass.AddChild((int)ePopupType.RecommendSelect, livetourRecommendSelect, 0.0f, 0.0f);
		}

		/// <summary>
		/// Builds the settings content once, seeding working levels, result flag and unit slots
		/// from local data. It wires the level buttons to the level list, the unit buttons to the
		/// unit list and the name button to the title editor; the tour title is shown only when
		/// work tour data exists.
		/// </summary>
		public void CreateEventMusicUnitSetting()
		{
			if(_isExistMusicUnitSettingPopup) return;

			_isExistMusicUnitSettingPopup = true;

			LocalData.TourLocalUserData localUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;

			_minLevel = localUserData.muscisLevelMin;
			_maxLevel = localUserData.muscisLevelMax;
			_resultFlag = localUserData.isResultFlag;
			SetUnitStringList();

			GameObject MusicUnitPopup = Instantiate(_liveEventMusicUnitSetting);
			_tourMusicLevelSettingScript = MusicUnitPopup.GetComponent<TourTopMusicLevelSetting>();
			_tourMusicLevelSettingScript.Init();
			_tourMusicLevelSettingScript.CallbackMinSetting = CallbackMinButton;
			_tourMusicLevelSettingScript.CallbackMaxSetting = CallbackMaxButton;
			_tourMusicLevelSettingScript.CallbackName = OpenTourTitleEditPopup;
			_tourMusicLevelSettingScript.CallbackUnit = CallbackMusicUnitButton;
			_tourMusicLevelSettingScript.CallbackResult = CallbackResultFlag;
			_tourMusicLevelSettingScript.SettingLevel(_minLevel, _maxLevel);
			_tourMusicLevelSettingScript.SettingUnitLabel(_unitStringList);
			_tourMusicLevelSettingScript.SettingResultFlag(_resultFlag);

			WorkTourUserData tourLocalUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData;
			if (tourLocalUserData != null)
			{
				WorkTourUserData.TourUserData userData = tourLocalUserData.tourUserData;
				_tourMusicLevelSettingScript.SetTourTitle(userData.eventTourTitle);
			}
			_popupClass.AddChild((int)ePopupType.MusicUnitSetting, MusicUnitPopup, 0.0f, 0.0f);
		}

		/// <summary>
		/// Builds the level pick list once: a first entry with value 0, then the levels 5 through
		/// 30, which gives 27 entries whose labels and values line up by index.
		/// </summary>
		public void CreateDialogList()
		{
			if(_isExistListPopup)
			{
				return;
			}

			_isExistListPopup = true;

			List<string> tourList = new List<string>();
			List<int> tourIntValueList = new List<int>();

			tourList.Add(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NOTHING));
			tourIntValueList.Add(0);

			// ライブツアー設定画面で使っているので、変更の際は注意
			for (int i = 5; i <= 30; i++)
			{
				tourList.Add(i.ToString());
				tourIntValueList.Add(i);
			}

			GameObject liveListDialog = Instantiate(_livePopupListDialog);
			_tourPopupListDialogScript = liveListDialog.GetComponent<TourPopupListDialog>();
			_tourPopupListDialogScript.Init(tourList, tourIntValueList);
			_popupNoTitleClassS.AddChild((int)ePopupType.PopupListDialog, liveListDialog, 0.0f, 0.0f);

		}

		/// <summary>
		/// Builds the unit pick list once: entries for values 98 and 99 first, then each unit
		/// number from 1 to StageUtil.GetUnitMaxNum() that exists and is in the work dictionary,
		/// labeled by its unit name.
		/// </summary>
		public void CreateUnitDialogList()
		{
			if(_isExistUnitListPopup)
			{
				return;
			}

			_isExistUnitListPopup = true;

			List<string> unitList = new List<string>();
			List<int> unitIntValueList = new List<int>();

			unitList.Add(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NOTHING));
			unitList.Add(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_MAIN));
			// These are the same two fixed values that GetUnitString and SetUnitStringList treat
			// specially.
			unitIntValueList.Add(98);
			unitIntValueList.Add(99);

			WorkUnitData workUnit = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;

			// ユニット
			for (int i = 1; i <= StageUtil.GetUnitMaxNum(); i++)
			{
				// Both checks must pass before reading the dictionary, so a unit that exists but
				// has no dictionary entry is left out.
				bool isExitUnit = workUnit.IsUnitExist( i );
				if ( isExitUnit && workUnit.dictionary.ContainsKey( i ) )
				{
					WorkUnitData.UnitData unitData = workUnit.dictionary[i];
					unitList.Add(unitData.unitName);
					unitIntValueList.Add(i);
				}
			}

			GameObject unitListDialog = Instantiate(_livePopupUnitListDialog);
			_tourPopupUnitListDialogScript = unitListDialog.GetComponent<TourPopupUnitListDialog>();
			_tourPopupUnitListDialogScript.Init(unitList, unitIntValueList);
			_popupNoTitleClassS.AddChild((int)ePopupType.UnitPopupListDialog, unitListDialog, 0.0f, 0.0f);
		}

		/// <summary>
		/// Builds the title editor once and hooks OnChangeNameInput to every change of its input,
		/// so the change button is re-checked while typing.
		/// </summary>
		public void CreateTitleEdit()
		{
			if(_isTitleEditPopup) return;

			_isTitleEditPopup = true;

			GameObject titleEditPopup = Instantiate(_liveTitleEditPopup);
			_tourTitleEditPopupScript = titleEditPopup.GetComponent<TourTitleEditPopup>();
			_tourTitleEditPopupScript.Init();

			StageUIInput input = _tourTitleEditPopupScript.GetStageUIInput();
			EventDelegate changedName = new EventDelegate(this, "OnChangeNameInput");
			input.onChange.Add(changedName);

			_popupClassS.AddChild((int)ePopupType.TitleEdit, titleEditPopup, 0.0f, 0.0f);
		}

		public bool IsOpen()
		{
			return _isActive;
		}

		public ePopupType OpenType()
		{
			return _openPopupType;
		}

		/// <summary>
		/// Keeps the caller's list object itself; SetTourItemId, the item-select content and the
		/// decide handler all index into it.
		/// </summary>
		public void SetLiveItemList(List<MasterTourLiveItem.TourLiveItem> itemList)
		{
			if(_itemList == null)
			{
				_itemList = new List<MasterTourLiveItem.TourLiveItem>();
			}

			_itemList = itemList;
		}

		/// <summary>
		/// Maps a live item id to its position in _itemList and makes it both the working and the
		/// committed choice. Example: ids 101, 105, 110 and id 105 give index 1. An id of zero or
		/// below, or one not found, leaves both indexes unchanged. SetLiveItemList must run first.
		/// </summary>
		public void SetTourItemId(int tourLiveItemId)
		{
			if(tourLiveItemId > 0)
			{
				for(int i=0; i<_itemList.Count; ++i)
				{
					if((int)_itemList[i].id == tourLiveItemId)
					{
						_liveItemIndex = i;
						_beforeLiveItemIndex = i;
						break;
					}
				}
			}
		}

		public void SetTourDetailId(int tourDetailId)
		{
			_tourDetailId = tourDetailId;
		}

		/// <summary>
		/// Shows the info content for one tour live detail. The reward icon is downloaded and then
		/// loaded before FinishDownload fills the content and opens the host; a path already in
		/// _downloadList goes straight to FinishDownload. The path is recorded before the download
		/// starts.
		/// </summary>
		public void OpenTourLiveDataPopup(int selectTourLiveDetailId)
		{
			CreateLiveInformationPopup();

			_openPopupType = ePopupType.Information;
			_isActive = true;

			_popupClassS.SetActiveALLChildren(false);
			_popupClassS.SetActiveChild((int)ePopupType.Information, true);
			_popupClassS.buttonType = Popup.eButtonType.OK;
			_popupClassS.height = INFO_POPUP_HEIGHT;
			_popupClassS.SetDepth(POPUP_DEPTH);
			// Clears the after-open callback, so OnFinishOpen does not run for this open;
			// OpenTourStartLivePopup installs it again.
			_popupClassS.RemoveCallbackFuncAfterOpeningPopup();

			MasterTourLiveDetail.TourLiveDetail masterTourLiveDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.Get(selectTourLiveDetailId);

			string rewardIconPath = StageUtil.GetRewardIconAssetBundlePath((int)masterTourLiveDetailData.rewardType, (int)masterTourLiveDetailData.rewardId, (int)masterTourLiveDetailData.rewardValue, false);
			if(_downloadList.Contains(rewardIconPath))
			{
				FinishDownload(selectTourLiveDetailId);
			}
			else
			{
				_downloadList.Add(rewardIconPath);
				// Both coroutines run on this MonoBehaviour, so they stop if its object is
				// deactivated or destroyed before the icon has loaded.
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(rewardIconPath, (() =>
				{
					StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(rewardIconPath, (() =>
					{
						FinishDownload(selectTourLiveDetailId);
					}), false));
				}), false));
			}
		}

		/// <summary>
		/// Fills the info content for the detail id, switches it to its Info view and opens the
		/// host; after opening, the SECOND button is relabeled with the tour-setting text in the
		/// pink button style.
		/// </summary>
		public void FinishDownload(int selectTourLiveDetailId)
		{
			_tourAreaSelectInfoScript.SetData(selectTourLiveDetailId);
			_tourAreaSelectInfoScript.SetSwitchButton(TourAreaSelectInfoPopup.ePopupType.Info);
			_tourAreaSelectInfoScript.PushSwitchButton(TourAreaSelectInfoPopup.ePopupType.Info);

			_popupClassS.Open();

			string messeageDecide = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TO_TOUR_SETTING);
			UILabel okLabel =_popupClassS.GetButtonText(Popup.eButtonIndex.SECOND);
			okLabel.text = messeageDecide;
			NGUISurpport.SetTextFormat(okLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
		}

		/// <summary>
		/// Opens item choice with the working index marked; cancelling goes through Close, which
		/// puts back the committed index.
		/// </summary>
		public void OpenTourLiveItemPopup()
		{
			_openPopupType = ePopupType.ItemSelect;
			CreateTourLiveItemPopup();

			_isActive = true;

			_popupClass.buttonType = Popup.eButtonType.DECIDE_CLOSE;
			_popupClass.height = LIVE_ITEM_SELECT_HEIGHT;
			_popupClass.SetDepth(POPUP_DEPTH);
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild((int)ePopupType.ItemSelect, true);

			_tourLiveItemPopupScript.SetPlateList(_liveItemIndex, true);
			_popupClass.Open();
		}

		/// <summary>
		/// The host opens only when work data holds an entry for _tourDetailId; the SECOND button
		/// is enabled after opening so the live can be started.
		/// </summary>
		public void OpenTourStartLivePopup()
		{
			_openPopupType = ePopupType.LiveStartConfirm;
			CreateLiveStartConfirmPopup();

			_isActive = true;

			_popupClassS.buttonType = Popup.eButtonType.LIVE_CANCEL;
			_popupClassS.height = LIVE_START_CONFIRM;
			_popupClassS.SetDepth(POPUP_DEPTH);
			_popupClassS.SetActiveALLChildren(false);
			_popupClassS.SetActiveChild((int)ePopupType.LiveStartConfirm, true);

			_popupClassS.SetCallbackFuncAfterOpningPopup(OnFinishOpen);

			if(SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData.dictionary.ContainsKey(_tourDetailId))
			{
				WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData.dictionary[_tourDetailId];
				_tourLiveStartConfirmPopupScript.SetTourLiveDetailData(tourLiveDetailData);

				_popupClassS.Open();
				_popupClassS.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			}
		}

		/// <summary>
		/// Reloads the saved recommendation choices into the working fields on every open, so
		/// choices dropped by cancel do not carry over.
		/// </summary>
		public void OpenTourRecommendSelectPopup()
		{
			_openPopupType = ePopupType.RecommendSelect;
			CreateRecommendSelectPopup();

			_isActive = true;

			_popupClass.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			_popupClass.height = LIVE_RECOMMEND_HEIGHT;
			_popupClass.SetDepth(POPUP_DEPTH);
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild((int)ePopupType.RecommendSelect, true);

			LocalData.TourLocalUserData localUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			_radioButtonIndex = localUserData.recommentType;
			_musicFlag = localUserData.isMusicFlag;
			_unitFlag = localUserData.isUnitFlag;
			_tourRecommendSelectScript.ResetBeforeOpening(_radioButtonIndex, _musicFlag, _unitFlag);
			_popupClass.Open();
		}

		/// <summary>
		/// Reloads unit slots and result flag from local data on every open. _minLevel and
		/// _maxLevel are not reloaded here; decide saves them and cancel resets them, so they
		/// already match the saved levels passed to the content.
		/// </summary>
		public void OpenTourMusicUnitSettingPopup()
		{
			_openPopupType = ePopupType.MusicUnitSetting;
			CreateEventMusicUnitSetting();

			_isActive = true;

			_popupClass.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			_popupClass.height = LIVE_RECOMMEND_HEIGHT;
			_popupClass.SetDepth(POPUP_DEPTH);
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild((int)ePopupType.MusicUnitSetting, true);

			SetUnitStringList();
			LocalData.TourLocalUserData localUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			_resultFlag = localUserData.isResultFlag;
			_tourMusicLevelSettingScript.OpenSettingPopup(localUserData.muscisLevelMin, localUserData.muscisLevelMax, _unitStringList, localUserData.isResultFlag);

			_popupClass.Open();
		}

		/// <summary>
		/// Opens the level list over the settings dialog. It receives the bound being edited first
		/// and the other bound second, plus CallbackLevelList; for Min it gets _minLevel then
		/// _maxLevel, for Max the reverse.
		/// </summary>
		public void OpenTourListDialogPopup()
		{
			_openPopupType = ePopupType.PopupListDialog;
			CreateDialogList();

			_isActive = true;

			_popupNoTitleClassS.buttonType = Popup.eButtonType.DECIDE;
			_popupNoTitleClassS.height = POPUP_LIST_HEIGHT;
			_popupNoTitleClassS.SetDepth(POPUP_ON_POPUP);
			_popupNoTitleClassS.SetActiveALLChildren(false);
			_popupNoTitleClassS.SetActiveChild((int)ePopupType.PopupListDialog, true);

			_popupNoTitleClassS.SetCallbackFuncAfterOpningPopup(OnCallbackAfterListOpening);

			if (_settingType == TourPopupListDialog.eSettingType.Min)
			{
				_tourPopupListDialogScript.OpenSettingPlatePopup(_minLevel, _settingType, _maxLevel, CallbackLevelList);
			}
			else
			{
				_tourPopupListDialogScript.OpenSettingPlatePopup(_maxLevel, _settingType, _minLevel, CallbackLevelList);
			}

			_popupNoTitleClassS.Open();
		}

		/// <summary>
		/// Opens the unit list for one slot, passing the slot and its current unit value; the index
		/// must be within _unitIntList, which CallbackMusicUnitButton checks.
		/// </summary>
		public void OpenTourUnitListDialogPopup( int index )
		{
			_openPopupType = ePopupType.UnitPopupListDialog;
			CreateUnitDialogList();

			_isActive = true;

			_popupNoTitleClassS.buttonType = Popup.eButtonType.DECIDE;
			_popupNoTitleClassS.height = POPUP_LIST_HEIGHT;
			_popupNoTitleClassS.SetDepth(POPUP_ON_POPUP);
			_popupNoTitleClassS.SetActiveALLChildren(false);
			_popupNoTitleClassS.SetActiveChild( (int)ePopupType.UnitPopupListDialog, true );

			_popupNoTitleClassS.SetCallbackFuncAfterOpningPopup(OnCallbackAfterUnitListOpening);

			int unitInt = _unitIntList[index]; 
			_tourPopupUnitListDialogScript.OpenSettingPlatePopup(index, unitInt, CallbackUnitList);

			_popupNoTitleClassS.Open();
		}

		/// <summary>
		/// Opens the title editor over the settings dialog, filled with the current tour title
		/// after Utility.ConvertInputText.
		/// </summary>
		public void OpenTourTitleEditPopup()
		{
			_openPopupType = ePopupType.TitleEdit;
			CreateTitleEdit();

			_isActive = true;

			_popupClassS.buttonType = Popup.eButtonType.CHANGE_CANCEL;
			_popupClassS.height = TITLE_EDIT_POPUP;
			_popupClassS.SetDepth(POPUP_ON_POPUP);
			_popupClassS.SetActiveALLChildren(false);
			_popupClassS.SetActiveChild((int)ePopupType.TitleEdit, true);

			_popupClassS.RemoveCallbackFuncAfterOpeningPopup();

			_mInput = _tourTitleEditPopupScript.GetInput();
			WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
			_mInput.value = tourUserData.eventTourTitle;
			_mInput.value = Utility.ConvertInputText(_mInput.value);
			// Removing ASCII and full-width spaces only tests for visible text; the length limit
			// is checked on the full value, spaces included.
			var rep = new Regex( @"[ 　]" );
			string text = rep.Replace(_mInput.value, string.Empty);
			_inputNum = _mInput.value.Length;
			_beforeName = tourUserData.eventTourTitle;
			if (text.Length > 0 && _inputNum <= LIMIT_INPUT_LENGTH_TOUR)
			{
				_popupClassS.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			}
			else
			{
				_popupClassS.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
			}
			_popupClassS.Open();
			// Re-runs the check with the unchanged-title rule added, so the change button ends
			// disabled until the text differs from _beforeName.
			OnChangeNameInput();
		}

		/// <summary>
		/// Closes the host that holds the current kind. For item choice the working index first
		/// falls back to the committed one, discarding an unconfirmed tap.
		/// </summary>
		public void Close()
		{
			switch (_openPopupType)
			{
				case ePopupType.ItemSelect:
				{
					_liveItemIndex = _beforeLiveItemIndex;
					_popupClass.Close();
					break;
				}
				case ePopupType.Information:
				case ePopupType.LiveStartConfirm:
				case ePopupType.TitleEdit:
				{
					_popupClassS.Close();
					break;
				}
				case ePopupType.RecommendSelect:
				case ePopupType.MusicUnitSetting:
				{
					_popupClass.Close();
					break;
				}
				case ePopupType.PopupListDialog:
				case ePopupType.UnitPopupListDialog:
				{
					_popupNoTitleClassS.Close();
					break;
				}
			}
		}

		/// <summary>
		/// Tapping the chosen item clears the choice, tapping another one chooses it: with 2
		/// chosen, tapping 2 gives NO_INDEX and tapping 4 gives 4.
		/// </summary>
		public void CallbackLiveItem(int index)
		{
			if(_liveItemIndex == index)
			{
				_liveItemIndex = NO_INDEX;
			}
			else
			{
				_liveItemIndex = index;
			}
		}

		/// <summary>
		/// Only updates the working value; nothing is committed until the decide button.
		/// </summary>
		public void CallbackRecommendIndex(int radioIndex)
		{
			if(_radioButtonIndex != radioIndex)
			{
				_radioButtonIndex = radioIndex;
			}
		}

		public void CallbackRecommendMusic(bool flag)
		{
			_musicFlag = flag;
		}

		public void CallbackRecommendUnit(bool flag)
		{
			_unitFlag = flag;
		}

		/// <summary>
		/// Flips the working result flag and shows the new state on the settings content; it
		/// reaches local data only through decide.
		/// </summary>
		public void CallbackResultFlag()
		{
			if (_resultFlag)
			{
				_resultFlag = false;
			}
			else
			{
				_resultFlag = true;
			}
			_tourMusicLevelSettingScript.SettingResultFlag(_resultFlag);
		}

		/// <summary>
		/// Runs after a host opens. Deactivating and reactivating the content makes its Unity
		/// OnDisable and OnEnable handlers run again; the start confirmation then also refreshes
		/// its caution sprite.
		/// </summary>
		private void OnFinishOpen()
		{
			switch (_openPopupType)
			{
				case ePopupType.Information:
				{
					_tourAreaSelectInfoScript.gameObject.SetActive(false);
					_tourAreaSelectInfoScript.gameObject.SetActive(true);
					break;
				}
				case ePopupType.ItemSelect:
				{
					break;
				}
				case ePopupType.LiveStartConfirm:
				{
					_tourLiveStartConfirmPopupScript.gameObject.SetActive(false);
					_tourLiveStartConfirmPopupScript.gameObject.SetActive(true);
					_tourLiveStartConfirmPopupScript.SetCautionSprite();
					break;
				}
				case ePopupType.RecommendSelect:
				{
					_tourRecommendSelectScript.gameObject.SetActive(false);
					_tourRecommendSelectScript.gameObject.SetActive(true);
					break;
				}
			}
		}

		/// <summary>
		/// Closing a pick list or the title editor sets the kind back to MusicUnitSetting and keeps
		/// the manager active, so the settings dialog beneath keeps working; any other close ends
		/// the active state.
		/// </summary>
		private void OnFinishClose()
		{
			switch (_openPopupType)
			{
				case ePopupType.PopupListDialog:
				case ePopupType.UnitPopupListDialog:
				case ePopupType.TitleEdit:
				{
					_openPopupType = ePopupType.MusicUnitSetting;
					break;
				}
				default:
				{
					_isActive = false;
					break;
				}
			}
		}

		/// <summary>
		/// Handles the FIRST button, then closes the current kind. Cancelling settings restores the
		/// working levels from local data, while unit slots and result flag are reloaded on the
		/// next open. For the pick lists it calls the content's OnDecidePopup.
		/// </summary>
		private void OnPushCloseButton()
		{
			switch(_openPopupType)
			{
				case ePopupType.MusicUnitSetting:
				{
					LocalData.TourLocalUserData localUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
					_minLevel = localUserData.muscisLevelMin;
					_maxLevel = localUserData.muscisLevelMax;
					break;
				}
				case ePopupType.PopupListDialog:
				{
					_tourPopupListDialogScript.OnDecidePopup();
					break;
				}
				case ePopupType.UnitPopupListDialog:
				{
					_tourPopupUnitListDialogScript.OnDecidePopup();
					break;
				}
			}

			Close();
		}

		/// <summary>
		/// Handles the SECOND button by committing the working values for the current kind, then
		/// closes it; the title editor is left open until the rename request succeeds.
		/// </summary>
		private void OnPushDecideButton()
		{
			switch(_openPopupType)
			{
				case ePopupType.ItemSelect:
				{
					// Reports the chosen item's id, or 0 when nothing is chosen, and makes that
					// choice the committed one; without a callback nothing is committed and the
					// following Close reverts the selection.
					if(_callbackLiveItemSet != null)
					{
						if(_liveItemIndex >= 0)
						{
							_callbackLiveItemSet(_itemList[_liveItemIndex].id);
							_beforeLiveItemIndex = _liveItemIndex;
						}
						else
						{
							_callbackLiveItemSet(0);
							_beforeLiveItemIndex = NO_INDEX;
						}
					}
					break;
				}
				case ePopupType.LiveStartConfirm:
				{
					if(_callbackLiveStart != null)
					{
						_callbackLiveStart();
					}
					break;
				}
				case ePopupType.RecommendSelect:
				{
					if(_callbackRecommendIndex != null)
					{
						_callbackRecommendIndex(_radioButtonIndex, _musicFlag, _unitFlag);
					}
					break;
				}
				// Writes both levels, every unit slot and the result flag into local data, then
				// saves it.
				case ePopupType.MusicUnitSetting:
				{
					LocalData.TourLocalUserData localUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
					localUserData.muscisLevelMin = _minLevel;
					localUserData.muscisLevelMax = _maxLevel;
					for (int i = 0; i < _unitIntList.Count; i++ )
					{
						localUserData.SetSaveUnit(i, _unitIntList[i]);
					}
					localUserData.isResultFlag = _resultFlag;
					localUserData.Save();
					break;
				}
				case ePopupType.TitleEdit:
				{
					// Normalizes the title and cuts it to LIMIT_INPUT_LENGTH_TOUR characters
					// before sending; a 20-character title keeps its first 15.
					_mInput.value = Utility.ConvertInputText(_mInput.value);

					if(_mInput.value.Length > LIMIT_INPUT_LENGTH_TOUR)
					{
						_mInput.value = _mInput.value.Substring(0,LIMIT_INPUT_LENGTH_TOUR);
					}
					StartCoroutine(StartTitleRenameLoad());
					break;
				}
			}

			if(_openPopupType != ePopupType.TitleEdit)
			{
				Close();
			}
		}

		/// <summary>
		/// Setters for the owner callbacks; a later call replaces the earlier callback.
		/// </summary>
		public void SetCallbackLiveItemSet(Action<int> callback)
		{
			_callbackLiveItemSet = callback;
		}

		public void SetCallbackLiveStartConfirm(Action callback)
		{
			_callbackLiveStart = callback;
		}

		public void SetCallbackLiveRecommendSet(Action<int,bool,bool> callback)
		{
			_callbackRecommendIndex = callback;
		}

		/// <summary>
		/// Level buttons act only while settings is the current kind. They store the edited bound
		/// first, because OpenTourListDialogPopup and CallbackLevelList both read _settingType.
		/// </summary>
		public void CallbackMinButton()
		{
			if (_openPopupType == ePopupType.MusicUnitSetting)
			{
				_settingType = TourPopupListDialog.eSettingType.Min;
				OpenTourListDialogPopup();
			}
		}

		public void CallbackMaxButton()
		{
			if (_openPopupType == ePopupType.MusicUnitSetting)
			{
				_settingType = TourPopupListDialog.eSettingType.Max;
				OpenTourListDialogPopup();
			}
		}

		/// <summary>
		/// Ignores slot indexes beyond _unitIntList, so OpenTourUnitListDialogPopup never reads
		/// past its end.
		/// </summary>
		public void CallbackMusicUnitButton(int index)
		{
			if (_openPopupType == ePopupType.MusicUnitSetting)
			{
				if (_unitIntList.Count > index)
				{
					OpenTourUnitListDialogPopup(index);
				}
			}
		}

		/// <summary>
		/// Stores the picked level into the bound chosen by _settingType, refreshes the settings
		/// labels and closes the list; the value is saved only by the settings decide.
		/// </summary>
		public void CallbackLevelList(int level)
		{
			if (_settingType == TourPopupListDialog.eSettingType.Min)
			{
				_minLevel = level;
			}
			else
			{
				_maxLevel = level;
			}
			_tourMusicLevelSettingScript.SettingLevel(_minLevel, _maxLevel);
			Close();
		}

		/// <summary>
		/// Writes the picked unit value and its label into the slot when that slot exists in each
		/// list, refreshes the labels and closes the list.
		/// </summary>
		public void CallbackUnitList(int index, int unitInt)
		{
			if (_unitIntList.Count > index)
			{
				_unitIntList[index] = unitInt;
			}
			if (_unitStringList.Count > index)
			{
				_unitStringList[index] = GetUnitString(unitInt);
			}
			_tourMusicLevelSettingScript.SettingUnitLabel(_unitStringList);
			Close();
		}

		/// <summary>
		/// Re-checks the change button on each edit. It is enabled only when the text has a
		/// non-space character, is at most LIMIT_INPUT_LENGTH_TOUR long and differs from the title
		/// at open. A title of only spaces or a 16-character title disables it. It does nothing
		/// unless TitleEdit is the current kind.
		/// </summary>
		public void OnChangeNameInput()
		{
			if (_openPopupType != ePopupType.TitleEdit)
			{
				return;
			}

			// Writing the converted text back changes what the input field shows.
			_mInput.value = Utility.ConvertInputText(_mInput.value);
			var rep = new Regex( @"[ 　]" );
			string text = rep.Replace(_mInput.value, string.Empty);
			_inputNum = _mInput.value.Length;
			if ( text.Length > 0 && _inputNum <= LIMIT_INPUT_LENGTH_TOUR && _mInput.value != _beforeName )
			{
				_popupClassS.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			}
			else
			{
				_popupClassS.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
			}
		}

		/// <summary>
		/// Sends the new title through the network manager; success, error result and error code
		/// each go to their own callback below.
		/// </summary>
		private IEnumerator StartTitleRenameLoad()
		{
			TourTitleRenameTask renameTask = new TourTitleRenameTask();
			renameTask.SetParameter( _mInput.value );
			yield return StartCoroutine(Toolbox.NetworkManager.Connect(renameTask, CallbackRenameSuccess, CallbackRenameError, CallbackRenameLoadErrorCode));
		}

		/// <summary>
		/// Shows the accepted title on the settings content and closes the editor; OnFinishClose
		/// then returns the kind to MusicUnitSetting.
		/// </summary>
		private void CallbackRenameSuccess (NetworkTask.ResultCode resultCode)
		{
			_tourMusicLevelSettingScript.SetTourTitle( _mInput.value );
			Close();
		}

		private void CallbackRenameError (NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Shows the NG-word message for any error code, above all tour popups; the title editor
		/// stays open for another attempt.
		/// </summary>
		private void CallbackRenameLoadErrorCode(int errorCode)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(ERR_POPUP_TITLE);
			string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(ERR_MESSAG_NG_WORD_ERROR);
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup( title, message, Popup.eButtonType.CLOSE, ERR_POPUP_DEPTH, ERR_POPUP_SORT_ORDER, null, null, true );
		}

		public void OnCallbackAfterListOpening()
		{
			_tourPopupListDialogScript.ResetPosition();
		}

		public void OnCallbackAfterUnitListOpening()
		{
			_tourPopupUnitListDialogScript.ResetPosition();
		}

		/// <summary>
		/// Rebuilds the three unit slots from local data. A value below 98 whose unit does not
		/// exist becomes 98, and values of 98 or more are kept; each slot gets its label from
		/// GetUnitString, so both lists stay index-aligned.
		/// </summary>
		private void SetUnitStringList()
		{
			// ユニット
			LocalData.TourLocalUserData localUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			_unitIntList.Clear();
			_unitStringList.Clear();

			WorkUnitData workUnit = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;

			for (int i = 0; i < 3; i++)
			{
				int unitInt = localUserData.GetSaveUnit(i);
				string saveUnit = string.Empty;
				if (unitInt < 98)
				{
					if (!workUnit.IsUnitExist(unitInt))
					{
						unitInt = 98;
					}
				}

				saveUnit = GetUnitString(unitInt);
				_unitIntList.Add(unitInt);
				_unitStringList.Add(saveUnit);
			}
		}

		// ユニット情報の取得
		private string GetUnitString( int unitInt )
		{
			// 98 and 99 map to fixed master texts; any other value shows the unit's name, or the
			// same text as 98 when the work dictionary has no such unit.
			string unitString = string.Empty;

			WorkUnitData workUnit = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			switch (unitInt)
			{
				case 98:
					{
						unitString = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NOTHING);
						break;
					}
				case 99:
					{
						unitString = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_MAIN);
						break;
					}
				default:
					{
						if (workUnit.dictionary.ContainsKey(unitInt))
						{
							WorkUnitData.UnitData unitData = workUnit.dictionary[unitInt];
							unitString = unitData.unitName;
						}
						else
						{
							unitString = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NOTHING);
						}
						break;
					}
			}
			return unitString;
		}
	}
}
