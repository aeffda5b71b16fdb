/*
 * Shows the player's received name cards as a paged, sortable list, and lets the player protect,
 * unprotect or delete up to 20 selected cards. Start caches the manager singletons, and
 * InitNameCardList builds an empty scroll list and requests page 1 through StartApi. On success,
 * AddPreLoadResources downloads the card icon bundles queued through AddCardId. ResetScrollView
 * then sorts the shared TempData list in place and rebuilds the scroll view, after which the
 * one-shot _AfterDataLoadCallback starts the scene load that leads to FinishLoad creating popups
 * and wiring buttons. Selection lives in _checkNameCardData and becomes _nameCardIds for the
 * confirm popups, whose OK handlers call the server and redraw the list. Tapping a plate diffs the
 * asset bundles against those already held, downloads the missing ones and opens a detail popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using TextDefine = Stage.TextDefine;

namespace Stage
{
	/// <summary>
	/// Screen controller for the name card list; popups are owned by _popupManager and list rows by
	/// _wrapScrollManager.
	/// </summary>
	public class NameCardListPanel : ViewBaseWithPopupManage
	{
		/// <summary>
		/// List mode, cast to int for the server request and also read back from the type-select
		/// popup's radio index, so its order must match the radio buttons (0 = Favorite, 1 =
		/// SaveDate). Favorite puts protected entries first in ResetScrollView; SaveDate sorts by
		/// exchange time only.
		/// </summary>
		public enum eDisplayType
		{
			Favorite = 0,
			SaveDate,
		}

		/// <summary>
		/// Sort order, cast to int for the request. New means latest _exchangedTime first and Old
		/// means earliest first; the default is New.
		/// </summary>
		public enum eDescType
		{
			Old = 0,
			New,
		}

		public eDisplayType displayType { get { return _displayType; } }
		public eDescType descType { get { return _descType; } }

		/// <summary>
		/// Write-only access to _nowPageNum, which is the page that type and order changes reload;
		/// the number buttons track _page instead.
		/// </summary>
		public int nowPageNum { set { _nowPageNum = value; } }

		/// <summary>
		/// Pages are 1-based; button index i in _numberButtons stands for page i + 1.
		/// </summary>
		const int PAGE_1 = 1;
		const int PAGE_2 = 2;
		const int PAGE_3 = 3;
		const int PAGE_4 = 4;
		const int PAGE_5 = 5;

		/// <summary>
		/// Stored-card thresholds that CheckListCount maps to the last page holding data, 100 cards
		/// per page; SetNameCardNum also shows NUMBER_100 as the cap.
		/// </summary>
		const int NUMBER_100 = 100;
		const int NUMBER_200 = 200;
		const int NUMBER_300 = 300;
		const int NUMBER_400 = 400;

		/// <summary>
		/// Sprite names for the selected page button (red) and the unselected ones (white), applied
		/// by SetButtonFormat.
		/// </summary>
		const string RED_NORMAL_BUTTON_SPRITE = "button_red_star_04";
		const string RED_PRESSED_BUTTON_SPRITE = "button_red_star_04_black";
		const string WHITE_NORMAL_BUTTON_SPRITE = "button_white_star_03";
		const string WHITE_PRESSED_BUTTON_SPRITE = "button_white_star_03_black";

		eDisplayType _displayType = eDisplayType.Favorite;
		eDescType _descType = eDescType.New;
		/// <summary>
		/// Page buttons in page order; SetButtonData binds button i to OnClickNumberButton(i + 1).
		/// </summary>
		[SerializeField]
		StageButton2D[] _numberButtons = null;
		[SerializeField]
		StageButton2D _deleteButton = null;
		[SerializeField]
		StageButton2D _releaseButton = null;
		[SerializeField]
		StageButton2D _favoriteButton = null;
		[SerializeField]
		StageButton2D _typeSelectButton = null;
		[SerializeField]
		UILabel _displayTypeLabel = null;
		[SerializeField]
		UILabel _descTypeLabel = null;
		[SerializeField]
		UILabel _cautionLabel = null;
		[SerializeField]
		UILabel _cardClearLabel = null;
		[SerializeField]
		UILabel _favoriteLabel = null;
		[SerializeField]
		UILabel _favoriteReleaseLabel = null;
		[SerializeField]
		UILabel _cardNumLabel = null;
		[SerializeField]
		UILabel _noNameCardLabel = null;
		[SerializeField]
		NameCardPopupManager _popupManager = null;
		[SerializeField]
		WrapScrollManager _wrapScrollManager = null;
		/// <summary>
		/// Run once after the first list load completes. InitNameCardList sets it to the scene's
		/// StartLoad, and FinishLoad clears it so later reloads do not start the scene load again.
		/// </summary>
		System.Action _AfterDataLoadCallback;
		SceneManager _sceneManager;
		MasterDataManager _masterDataManager;
		WorkDataManager _workDataManager;
		TempData _tempData;
		/// <summary>
		/// Card icon bundle names already requested, so AddPreLoadResources skips duplicates;
		/// FinishLoadFadeIn hands the whole list to RemoveAssetGroup.
		/// </summary>
		List<string> _cardList = new List<string>();
		/// <summary>
		/// Card ids queued by AddCardId for the current request; StartApi empties it before each
		/// request.
		/// </summary>
		List<int> _addCardIdList = new List<int>();
		/// <summary>
		/// Every plate component the scroll manager has created, filled by InitPlate; plates are
		/// reused for different rows.
		/// </summary>
		List<NameCardListPlate> _plateList = new List<NameCardListPlate>();
		/// <summary>
		/// Selected entries keyed by the list entry object, with the check flag as value. It is
		/// capped at 20 by OnClickCheckButton and cleared after each reload or server action.
		/// </summary>
		Dictionary<TempData.NameCardListTempData, bool> _checkNameCardData = new Dictionary<TempData.NameCardListTempData, bool>();
		/// <summary>
		/// Entry shown in the detail popup; set by OnClickConfirmButton and read by
		/// PlateDataLoadList and SetNameCardPlateData.
		/// </summary>
		TempData.NameCardListTempData _infoData;
		int _nowPageNum;
		int _page = PAGE_1;
		/// <summary>
		/// Bundles currently held for the detail popup. PlateDataLoadList splits the next popup's
		/// needs into already-held and new bundles, and puts held bundles that are no longer needed
		/// into the discard list.
		/// </summary>
		List<string> _dataLoadList = new List<string>();
		List<string> _newDataLoadList = new List<string>();
		List<string> _alreadyDataLoadList = new List<string>();
		List<string> _discardDataLoadList = new List<string>();
		/// <summary>
		/// Ids sent to the favorite, unfavorite and delete requests; rebuilt by SetNameCardIds each
		/// time an action button is pressed.
		/// </summary>
		string[] _nameCardIds;
		/// <summary>
		/// True when at least one checked entry has _favorite == 1; it decides whether release or
		/// delete shows a confirm popup or a refusal message.
		/// </summary>
		bool _isFavorite = false;
		/// <summary>
		/// Row count of the last rebuilt list, shown by SetNameCardNum.
		/// </summary>
		int _listCount = 0;
		/// <summary>
		/// Emblem ids used by the last opened detail popup; PlateDataLoadList frees textures for
		/// ids not reused by the next one.
		/// </summary>
		List<int> _emblemIdList = new List<int>();

		//--------------------
		// MonoBehaviour
		//--------------------
		void Start()
		{
			// register function
			Init();

			// The singletons are cached before InitNameCardList runs, because it and its callees
			// use them right away.
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			_sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			_tempData = SingletonMonoBehaviour<TempData>.instance;
			// Queues the common name card atlas bundle with the scene loader; FinishLoad later
			// loads the atlas from it.
			_sceneManager.AddLoadResource("atlas_namecardcommon.unity3d");

			InitNameCardList();
		}

		void InitNameCardList()
		{
			// Starts with zero rows. InitPlate runs for each pooled plate object, and SetPlateData
			// binds a plate to a row index whenever the view recreates or scrolls.
			_wrapScrollManager.CreateList(0, InitPlate, SetPlateData);

			_displayType = eDisplayType.Favorite;
			SetDisplayTypeLabel();

			SetTitleBar();
			SetStaticText();
			CreateBgList();

			// The callback is set before the first request, so the first successful load, rather
			// than a later one, starts the scene load.
			_nowPageNum = PAGE_1;
			SetCallbackAfterDataLoad(_sceneManager.StartLoad);
			ChangeButton(_nowPageNum);
			StartCoroutine(StartApi(_nowPageNum));
		}

		void SetTitleBar()
		{
			_sceneManager.SetTitleBarTitle(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0004));
			_sceneManager.SetTitleBarExplain(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0066));
		}

		void SetStaticText()
		{
			_cautionLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0079);
			_cardClearLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0076);
			_favoriteLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0078);
			_favoriteReleaseLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0077);
			_noNameCardLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0153);
		}

		/// <summary>
		/// Queues the small and large textures for every background whose start/end term includes
		/// the current time; the completion callback passed to StartLoad does nothing.
		/// </summary>
		private void CreateBgList()
		{
			var bgDownloadManager = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance;

			var namecardBgDict = SingletonMonoBehaviour<MasterDataManager>.instance.masterNamecardBg.dictionary;
			foreach (var namecardBg in namecardBgDict.Values)
			{
				if (!TimeUtil.IsTermTime(namecardBg.startDate, namecardBg.endDate)) continue;

				bgDownloadManager.AddLoadBg(namecardBg.id, NameCardDefine.IconSize.S);
				bgDownloadManager.AddLoadBg(namecardBg.id, NameCardDefine.IconSize.L);
			}

			bgDownloadManager.StartLoad(() => { });
		}

		/// <summary>
		/// Clears the after-load callback first, so list reloads started from here on, including
		/// the page jump inside CheckListCount, only redraw the list.
		/// </summary>
		public override void FinishLoad()
		{
			_AfterDataLoadCallback = null;

			SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
			SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.LoadTextureObjects();

			// The rest waits until the NameCardCommon atlas is loaded. Turning the object off and
			// on fires OnDisable/OnEnable on it and its children with the atlas present.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(new List<string>() { "Atlas/NameCard/NameCardCommon" }, () =>
			{
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
				// NGUI EventDelegate finds the method by its name string, so renaming
				// CallbackOkButtonDataTypeSelect breaks this binding without a compile error.
				EventDelegate dataOkCallback = new EventDelegate(this, "CallbackOkButtonDataTypeSelect");
				_popupManager.popupNameCardListTypeSelectOkCallback = dataOkCallback;

				_popupManager.CreatePopupConfirm();
				_popupManager.CreatePopupResult();
				_popupManager.CreatePopupNameCardPlate();
				_popupManager.CreatePopupListTypeSelect();

				// CheckListCount may disable page buttons and jump to a lower page before the
				// handlers are wired; base.FinishLoad runs only after all popups and buttons are
				// ready.
				CheckListCount();
				SetButtonData();
				CheckSelectButtons();
				SetNameCardNum();

				base.FinishLoad();
			});
		}

		/// <summary>
		/// After the fade-in, releases the two atlases and both bundle groups this panel requested,
		/// then lets the base class continue.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			var removeList = new List<string>
			{
				"Atlas/NameCard/NameCardCommon",
				"Atlas/CardIconCommon/CardIconCommon",
			};
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(removeList);

			var resourceManager = SingletonMonoBehaviour<ResourcesManager>.instance;
			resourceManager.RemoveAssetGroup(_cardList);
			resourceManager.RemoveAssetGroup(_dataLoadList);

			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// Besides ending the view, destroys both download manager singletons, whose textures were
		/// loaded in FinishLoad.
		/// </summary>
		protected override void EndView()
		{
			base.EndView();
			Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
			Destroy(SingletonMonoBehaviour<NameCardBgDownloadManager>.instance);
		}

		/// <summary>
		/// The static text is a format string that receives the row count as {0} and 100 as {1};
		/// for example, 37 rows give the arguments 37 and 100.
		/// </summary>
		void SetNameCardNum()
		{
			var cardSum = NUMBER_100;
			var count = _listCount;
			var displayCount = _masterDataManager.GetStaticText(StaticText.TextId.Common0080);
			_cardNumLabel.text = string.Format(displayCount, count, cardSum);
		}

		// 全てのデータロード後に実行するアクション
		void SetCallbackAfterDataLoad(Action callback)
		{
			_AfterDataLoadCallback = null;
			_AfterDataLoadCallback = callback;
		}

		/// <summary>
		/// Builds the ids of checked entries and sets _isFavorite. The array first gets one null
		/// slot per map entry and is replaced only when some entry is checked. Example: three
		/// entries with two checked, one of them protected, give a two-id array and _isFavorite
		/// true; an empty map gives a zero-length array.
		/// </summary>
		void SetNameCardIds()
		{
			_isFavorite = false;
			_nameCardIds = new string[_checkNameCardData.Count];
			List<string> buffNameCardIdsList = new List<string>();
			foreach (KeyValuePair<TempData.NameCardListTempData, bool> inputKeyValue in _checkNameCardData)
			{
				if (inputKeyValue.Value == true)
				{
					if (inputKeyValue.Key._favorite == 1)
					{
						_isFavorite = true;
					}
					buffNameCardIdsList.Add(inputKeyValue.Key._nameCardId);
				}
			}
			if (buffNameCardIdsList.Count > 0)
			{
				_nameCardIds = buffNameCardIdsList.ToArray();
			}
		}

		/// <summary>
		/// リソース読込で使用id登録
		/// </summary>
		public void AddCardId(int id)
		{
			_addCardIdList.Add(id);
		}

		/// <summary>
		/// リソース読込
		/// </summary>
		void AddPreLoadResources(Action callback)
		{
			var addList = new List<string>();
			for (int i = 0; i < _addCardIdList.Count; i++)
			{
				string bundleName = string.Format("card_{0:000000}_s.unity3d", _addCardIdList[i]);
				if (!_cardList.Contains(bundleName))
				{
					_cardList.Add(bundleName);
					addList.Add(bundleName);
				}
			}
			if (addList.Count > 0)
			{
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(addList, () => {
					if (callback != null) callback();
				}, true, false));
			}
			else
			{
				if (callback != null) callback();
			}
		}

		/// <summary>
		/// ボタンデータのセット
		/// </summary>
		void SetButtonData()
		{
			// 登録
			EventDelegate favoriteButtonCallback = new EventDelegate(this, "OnClickFavoriteButton");
			_favoriteButton.onClick.Add(favoriteButtonCallback);
			EventDelegate favoriteOkCallback = new EventDelegate(this, "CallbackOkButtonFavorite");
			_popupManager.confirmCallbacks[(int)NameCardPopupManager.ePopupType.ConfirmFavorite] = favoriteOkCallback;
			// 解除
			EventDelegate releaseButtonCallback = new EventDelegate(this, "OnClickReleaseButton");
			_releaseButton.onClick.Add(releaseButtonCallback);
			EventDelegate releaseOkCallback = new EventDelegate(this, "CallbackOkButtonFavoriteCancel");
			_popupManager.confirmCallbacks[(int)NameCardPopupManager.ePopupType.ConfirmRelease] = releaseOkCallback;
			// 削除
			EventDelegate deleteButtonCallback = new EventDelegate(this, "OnClickDeleteButton");
			_deleteButton.onClick.Add(deleteButtonCallback);
			EventDelegate deleteOkCallback = new EventDelegate(this, "CallbackOkButtonDelete");
			_popupManager.confirmCallbacks[(int)NameCardPopupManager.ePopupType.ConfirmDelete] = deleteOkCallback;
			// 選択種類
			EventDelegate typeButtonCallback = new EventDelegate(this, "OnClickTypeSelectButton");
			_typeSelectButton.onClick.Add(typeButtonCallback);
			for (int i = 0; i < _numberButtons.Length; i++)
			{
				var numberButton = _numberButtons[i];
				EventDelegate numberButtonCallback = new EventDelegate(this, "OnClickNumberButton");
				// Each number button gets its own EventDelegate with page i + 1 as the argument,
				// so button 0 loads page 1.
				numberButtonCallback.parameters[0].value = i + 1;
				numberButton.onClick.Add(numberButtonCallback);
			}
		}

		/// <summary>
		/// クリアになっているページかのチェック
		/// </summary>
		void CheckListCount()
		{
			var page = 0;
			var num = (int)_tempData.nameCardTempData._nameCardNum;
			if (num <= NUMBER_100)
			{
				page = PAGE_1;
			}
			else if (num <= NUMBER_200)
			{
				page = PAGE_2;
			}
			else if (num <= NUMBER_300)
			{
				page = PAGE_3;
			}
			else if (num <= NUMBER_400)
			{
				page = PAGE_4;
			}
			else
			{
				page = PAGE_5;
			}

			for (int i = page; i < _numberButtons.Length; i++)
			{
				var button = _numberButtons[i];
				button.isEnabled = false;
			}
			if (_page > page)
			{
				OnClickNumberButton(page);
			}
		}

		/// <summary>
		/// Red marks the selected page button and white marks the others; both set the sprites and
		/// the label style together.
		/// </summary>
		void SetButtonFormat(StageButton2D button, UILabel label, eButtonType type)
		{
			switch (type)
			{
				case eButtonType.RedButton:
					button.normalSprite = RED_NORMAL_BUTTON_SPRITE;
					button.pressedSprite = RED_PRESSED_BUTTON_SPRITE;
					NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
					break;
				case eButtonType.WhiteButton:
					button.normalSprite = WHITE_NORMAL_BUTTON_SPRITE;
					button.pressedSprite = WHITE_PRESSED_BUTTON_SPRITE;
					NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
					break;
			}
		}

		// ページ遷移
		void OnClickNumberButton(int page)
		{
			_page = page;
			ChangeButton(page);
			StartCoroutine(StartApi(page));
		}

		// ボタン画像の切り替え
		void ChangeButton(int page)
		{
			var index = page - 1;
			for (int i = 0; i < _numberButtons.Length; i++)
			{
				var button = _numberButtons[i];
				var label = button.GetComponentInChildren<UILabel>();
				if (i == index)
				{
					SetButtonFormat(button, label, eButtonType.RedButton);
				}
				else
				{
					SetButtonFormat(button, label, eButtonType.WhiteButton);
				}
			}
		}

		// 保護
		void OnClickFavoriteButton()
		{
			SetNameCardIds();
			var type = NameCardPopupManager.ePopupType.ConfirmFavorite;
			_popupManager.confirm.SetPopupData(type);
			_popupManager.confirm.SetFavoriteText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0081), _nameCardIds.Length));
			_popupManager.Open(type);
		}

		/// <summary>
		/// Sends the ids built when the popup opened; the popup closes without waiting for the
		/// request to finish.
		/// </summary>
		void CallbackOkButtonFavorite()
		{
			if (_nameCardIds == null) return;
			StartCoroutine(FavoriteApi(_nameCardIds));
			_popupManager.ClosePopup();
		}

		// 保護解除
		void OnClickReleaseButton()
		{
			SetNameCardIds();
			var type = NameCardPopupManager.ePopupType.ConfirmRelease;
			if (_isFavorite == false)
			{
				type = NameCardPopupManager.ePopupType.ConfirmResult;
				_popupManager.result.SetPopupData(type);
				_popupManager.result.SetResultTextWithHeight(
					_masterDataManager.GetStaticText(StaticText.TextId.NameCard0151),
					263, false, string.Empty, 0, 33f);
			}
			else
			{
				type = NameCardPopupManager.ePopupType.ConfirmRelease;
				_popupManager.confirm.SetPopupData(type);
				_popupManager.confirm.SetFavoriteText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0084), _nameCardIds.Length));
			}
			_popupManager.Open(type);
		}

		void CallbackOkButtonFavoriteCancel()
		{
			if (_nameCardIds == null) return;
			StartCoroutine(FavoriteCancelApi(_nameCardIds));
			_popupManager.ClosePopup();
		}

		// 削除
		void OnClickDeleteButton()
		{
			SetNameCardIds();
			var type = NameCardPopupManager.ePopupType.ConfirmDelete;
			if (_isFavorite == true)
			{
				type = NameCardPopupManager.ePopupType.ConfirmResult;
				_popupManager.result.SetPopupData(type);
				_popupManager.result.SetResultTextWithHeight(
					_masterDataManager.GetStaticText(StaticText.TextId.NameCard0145),
					263, false, string.Empty, 0, 33f);
			}
			else
			{
				type = NameCardPopupManager.ePopupType.ConfirmDelete;
				_popupManager.confirm.SetPopupData(type);
				_popupManager.confirm.SetFavoriteText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0087), _nameCardIds.Length));
			}
			_popupManager.Open(type);
		}

		void CallbackOkButtonDelete()
		{
			if (_nameCardIds == null) return;
			StartCoroutine(DeleteApi(_nameCardIds));
			_popupManager.ClosePopup();
		}

		// 種類
		void OnClickTypeSelectButton()
		{
			var type = NameCardPopupManager.ePopupType.ListTypeSelect;
			_popupManager.Open(type);
		}

		void CallbackOkButtonDataTypeSelect()
		{
			// The radio index is cast straight to eDisplayType (0 → Favorite, 1 → SaveDate) and
			// stored back in the popup manager, then _nowPageNum is reloaded with the new mode.
			_displayType = (eDisplayType)_popupManager.listTypeSelect.radioButton.selectIndex;
			_popupManager.radioButtonTypeSelect = _popupManager.listTypeSelect.radioButton.selectIndex;
			StartCoroutine(StartApi(_nowPageNum));
			SetDisplayTypeLabel();
			_popupManager.ClosePopup();
		}
		void SetDisplayTypeLabel()
		{
			switch (_displayType)
			{
				case eDisplayType.Favorite:
					_displayTypeLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0090);
					break;
				case eDisplayType.SaveDate:
					_displayTypeLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0091);
					break;
				default:
					break;
			}
		}

		// 降順/昇順
		public void OnClickDescTypeButton()
		{
			switch (_descType)
			{
				case eDescType.Old:
					_descTypeLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0068);
					_descType = eDescType.New;
					break;
				case eDescType.New:
					_descTypeLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0069);
					_descType = eDescType.Old;
					break;
				default:
					break;
			}
			StartCoroutine(StartApi(_nowPageNum));
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();

			_sceneManager.PlayTitleBarSceneInAnimation();
		}

		//画面遷移
		public override void OnClickBackButton()
		{
			if (_isViewChange)
			{
				return;
			}

			_sceneManager.ChangeView(StageSceneDefine.eViewId.NameCardTop, false);
		}

		/// <summary>
		/// OSのバックキー押下時
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if (_isViewChange)
			{
				return;
			}

			if (_popupManager.IsPopupOpen() == true)
			{
				_popupManager.ClosePopup();
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				return;
			}

			OnClickBackButton();
			base.OnPushOsBackKey();
		}

		/// <summary>
		/// プレートのチェック状態をリセットする
		/// </summary>
		void ResetPlateContetnt()
		{
			for (int i = 0; i < _plateList.Count; i++)
			{
				NameCardListPlate plate = _plateList[i];
				if (plate != null)
				{
					plate.isChecked = false;
					plate.ChangeCheckButton(false);
				}
			}
		}

		/// <summary>
		/// 選択ボタンのチェック
		/// </summary>
		void CheckSelectButtons()
		{
			bool isOneCheck = false;
			if (_checkNameCardData.Count > 0)
			{
				foreach (KeyValuePair<TempData.NameCardListTempData, bool> inputKeyValue in _checkNameCardData)
				{
					if (isOneCheck == true) break;
					if (inputKeyValue.Value == true)
					{
						isOneCheck = true;
					}
				}
				if (isOneCheck == true)
				{
					_deleteButton.isEnabled = true;
					_favoriteButton.isEnabled = true;
					_releaseButton.isEnabled = true;
				}
				else
				{
					_deleteButton.isEnabled = false;
					_favoriteButton.isEnabled = false;
					_releaseButton.isEnabled = false;
				}
			}
			else
			{
				_deleteButton.isEnabled = false;
				_favoriteButton.isEnabled = false;
				_releaseButton.isEnabled = false;
			}
		}

		/// <summary>
		/// プレートタップ時の処理
		/// </summary>
		public void OnClickConfirmButton(TempData.NameCardListTempData userData)
		{
			// プレートデータ設定
			_infoData = userData;
			// ポップアップタイプ
			var popupType = NameCardPopupManager.ePopupType.NameCardPlate;
			// アセットの整理
			PlateDataLoadList();

			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_discardDataLoadList);

			_sceneManager.SetMaskActive(true);

			// アセットの読み込み
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_newDataLoadList, () =>
			{
				_dataLoadList.Clear();
				for (int i = 0; i < _alreadyDataLoadList.Count; i++)
				{
					_dataLoadList.Add(_alreadyDataLoadList[i]);
				}
				for (int i = 0; i < _newDataLoadList.Count; i++)
				{
					_dataLoadList.Add(_newDataLoadList[i]);
				}

				SetNameCardPlateData();
				_popupManager.Open(popupType);

				_sceneManager.SetMaskActive(false);
			},
			true, false));
		}

		/// <summary>
		/// ネームカードプレートで使用する全アセットリストを作成し、解放する
		/// </summary>
		void PlateDataLoadList()
		{
			if (_infoData == null) return;

			List<int> buffEmblemIdList = new List<int>();	// エンブレムidの保存

			_alreadyDataLoadList.Clear();
			_newDataLoadList.Clear();
			_discardDataLoadList.Clear();

			// The master card is looked up once and used by the illustration, sign and card
			// branches below.
			MasterCardData.CardData card = _masterDataManager.masterCardData.Get(_infoData._cardIconId);

			string assetName;

			// ネームカード背景（必須）
			assetName = string.Format("namecard_{0:D4}_l.unity3d", _infoData._bgId);
			if (_dataLoadList.Contains(assetName))
			{
				_alreadyDataLoadList.Add(assetName);
			}
			else
			{
				_newDataLoadList.Add(assetName);
			}

			// カードイラスト表示設定
			if (_infoData._imgEnabled == 1)
			{
				//SET R以上取得
				SingletonMonoBehaviour<TempData>.instance.nameCardTempData.CheckEnableV250();

				if (card.rarity >= 5)
				{
					// バストアップ
					assetName = string.Format("card_bg_{0:D6}.unity3d", card.id);
					if (_dataLoadList.Contains(assetName))
					{
						_alreadyDataLoadList.Add(assetName);
					}
					else
					{
						_newDataLoadList.Add(assetName);
					}
				}
				else if (NameCardDefine.VER_250_ENABLE)
				{
					// 全身立ち絵
					assetName = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", card.charaId, card.pose);
					if (_dataLoadList.Contains(assetName))
					{
						_alreadyDataLoadList.Add(assetName);
					}
					else
					{
						_newDataLoadList.Add(assetName);
					}

				}
			}

			// サイン
			if (_infoData._signEnabled == 1)
			{
				// A sign id of 0 or less lists no sign bundle; the second number is fixed at 3, so
				// sign id 1234 gives "card_gacha_001234_03_sign.unity3d".
				int signId = _workDataManager.nameCardData.GetCardSignId(card, false);
				if (signId > 0)
				{
					// サイン
					assetName = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", signId, 3);
					if (_dataLoadList.Contains(assetName))
					{
						_alreadyDataLoadList.Add(assetName);
					}
					else
					{
						_newDataLoadList.Add(assetName);
					}
				}
			}

			// カード
			if (_infoData._cardEnabled == 1)
			{
				// カードイラスト
				assetName = string.Format("card_{0:D6}_xl.unity3d", card.id);
				if (_dataLoadList.Contains(assetName))
				{
					_alreadyDataLoadList.Add(assetName);
				}
				else
				{
					_newDataLoadList.Add(assetName);
				}
			}

			// エンブレム表示設定
			if (_infoData._emblemId1 > 0)
			{
				// エンブレム1
				assetName = string.Format("emblem_{0:D7}_s.unity3d", _infoData._emblemId1);
				if (_dataLoadList.Contains(assetName))
				{
					_alreadyDataLoadList.Add(assetName);
				}
				else
				{
					_newDataLoadList.Add(assetName);
				}
				buffEmblemIdList.Add(_infoData._emblemId1);
			}
			if (_infoData._emblemId2 > 0)
			{
				// エンブレム2
				assetName = string.Format("emblem_{0:D7}_s.unity3d", _infoData._emblemId2);
				if (_dataLoadList.Contains(assetName))
				{
					_alreadyDataLoadList.Add(assetName);
				}
				else
				{
					_newDataLoadList.Add(assetName);
				}
				buffEmblemIdList.Add(_infoData._emblemId2);
			}

			// 不要素材リストを作成する
			for (int i = 0; i < _dataLoadList.Count; i++)
			{
				if (_alreadyDataLoadList.Contains(_dataLoadList[i])) continue;
				if (_newDataLoadList.Contains(_dataLoadList[i])) continue;
				_discardDataLoadList.Add(_dataLoadList[i]);
			}
			// Emblem textures from the previous popup that the new one does not use are removed at
			// size S from the emblem download manager.
			for (int i = 0; i < _emblemIdList.Count; i++)
			{
				if (buffEmblemIdList.Contains(_emblemIdList[i])) continue;

				SingletonMonoBehaviour<EmblemDownloadManager>.instance.RemoveListTexture(_emblemIdList[i], EmblemDefine.IconSize.Size_S);
			}

			_emblemIdList = buffEmblemIdList;
		}

		/// <summary>
		/// ネームカードプレートにプレートデータをセットする
		/// </summary>
		private void SetNameCardPlateData()
		{
			var fanList = _workDataManager.charaData.CreateFanCountString(_infoData._fan, false);
			var producerLevel = _infoData._userLevel.ToString();
			var productPoint = _infoData._prp.ToString();
			var playerId = _infoData._vId.ToString();
			var comment = _infoData._comment;

			_popupManager.nameCardPlate.SetNameCardId(_infoData._nameCardId);	// ID情報をセットする

			_popupManager.nameCardPlate.SetBgFrame(_infoData._bgId);			// 背景フレームを定義する

			_popupManager.nameCardPlate.SetPName(_infoData._name);				// プロデューサー名を定義する

			_popupManager.nameCardPlate.SetUserRank(				// プロデューサーランクを定義する
				_infoData._producerRank,
				_masterDataManager.masterUserRank.GetUserRankName(_infoData._producerRank)
				);

			_popupManager.nameCardPlate.SetDetailData(producerLevel, productPoint, fanList);	// ステータス情報を定義する

			_popupManager.nameCardPlate.SetComment(comment);					// ひとことコメントを定義する

			// エンブレムを設定する
			_popupManager.nameCardPlate.SetEmblemData(_infoData._emblemId1, _infoData._emblemId2, _infoData._emblemRank1, _infoData._emblemRank2);

			_popupManager.nameCardPlate.SetGameId(playerId);									// プレイヤーIDを定義する
			_popupManager.nameCardPlate.SetStatusFramePosition((int)_infoData._placeType);		// ステータスの位置を変更する
            _popupManager.nameCardPlate.SetCardIconVisible(_infoData._cardEnabled == 1);	// カードアイコンの表示を切り替える

			_popupManager.nameCardPlate.SetCardFrameVisible(_infoData._imgEnabled == 1);	// カードフレームの表示を切り替える
			_popupManager.nameCardPlate.SetSignFrameVisible(_infoData._signEnabled == 1);	// サインフレームの表示を切り替える

			_popupManager.nameCardPlate.SetNameCardIdVisible(_infoData._idEnabled == 1);		// ネームカードIDの表示を切り替える
			_popupManager.nameCardPlate.SetVIdVisible(_infoData._viewIdEnabled == 1);			// ゲームIDの表示を切り替える
			_popupManager.nameCardPlate.SetPrpVisible(_infoData._prpEnabled == 1);				// 生産力の表示を切り替える
			_popupManager.nameCardPlate.SetPlvVisible(_infoData._plvEnabled == 1);				// プロデューサーレベルの表示を切り替える
			_popupManager.nameCardPlate.SetFanVisible(_infoData._fanEnabled == 1);				// プロデユーサー人気の表示を切り替える
			_popupManager.nameCardPlate.SetPrankVisible(_infoData._rankEnabled == 1);			// プロデューサーランクの表示を切り替える
			_popupManager.nameCardPlate.SetCommentVisible(_infoData._commentEnabled == 1);		// 自己コメントの表示を切り替える

			_popupManager.nameCardPlate.SetHeight(55);		// プレート内のy座標を設定する

			// カードフレームを設定する
			if (_infoData._cardEnabled == 1)
			{
				_popupManager.nameCardPlate.SetCardData(_infoData._cardIconId);		// カードフレームにカード画像をセットする
			}

			// カードイラストを設定する
			if (_infoData._imgEnabled == 1)
			{
				// The first-load flag is set before SetBgCardFrame runs, so the illustration setup
				// sees it.
				SingletonMonoBehaviour<TempData>.instance.nameCardTempData._isNameCardFirstLoad = true;
				_popupManager.nameCardPlate.SetBgCardFrame(_infoData._cardIconId, _infoData._cardX, _infoData._cardY, false);		//編成カード背景を設定
			}

			// サインを設定する
			if (_infoData._signEnabled == 1)
			{
				_popupManager.nameCardPlate.SetCardSign(_infoData._cardIconId, _infoData._signX, _infoData._signY, false);			//編成カードにサインを設定
			}
		}

		/// <summary>
		/// チェックボタンを押したときの処理
		/// </summary>
		public void OnClickCheckButton(TempData.NameCardListTempData userData, bool check)
		{
			if (_checkNameCardData.ContainsKey(userData) == false)
			{
				if (_checkNameCardData.Count < 20)
				{
					_checkNameCardData.Add(userData, check);
				}
			}
			else
			{
				_checkNameCardData.Remove(userData);
			}
			for (int i = 0; i < _plateList.Count; i++)
			{
				NameCardListPlate plate = _plateList[i];
				if (plate != null)
				{
					if (_checkNameCardData.Count >= 20)
					{
						plate.SetCheckButtonEnable(plate.isChecked);
					}
					else
					{
						plate.SetCheckButtonEnable(true);
					}
				}
			}
			CheckSelectButtons();
		}

		/// <summary>
		/// プレート初期化処理コールバック
		/// </summary>
		private void InitPlate(GameObject plate)
		{
			var controlPlate = plate.GetComponent<NameCardListPlate>();
			controlPlate.Init(this);
			_plateList.Add(controlPlate);
		}

		/// <summary>
		/// プレートにデータセットしたときのコールバック
		/// </summary>
		private void SetPlateData(GameObject obj, int index)
		{
			var plate = obj.GetComponent<NameCardListPlate>();
			var list = _tempData.nameCardListTempList;
			plate.SetData(index, list[index]);
			plate.ChangeCheckButton(false);
			plate.SetCheckButtonEnable(true);
			for (int i = 0; i < _checkNameCardData.Count; i++)
			{
				var data = plate.userData;
				if (_checkNameCardData.ContainsKey(data) == true)
				{
					if (_checkNameCardData[data] == true)
					{
						plate.ChangeCheckButton(true);
						plate.SetCheckButtonEnable(true);
					}
				}
				else
				{
					if (_checkNameCardData.Count >= 20)
					{
						plate.SetCheckButtonEnable(false);
					}
					else
					{
						plate.SetCheckButtonEnable(true);
					}
				}
			}

		}
		/// <summary>
		/// スクロール初期化
		/// </summary>
		/// <param name="isResetPos">Is reset position.</param>
		/// <param name="callback">Callback.</param>
		void ResetScrollView( bool isResetPos = true, Action callback = null)
		{
			var list = SingletonMonoBehaviour<TempData>.instance.nameCardListTempList;
			if (_displayType == eDisplayType.Favorite)
			{
				list.Sort((TempData.NameCardListTempData a, TempData.NameCardListTempData b) =>
					{
						// 保護されてたら
						if (a._favorite > b._favorite)
						{
							return -1;
						}
						if (a._favorite < b._favorite)
						{
							return 1;
						}

						// 降順
						if (_descType == eDescType.New)
						{
							if (a._exchangedTime > b._exchangedTime)
							{
								return -1;
							}
							if (a._exchangedTime < b._exchangedTime)
							{
								return 1;
							}
							if (a._index > b._index)
							{
								return -1;
							}
							if (a._index < b._index)
							{
								return 1;
							}
							return 0;
						}
						// 昇順
						else
						{
							if (a._exchangedTime > b._exchangedTime)
							{
								return 1;
							}
							if (a._exchangedTime < b._exchangedTime)
							{
								return -1;
							}
							if (a._index > b._index)
							{
								return 1;
							}
							if (a._index < b._index)
							{
								return -1;
							}
							return 0;
						}
					}
				);
			}
			else
			{
				// SaveDate mode compares time only; List.Sort is not stable, so rows with equal
				// times may come out in any order.
				list.Sort((TempData.NameCardListTempData a, TempData.NameCardListTempData b) =>
					{
						// 降順
						if (_descType == eDescType.New)
						{
							if (a._exchangedTime > b._exchangedTime)
							{
								return -1;
							}
							if (a._exchangedTime < b._exchangedTime)
							{
								return 1;
							}
							return 0;
						}
						// 昇順
						else
						{
							if (a._exchangedTime > b._exchangedTime)
							{
								return 1;
							}
							if (a._exchangedTime < b._exchangedTime)
							{
								return -1;
							}
							return 0;
						}
					}
				);
			}


			// After the rebuild, the count, action buttons, page buttons and empty-list label are
			// refreshed from the new row count; CheckListCount may start a reload of a lower page.
			_wrapScrollManager.RecreateScrollView(list.Count, isResetPos, callback, false);
			_listCount = list.Count;
			CheckSelectButtons();
			SetNameCardNum();
			CheckListCount();
			if (list.Count > 0)
			{
				_noNameCardLabel.gameObject.SetActive(false);
			}
			else
			{
				_noNameCardLabel.gameObject.SetActive(true);
			}
		}


		#region API関連
		/// <summary>
		/// ネームカードリスト取得
		/// </summary>
		/// <returns>The api.</returns>
		/// <param name="page">Page.</param>
		IEnumerator StartApi(int page)
		{
			// 選択リスト初期化
			_addCardIdList.Clear();

			NameCardOtherListTask task = new NameCardOtherListTask();
			task.SetParameter(this, (int)_displayType, (int)_descType, page);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessStart, ConnectError, CallbackConnectError));
		}
		/// <summary>
		/// The selection is cleared only after the icons are ready, and the one-shot after-load
		/// callback runs after the scroll view is rebuilt.
		/// </summary>
		void CallbackSuccessStart(NetworkTask.ResultCode result)
		{
			// リソース類の事前読み込み
			AddPreLoadResources(() =>
			{
				_checkNameCardData.Clear();
				// スクロールビューの初期化
				ResetScrollView(true, () =>
				{
					if (_AfterDataLoadCallback != null) _AfterDataLoadCallback();
				});
			});
		}
		void ConnectError(NetworkTask.ResultCode error)
		{
		}
		/// <summary>
		/// Two codes show a closable popup with their own message. Each listed code shows the
		/// default title and message with a title button whose action resets the software. Any
		/// other code opens no popup.
		/// </summary>
		void CallbackConnectError(int error)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (error)
			{
				case 3263:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3258:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3251:
				case 3252:
				case 3253:
				case 3254:
				case 3255:
				case 3256:
				case 3257:
				case 3259:
				case 3260:
				case 3261:
				case 3262:
				case 3264:
				case 3265:
				case 3266:
				case 3269:
				case 207:
				case 1457://Client-Plyaer-Session Not Found エラー
					title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset());
					break;
			}
		}
		/// <summary>
		/// 保護処理
		/// </summary>
		/// <returns>The api.</returns>
		/// <param name="nameCardIds">Name card identifiers.</param>
		IEnumerator FavoriteApi(string[] nameCardIds)
		{
			NameCardSetFavoriteTask task = new NameCardSetFavoriteTask();
			task.SetParameter(nameCardIds);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFavorite, ConnectErrorFavorite, CallbackConnectErrorFavorite));
		}
		/// <summary>
		/// Clears the selection and redraws from the shared list before showing the success
		/// message.
		/// </summary>
		void CallbackSuccessFavorite(NetworkTask.ResultCode result)
		{
			_checkNameCardData.Clear();
			ResetScrollView(true, null);
			var text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0082);
			var type = NameCardPopupManager.ePopupType.ConfirmResult;
			_popupManager.result.SetPopupData(type);
			_popupManager.result.SetResultTextWithHeight(text, 300, false, string.Empty, 0, 33f);
			_popupManager.Open(type);
		}
		void ConnectErrorFavorite(NetworkTask.ResultCode error)
		{
		}
		void CallbackConnectErrorFavorite(int error)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (error)
			{
				case 3263:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3258:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3251:
				case 3252:
				case 3253:
				case 3254:
				case 3255:
				case 3256:
				case 3257:
				case 3259:
				case 3260:
				case 3261:
				case 3262:
				case 3264:
				case 3265:
				case 3266:
				case 3269:
				case 207:
				case 1457://Client-Plyaer-Session Not Found エラー
					title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset());
					break;
			}
		}
		/// <summary>
		/// 保護解除
		/// </summary>
		/// <returns>The api.</returns>
		/// <param name="nameCardIds">Name card identifiers.</param>
		IEnumerator FavoriteCancelApi(string[] nameCardIds)
		{
			NameCardSetFavoriteCancelTask task = new NameCardSetFavoriteCancelTask();
			task.SetParameter(nameCardIds);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFavoriteCancel, ConnectErrorFavoriteCancel, CallbackConnectErrorFavoriteCancel));
		}
		void CallbackSuccessFavoriteCancel(NetworkTask.ResultCode result)
		{
			_checkNameCardData.Clear();
			ResetScrollView(true, null);
			var text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0085);
			var type = NameCardPopupManager.ePopupType.ConfirmResult;
			_popupManager.result.SetPopupData(type);
			_popupManager.result.SetResultTextWithHeight(text, 300, false, string.Empty, 0, 33f);
			_popupManager.Open(type);
		}
		void ConnectErrorFavoriteCancel(NetworkTask.ResultCode error)
		{
		}
		void CallbackConnectErrorFavoriteCancel(int error)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (error)
			{
				case 3263:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3258:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3251:
				case 3252:
				case 3253:
				case 3254:
				case 3255:
				case 3256:
				case 3257:
				case 3259:
				case 3260:
				case 3261:
				case 3262:
				case 3264:
				case 3265:
				case 3266:
				case 3269:
				case 207:
				case 1457://Client-Plyaer-Session Not Found エラー
					title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset());
					break;
			}
		}
		/// <summary>
		/// 削除
		/// </summary>
		/// <returns>The api.</returns>
		/// <param name="nameCardIds">Name card identifiers.</param>
		IEnumerator DeleteApi(string[] nameCardIds)
		{
			NameCardDeleteTask task = new NameCardDeleteTask();
			task.SetParameter(nameCardIds);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessDelete, ConnectErrorDelete, CallbackConnectErrorDelete));
		}
		void CallbackSuccessDelete(NetworkTask.ResultCode result)
		{
			// CheckListCount runs here and again inside ResetScrollView, so a page that no longer
			// holds data falls back to the last page that does.
			_checkNameCardData.Clear();
			CheckListCount();
			ResetScrollView(true, null);
			var text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0088);
			var type = NameCardPopupManager.ePopupType.ConfirmResult;
			_popupManager.result.SetPopupData(type);
			_popupManager.result.SetResultTextWithHeight(text, 270, false, string.Empty, 0, 33f);
			_popupManager.Open(type);
		}
		void ConnectErrorDelete(NetworkTask.ResultCode error)
		{
		}
		/// <summary>
		/// Same handling as the other error callbacks: specific messages for two codes, and a
		/// title-button reset popup for each listed code.
		/// </summary>
		void CallbackConnectErrorDelete(int error)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (error)
			{
				case 3263:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3258:
					explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE);
					break;
				case 3251:
				case 3252:
				case 3253:
				case 3254:
				case 3256:
				case 3257:
				case 3259:
				case 3260:
				case 3261:
				case 3262:
				case 3264:
				case 3265:
				case 3266:
				case 3269:
				case 207:
				case 1457://Client-Plyaer-Session Not Found エラー
					title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(title, explain, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset());
					break;
			}
		}
		#endregion

		/// <summary>
		/// ボタンタイプ
		/// </summary>
		enum eButtonType
		{
			RedButton = 0,
			WhiteButton,
		}
	}
}
