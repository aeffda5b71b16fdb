/*
 * Runs a Unity name card screen in two modes. For the player's own card, the screen can edit,
 * save, exchange, screenshot and tweet the card. For another player's card, the player can ask for
 * an exchange or get a copy. Start picks the mode and sends one server request. Its success
 * callback fills the working state, queues asset bundles and starts the scene load. FinishLoad
 * then loads an atlas, and the atlas callback leads into CreateData, which builds the popups, the
 * plate preview and the edit controls. Every edit is written into the _nameCardInfo struct,
 * mirrored onto the NameCardPlate and the nested setting helpers, and then compared with, reset
 * from or posted as the stored card. Server calls are coroutines that keep _isConnect set while in
 * flight, and _isNotPress locks the main buttons while a tutorial runs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.CompilerServices;

namespace Stage
{
	/// <summary>
	/// The current screen is held in _dispType (Top, Edit, EditBg or Exchange). OnClickBackButton,
	/// SetTitleBar, SetPlateCardData and the bg card handlers all branch on it, and each
	/// mode-switching method sets it before calling SetTitleBar so that the title bar matches the
	/// screen.
	/// </summary>
	public class NameCardPanel : ViewBaseWithInOut
	{
		/// <summary>
		/// CheckText invokes this with true when the comment is not blank, fits within
		/// LIMIT_INPUT_LENGTH_COMMENT and differs from the user's stored comment. In every other
		/// case it is invoked with false. Nothing is invoked while no listener is attached.
		/// </summary>
		public delegate void CallbackOnOffButtonFunc( bool flag );

		/// <summary>
		/// This one limit drives three places: the input field's characterLimit in
		/// InitCommentInput, the length test in CheckText and the truncation in OnSubmitInput.
		/// Changing it changes all three together.
		/// </summary>
		public const int LIMIT_INPUT_LENGTH_COMMENT = 32;

		[SerializeField]
		private GameObject _rightButtonObj;

		[SerializeField]
		private GameObject _leftButtonObj;

		[SerializeField]
		private GameObject _saveButtonObj;

		[SerializeField]
		private UILabel _exchangeLabel;

		[SerializeField]
		private UILabel _editLabel;

		[SerializeField]
		private StageButton2D _listButton;

		[SerializeField]
		private UILabel _listLabel;

		[SerializeField]
		private StageButton2D _requestButton;

		[SerializeField]
		private UILabel _requestLabel;

		[SerializeField]
		private UILabel _settingLabel;

		[SerializeField]
		private UILabel _resetButtonLabel;

		[SerializeField]
		private UILabel _returnButtonLabel;

		[SerializeField]
		private UILabel _saveImageButtonLabel;

		[SerializeField]
		private UILabel _saveButtonLabel;

		[SerializeField]
		private GameObject _parentNameCard;

		[SerializeField]
		private GameObject _prefabNameCard;

		[SerializeField]
		private GameObject _profileSwitchButton;

		[SerializeField]
		private GameObject _editObj;

		[SerializeField]
		private GameObject _layoutObj;

		[SerializeField]
		private GameObject _commentObj;

		[SerializeField]
		private GameObject _displayObj;

		[SerializeField]
		private GameObject _exchangeObj;

		/// <summary>
		/// Holds the current screen. InitEditMode sets Edit, OnClickCardBgSettingButton sets
		/// EditBg, InitExchangeMode sets Exchange and TopMenu sets Top. It starts at Top because
		/// that is the enum's first member and therefore the field's default.
		/// </summary>
		private eDispType _dispType;

		/// <summary>
		/// Holds the edit tab chosen last through the switch button. SetEditModeTab reads it once
		/// during init, when it still holds the enum's default value.
		/// </summary>
		private NameCardDefine.eTabType _tabType;

		[SerializeField]
		private GameObject _parentSwitchButton;

		[SerializeField]
		private GameObject _prefabSwitchButton;

		private SceneManager _sceneManager;

		private MasterDataManager _masterDataManager;

		private TempData _tempData;

		private WorkDataManager _workDataManager;

		/// <summary>
		/// The player's stored card from the work data, assigned only on the own-card path and
		/// again after a save succeeds. IsEditDataSaved compares against it and
		/// InitNameCardInfoData copies from it. On another player's card it stays unassigned, so
		/// InitNameCardInfoData returns at once there.
		/// </summary>
		private WorkNameCardData.NameCardData _nameCardData;

		[SerializeField]
		private GameObject _editListObj;

		[SerializeField]
		private UIScrollView _scrollViewLayout;

		[SerializeField]
		private UIScrollView _scrollViewDisplay;

		[SerializeField]
		private UIDragScrollView _draggable;

		[SerializeField]
		private GameObject _cardBgSettingObj;

		[SerializeField]
		private NameCardPopupManager _popupManager;

		[SerializeField]
		private GameObject _parentCardIcon;

		[SerializeField]
		private GameObject _prefabCardIcon;

		[SerializeField]
		private UISprite _typeIcon;

		[SerializeField]
		private UISprite _rarityIcon;

		[SerializeField]
		private UILabel _cardName;

		[SerializeField]
		private UILabel _changeButtonLabel;

		[SerializeField]
		private UILabel _cardBgSettingPositionTitleLabel;

		[SerializeField]
		private UILabel _cardBgSettingPositionLeftLabel;

		[SerializeField]
		private UILabel _cardBgSettingPositionRightLabel;

		[SerializeField]
		private UILabel _cardBgSettingBgTitleLabel;

		[SerializeField]
		private UILabel _cardBgSettingBgExplainLabel;

		[SerializeField]
		private UILabel _cardBgSettingBgSwitchLabel;

		[SerializeField]
		private UILabel _cardBgSettingBgOnLabelTab1;

		[SerializeField]
		private UILabel _cardBgSettingBgOnLabel;

		[SerializeField]
		private UILabel _cardBgSettingBgOffLabelTab2;

		[SerializeField]
		private UILabel _cardBgSettingBgOffLabel;

		[SerializeField]
		private UILabel _cardBgSettingBgWarningLabel;

		[SerializeField]
		private UILabel _cardBgSettingSignSwitchLabel;

		[SerializeField]
		private UILabel _cardBgSettingSignOnLabelTab1;

		[SerializeField]
		private UILabel _cardBgSettingSignOnLabel;

		[SerializeField]
		private UILabel _cardBgSettingSignOffLabelTab2;

		[SerializeField]
		private UILabel _cardBgSettingSignOffLabel;

		[SerializeField]
		private UILabel _cardBgSettingSignWarningLabel;

		[SerializeField]
		private UILabel _layoutPositionTitleLabel;

		[SerializeField]
		private UILabel _layoutPositionLeftLabel;

		[SerializeField]
		private UILabel _layoutPositionRightLabel;

		[SerializeField]
		private UILabel _layoutBgLTitleLabel;

		[SerializeField]
		private UILabel _layoutBgListLabel;

		[SerializeField]
		private UILabel _layoutIdolImageTitleLabel;

		[SerializeField]
		private UILabel _layoutIdolImageChangeLabel;

		[SerializeField]
		private UILabel _layoutIdolImageBgChangeLabel;

		[SerializeField]
		private UILabel _layoutIdolImageWarningLabel;

		[SerializeField]
		private UILabel _layoutEmblemTitleLabel;

		[SerializeField]
		private UILabel _layoutEmblemChangeLabel;

		[SerializeField]
		private UILabel _commentTitleLabel;

		[SerializeField]
		private UILabel _limitWarningLabel;

		[SerializeField]
		private UILabel _commentWarningLabel;

		[SerializeField]
		private UILabel _statusTitleLabel;

		[SerializeField]
		private UILabel _statusPrpTitleLabel;

		[SerializeField]
		private UILabel _statusPrpOnLabelTab1;

		[SerializeField]
		private UILabel _statusPrpOnLabel;

		[SerializeField]
		private UILabel _statusPrpOffLabelTab2;

		[SerializeField]
		private UILabel _statusPrpSignOffLabel;

		[SerializeField]
		private UILabel _statusPlvTitleLabel;

		[SerializeField]
		private UILabel _statusPlvOnLabelTab1;

		[SerializeField]
		private UILabel _statusPlvOnLabel;

		[SerializeField]
		private UILabel _statusPlvOffLabelTab2;

		[SerializeField]
		private UILabel _statusPlvSignOffLabel;

		[SerializeField]
		private UILabel _statusFanTitleLabel;

		[SerializeField]
		private UILabel _statusFanOnLabelTab1;

		[SerializeField]
		private UILabel _statusFanOnLabel;

		[SerializeField]
		private UILabel _statusFanOffLabelTab2;

		[SerializeField]
		private UILabel _statusFanSignOffLabel;

		[SerializeField]
		private UILabel _statusPrankTitleLabel;

		[SerializeField]
		private UILabel _statusPrankOnLabelTab1;

		[SerializeField]
		private UILabel _statusPrankOnLabel;

		[SerializeField]
		private UILabel _statusPrankOffLabelTab2;

		[SerializeField]
		private UILabel _statusPrankSignOffLabel;

		[SerializeField]
		private UILabel _statusCardIdTitleLabel;

		[SerializeField]
		private UILabel _statusCardIdOnLabelTab1;

		[SerializeField]
		private UILabel _statusCardIdOnLabel;

		[SerializeField]
		private UILabel _statusCardIdOffLabelTab2;

		[SerializeField]
		private UILabel _statusCardIdSignOffLabel;

		[SerializeField]
		private UILabel _statusCommentTitleLabel;

		[SerializeField]
		private UILabel _statusCommentOnLabelTab1;

		[SerializeField]
		private UILabel _statusCommentOnLabel;

		[SerializeField]
		private UILabel _statusCommentOffLabelTab2;

		[SerializeField]
		private UILabel _statusCommentSignOffLabel;

		[SerializeField]
		private UILabel _statusGameIdTitleLabel;

		[SerializeField]
		private UILabel _statusGameIdOnLabelTab1;

		[SerializeField]
		private UILabel _statusGameIdOnLabel;

		[SerializeField]
		private UILabel _statusGameIdOffLabelTab2;

		[SerializeField]
		private UILabel _statusGameIdSignOffLabel;

		[SerializeField]
		private UILabel _statusImageOnOffTitleLabel;

		[SerializeField]
		private UILabel _statusImageOnOffLabel;

		[SerializeField]
		private UILabel _statusImageOnOffOnLabelTab1;

		[SerializeField]
		private UILabel _statusImageOnOffOnLabel;

		[SerializeField]
		private UILabel _statusImageOnOffOffLabelTab2;

		[SerializeField]
		private UILabel _statusImageOnOffSignOffLabel;

		[SerializeField]
		private UILabel _statusAllChangeLabel;

		[SerializeField]
		private GameObject _otherContentRight;

		[SerializeField]
		private UILabel _profileLabel;

		[SerializeField]
		private UILabel _nameCardLabel;

		[SerializeField]
		private UILabel _gameIdTitleLabel;

		[SerializeField]
		private UILabel _gameIdContentLabel;

		[SerializeField]
		private UILabel _gameIdCopyLabel;

		[SerializeField]
		private UILabel _gameIdButtonLabel;

		[SerializeField]
		private UILabel _nameIdTitelLabel;

		[SerializeField]
		private UILabel _nameIdContentLabel;

		[SerializeField]
		private UILabel _nameIdCopyLabel;

		[SerializeField]
		private UILabel _nameIdButtonLabel;

		[SerializeField]
		private StageButton2D _twitterButton;

		[SerializeField]
		private StageButton2D _saveImageButton;

		/// <summary>
		/// Bundle names downloaded for each card id during this view, filled by OnPushAlbumOkButton
		/// and ResetNameCardData. A key that is present means that card's download was already
		/// started, so the card is applied directly. FinishLoadFadeIn releases every group listed
		/// here.
		/// </summary>
		private Dictionary<int, List<string>> _cardLoadListDic = new Dictionary<int, List<string>>();

		/// <summary>
		/// The other player's name card id, taken from the selected friend in Start. It is the
		/// argument for the fetch request and for the apply and distribution requests on that card.
		/// </summary>
		private string _otherNameCardId = string.Empty;

		/// <summary>
		/// Small card bundle names, one for each album entry, collected by LoadAlbumCardData. Once
		/// this list is non-empty, OnClickChangeCardButton opens the album popup without
		/// downloading again, and FinishLoadFadeIn releases the group.
		/// </summary>
		private List<string> _albumCardRequestList = new List<string>();

		[SerializeField]
		private GameObject _prefabTutorialTextureManager;

		private TutorialTextureManager _tutorialTextureManager;

		/// <summary>
		/// The list fetched for the other player's card. InitOtherNameCardInfoData reads only
		/// element 0.
		/// </summary>
		private List<TempData.NameCardListTempData> _otherNameCardList;

		private NameCardPlate _nameCardPlate;

		private SwitchButton _switchButton;

		/// <summary>
		/// The working copy of the card being shown or edited. It is a mutable struct stored in a
		/// field, so assignments through this._nameCardInfo and the call to EditDataClear change
		/// the stored value in place. A local copy would not carry edits back.
		/// </summary>
		private NameCardPanel.NameCardInfo _nameCardInfo = default(NameCardPanel.NameCardInfo);

		/// <summary>
		/// Selects the data source (work data or the fetched list). It also decides whether the
		/// tutorial, the switch button, the comment input and the own-card popups are set up.
		/// </summary>
		private bool _isMySelf;

		/// <summary>
		/// Set before each server request and cleared by every callback of that request.
		/// OnClickBackButton ignores presses while it is set.
		/// </summary>
		private bool _isConnect;
		
		/// <summary>
		/// Set by CheckTutorial while a tutorial loads or shows. The edit, exchange, list, request,
		/// setting, save-image, tweet and back handlers return early until FinishTutorial clears
		/// it.
		/// </summary>
		private bool _isNotPress;

		/// <summary>
		/// Set only inside ReturnNameCardData. It stops SetPlateCardData from forcing the card icon
		/// visible, so a reverted low-rarity card keeps its stored icon setting.
		/// </summary>
		private bool _isResetFlag;

		/// <summary>
		/// The relation with the other player's card. It is read from temp data during init and
		/// replaced after a successful apply or distribution. SetOtherExchangeState renders the
		/// request and get buttons from this value.
		/// </summary>
		private NameCardDefine.eExchangeState _otherExchangeState;

		private CardIcon _cardIcon;

		/// <summary>
		/// Local position given to the instantiated tab switch button under _parentSwitchButton.
		/// </summary>
		private Vector3 SWITCH_BUTTON_POS = new Vector3(242f, 214f, 0f);

		/// <summary>
		/// Plate parent position on the top screen, restored by TopMenu at unit scale.
		/// </summary>
		private Vector3 PLATE_PARENT_TOP_MENU_POS = new Vector3(-109f, 28f, 0f);

		/// <summary>
		/// Edit and exchange screens move the plate parent here and shrink it with
		/// PLATE_PARENT_EDIT_MENU_SCALE, so the side panels have room.
		/// </summary>
		private Vector3 PLATE_PARENT_EDIT_MENU_POS = new Vector3(-214.5f, 30f, 0f);

		private Vector3 PLATE_PARENT_EDIT_MENU_SCALE = new Vector3(0.7f, 0.7f, 0f);

		private MelvefenPlayer _newListCoutAnime;

		private MelvefenPlayer _newRequestCountAnime;

		/// <summary>
		/// Added to each badge animation's local position under its button. Both badges therefore
		/// sit at (95, 20) from the button origin.
		/// </summary>
		private Vector3 BATCH_ANIME_SORT_OFFSET = new Vector3(95f, 20f, 0f);

		/// <summary>
		/// Position of the current background inside _bgIdArray. SetBg keeps it in step with the
		/// shown id, and the next and prev buttons move it.
		/// </summary>
		private int _index;

		/// <summary>
		/// _bgIdArray and _bgIdList hold the same ids, in the background popup's order. SetBg
		/// rebuilds both from bgInfoDataList on every call.
		/// </summary>
		private int[] _bgIdArray;

		private List<int> _bgIdList;

		[SerializeField]
		private StageUIInput _commentInput;

		/// <summary>
		/// Raw length of the comment as measured in CheckText, taken before line breaks are
		/// removed.
		/// </summary>
		private int inputLength;

		/// <summary>
		/// Edge flag used by Update. It becomes true once the unfocused input has been checked and
		/// false again when the input gains focus, so CheckText runs once each time focus leaves
		/// the comment field.
		/// </summary>
		private bool isChecked;

		/// <summary>
		/// Set by InitCommentInput, which runs only for the player's own card. Until then Update
		/// returns at once and never touches _commentInput.
		/// </summary>
		private bool _isInit;

		public NameCardPanel.CallbackOnOffButtonFunc CallbackOnOffButton;

		[SerializeField]
		private NameCardPanel.PositionSetting _positionSetting;

		[SerializeField]
		private NameCardPanel.BgSetting _bgSetting;

		[SerializeField]
		private NameCardPanel.CardSetting _cardSetting;

		[SerializeField]
		private NameCardPanel.EmblemSetting _emblemSetting;

		[SerializeField]
		private NameCardPanel.StatusSetting _statusSetting;

		[SerializeField]
		private NameCardPanel.CardVisibleSetting _cardVisibleSetting;

		[SerializeField]
		private UILabel _gameiIdLabel;

		[SerializeField]
		private UILabel _nameCardIdLabel;

		[SerializeField]
		private StageButton2D _otherRequestButton;

		[SerializeField]
		private UILabel _otherRequestButtonLabel;

		[SerializeField]
		private UILabel _otherRequestButtonExchangeLabel;

		[SerializeField]
		private UILabel _otherRequestButtonExchangeStateLabel;

		[SerializeField]
		private StageButton2D _otherGetButton;

		[SerializeField]
		private UILabel _otherGetButtonLabel;

		[SerializeField]
		private UILabel _otherGetButtonExchangeLabel;

		[SerializeField]
		private UILabel _otherGetButtonExchangeStateLabel;

		/// <summary>
		/// One-shot flag set by a successful distribution. Only the Request branch of
		/// SetOtherExchangeState reads it and then clears it. The Possession branch shows the owned
		/// text without reading it.
		/// </summary>
		private bool _isPossession;

		/// <summary>
		/// One-shot flag set when an apply succeeds. Only the Possession branch of
		/// SetOtherExchangeState reads it and then clears it.
		/// </summary>
		private bool _isRequested;

        /// <summary>
        /// Base Init runs first, then the singletons are cached, then exactly one request starts.
        /// The own card is loaded when the profile is the player's own or when the selected friend
        /// has no name card id; otherwise the friend's card is fetched by id. Both success
        /// callbacks end in InitNameCardPanel, so no view content is built until a request
        /// succeeds. CheckEnableV250 is called before the VER_250_ENABLE test below.
        /// </summary>
        private void Start()
		{
			this.Init();
			this._sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			this._tempData = SingletonMonoBehaviour<TempData>.instance;
			this._tempData.nameCardTempData.CheckEnableV250();
			if (this._tempData.profileTemp.IsMyself())
			{
				this._isMySelf = true;
				this._isConnect = true;

				if (NameCardDefine.VER_250_ENABLE)
				{
					this._profileSwitchButton.SetActive(false);
				}

				base.StartCoroutine(this.StartApi());
			}
			else
			{
				// An empty or null friend name card id falls back to the player's own card, with
				// the same flags as the own-card branch.
				this._otherNameCardId = this._tempData.selectFriendTemp.nameCardId;
				if (string.IsNullOrEmpty(this._otherNameCardId))
				{
					this._isMySelf = true;
					this._isConnect = true;
					base.StartCoroutine(this.StartApi());
				}
				else
				{
					this._isMySelf = false;
					this._isConnect = true;
					base.StartCoroutine(this.OtherNameCardApi(this._otherNameCardId));
				}
			}
		}

		/// <summary>
		/// Runs after the first request succeeds. It sets the static parts of the screen and fills
		/// _nameCardInfo from the data source for the current mode. Every bundle the view needs is
		/// then queued and the scene load starts. The rest of setup continues in FinishLoad and
		/// AfterFinishLoad, once the scene manager's load finishes.
		/// </summary>
		private void InitNameCardPanel()
		{
			if (GameDefine.NAME_CARD_CAPTURE_ENABLE)
			{
				this._saveImageButton.gameObject.SetActive(true);
			}
			else
			{
				this._saveImageButton.gameObject.SetActive(false);
			}
			this.SetTitleBar();
			this.SetStaticText();
			this.InitSwitchButton();
			this.SetEditModeTab();
			EmblemDownloadManager instance = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			NameCardBgDownloadManager bgDownloadManager = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance;
			if (this._isMySelf)
			{
				// Own-card path: the stored card is copied into _nameCardInfo first, because the
				// comparison below and all the loads that follow read _nameCardInfo.
				this._nameCardData = this._workDataManager.nameCardData.nameCardData;
				this.InitNameCardInfoData();
				this.SetOtherNameCardTopButton(false);

				WorkUserData.UserData userData = this._workDataManager.userData.userData;
				// The _d fields are the targets for the reset button. The card comes from the
				// selected friend's card data, and the first emblem and its rank come from the
				// user's current emblem. haveEmblemDic must hold an entry for that emblem id.
				this._nameCardInfo._dCardId = (int)this._tempData.selectFriendTemp.cardData.GetCardId();
				this._nameCardInfo._dEmblemId1 = (int)userData.emblemId;
				this._nameCardInfo._dEmblemRank1 = (int)userData.haveEmblemDic[userData.emblemId];
				instance.AddLoadEmblem(this._nameCardInfo._dEmblemId1, EmblemDefine.IconSize.Size_S);
				// カード差し替え
				if (this._nameCardInfo._cardId != this._nameCardInfo._dCardId)
				{
					// Queues both sizes of the reset card when it differs from the shown one. For
					// example, card 1234 with D6 formatting queues card_001234_s.unity3d and
					// card_001234_xl.unity3d. The shown card's bundles are queued further down.
					this._sceneManager.AddLoadResource(string.Format("card_{0:D6}_s.unity3d", this._nameCardInfo._dCardId));
					this._sceneManager.AddLoadResource(string.Format("card_{0:D6}_xl.unity3d", this._nameCardInfo._dCardId));
				}
			}
			else
			{
				// Other-card path: the state from the fetch request is kept, so
				// SetOtherExchangeState can draw the request and get buttons.
				this._otherNameCardList = this._tempData.nameCardListTempList;
				int exchangeState = this._tempData.nameCardTempState._exchangeState;
				this._otherExchangeState = (NameCardDefine.eExchangeState)exchangeState;
				this.InitOtherNameCardInfoData();
				this.SetOtherContentStaticText();
				this.SetOtherExchangeState();
				this.SetOtherNameCardTopButton(true);
			}
			// Adds a single handler to the request button; InitNameCardPanel runs once for each
			// successful start request.
			this.SetTopButtonData();

			// Both background sizes and both emblem slots in two sizes are added to the download
			// managers. Their loadAssetNameList contents are passed on to the scene loader below,
			// so these AddLoad calls must come before AddLoadResources.
			bgDownloadManager.AddLoadBg(this._nameCardInfo._bgId, NameCardDefine.IconSize.L);
			bgDownloadManager.AddLoadBg(this._nameCardInfo._bgId, NameCardDefine.IconSize.S);
			instance.AddLoadEmblem(this._nameCardInfo._emblemId1, EmblemDefine.IconSize.Size_L);
			instance.AddLoadEmblem(this._nameCardInfo._emblemId1, EmblemDefine.IconSize.Size_S);
			instance.AddLoadEmblem(this._nameCardInfo._emblemId2, EmblemDefine.IconSize.Size_L);
			instance.AddLoadEmblem(this._nameCardInfo._emblemId2, EmblemDefine.IconSize.Size_S);

			// AddBgCardResource reads _nameCardInfo._cardId, so it has to run after the data
			// source has been copied in above.
			this.AddBgCardResource();
			this._sceneManager.AddLoadResource("atlas_commonnew.unity3d");
			this._sceneManager.AddLoadResource("atlas_namecardcommon.unity3d");
			this._sceneManager.AddLoadResource("atlas_cardiconcommon.unity3d");
			this._sceneManager.AddLoadResource(string.Format("card_{0:D6}_xl.unity3d",this._nameCardInfo._cardId));
			this._sceneManager.AddLoadResource(string.Format("card_{0:D6}_s.unity3d",this._nameCardInfo._cardId));
			this._sceneManager.AddLoadResources(instance.loadAssetNameList);
			this._sceneManager.AddLoadResources(bgDownloadManager.loadAssetNameList);
			this._sceneManager.AddLoadResource("icon_sns_01.unity3d");
			this._sceneManager.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			// Starts loading only after every bundle has been queued; anything added after this
			// call would not be part of the load.
			this._sceneManager.StartLoad();
		}

		/// <summary>
		/// Copies every stored field of the own card into _nameCardInfo and leaves the _d reset
		/// fields untouched. With no stored card it returns and keeps the previous values. The
		/// viewer id comes from the certification, not from the card data.
		/// </summary>
		private void InitNameCardInfoData()
		{
			if (this._nameCardData == null)
			{
				return;
			}
			this._nameCardInfo._framePos = this._nameCardData.framePos;
			this._nameCardInfo._nameCardId = this._nameCardData.nameCardId;
			this._nameCardInfo._bgId = this._nameCardData.bgId;
			this._nameCardInfo._cardId = this._nameCardData.cardId;
			this._nameCardInfo._bgCardPosX = this._nameCardData.bgCardPosX;
			this._nameCardInfo._bgCardPosY = this._nameCardData.bgCardPosY;
			this._nameCardInfo._signPosX = this._nameCardData.signPosX;
			this._nameCardInfo._signPosY = this._nameCardData.signPosY;
			this._nameCardInfo._emblemId1 = this._nameCardData.emblemId1;
			this._nameCardInfo._emblemId2 = this._nameCardData.emblemId2;
			this._nameCardInfo._emblemRank1 = this._nameCardData.emblemRank1;
			this._nameCardInfo._emblemRank2 = this._nameCardData.emblemRank2;

			this._nameCardInfo._prp = this._nameCardData.prp;
			this._nameCardInfo._pLv = this._nameCardData.pLv;
			this._nameCardInfo._fan = this._nameCardData.fan;
			this._nameCardInfo._pRank = this._nameCardData.pRank;
			this._nameCardInfo._comment = this._nameCardData.comment;
			this._nameCardInfo._pName = this._nameCardData.pName;

			this._nameCardInfo._nameCardIdVisible = this._nameCardData.nameCardIdVisible;
			this._nameCardInfo._bgCardVisible = this._nameCardData.bgCardVisible;
			this._nameCardInfo._signVisible = this._nameCardData.signVisible;
			this._nameCardInfo._prpVisible = this._nameCardData.prpVisible;
			this._nameCardInfo._pLvVisible = this._nameCardData.pLvVisible;
			this._nameCardInfo._fanVisible = this._nameCardData.fanVisible;
			this._nameCardInfo._pRankVisible = this._nameCardData.pRankVisible;
			this._nameCardInfo._commentVisible = this._nameCardData.commentVisible;

			this._nameCardInfo._vId = Cute.Certification.ViewerId;
			this._nameCardInfo._cardIconVisible = this._nameCardData.cardVisible;
			this._nameCardInfo._idVisible = this._nameCardData.idVisible;
		}

		/// <summary>
		/// Copies element 0 of the fetched list into _nameCardInfo. The list's enabled values are
		/// integers, and only 1 counts as visible: an _idEnabled of 2 or 0 both give false.
		/// </summary>
		private void InitOtherNameCardInfoData()
		{
			if (this._otherNameCardList == null)
			{
				return;
			}
			TempData.NameCardListTempData nameCardListTempData = this._otherNameCardList[0];
			this._nameCardInfo._framePos = nameCardListTempData._placeType;
			this._nameCardInfo._nameCardId = nameCardListTempData._nameCardId;
			this._nameCardInfo._bgId = nameCardListTempData._bgId;
			this._nameCardInfo._cardId = nameCardListTempData._cardIconId;
			this._nameCardInfo._bgCardPosX = nameCardListTempData._cardX;
			this._nameCardInfo._bgCardPosY = nameCardListTempData._cardY;
			this._nameCardInfo._signPosX = nameCardListTempData._signX;
			this._nameCardInfo._signPosY = nameCardListTempData._signY;
			this._nameCardInfo._emblemId1 = nameCardListTempData._emblemId1;
			this._nameCardInfo._emblemId2 = nameCardListTempData._emblemId2;
			this._nameCardInfo._emblemRank1 = nameCardListTempData._emblemRank1;
			this._nameCardInfo._emblemRank2 = nameCardListTempData._emblemRank2;

			this._nameCardInfo._prp = nameCardListTempData._prp;
			this._nameCardInfo._pLv = nameCardListTempData._userLevel;
			this._nameCardInfo._fan = nameCardListTempData._fan;
			this._nameCardInfo._pRank = nameCardListTempData._producerRank;
			this._nameCardInfo._comment = nameCardListTempData._comment;
			this._nameCardInfo._pName = nameCardListTempData._name;
			this._nameCardInfo._vId = nameCardListTempData._vId;

			this._nameCardInfo._nameCardIdVisible = (nameCardListTempData._idEnabled == 1);
			this._nameCardInfo._bgCardVisible = (nameCardListTempData._imgEnabled == 1);
			this._nameCardInfo._signVisible = (nameCardListTempData._signEnabled == 1);
			this._nameCardInfo._prpVisible = (nameCardListTempData._prpEnabled == 1);
			this._nameCardInfo._pLvVisible = (nameCardListTempData._plvEnabled == 1);
			this._nameCardInfo._fanVisible = (nameCardListTempData._fanEnabled == 1);
			this._nameCardInfo._pRankVisible = (nameCardListTempData._rankEnabled == 1);
			this._nameCardInfo._commentVisible = (nameCardListTempData._commentEnabled == 1);
			this._nameCardInfo._cardIconVisible = (nameCardListTempData._cardEnabled == 1);
			this._nameCardInfo._idVisible = (nameCardListTempData._viewIdEnabled == 1);
		}

		/// <summary>
		/// Own card only. Instantiates the three-tab switch button, labels it and binds each tab.
		/// The index in the loop is passed as the parameter of OnClickSwitchButton, so tab
		/// positions 0 to 2 must match the eTabType values handled there.
		/// </summary>
		private void InitSwitchButton()
		{
			if (!this._isMySelf)
			{
				return;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabSwitchButton);
			gameObject.transform.SetParent(this._parentSwitchButton.transform);
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = this.SWITCH_BUTTON_POS;
			this._switchButton = gameObject.GetComponent<SwitchButton>();
			this._switchButton.defaultActiveIndex = 0;
			this._switchButton.SetText(0, this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0018));
			this._switchButton.SetText(1, this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0019));
			this._switchButton.SetText(2, this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0020));
			this._switchButton.Init();
			for (int i = 0; i < 3; i++)
			{
				// A new EventDelegate is created on each pass so that every tab keeps its own
				// parameter value; sharing one delegate would leave every tab with the last index.
				EventDelegate cb = new EventDelegate(this, "OnClickSwitchButton");
				cb.parameters[0].value = i;
				this._switchButton.SetCallbackFunc(i, cb);
			}
		}

		/// <summary>
		/// Own card only. Shows the panel for the current tab and hides the edit, left, save and
		/// exchange objects, so the view opens on the top screen.
		/// </summary>
		private void SetEditModeTab()
		{
			if (!this._isMySelf)
			{
				return;
			}
			switch (this._tabType)
			{
			case NameCardDefine.eTabType.Layout:
				this._layoutObj.SetActive(true);
				this._commentObj.SetActive(false);
				this._displayObj.SetActive(false);
				break;
			case NameCardDefine.eTabType.Comment:
				this._layoutObj.SetActive(false);
				this._commentObj.SetActive(true);
				this._displayObj.SetActive(false);
				break;
			case NameCardDefine.eTabType.Display:
				this._layoutObj.SetActive(false);
				this._commentObj.SetActive(false);
				this._displayObj.SetActive(true);
				break;
			default:
				break;
			}
			this._editObj.SetActive(false);
			this._leftButtonObj.SetActive(false);
			this._saveButtonObj.SetActive(false);
			this._exchangeObj.SetActive(false);
		}

		/// <summary>
		/// With true on another player's card, this hides the editing, sharing and exchange
		/// controls and shows the right-side request and get content. On the own card only
		/// _otherContentRight is toggled, and init passes false, which hides it.
		/// </summary>
		private void SetOtherNameCardTopButton(bool visible)
		{
			if (!this._isMySelf)
			{
				this._editObj.SetActive(!visible);
				this._rightButtonObj.SetActive(!visible);
				this._twitterButton.gameObject.SetActive(!visible);
				this._leftButtonObj.SetActive(!visible);
				this._saveButtonObj.SetActive(!visible);
				this._exchangeObj.SetActive(!visible);
			}
			this._otherContentRight.SetActive(visible);
		}

		/// <summary>
		/// Sets each of the two buttons to one of two looks: enabled with its plain label, or
		/// disabled with the exchange label plus a state text. For None, Request and Possession, a
		/// full collection (nameCardNum &gt;= nameCardMaxNum, for example 50 of 50) disables both
		/// buttons with the same text before anything else is checked. Requests also need the
		/// player's own name card id, and gets need the distribution setting to be on. Exchanged
		/// and RequestAndPossesion ignore the collection count.
		/// </summary>
		private void SetOtherExchangeState()
		{
			int nameCardNum = this._tempData.nameCardTempData._nameCardNum;
			int nameCardMaxNum = this._tempData.nameCardTempData._nameCardMaxNum;
			string nameCardId = this._tempData.nameCardTempData._myNameCardId;
			switch (this._otherExchangeState)
			{
			case NameCardDefine.eExchangeState.None:
				if (nameCardNum >= nameCardMaxNum)
				{
					this._otherRequestButton.isEnabled = false;
					this._otherGetButton.isEnabled = false;
					this._otherRequestButtonLabel.gameObject.SetActive(false);
					this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherGetButtonLabel.gameObject.SetActive(false);
					this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
					this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0148);
					this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0148);
				}
				else
				{
					// Without an own name card id there is nothing to offer in an exchange, so
					// requesting stays disabled with its own state text while getting is still
					// checked on its own.
					if (string.IsNullOrEmpty(nameCardId))
					{
						this._otherRequestButton.isEnabled = false;
						this._otherRequestButtonLabel.gameObject.SetActive(false);
						this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0149);
					}
					else
					{
						this._otherRequestButton.isEnabled = true;
						this._otherRequestButtonLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeLabel.gameObject.SetActive(false);
						this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(false);
					}
					// Getting a copy depends only on the other player's distribution setting held
					// in temp state.
					if (this._tempData.nameCardTempState._distributionType == TempData.NameCardTempData.eDistributionType.DISTRIBUTION_ON)
					{
						this._otherGetButton.isEnabled = true;
						this._otherGetButtonLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeLabel.gameObject.SetActive(false);
						this._otherGetButtonExchangeStateLabel.gameObject.SetActive(false);
					}
					else
					{
						this._otherGetButton.isEnabled = false;
						this._otherGetButtonLabel.gameObject.SetActive(false);
						this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0147);
					}
				}
				break;
			case NameCardDefine.eExchangeState.Request:
				if (nameCardNum >= nameCardMaxNum)
				{
					this._otherRequestButton.isEnabled = false;
					this._otherGetButton.isEnabled = false;
					this._otherRequestButtonLabel.gameObject.SetActive(false);
					this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherGetButtonLabel.gameObject.SetActive(false);
					this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
					this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0148);
					this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0148);
				}
				else
				{
					// A pending request always disables the request button, whatever the other
					// conditions are.
					this._otherRequestButton.isEnabled = false;
					this._otherRequestButtonLabel.gameObject.SetActive(false);
					this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0117);
					if (this._tempData.nameCardTempState._distributionType == TempData.NameCardTempData.eDistributionType.DISTRIBUTION_ON)
					{
						this._otherGetButton.isEnabled = true;
						this._otherGetButtonLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeLabel.gameObject.SetActive(false);
						this._otherGetButtonExchangeStateLabel.gameObject.SetActive(false);
					}
					else
					{
						this._otherGetButton.isEnabled = false;
						this._otherGetButtonLabel.gameObject.SetActive(false);
						this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0147);
					}

					// The one-shot flag from a successful distribution overrides the get button's
					// look, and it is cleared so that later renders fall back to the distribution
					// check.
					if (this._isPossession)
					{
						this._otherGetButton.isEnabled = false;
						this._otherGetButtonLabel.gameObject.SetActive(false);
						this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
						this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0116);
						this._isPossession = false;
					}
                }
                break;
            // Already holding a copy disables the get button, but the request button follows the
            // same own-id rule as in the None case.
            case NameCardDefine.eExchangeState.Possession:
                if (nameCardNum >= nameCardMaxNum)
                {
                    this._otherRequestButton.isEnabled = false;
					this._otherGetButton.isEnabled = false;
					this._otherRequestButtonLabel.gameObject.SetActive(false);
					this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherGetButtonLabel.gameObject.SetActive(false);
					this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
					this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0148);
					this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0148);
				}
				else
				{
					if (string.IsNullOrEmpty(nameCardId))
					{
						this._otherRequestButton.isEnabled = false;
						this._otherRequestButtonLabel.gameObject.SetActive(false);
						this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0149);
					}
					else
					{
						this._otherRequestButton.isEnabled = true;
						this._otherRequestButtonLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeLabel.gameObject.SetActive(false);
						this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(false);
					}
					// The one-shot flag from a successful apply overrides the request button's
					// look, and it is cleared once it has been shown.
					if (this._isRequested)
					{
						this._otherRequestButton.isEnabled = false;
						this._otherRequestButtonLabel.gameObject.SetActive(false);
						this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
						this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0117);
						this._isRequested = false;
					}
					this._otherGetButton.isEnabled = false;
					this._otherGetButtonLabel.gameObject.SetActive(false);
					this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
					this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
					this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0116);
				}
				break;
			// These two states skip the collection count check. Both buttons are disabled with
			// texts fixed for each state.
			case NameCardDefine.eExchangeState.Exchanged:
				this._otherRequestButton.isEnabled = false;
				this._otherGetButton.isEnabled = false;
				this._otherRequestButtonLabel.gameObject.SetActive(false);
				this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
				this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
				this._otherGetButtonLabel.gameObject.SetActive(false);
				this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
				this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
				this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0115);
				this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0115);
				break;
			case NameCardDefine.eExchangeState.RequestAndPossesion:
				this._otherRequestButton.isEnabled = false;
				this._otherGetButton.isEnabled = false;
				this._otherRequestButtonLabel.gameObject.SetActive(false);
				this._otherRequestButtonExchangeLabel.gameObject.SetActive(true);
				this._otherRequestButtonExchangeStateLabel.gameObject.SetActive(true);
				this._otherGetButtonLabel.gameObject.SetActive(false);
				this._otherGetButtonExchangeLabel.gameObject.SetActive(true);
				this._otherGetButtonExchangeStateLabel.gameObject.SetActive(true);
				this._otherRequestButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0117);
				this._otherGetButtonExchangeStateLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0116);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Remembers the tab and shows its panel. Layout and Display share one drag handler: it is
		/// pointed at the tab's scroll view, which is then reset to its start. The Comment tab has
		/// no scroll view, so dragging is turned off there.
		/// </summary>
		public void OnClickSwitchButton(NameCardDefine.eTabType type)
		{
			this._tabType = type;
			switch (type)
			{
			case NameCardDefine.eTabType.Layout:
				this._layoutObj.SetActive(true);
				this._commentObj.SetActive(false);
				this._displayObj.SetActive(false);
				this._draggable.scrollView = this._scrollViewLayout;
				this._draggable.enabled = true;
				this._scrollViewLayout.ResetPosition();
				break;
			case NameCardDefine.eTabType.Comment:
				this._layoutObj.SetActive(false);
				this._commentObj.SetActive(true);
				this._displayObj.SetActive(false);
				this._draggable.enabled = false;
				break;
			case NameCardDefine.eTabType.Display:
				this._layoutObj.SetActive(false);
				this._commentObj.SetActive(false);
				this._displayObj.SetActive(true);
				this._draggable.scrollView = this._scrollViewDisplay;
				this._draggable.enabled = true;
				this._scrollViewDisplay.ResetPosition();
				break;
			default:
				break;
			}
		}

		public void OnClickProfileButton()
		{
			// _isViewChange comes from the base view; it stops a second view change from starting
			// while one is already running.
			if (this._isViewChange)
			{
				return;
			}
			this.ChangeView(StageSceneDefine.eViewId.Profile_Top);
			this._sceneManager.PlayHeaderTitleOutAnimation();
		}

		/// <summary>
		/// Binds the request button to SetRequestButtonData. Each call adds another handler, so
		/// this is called only once, from InitNameCardPanel.
		/// </summary>
		private void SetTopButtonData()
		{
			EventDelegate value = new EventDelegate(this, "SetRequestButtonData");
			this._requestButton.onClick.Add(value);
		}

		/// <summary>
		/// Ignored during a tutorial or a view change. Opens the request view only when a name card
		/// exists, and otherwise explains that one must be created first.
		/// </summary>
		private void SetRequestButtonData()
		{
			if (_isNotPress)
			{
				return;
			}
			if (this._isViewChange)
			{
				return;
			}
			if (this.IsCreateNameCard())
			{
				this.ChangeView(StageSceneDefine.eViewId.NameCardRequest);
				this._sceneManager.PlayHeaderTitleOutAnimation();
			}
			else
			{
				this.NotCreateCardPopupOpen();
			}
		}

		/// <summary>
		/// Queues the extra art for the card's background display. Rarity 5 and above gets the card
		/// background bundle, while lower rarities get the character base bundle only when
		/// VER_250_ENABLE is set. Either branch adds the sign bundle when a sign id above zero
		/// exists. For example, card 100123 gives card_bg_100123.unity3d, and sign id 100123 gives
		/// card_gacha_100123_03_sign.unity3d.
		/// </summary>
		private void AddBgCardResource()
		{
			MasterCardData.CardData cardData = this._masterDataManager.masterCardData.GetData(this._nameCardInfo._cardId);
			if (cardData.rarity >= 5)
			{
				this._sceneManager.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", cardData.id));
				int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, this._isMySelf);
				if (cardSignId > 0)
				{
					string assetName = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardSignId, 3);
					this._sceneManager.AddLoadResource(assetName);
				}
			}
			else if (NameCardDefine.VER_250_ENABLE)
			{
				// For example, charaId 7 and pose 2 give chara_007_02_base.unity3d under the D3
				// and D2 formats.
				string assetName = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.charaId, cardData.pose);
				this._sceneManager.AddLoadResource(assetName);
				int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, this._isMySelf);
				if (cardSignId > 0)
				{
					string signAssetName = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardSignId, 3);
					this._sceneManager.AddLoadResource(signAssetName);
				}
			}
		}

		/// <summary>
		/// Moves the loaded textures into the emblem and background managers, then puts the tweet
		/// icon on the Twitter button. The icon is sized through calcTextureSize. The name card
		/// atlas loads asynchronously, and AfterFinishLoad runs in its callback so that CreateData
		/// finds the atlas ready.
		/// </summary>
		public override void FinishLoad()
		{
			SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
			SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.LoadTextureObjects();
			List<string> list = new List<string>();
			list.Add("Atlas/NameCard/NameCardCommon");
			Texture2D icon_sns = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>("Icon/icon_sns_01", true, false);
			UITexture component = this._twitterButton.GetComponent<UITexture>();
			component.mainTexture = icon_sns;
			component.width = ResourcesManager.calcTextureSize(icon_sns.width);
			component.height = ResourcesManager.calcTextureSize(icon_sns.height);
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(list, delegate
			{
				this.AfterFinishLoad();
			});
		}

		/// <summary>
		/// Releases the three atlases and every asset group downloaded during this view: the
		/// per-card groups and the album thumbnails. Base processing runs last.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			List<string> list = new List<string>();
			list.Add("Atlas/NameCard/NameCardCommon");
			list.Add("Atlas/CardIconCommon/CardIconCommon");
			list.Add("Atlas/Emblem/Emblem");
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(list);

			// Each value in the dictionary is a separate group, so each is removed on its own.
			if (this._cardLoadListDic.Count > 0)
			{
				foreach (List<string> current in this._cardLoadListDic.Values)
				{
					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(current);
				}
			}

			if (this._albumCardRequestList.Count > 0)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(this._albumCardRequestList);
			}
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// After the base step and the title bar animation, this either starts the first tutorial
		/// or, when it has already been seen, calls FinishTutorial straight away so that
		/// _isNotPress is dealt with on the same path.
		/// </summary>
		public override void StartViewProcess()
		{
			base.StartViewProcess();
			this._sceneManager.PlayTitleBarSceneInAnimation();

			if (!this.CheckTutorial(TutorialDefine.eTutorialHelp.NameCard, TutorialTextureView.TutorialId.NameCardTop))
			{
				this.FinishTutorial();
			}
		}

		/// <summary>
		/// Called when the tutorial textures have loaded. It re-enables the footer and opens the
		/// tutorial, with FinishTutorial as the close action.
		/// </summary>
		private void FinishLoadTutorial()
		{
			this._sceneManager.SetFooterEnabled(true);
			this._tutorialTextureManager.FinishLoad();
			this._tutorialTextureManager.Open(new Action(this.FinishTutorial), null, null);
		}

		/// <summary>
		/// With VER_250_ENABLE, closing the first tutorial tries the second one. If the second
		/// starts, _isNotPress stays set, and its close calls FinishTutorial again. By then
		/// CheckTutorial reports the second one as done and returns false, so the lock is released.
		/// Without the flag, the lock is released at once.
		/// </summary>
		private void FinishTutorial()
		{
			if (NameCardDefine.VER_250_ENABLE)
			{
				if (!CheckTutorial(TutorialDefine.eTutorialHelp.NameCard2, TutorialTextureView.TutorialId.NameCardTop2))
				{
					this._isNotPress = false;
				}
			}
			else
			{
				this._isNotPress = false;
			}
		}

		/// <summary>
		/// Starts a tutorial only for the player's own card and only if it is not yet marked
		/// finished. The footer is disabled, the texture manager is created on first use, and the
		/// buttons are locked. The tutorial is marked finished and saved when it starts, not when
		/// it closes, so it is not shown again even if the view is left early. Returns true when a
		/// tutorial was started.
		/// </summary>
		private bool CheckTutorial(TutorialDefine.eTutorialHelp tutorialHelp, TutorialTextureView.TutorialId tutorialId)
		{
			LocalData instance = SingletonMonoBehaviour<LocalData>.instance;
			if (!instance.tutorialData.IsTutorialFinish(tutorialHelp)
				&& this._isMySelf)
			{
				this._sceneManager.SetFooterEnabled(false);
				if (this._tutorialTextureManager == null)
				{
					this._tutorialTextureManager = NGUITools.AddChild(base.gameObject, this._prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
					this._tutorialTextureManager.Create();
				}
				this._tutorialTextureManager.Init(tutorialId);
				this._tutorialTextureManager.StartLoad(new Action(this.FinishLoadTutorial), false);
				this._isNotPress = true;
				instance.tutorialData.SetTutorialFinish(tutorialHelp, true);
				instance.tutorialData.Save();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Destroys both download manager instances before the base EndView runs.
		/// </summary>
		protected override void EndView()
		{
			UnityEngine.Object.Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
			UnityEngine.Object.Destroy(SingletonMonoBehaviour<NameCardBgDownloadManager>.instance);
			base.EndView();
		}

		/// <summary>
		/// Re-enables every footer button before the base PrepareEndView, because edit mode and
		/// tutorials may have disabled it.
		/// </summary>
		public override void PrepareEndView()
		{
			this._sceneManager.SetFooterAllEnable();
			base.PrepareEndView();
		}

		/// <summary>
		/// Picks title and explanation text from _dispType. Another player's card on the top screen
		/// gets its own explanation, and other values keep the defaults set first.
		/// </summary>
		private void SetTitleBar()
		{
			string titleText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0001);
			string explainText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0133);
			switch (this._dispType)
			{
			case eDispType.Top:
				titleText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0001);
				if (!this._isMySelf)
				{
					explainText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0134);
				}
				break;
			case eDispType.Edit:
				titleText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0002);
				explainText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0127);
				break;
			case eDispType.EditBg:
				titleText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0128);
				explainText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0129);
				break;
			case eDispType.Exchange:
				titleText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0003);
				explainText = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0130);
				break;
			default:
				break;
			}
			this._sceneManager.SetTitleBarTitle(titleText);
			this._sceneManager.SetTitleBarExplain(explainText);
		}

		/// <summary>
		/// Fills every fixed label from master static text, using the same on and off text ids for
		/// all status toggles. The two warning labels in the card background settings change with
		/// VER_250_ENABLE.
		/// </summary>
		private void SetStaticText()
		{
			this._exchangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0003);
			this._editLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0002);
			this._listLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0004);
			this._requestLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0005);
			this._settingLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0006);
			this._resetButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0027);
			this._returnButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0028);
			this._saveButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0029);
			this._saveImageButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0137);
			this._changeButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0030);
			this._cardBgSettingPositionTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0021);
			this._cardBgSettingPositionLeftLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0022);
			this._cardBgSettingPositionRightLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0023);
			this._cardBgSettingBgTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0049);
			this._cardBgSettingBgExplainLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0050);
			this._cardBgSettingBgSwitchLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0051);
			this._cardBgSettingBgOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._cardBgSettingBgOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._cardBgSettingBgOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._cardBgSettingBgOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._cardBgSettingSignSwitchLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0053);
			this._cardBgSettingSignOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._cardBgSettingSignOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._cardBgSettingSignOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._cardBgSettingSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._layoutPositionTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0021);
			this._layoutPositionLeftLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0022);
			this._layoutPositionRightLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0023);
			this._layoutBgLTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0024);
			this._layoutBgListLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0025);
			this._layoutIdolImageTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0026);
			this._layoutIdolImageChangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0030);
			this._layoutIdolImageBgChangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0030);
			this._layoutEmblemTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0033);
			this._layoutEmblemChangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0030);
			this._commentTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0034);
			this._limitWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0156);
			this._commentWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Friend0025);
			this._statusTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0035);
			this._statusPrpTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0036);
			this._statusPrpOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusPrpOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusPrpOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusPrpSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusPlvTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0037);
			this._statusPlvOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusPlvOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusPlvOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusPlvSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusFanTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0040);
			this._statusFanOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusFanOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusFanOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusFanSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusPrankTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0038);
			this._statusPrankOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusPrankOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusPrankOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusPrankSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusCardIdTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0039);
			this._statusCardIdOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusCardIdOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusCardIdOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusCardIdSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusCommentTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0034);
			this._statusCommentOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusCommentOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusCommentOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusCommentSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusGameIdTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0041);
			this._statusGameIdOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusGameIdOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusGameIdOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusGameIdSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusImageOnOffTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0042);
			this._statusImageOnOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0043);
			this._statusImageOnOffOnLabelTab1.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusImageOnOffOnLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0023);
			this._statusImageOnOffOffLabelTab2.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusImageOnOffSignOffLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Option0024);
			this._statusAllChangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0154);
			this._profileLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Profile0001);
			this._nameCardLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0001);
			this._gameIdTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0055);
			this._gameIdContentLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0041);
			this._gameIdCopyLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Profile0027);
			this._gameIdButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0003);
			this._nameIdTitelLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0056);
			this._nameIdContentLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0039);
			this._nameIdCopyLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.Profile0027);
			this._nameIdButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0003);
			this._layoutIdolImageWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0052);

			if (NameCardDefine.VER_250_ENABLE)
			{
				this._cardBgSettingBgWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0163);
				this._cardBgSettingSignWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0164);
			}
			else
			{
				this._cardBgSettingBgWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0052);
				this._cardBgSettingSignWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0054);
			}
		}

		/// <summary>
		/// Builds the rest of the view after the atlas load. The background list popup must be
		/// created first, because SetBg (reached through InitNameCardPlate) reads
		/// _popupManager.bgList. The album, emblem, comment, setting and plate popups and the count
		/// badges exist only for the player's own card. Another player's card gets the request and
		/// get button callbacks instead. CheckCardData sets the toggle masks before the plate is
		/// built, and SetEditModeData syncs the edit controls last.
		/// </summary>
		private void CreateData()
		{
			this.SetBgListPopupData();
			this.SetConfirmPopupData();
			this.SetResultPopupData();
			this.SetExchangePopupData();
			if (this._isMySelf)
			{
				this.SetAlbumPopupData();
				this.SetEmblemPopupData();
				this.InitCommentInput();
				this.SetSettingPopupData();
				this.SetNameCardPopupData();
				this.CreateBatchAnim();
			}
			else
			{
				this.SetOtherContentButtonCallback();
			}
			int cardId = this._nameCardInfo._cardId;
			MasterCardData.CardData cardData = this._masterDataManager.masterCardData.Get(cardId);
			this.CheckCardData(cardData);
			this.InitNameCardPlate();
			this.SetEditModeData();
		}

		/// <summary>
		/// Puts the same balloon animation on the list button and on the request button. Each
		/// balloon is hidden unless its count from temp data is above zero. A count above 99 shows
		/// "99+": 150 shows "99+", and 42 shows "42".
		/// </summary>
		private void CreateBatchAnim()
		{
			ResourcesManager instance = SingletonMonoBehaviour<ResourcesManager>.instance;
			GameObject listCountAnimePrefab = instance.LoadObject<GameObject>("Anime/Common/pf_fl_cmn_fukidashi_00", true, false);
			GameObject listCountAnimeObject = UnityEngine.Object.Instantiate<GameObject>(listCountAnimePrefab);
			this._newListCoutAnime = listCountAnimeObject.AddComponent<MelvefenPlayer>();
			this._newListCoutAnime.sortOffset = 1200;
			this._newListCoutAnime.transform.SetParent(this._listButton.gameObject.transform);
			this._newListCoutAnime.transform.localScale = Vector3.one;
			this._newListCoutAnime.transform.localPosition = Vector3.zero + this.BATCH_ANIME_SORT_OFFSET;
			GameObject requestCountAnimePrefab = instance.LoadObject<GameObject>("Anime/Common/pf_fl_cmn_fukidashi_00", true, false);
			GameObject requestCountAnimeObject = UnityEngine.Object.Instantiate<GameObject>(requestCountAnimePrefab);
			this._newRequestCountAnime = requestCountAnimeObject.AddComponent<MelvefenPlayer>();
			this._newRequestCountAnime.sortOffset = 1200;
			this._newRequestCountAnime.transform.SetParent(this._requestButton.gameObject.transform);
			this._newRequestCountAnime.transform.localScale = Vector3.one;
			this._newRequestCountAnime.transform.localPosition = Vector3.zero + this.BATCH_ANIME_SORT_OFFSET;
			this._newListCoutAnime.gameObject.SetActive(false);
			int newExchangeCount = this._tempData.nameCardTempData.newExchangeCount;
			if (newExchangeCount > 0)
			{
				StageUtil.SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon.Num, this._newListCoutAnime.root);
				this._newListCoutAnime.gameObject.SetActive(true);
				// The digit text sits at a fixed node path inside the animation; the path has to
				// match the prefab's hierarchy.
				MELVEFEN.Main.FlText listCountText = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlText>(this._newListCoutAnime.root, this._newListCoutAnime.root.gameObject, "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00", false);
				if (newExchangeCount > 99)
				{
					listCountText.SetText("99+");
				}
				else
				{
					listCountText.SetText(newExchangeCount.ToString());
				}
			}
			this._newRequestCountAnime.gameObject.SetActive(false);
			int approvalPendingCount = this._tempData.nameCardTempData.approvalPendingCount;
			if (approvalPendingCount > 0)
			{
				StageUtil.SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon.Num, this._newRequestCountAnime.root);
				this._newRequestCountAnime.gameObject.SetActive(true);
				MELVEFEN.Main.FlText requestCountText = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlText>(this._newRequestCountAnime.root, this._newRequestCountAnime.root.gameObject, "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00", false);
				if (approvalPendingCount > 99)
				{
					requestCountText.SetText("99+");
				}
				else
				{
					requestCountText.SetText(approvalPendingCount.ToString());
				}
			}
		}

		/// <summary>
		/// Instantiates the plate prefab under its parent at unit scale and the local origin,
		/// initialises it, then fills it with SetPlateData.
		/// </summary>
		private void InitNameCardPlate()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabNameCard);
			gameObject.transform.SetParent(this._parentNameCard.transform);
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			this._nameCardPlate = gameObject.GetComponent<NameCardPlate>();
			this._nameCardPlate.Init();
			this.SetPlateData();
		}

		/// <summary>
		/// Pushes _nameCardInfo onto the plate. SetBg runs first so that the background ids and
		/// _index are rebuilt. UpdatePrpLvFanPos must follow the visibility setters because it lays
		/// out from those flags. SetPlateCardData runs last because it can change the background
		/// card, sign and icon flags and pushes the final values itself. The preview button is then
		/// bound to SetPlatePopupData.
		/// </summary>
		private void SetPlateData()
		{
			this._tempData.nameCardTempData._isNameCardFirstLoad = true;
			string fanString = this._workDataManager.charaData.CreateFanCountString(this._nameCardInfo._fan, false);
			string plv = this._nameCardInfo._pLv.ToString();
			string prp = this._nameCardInfo._prp.ToString();
			string uId = this._nameCardInfo._vId.ToString();
			string comment = this._nameCardInfo._comment;
			this.SetBg(this._nameCardInfo._bgId);
			this._nameCardPlate.SetStatusFramePosition(this._nameCardInfo._framePos);
			this._nameCardPlate.SetEmblemData(this._nameCardInfo._emblemId1, this._nameCardInfo._emblemId2, this._nameCardInfo._emblemRank1, this._nameCardInfo._emblemRank2);
			this._nameCardPlate.SetPName(this._nameCardInfo._pName);
			this._nameCardPlate.SetUserRank(this._nameCardInfo._pRank, this._masterDataManager.masterUserRank.GetUserRankName(this._nameCardInfo._pRank));
			this._nameCardPlate.SetDetailData(plv, prp, fanString);
			this._nameCardPlate.SetComment(comment);
			this._nameCardPlate.SetNameCardId(this._nameCardInfo._nameCardId);
			this._nameCardPlate.SetGameId(uId);
			this._nameCardPlate.SetCardFrameVisible(this._nameCardInfo._bgCardVisible);
			this._nameCardPlate.SetSignFrameVisible(this._nameCardInfo._signVisible);
			this._nameCardPlate.SetPrankVisible(this._nameCardInfo._pRankVisible);
			this._nameCardPlate.SetPlvVisible(this._nameCardInfo._pLvVisible);
			this._nameCardPlate.SetPrpVisible(this._nameCardInfo._prpVisible);
			this._nameCardPlate.SetFanVisible(this._nameCardInfo._fanVisible);
			this._nameCardPlate.SetCommentVisible(this._nameCardInfo._commentVisible);
			this._nameCardPlate.SetVIdVisible(this._nameCardInfo._idVisible);
			this._nameCardPlate.SetNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this.UpdatePrpLvFanPos();
			this.SetPlateCardData(this._nameCardInfo._cardId);
			EventDelegate value = new EventDelegate(this, "SetPlatePopupData");
			this._nameCardPlate.SetPreviewButtonData(value);
		}

		/// <summary>
		/// Copies _nameCardInfo onto the popup's plate and opens it, except on the EditBg screen.
		/// The height of 55 is passed as it stands. The card, background card and sign are drawn
		/// only when their flags are on.
		/// </summary>
		private void SetPlatePopupData()
		{
			if (this._dispType == NameCardPanel.eDispType.EditBg)
			{
				return;
			}
			string fanString = this._workDataManager.charaData.CreateFanCountString(this._nameCardInfo._fan, false);
			string plv = this._nameCardInfo._pLv.ToString();
			string prp = this._nameCardInfo._prp.ToString();
			string uId = this._nameCardInfo._vId.ToString();
			string comment = this._nameCardInfo._comment;
			this._popupManager.nameCardPlate.SetNameCardId(this._nameCardInfo._nameCardId);
			this._popupManager.nameCardPlate.SetBgFrame(this._nameCardInfo._bgId);
			this._popupManager.nameCardPlate.SetPName(this._nameCardInfo._pName);
			this._popupManager.nameCardPlate.SetUserRank(this._nameCardInfo._pRank, this._masterDataManager.masterUserRank.GetUserRankName(this._nameCardInfo._pRank));
			this._popupManager.nameCardPlate.SetDetailData(plv, prp, fanString);
			this._popupManager.nameCardPlate.SetComment(comment);
			this._popupManager.nameCardPlate.SetEmblemData(this._nameCardInfo._emblemId1, this._nameCardInfo._emblemId2, this._nameCardInfo._emblemRank1, this._nameCardInfo._emblemRank2);
			this._popupManager.nameCardPlate.SetGameId(uId);
			this._popupManager.nameCardPlate.SetStatusFramePosition(this._nameCardInfo._framePos);
			this._popupManager.nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this._popupManager.nameCardPlate.SetCardFrameVisible(this._nameCardInfo._bgCardVisible);
			this._popupManager.nameCardPlate.SetSignFrameVisible(this._nameCardInfo._signVisible);
			this._popupManager.nameCardPlate.SetNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._popupManager.nameCardPlate.SetVIdVisible(this._nameCardInfo._idVisible);
			this._popupManager.nameCardPlate.SetPrpVisible(this._nameCardInfo._prpVisible);
			this._popupManager.nameCardPlate.SetPlvVisible(this._nameCardInfo._pLvVisible);
			this._popupManager.nameCardPlate.SetFanVisible(this._nameCardInfo._fanVisible);
			this._popupManager.nameCardPlate.SetPrankVisible(this._nameCardInfo._pRankVisible);
			this._popupManager.nameCardPlate.SetCommentVisible(this._nameCardInfo._commentVisible);
			this._popupManager.nameCardPlate.SetHeight(55);
			if (this._nameCardInfo._cardIconVisible)
			{
				this._popupManager.nameCardPlate.SetCardData(this._nameCardInfo._cardId);
			}
			if (this._nameCardInfo._bgCardVisible)
			{
				// Reads the dragged frame positions back into _nameCardInfo first, so the popup
				// shows where the frames are now and not where they were last saved.
				this.SaveBgCardPos();
				this._tempData.nameCardTempData._isNameCardFirstLoad = true;
				this._popupManager.nameCardPlate.SetBgCardFrame(this._nameCardInfo._cardId, this._nameCardInfo._bgCardPosX, this._nameCardInfo._bgCardPosY, false);
			}
			if (this._nameCardInfo._signVisible)
			{
				this._popupManager.nameCardPlate.SetCardSign(this._nameCardInfo._cardId, this._nameCardInfo._signPosX, this._nameCardInfo._signPosY, true);
			}
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.NameCardPlate;
			this._popupManager.Open(type);
		}

		/// <summary>
		/// Applies a card to the plate and the card setting. It returns without changes when the
		/// card id is not in master data. It first adjusts the background card, sign and icon flags
		/// for the card's rarity and sign, then draws the frames and pushes the final flags to the
		/// plate and to both toggle sets.
		/// </summary>
		private void SetPlateCardData(int cardId)
		{
			MasterCardData.CardData cardData = this._masterDataManager.masterCardData.Get(cardId);
			if (cardData == null)
			{
				return;
			}
			this._nameCardPlate.SetCardData(cardData.id);
			this._cardSetting.SetCardIcon(cardData.id);
			// Before VER_250, rarity 4 and below has no background card or sign. On the edit
			// screens the card icon is then forced visible, unless a revert is running.
			if (cardData.rarity <= 4)
			{
				if(!NameCardDefine.VER_250_ENABLE)
				{
					this._nameCardInfo._bgCardVisible = false;
					this._nameCardInfo._signVisible = false;
				}
				if (!NameCardDefine.VER_250_ENABLE)
				{
					if (this._dispType == eDispType.Edit || this._dispType == eDispType.EditBg)
					{
						if (!this._isResetFlag)
						{
							this._nameCardInfo._cardIconVisible = true;
						}
					}
				}
			}
			if (this._nameCardInfo._bgCardVisible)
			{
				if (this._dispType == eDispType.EditBg)
				{
					// While the frames are being dragged, the frame's current position is kept and
					// edit mode is passed as true; the other screens use the saved coordinates
					// without editing.
					Vector3 cardFramePosition = this._nameCardPlate.GetCardFramePosition();
					int bgCardPosX = (int)cardFramePosition.x;
					int bgCardPosY = (int)cardFramePosition.y;
					this._nameCardPlate.SetBgCardFrame(cardData.id, bgCardPosX, bgCardPosY, true);
				}
				else
				{
					this._nameCardPlate.SetBgCardFrame(cardData.id, this._nameCardInfo._bgCardPosX, this._nameCardInfo._bgCardPosY, false);
				}
			}
			// A sign needs a sign id above zero. Before VER_250 it also needs rarity 7 or higher,
			// so a rarity 6 card with a sign id still gets _signVisible turned off.
			if (this._nameCardInfo._signVisible)
			{
				if (this._workDataManager.nameCardData.GetCardSignId(cardData, this._isMySelf) > 0)
				{
					if (NameCardDefine.VER_250_ENABLE)
					{
						this._nameCardPlate.SetCardSign(cardData.id, this._nameCardInfo._signPosX, this._nameCardInfo._signPosY, this._isMySelf);
					}
					else if (cardData.rarity >= 7)
					{
						this._nameCardPlate.SetCardSign(cardData.id, this._nameCardInfo._signPosX, this._nameCardInfo._signPosY, this._isMySelf);
					}
					else
					{
						this._nameCardInfo._signVisible = false;
					}
				}
				else
				{
					this._nameCardInfo._signVisible = false;
				}
			}
			// Pushes the final flags to both the plate and the toggle buttons, so that flags
			// changed above show up in both places.
			this._nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.ChangeCardVisible(this._nameCardInfo._cardIconVisible);
			this._nameCardPlate.SetCardFrameVisible(this._nameCardInfo._bgCardVisible);
			this._cardVisibleSetting.ChangeBgCardVisible(this._nameCardInfo._bgCardVisible);
			this._nameCardPlate.SetSignFrameVisible(this._nameCardInfo._signVisible);
			this._cardVisibleSetting.ChangeSignVisible(this._nameCardInfo._signVisible);
		}

		/// <summary>
		/// Syncs every edit control with _nameCardInfo: the position radio, the background
		/// thumbnail, the emblems, the comment text and all on/off toggles. It does not touch the
		/// plate.
		/// </summary>
		private void SetEditModeData()
		{
			this._positionSetting.OnClickRadioButton(this._nameCardInfo._framePos);
			this._bgSetting.ChangeBg(this._nameCardInfo._bgId);
			this._emblemSetting.SetEmblemData(this._nameCardInfo._emblemId1, this._nameCardInfo._emblemId2, this._nameCardInfo._emblemRank1, this._nameCardInfo._emblemRank2);
			this.DefaultInput(this._nameCardInfo._comment);
			this._statusSetting.ChangePrpVisible(this._nameCardInfo._prpVisible);
			this._statusSetting.ChangePlvVisible(this._nameCardInfo._pLvVisible);
			this._statusSetting.ChangeFanVisible(this._nameCardInfo._fanVisible);
			this._statusSetting.ChangePrankVisible(this._nameCardInfo._pRankVisible);
			this._statusSetting.ChangeCommentVisible(this._nameCardInfo._commentVisible);
			this._statusSetting.ChangeCardVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.ChangeNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._statusSetting.ChangeIdVisible(this._nameCardInfo._idVisible);
			this._cardVisibleSetting.ChangeBgCardVisible(this._nameCardInfo._bgCardVisible);
			this._cardVisibleSetting.ChangeSignVisible(this._nameCardInfo._signVisible);
		}

		/// <summary>
		/// Builds the view, then starts the scene fade-out after half a second through the timer.
		/// </summary>
		private void AfterFinishLoad()
		{
			this.CreateData();
			NGUISurpport.Timer(this, 0.5f, new Action(SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut));
		}

		/// <summary>
		/// Fills the card detail area: the type icon, rarity icon, name and small texture. The card
		/// icon object is created once and reused. For example, attribute 2 and rarity 7 give
		/// icon_type_02 and icon_rarity_07, and card 1234 loads Card/001234/card/card_001234_s.
		/// </summary>
		private void SetCardInfoData(MasterCardData.CardData cardData)
		{
			if (cardData == null)
			{
				return;
			}
			if (this._cardIcon == null)
			{
				GameObject gameObject = NGUITools.AddChild(this._parentCardIcon, this._prefabCardIcon);
				this._cardIcon = gameObject.GetComponent<CardIcon>();
				gameObject.transform.localPosition = Vector3.zero;
				this._cardIcon.SetActiveAll(false);
				this._cardIcon.serialId = 1;
				this._cardIcon.isAutoBlink = false;
				this._cardIcon.HideStarRankIcon();
			}
			this._typeIcon.spriteName = string.Format("icon_type_{0:00}", cardData.attribute);
			this._rarityIcon.spriteName = string.Format("icon_rarity_{0:00}", cardData.rarity);
			this._cardName.text = cardData.name;
			Texture2D mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Card/{0:000000}/card/card_{0:000000}_s", cardData.id), true, false);
			this._cardIcon.SetTexture(mainTexture);
		}

		/// <summary>
		/// Creates the background list popup around the current background and queues both sizes
		/// for every positive id. Element 0's id becomes the reset background, so the list must not
		/// be empty. LoadBg is called with no callback.
		/// </summary>
		private void SetBgListPopupData()
		{
			NameCardBgDownloadManager instance = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance;
			this._popupManager.CreatePopupBgList(this._nameCardInfo._bgId);
			this._popupManager.bgList._callbackFuncSelectBgButton = new Action(this.BgSelectIdButton);
			List<NameCardBgListPopup.BgInfo> bgInfoDataList = this._popupManager.bgList.bgInfoDataList;
			for (int i = 0; i < bgInfoDataList.Count; i++)
			{
				int id = bgInfoDataList[i].id;
				if (id > 0)
				{
					instance.AddLoadBg(id, NameCardDefine.IconSize.S);
					instance.AddLoadBg(id, NameCardDefine.IconSize.L);
				}
			}
			this._nameCardInfo._dBgId = bgInfoDataList[0].id;
			this._popupManager.bgList.LoadBg(null);
		}

		private void SetAlbumPopupData()
		{
			EventDelegate okButtonCallback = new EventDelegate(this, "OnPushAlbumOkButton");
			// The album popup opens with the current card selected; its OK button leads to
			// OnPushAlbumOkButton.
			this._popupManager.CreatePopupAlbumList(okButtonCallback, this._nameCardInfo._cardId);
		}

		private void SetEmblemPopupData()
		{
			EventDelegate okButtonCallback = new EventDelegate(this, "OnPushEmblemOkButton");
			// The emblem popup gets both current emblem ids as its selection; its OK button leads
			// to OnPushEmblemOkButton.
			this._popupManager.CreatePopupEmblemList(okButtonCallback, this._nameCardInfo._emblemId1, this._nameCardInfo._emblemId2);
		}

		private void SetExchangePopupData()
		{
			EventDelegate okButtonCallback = new EventDelegate(this, "OnPushExchangeOkButton");
			// The exchange popup's OK hands over the input field, which OnPushExchangeOkButton
			// reads.
			this._popupManager.CreatePopupExchange(okButtonCallback);
		}

		private void SetConfirmPopupData()
		{
			this._popupManager.CreatePopupConfirm();
		}

		private void SetResultPopupData()
		{
			this._popupManager.CreatePopupResult();
		}

		/// <summary>
		/// Creates the request setting popup and seeds it from temp data: exchange type index,
		/// distribution on or off, and the guest and party flags. These values are written back to
		/// temp data only in CallbackSettingConnect.
		/// </summary>
		private void SetSettingPopupData()
		{
			EventDelegate popupNameCardSettingOkCallback = new EventDelegate(this, "OnPushSettingOkButton");
			this._popupManager.popupNameCardSettingOkCallback = popupNameCardSettingOkCallback;
			this._popupManager.CreatePopupSetting();
			this._popupManager.requestSetting.requestButton.selectIndex = this._tempData.nameCardTempData._exchangeType;
			this._popupManager.requestSetting.isDistribution = (this._tempData.nameCardTempData._distributionType == TempData.NameCardTempData.eDistributionType.DISTRIBUTION_ON);
			this._popupManager.requestSetting.isRequestGuest = this._tempData.nameCardTempData._isRequestGuest;
			this._popupManager.requestSetting.isRequestParty = this._tempData.nameCardTempData._isRequestParty;
		}

		/// <summary>
		/// Shows a result popup with a title, saying that a name card has to be created first.
		/// Request, exchange and setting fall back to it when IsCreateNameCard is false.
		/// </summary>
		private void NotCreateCardPopupOpen()
		{
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmResult;
			this._popupManager.result.SetPopupData(type);
			string title = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0007);
			string staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0008);
			this._popupManager.result.SetResultTextWithHeight(staticTextSetName, 300, true, title, 0, 15f);
			this._popupManager.Open(type);
		}

		private void SetNameCardPopupData()
		{
			this._popupManager.CreatePopupNameCardPlate();
		}

		/// <summary>
		/// A card id of "0" means no name card exists yet; any other value, null included, counts
		/// as created.
		/// </summary>
		private bool IsCreateNameCard()
		{
			return this._nameCardInfo._nameCardId != "0";
		}

		/// <summary>
		/// Sets which toggle groups can be pressed, based on the card. Rarity 5 and above enables
		/// the background card buttons and masks the card icon buttons when the background card is
		/// shown. Only rarity 7 and above enables the sign buttons, and only when a sign id exists.
		/// Lower rarities disable them all. With VER_250_ENABLE the masks are set again regardless
		/// of rarity, with the sign set from the sign id alone. The card detail area is filled
		/// last.
		/// </summary>
		private void CheckCardData(MasterCardData.CardData cardData)
		{
			if (cardData == null)
			{
				return;
			}
			if (cardData.rarity >= 5)
			{
				if (this._nameCardInfo._bgCardVisible)
				{
                    // For example, a rarity 6 card with its background card shown leaves the sign
                    // buttons disabled, because the rarity 7 check below does not run.
                    this.SetTabMask(true, true, false, true);
                }
				else
				{
					this.SetTabMask(true, true, false, false);
                }
			
				if (cardData.rarity >= 7)
				{
					int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, true);
					this._cardVisibleSetting.SignButtonMaskEnable(cardSignId > 0);
				}
			}
			else
			{
				this.SetTabMask(false, false, false, false);
			}

			if (NameCardDefine.VER_250_ENABLE)
			{
				if (this._nameCardInfo._bgCardVisible)
				{
					this.SetTabMask(true, true, false, true);
                }
				else
				{
					this.SetTabMask(true, true, false, false);
                }
			
				int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, true);
				this._cardVisibleSetting.SignButtonMaskEnable(cardSignId > 0);
			}
			this.SetCardInfoData(cardData);
		}

		/// <summary>
		/// The cardIcon argument has the opposite sense to the others: true masks the status card
		/// buttons, while true for the other two groups enables their buttons. With VER_250_ENABLE
		/// both background card groups are enabled regardless of their arguments.
		/// </summary>
		private void SetTabMask(bool setBgCard, bool bgCard, bool sign, bool cardIcon)
		{
			this._cardSetting.BgCardButtonMaskEnable(setBgCard);
			this._cardVisibleSetting.BgCardButtonMaskEnable(bgCard);
			this._cardVisibleSetting.SignButtonMaskEnable(sign);
			this._statusSetting.CardbuttonMaskEnable(cardIcon);

            if (NameCardDefine.VER_250_ENABLE)
            {
				this._cardSetting.BgCardButtonMaskEnable(true);
				this._cardVisibleSetting.BgCardButtonMaskEnable(true);
            }
		}

		/// <summary>
		/// Takes the id chosen in the background list, applies it through SetBg (thumbnail, plate
		/// and _index), then closes the popup.
		/// </summary>
		private void BgSelectIdButton()
		{
			this._nameCardInfo._bgId = this._popupManager.bgList.bgId;
			this.SetBg(this._nameCardInfo._bgId);
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Applies the card chosen in the album. When its bundles were requested earlier in this
		/// view, it is applied at once. Otherwise its bundle list is built and recorded, input is
		/// masked, and the card is applied in the download callback. Both paths set the same state,
		/// and selectCardId keeps the album in step.
		/// </summary>
		private void OnPushAlbumOkButton()
		{
			MasterCardData.CardData cardData = this._popupManager.albumList.cardData;
			if (cardData != null)
			{
				if (this._cardLoadListDic.ContainsKey(cardData.id))
				{
					this._nameCardInfo._cardId = cardData.id;
					this.SetPlateCardData(cardData.id);
					this.CheckCardData(cardData);
					this._nameCardInfo._cardId = cardData.id;
					this._popupManager.albumList.selectCardId = cardData.id;
					this._popupManager.ClosePopup();
				}
				else
				{
					List<string> list = new List<string>();
					list.Add(string.Format("card_{0:D6}_s.unity3d", cardData.id));
					list.Add(string.Format("card_{0:D6}_xl.unity3d", cardData.id));
					// Same rarity and version rules as AddBgCardResource, but the sign lookup
					// always asks for the player's own card.
					if (cardData.rarity >= 5)
					{
						list.Add(string.Format("card_bg_{0:D6}.unity3d", cardData.id));

						int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, true);
						if (cardSignId > 0)
						{
							string assetName = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardSignId, 3);
							list.Add(assetName);
						}
					}
					else if (NameCardDefine.VER_250_ENABLE)
					{
						string assetName = string.Format("chara_{0:D3}_{1:D2}_base.unity3d",cardData.charaId, cardData.pose);
						list.Add(assetName);

						int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, true);
						if (cardSignId > 0)
						{
							string signAssetName = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardSignId, 3);
							list.Add(signAssetName);
						}
					}

					// The key is recorded before the download finishes, so another OK on the same
					// card takes the direct path.
					this._cardLoadListDic.Add(cardData.id, list);
					SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
					base.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(list, delegate
					{
						this._nameCardInfo._cardId = cardData.id;
						this.SetPlateCardData(cardData.id);
						this.CheckCardData(cardData);
						this._nameCardInfo._cardId = cardData.id;
						this._popupManager.albumList.selectCardId = cardData.id;
						this._popupManager.ClosePopup();
						SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
					}, true, false));
				}
			}
		}

		/// <summary>
		/// Returns without changes unless the popup, its emblem list and both selected emblem infos
		/// exist. The selected ids come from selectEmblemIndex and the ranks from the two infos.
		/// They are written to _nameCardInfo, the plate, the emblem setting and the popup selection
		/// before the popup closes.
		/// </summary>
		private void OnPushEmblemOkButton()
		{
			if (this._popupManager == null)
			{
				return;
			}
			if (this._popupManager.emblemList == null)
			{
				return;
			}
			if (this._popupManager.emblemList.selectEmblemInfo == null)
			{
				return;
			}
			if (this._popupManager.emblemList.selectEmblemInfo2 == null)
			{
				return;
			}
			int emblemId1 = this._popupManager.emblemList.selectEmblemIndex[0];
			int emblemId2 = this._popupManager.emblemList.selectEmblemIndex[1];
			int emblemRank1 = this._popupManager.emblemList.selectEmblemInfo.Rank;
			int emblemRank2 = this._popupManager.emblemList.selectEmblemInfo2.Rank;
			this._nameCardInfo._emblemId1 = emblemId1;
			this._nameCardInfo._emblemId2 = emblemId2;
			this._nameCardInfo._emblemRank1 = emblemRank1;
			this._nameCardInfo._emblemRank2 = emblemRank2;
			this._nameCardPlate.SetEmblemData(emblemId1, emblemId2, emblemRank1, emblemRank2);
			this._emblemSetting.SetEmblemData(emblemId1, emblemId2, emblemRank1, emblemRank2);
			this._popupManager.emblemList.ChangeSelectEmblem(emblemId1, emblemId2);
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Reads the id typed into the exchange popup. ApplyApi sends it together with the popup's
		/// current exchange type.
		/// </summary>
		private void OnPushExchangeOkButton(UIInput inputId)
		{
			this._isConnect = true;
			string otherId = inputId.value;
			base.StartCoroutine(this.ApplyApi(otherId));
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Sends the setting popup's values. Temp data is updated only after the request succeeds.
		/// </summary>
		private void OnPushSettingOkButton()
		{
			this._isConnect = true;
			base.StartCoroutine(this.SettingApi());
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Ignored during a tutorial or a view change. Switches to the exchange screen only when a
		/// name card exists.
		/// </summary>
		public void OnClickExchangeButton()
		{
			if (this._isNotPress)
			{
				return;
			}
			if (this._isViewChange)
			{
				return;
			}
			if (this.IsCreateNameCard())
			{
				this.ChangeExchangeMode();
			}
			else
			{
				this.NotCreateCardPopupOpen();
			}
		}

		/// <summary>
		/// Edit mode needs the album data. It is loaded on the first press, and
		/// CallbackSuccessLoadAlbum enters edit mode and sets the flag. Later presses enter edit
		/// mode at once.
		/// </summary>
		public void OnClickEditButton()
		{
			if (this._isNotPress)
			{
				return;
			}
			if (this._isViewChange)
			{
				return;
			}
			if (this._tempData.nameCardTempData._isLoadAlbumData)
			{
				this.ChangeEditMode();
			}
			else
			{
				this._isConnect = true;
				base.StartCoroutine(this.LoadAlbum());
			}
		}

		/// <summary>
		/// Runs the capture as a coroutine so that it can wait for the end of the frame.
		/// </summary>
		public void OnClickSaveImageButton()
		{
			if (this._isNotPress)
			{
				return;
			}

			base.StartCoroutine(this.SaveImage());
		}

		/// <summary>
		/// Turns the tap effect off and waits for the end of the frame, so the effect is not in the
		/// shot. It then captures the plate's screen rectangle and shows a fixed confirmation
		/// popup. The UI is scaled to the smaller of the width and height ratios against a 960 by
		/// 640 layout. For example, on a 1920 by 1080 screen with a 640 by 360 plate at offset
		/// (-109, 28), the rate is 1.6875, the width 1079, the height 606, startX 238 and startY
		/// 190.
		/// </summary>
		public IEnumerator SaveImage()
		{
			SingletonMonoBehaviour<TempData>.instance.isTapEffect = false;
			yield return new WaitForEndOfFrame();
			Vector2 size = this._nameCardPlate.GetCardSize();
			Vector3 offset = this._parentNameCard.transform.localPosition;
			float rate = 0f;
			float rateW = (float)Screen.width / 960f;
			float rateH = (float)Screen.height / 640f;
			if (rateW > rateH)
			{
				rate = rateH;
			}
			else
			{
				rate = rateW;
			}
			// One pixel is taken off each size and added to each start, which moves the rectangle
			// one pixel inside the plate's edges.
			int width = (int)(size.x * rate) - 1;
			int height = (int)(size.y * rate) - 1;
			int startX = Screen.width / 2 - (int)((size.x / 2f - offset.x) * rate) + 1;
			int startY = Screen.height / 2 - (int)((size.y / 2f + offset.y) * rate) + 1;
			SingletonMonoBehaviour<SceneManager>.instance.Capture(startX, startY, width, height);
			yield return new WaitForEndOfFrame();
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup("画像保存", "名刺を保存しました", Popup.eButtonType.OK, new Action(this.CallbackSaveImagePopup), null, true, false);
			SingletonMonoBehaviour<TempData>.instance.isTapEffect = true;
		}

		/// <summary>
		/// Popup close action; turns the tap effect back on.
		/// </summary>
		public void CallbackSaveImagePopup()
		{
			SingletonMonoBehaviour<TempData>.instance.isTapEffect = true;
		}

		/// <summary>
		/// Ignored during a tutorial or a view change. Switches to the name card list view and
		/// plays the header out animation.
		/// </summary>
		public void OnClickListButton()
		{
			if (this._isNotPress)
			{
				return;
			}
			if (this._isViewChange)
			{
				return;
			}
			this.ChangeView(StageSceneDefine.eViewId.NameCardList);
			this._sceneManager.PlayHeaderTitleOutAnimation();
		}

		/// <summary>
		/// Ignored during a tutorial or a view change. Opens the request setting popup when a name
		/// card exists, and otherwise explains that one must be created first.
		/// </summary>
		public void OnClickSettingButton()
		{
			if (this._isNotPress)
			{
				return;
			}
			if (this._isViewChange)
			{
				return;
			}
			if (this.IsCreateNameCard())
			{
				NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.Setting;
				this._popupManager.requestSetting.Open();
				this._popupManager.Open(type);
			}
			else
			{
				this.NotCreateCardPopupOpen();
			}
		}

		/// <summary>
		/// Ignored during a tutorial; otherwise starts the tweet coroutine.
		/// </summary>
		public void OnClickTwitterButton()
		{
			if (_isNotPress)
			{
				return;
			}

			base.StartCoroutine(this.StartTweet());
		}

		/// <summary>
		/// Uses the same rectangle formula as SaveImage to capture the plate and composes the tweet
		/// from stored data. The text is the Sns0001 format filled with the character name of the
		/// stored card, the user name and the stored name card id. If the card or the character is
		/// missing, the text stays empty, and the tags come from Sns0002.
		/// </summary>
		public IEnumerator StartTweet()
		{
			SingletonMonoBehaviour<TempData>.instance.isTapEffect = false;
			yield return new WaitForEndOfFrame();
			Vector2 size = this._nameCardPlate.GetCardSize();
			Vector3 offset = this._parentNameCard.transform.localPosition;
			float rate = 0f;
			float rateW = (float)Screen.width / 960f;
			float rateH = (float)Screen.height / 640f;
			if (rateW > rateH)
			{
				rate = rateH;
			}
			else
			{
				rate = rateW;
			}
			int width = (int)(size.x * rate) - 1;
			int height = (int)(size.y * rate) - 1;
			int startX = Screen.width / 2 - (int)(( (float)size.x / 2f - offset.x) * rate) + 1;
			int startY = Screen.height / 2 - (int)(((float)size.y / 2f - offset.y) * rate) + 1;
			string text = string.Empty;
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			WorkNameCardData.NameCardData nameCardData = SingletonMonoBehaviour<WorkDataManager>.instance.nameCardData.nameCardData;
			int cardId = (int)nameCardData.cardId;
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(cardId);
			if (cardData != null)
			{
				MasterCharaData.CharaData charaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.Get(cardData.charaId);
				if (charaData != null)
				{
					text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Sns0001) ,charaData.name, userData.userName, nameCardData.nameCardId.ToString());
				}
			}
			string url = "";
			string tags = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Sns0002);
			// Capture and Show start as separate coroutines, and this method does not wait for
			// either one before restoring the tap effect after one more frame.
			base.StartCoroutine(Twitter.Capture(startX, startY, width, height));
			base.StartCoroutine(Twitter.Show(text, url, tags));
			yield return new WaitForEndOfFrame();
			SingletonMonoBehaviour<TempData>.instance.isTapEffect = true;
		}

		/// <summary>
		/// Ignored during a view change, a request or a tutorial. An open popup is closed first,
		/// and the press ends there. Otherwise the screen decides: Top leaves the view, Edit leaves
		/// after a check for unsaved changes, EditBg saves the frame positions and returns to Edit,
		/// and Exchange returns to Top.
		/// </summary>
		public override void OnClickBackButton()
		{
			if (this._isViewChange)
			{
				return;
			}
			if (this._isConnect)
			{
				return;
			}
			if (this._isNotPress)
			{
				return;
			}
			if (this._popupManager.IsPopupOpen())
			{
				this._popupManager.ClosePopup();
				return;
			}
			switch (this._dispType)
			{
			case eDispType.Top:
				this._sceneManager.SetFooterAllEnable();
				// When returning to friend search, the search is told it is coming back from a
				// profile. A selected player who is not a friend is also removed from the cached
				// friend list.
				if (this._tempData.profileTemp.retunViewId == StageSceneDefine.eViewId.Friend_Search)
				{
					this._tempData.friendSearchTempData.isReturnFromProfile = true;
					if (this._tempData.selectFriendTemp.friendType != TempData.FriendTempData.eFriendType.Friend)
					{
						int num = 0;
						for (int i = 0; i < this._tempData.friendTempList.Count; i++)
						{
							if ((int)this._tempData.friendTempList[i].viewer_id == (int)this._tempData.selectFriendTemp.viewer_id)
							{
								num = i;
								break;
							}
						}
						this._tempData.friendTempList.RemoveAt(num);
					}
				}
				this._sceneManager.ChangeView(SingletonMonoBehaviour<TempData>.instance.profileTemp.retunViewId, false);
				this._sceneManager.PlayTitleBarSceneOutAnimation();
				break;
			// With unsaved edits, a confirm popup appears whose OK runs TopMenu. TopMenu then
			// reverts the edits, because the popup is still open when it runs.
			case eDispType.Edit:
				if (this.IsEditDataSaved())
				{
					this.TopMenu();
				}
				else
				{
					NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmEditNotSave;
					this._popupManager.confirm.SetPopupData(type);
					this._popupManager.okButtonCallback = new EventDelegate(this, "TopMenu");
					this._popupManager.Open(type);
				}
				break;
			// The album data is already loaded at this point, so OnClickEditButton goes straight
			// back into edit mode.
			case eDispType.EditBg:
				this.BgCardSave();
				this.OnClickEditButton();
				break;
			case eDispType.Exchange:
				this.TopMenu();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Plays the cancel sound before the base back-key handling.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
			base.OnPushOsBackKey();
		}

		/// <summary>
		/// Goes back to the top screen: it hides the edit and exchange controls, shows the
		/// right-side buttons and restores the plate's top position and scale. Own cards hide the
		/// profile switch under VER_250_ENABLE, and another player's card always shows it. If a
		/// popup is still open, the unsaved edits are reverted before it closes.
		/// </summary>
		private void TopMenu()
		{
			this._editObj.SetActive(false);
			this._leftButtonObj.SetActive(false);
			this._saveButtonObj.SetActive(false);
			this._exchangeObj.SetActive(false);
			this._rightButtonObj.SetActive(true);
			this._twitterButton.gameObject.SetActive(true);
			if(NameCardDefine.VER_250_ENABLE)
			{
				this._profileSwitchButton.SetActive(false);
			}
			else
			{
				this._profileSwitchButton.SetActive(true);
			}
			
			if (!this._isMySelf)
			{
				this._profileSwitchButton.SetActive(true);
			}
			this._parentNameCard.transform.localPosition = this.PLATE_PARENT_TOP_MENU_POS;
			this._parentNameCard.transform.localScale = Vector3.one;
			this._sceneManager.SetFooterAllEnable();
			this._dispType = eDispType.Top;
			this.SetTitleBar();
			this._nameCardPlate.SetPreviewButtonEnable(false);
			if (this._popupManager.IsPopupOpen())
			{
				this.ReturnNameCardData();
				this._popupManager.ClosePopup();
			}
		}

		/// <summary>
		/// Frame position 1 is the left layout and 2 the right, matching how PositionSetting maps
		/// eFramePos. Plate and radio buttons are updated together.
		/// </summary>
		public void OnClickLeftButton()
		{
			this._nameCardInfo._framePos = 1;
			this._nameCardPlate.SetStatusFramePosition(this._nameCardInfo._framePos);
			this._positionSetting.OnClickRadioButton(this._nameCardInfo._framePos);
		}

		public void OnClickRightButton()
		{
			this._nameCardInfo._framePos = 2;
			this._nameCardPlate.SetStatusFramePosition(this._nameCardInfo._framePos);
			this._positionSetting.OnClickRadioButton(this._nameCardInfo._framePos);
		}

		/// <summary>
		/// Steps forward through the background ids, wraps at the end and skips ids of zero or
		/// below. It stops after Count steps, so a list with no positive id cannot loop forever.
		/// For example, with ids [0,3,0,5] and _index 1, it passes index 2 and stops on index 3,
		/// giving 5. Requires SetBg to have built the list.
		/// </summary>
		public void OnClickNextButton()
		{
			int num = 0;
			while (true)
			{
				this._index++;
				if (this._index >= this._bgIdList.Count)
				{
					this._index = 0;
				}
				if (this._bgIdArray[this._index] > 0)
				{
					break;
				}
				if (++num >= this._bgIdList.Count)
				{
					break;
				}
			}
			this._nameCardInfo._bgId = this._bgIdArray[this._index];
			this._bgSetting.ChangeBg(this._nameCardInfo._bgId);
			this.SetBg(this._nameCardInfo._bgId);
		}

		/// <summary>
		/// Mirror of OnClickNextButton. It steps backward, wraps from index 0 to the last index and
		/// skips ids of zero or below, with the same bound of Count steps.
		/// </summary>
		public void OnClickPrevButton()
		{
			int num = 0;
			while (true)
			{
				this._index--;
				if (this._index < 0)
				{
					this._index = this._bgIdList.Count - 1;
				}
				if (this._bgIdArray[this._index] > 0)
				{
					break;
				}
				if (++num >= this._bgIdList.Count)
				{
					break;
				}
			}
			this._nameCardInfo._bgId = this._bgIdArray[this._index];
			this._bgSetting.ChangeBg(this._nameCardInfo._bgId);
			this.SetBg(this._nameCardInfo._bgId);
		}

		/// <summary>
		/// Shows a background on the thumbnail and the plate, and rebuilds the id list and _index
		/// from the popup. If bgId is not in the list, _index keeps its previous value; if an id
		/// appears twice, the last match wins.
		/// </summary>
		private void SetBg(int bgId)
		{
			this._bgSetting.ChangeBg(bgId);
			this._nameCardPlate.SetBgFrame(bgId);
			List<NameCardBgListPopup.BgInfo> bgInfoDataList = this._popupManager.bgList.bgInfoDataList;
			if (bgInfoDataList != null)
			{
				this._bgIdList = new List<int>();
				for (int i = 0; i < bgInfoDataList.Count; i++)
				{
					this._bgIdList.Add(bgInfoDataList[i].id);
				}
				this._bgIdArray = this._bgIdList.ToArray();
				for (int j = 0; j < this._bgIdArray.Length; j++)
				{
					if (bgId == this._bgIdArray[j])
					{
						this._index = j;
					}
				}
			}
		}

		/// <summary>
		/// Opens the background list popup. Its selection returns through BgSelectIdButton.
		/// </summary>
		public void OnClickBgListButton()
		{
			this._popupManager.Open(NameCardPopupManager.ePopupType.BgList);
		}

		/// <summary>
		/// The first press downloads the small textures for every album card and opens the popup
		/// when they finish; later presses open it at once.
		/// </summary>
		public void OnClickChangeCardButton()
		{
			if (this._albumCardRequestList.Count > 0)
			{
				this._popupManager.Open(NameCardPopupManager.ePopupType.Album);
			}
			else
			{
				base.StartCoroutine(this.LoadAlbumCardData());
			}
		}

		/// <summary>
		/// Collects one small card bundle for each album entry, masks input and downloads the
		/// group. The callback clears the mask and _isConnect and opens the album popup.
		/// </summary>
		private IEnumerator LoadAlbumCardData()
		{
			WorkAlbumData workAlbumData = this._workDataManager.albumData;
			foreach (var pair in workAlbumData.dictionary)
			{
				this._albumCardRequestList.Add(string.Format("card_{0:D6}_s.unity3d", pair.Value.cardId));
			}
			this._isConnect = true;
			this._sceneManager.SetMaskActive(true);
			yield return base.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(this._albumCardRequestList, delegate
			{
				this._isConnect = false;
				this._sceneManager.SetMaskActive(false);
				this._popupManager.Open(NameCardPopupManager.ePopupType.Album);
			}, true, false));
		}

		/// <summary>
		/// Enters the background card frame editing screen: it hides the edit list and tabs and
		/// puts the plate's frames into edit mode. The save button stays visible only with
		/// VER_250_ENABLE.
		/// </summary>
		public void OnClickCardBgSettingButton()
		{
			this._editListObj.SetActive(false);
			this._parentSwitchButton.SetActive(false);
			this._leftButtonObj.SetActive(false);
			if(NameCardDefine.VER_250_ENABLE)
			{
				this._saveButtonObj.SetActive(true);
			}
			else
			{
				this._saveButtonObj.SetActive(false);
			}
			this._cardBgSettingObj.SetActive(true);
			this._nameCardPlate.SetEditFrame(true);
			this._nameCardPlate.SetCardFrameEdit(true);
			this._nameCardPlate.SetSignFrameEdit(true);
			this._dispType = eDispType.EditBg;
			this._nameCardPlate.SetPreviewButtonEnable(false);
			this.SetTitleBar();
		}

		/// <summary>
		/// Leaves the frame editing screen. It stores the dragged positions and brings back the
		/// edit list; the plate frames stay in edit mode until InitEditMode turns it off.
		/// </summary>
		private void BgCardSave()
		{
			this.SaveBgCardPos();
			this._cardBgSettingObj.SetActive(false);
			this._editListObj.SetActive(true);
		}

		/// <summary>
		/// Reads the card and sign frame positions from the plate into _nameCardInfo. The int casts
		/// cut off fractions toward zero, so -320.7 is stored as -320.
		/// </summary>
		private void SaveBgCardPos()
		{
			Vector3 cardFramePosition = new Vector3();
			Vector3 signFramePosition = new Vector3();
			cardFramePosition = this._nameCardPlate.GetCardFramePosition();
			signFramePosition = this._nameCardPlate.GetSignFramePosition();
			this._nameCardInfo._bgCardPosX = (int)cardFramePosition.x;
			this._nameCardInfo._bgCardPosY = (int)cardFramePosition.y;
			this._nameCardInfo._signPosX = (int)signFramePosition.x;
			this._nameCardInfo._signPosY = (int)signFramePosition.y;
		}

		/// <summary>
		/// Syncs the popup selection with the current emblems before opening it, so unconfirmed
		/// picks from an earlier visit are dropped.
		/// </summary>
		public void OnClickChangeEmblemButton()
		{
			this._popupManager.emblemList.ChangeSelectEmblem(this._nameCardInfo._emblemId1, this._nameCardInfo._emblemId2);
			this._popupManager.Open(NameCardPopupManager.ePopupType.Emblem);
		}

		/// <summary>
		/// Sets up the comment field with the default keyboard, no validation and the 32-character
		/// limit. It then enables Update's focus tracking; without an input it leaves Update
		/// inactive.
		/// </summary>
		private void InitCommentInput()
		{
			if (this._commentInput != null)
			{
				this._commentInput.keyboardType = UIInput.KeyboardType.Default;
				this._commentInput.validation = UIInput.Validation.None;
				this._commentInput.characterLimit = NameCardPanel.LIMIT_INPUT_LENGTH_COMMENT;
				this._isInit = true;
			}
		}

		/// <summary>
		/// Runs CheckText once each time the comment field loses focus, using isChecked as an edge
		/// flag. Because isChecked starts false, the first frame after init also checks the text
		/// set by DefaultInput.
		/// </summary>
		private void Update()
		{
			if (!this._isInit)
			{
				return;
			}
			if (!this._commentInput.isSelected && !this.isChecked)
			{
				this.OnChangeText();
				this.isChecked = true;
			}
			if (this._commentInput.isSelected && this.isChecked)
			{
				this.isChecked = false;
			}
		}

		/// <summary>
		/// Validates and applies the comment. The save button callback gets true only when the text
		/// without spaces is not empty, the raw length is 32 or less and it differs from the user's
		/// stored comment. A comment of only spaces therefore gives false. Line breaks are then
		/// removed, a removed break also closes the keyboard, the text is converted, and the result
		/// goes to the plate and to _nameCardInfo.
		/// </summary>
		private void CheckText()
		{
			// The pattern matches the two space characters it lists; removing them is used only
			// for the blank test, never on the stored text.
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[ 　]");
			string value = regex.Replace(this._commentInput.value, string.Empty);
			this.inputLength = this._commentInput.value.Length;
			if (value.Length > 0 && this.inputLength <= NameCardPanel.LIMIT_INPUT_LENGTH_COMMENT && (ObscuredString)this._commentInput.value != SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.comment)
			{
				if (this.CallbackOnOffButton != null)
				{
					this.CallbackOnOffButton(true);
				}
			}
			else if (this.CallbackOnOffButton != null)
			{
				this.CallbackOnOffButton(false);
			}
			string enteredComment = this._commentInput.value;
			System.Text.RegularExpressions.Regex newlineRegex = new System.Text.RegularExpressions.Regex("\n");
			this._commentInput.value = newlineRegex.Replace(enteredComment, string.Empty);
			// A removed line break means the user pressed enter, so the keyboard is closed at that
			// point.
			if (this._commentInput.value != enteredComment)
			{
				this._commentInput.InactiveKeyboard();
			}
			this._commentInput.value = Cute.Utility.ConvertInputText(this._commentInput.value);
			this._nameCardPlate.SetComment(this._commentInput.value);
			this._nameCardInfo._comment = this._commentInput.value;
		}

		/// <summary>
		/// Skipped while the field has focus, so the plate is not updated on every keystroke.
		/// </summary>
		public void OnChangeText()
		{
			if (this._commentInput.isSelected)
			{
				return;
			}
			this.CheckText();
		}

		/// <summary>
		/// Sets the field text without running CheckText. The plate is updated separately by
		/// SetPlateData, and Update checks the text on its next unfocused frame only while
		/// isChecked is false.
		/// </summary>
		public void DefaultInput(string text)
		{
			this._commentInput.value = text;
		}

		/// <summary>
		/// Converts the text, cuts it to 32 characters (for example, 40 characters keep the first
		/// 32), then runs the full check.
		/// </summary>
		public void OnSubmitInput()
		{
			this._commentInput.value = Cute.Utility.ConvertInputText(this._commentInput.value);
			if (this._commentInput.value.Length > NameCardPanel.LIMIT_INPUT_LENGTH_COMMENT)
			{
				this._commentInput.value = this._commentInput.value.Substring(0, NameCardPanel.LIMIT_INPUT_LENGTH_COMMENT);
			}
			this.CheckText();
		}

		/// <summary>
		/// Each status On/Off handler sets one visibility flag and mirrors it to the plate and to
		/// the status toggles. The prp, plv and fan handlers also rerun UpdatePrpLvFanPos, because
		/// the layout of those three depends on their combined visibility.
		/// </summary>
		public void OnClickPrpOnButton()
		{
			this._nameCardInfo._prpVisible = true;
			this._nameCardPlate.SetPrpVisible(this._nameCardInfo._prpVisible);
			this._statusSetting.ChangePrpVisible(this._nameCardInfo._prpVisible);
			this.UpdatePrpLvFanPos();
		}

		public void OnClickPrpOffButton()
		{
			this._nameCardInfo._prpVisible = false;
			this._nameCardPlate.SetPrpVisible(this._nameCardInfo._prpVisible);
			this._statusSetting.ChangePrpVisible(this._nameCardInfo._prpVisible);
			this.UpdatePrpLvFanPos();
		}

		public void OnClickFanOnButton()
		{
			this._nameCardInfo._fanVisible = true;
			this._nameCardPlate.SetFanVisible(this._nameCardInfo._fanVisible);
			this._statusSetting.ChangeFanVisible(this._nameCardInfo._fanVisible);
			this.UpdatePrpLvFanPos();
		}

		public void OnClickFanOffButton()
		{
			this._nameCardInfo._fanVisible = false;
			this._nameCardPlate.SetFanVisible(this._nameCardInfo._fanVisible);
			this._statusSetting.ChangeFanVisible(this._nameCardInfo._fanVisible);
			this.UpdatePrpLvFanPos();
		}

		/// <summary>
		/// pRank has no effect on the prp, plv and fan layout, so no relayout is needed here.
		/// </summary>
		public void OnClickPrankOnButton()
		{
			this._nameCardInfo._pRankVisible = true;
			this._nameCardPlate.SetPrankVisible(this._nameCardInfo._pRankVisible);
			this._statusSetting.ChangePrankVisible(this._nameCardInfo._pRankVisible);
		}

		public void OnClickPrankOffButton()
		{
			this._nameCardInfo._pRankVisible = false;
			this._nameCardPlate.SetPrankVisible(this._nameCardInfo._pRankVisible);
			this._statusSetting.ChangePrankVisible(this._nameCardInfo._pRankVisible);
		}

		public void OnClickPlvOnButton()
		{
			this._nameCardInfo._pLvVisible = true;
			this._nameCardPlate.SetPlvVisible(this._nameCardInfo._pLvVisible);
			this._statusSetting.ChangePlvVisible(this._nameCardInfo._pLvVisible);
			this.UpdatePrpLvFanPos();
		}

		public void OnClickPlvOffButton()
		{
			this._nameCardInfo._pLvVisible = false;
			this._nameCardPlate.SetPlvVisible(this._nameCardInfo._pLvVisible);
			this._statusSetting.ChangePlvVisible(this._nameCardInfo._pLvVisible);
			this.UpdatePrpLvFanPos();
		}

		public void OnClickCommentOnButton()
		{
			this._nameCardInfo._commentVisible = true;
			this._nameCardPlate.SetCommentVisible(this._nameCardInfo._commentVisible);
			this._statusSetting.ChangeCommentVisible(this._nameCardInfo._commentVisible);
		}

		public void OnClickCommentOffButton()
		{
			this._nameCardInfo._commentVisible = false;
			this._nameCardPlate.SetCommentVisible(this._nameCardInfo._commentVisible);
			this._statusSetting.ChangeCommentVisible(this._nameCardInfo._commentVisible);
		}

		public void OnClickNameCardIdOnButton()
		{
			this._nameCardInfo._nameCardIdVisible = true;
			this._nameCardPlate.SetNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._statusSetting.ChangeNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
		}

		public void OnClickNameCardIdOffButton()
		{
			this._nameCardInfo._nameCardIdVisible = false;
			this._nameCardPlate.SetNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._statusSetting.ChangeNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
		}

		public void OnClickIdOnButton()
		{
			this._nameCardInfo._idVisible = true;
			this._nameCardPlate.SetVIdVisible(this._nameCardInfo._idVisible);
			this._statusSetting.ChangeIdVisible(this._nameCardInfo._idVisible);
		}

		public void OnClickIdOffButton()
		{
			this._nameCardInfo._idVisible = false;
			this._nameCardPlate.SetVIdVisible(this._nameCardInfo._idVisible);
			this._statusSetting.ChangeIdVisible(this._nameCardInfo._idVisible);
		}

		/// <summary>
		/// Changes only the icon flag; it does not touch the background card, which has its own
		/// handlers.
		/// </summary>
		public void OnClickCardIconOnButton()
		{
			this._nameCardInfo._cardIconVisible = true;
			this._nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.ChangeCardVisible(this._nameCardInfo._cardIconVisible);
		}

		public void OnClickCardIconOffButton()
		{
			this._nameCardInfo._cardIconVisible = false;
			this._nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.ChangeCardVisible(this._nameCardInfo._cardIconVisible);
		}

		public void OnClickAllStatusOnButton()
		{
			this.AllStatusChange(true);
		}

		public void OnClickAllStatusOffButton()
		{
			this.AllStatusChange(false);
		}

		/// <summary>
		/// Sets the seven text status flags together and pushes them to the plate and the toggles,
		/// then lays them out once. The card icon, background card and sign flags are left
		/// unchanged.
		/// </summary>
		private void AllStatusChange(bool enable)
		{
			this._nameCardInfo._prpVisible = enable;
			this._nameCardInfo._fanVisible = enable;
			this._nameCardInfo._pRankVisible = enable;
			this._nameCardInfo._pLvVisible = enable;
			this._nameCardInfo._commentVisible = enable;
			this._nameCardInfo._nameCardIdVisible = enable;
			this._nameCardInfo._idVisible = enable;
			this._nameCardPlate.SetPrpVisible(this._nameCardInfo._prpVisible);
			this._nameCardPlate.SetFanVisible(this._nameCardInfo._fanVisible);
			this._nameCardPlate.SetPrankVisible(this._nameCardInfo._pRankVisible);
			this._nameCardPlate.SetPlvVisible(this._nameCardInfo._pLvVisible);
			this._nameCardPlate.SetCommentVisible(this._nameCardInfo._commentVisible);
			this._nameCardPlate.SetNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._nameCardPlate.SetVIdVisible(this._nameCardInfo._idVisible);
			this._statusSetting.ChangePrpVisible(this._nameCardInfo._prpVisible);
			this._statusSetting.ChangeFanVisible(this._nameCardInfo._fanVisible);
			this._statusSetting.ChangePrankVisible(this._nameCardInfo._pRankVisible);
			this._statusSetting.ChangePlvVisible(this._nameCardInfo._pLvVisible);
			this._statusSetting.ChangeCommentVisible(this._nameCardInfo._commentVisible);
			this._statusSetting.ChangeNameCardIdVisible(this._nameCardInfo._nameCardIdVisible);
			this._statusSetting.ChangeIdVisible(this._nameCardInfo._idVisible);
			this.UpdatePrpLvFanPos();
		}

		/// <summary>
		/// Lays out prp, plv and fan from two flags, and later calls override earlier ones. Both
		/// visible: ChangePrpPlvPos(true). Plv only: ChangePrpPlvPos(false). Fan only:
		/// ChangePrpPlvPos(true) and prp at Center. Neither: ChangePrpPlvPos(false) and prp at
		/// Bottom. The prp position is set only when plv is hidden.
		/// </summary>
		private void UpdatePrpLvFanPos()
		{
			if (this._nameCardInfo._pLvVisible)
			{
				this._nameCardPlate.ChangePrpPlvPos(true);
			}
			if (this._nameCardInfo._fanVisible)
			{
				this._nameCardPlate.ChangePrpPlvPos(true);
			}
			if (!this._nameCardInfo._pLvVisible)
			{
				this._nameCardPlate.ChangePrpPos(NameCardDefine.eContentsPos.Center);
			}
			if (!this._nameCardInfo._fanVisible)
			{
				this._nameCardPlate.ChangePrpPlvPos(false);
				if (!this._nameCardInfo._pLvVisible)
				{
					this._nameCardPlate.ChangePrpPos(NameCardDefine.eContentsPos.Bottom);
				}
			}
		}

		/// <summary>
		/// Shows the background card frame, dragging it in place on the EditBg screen and at the
		/// saved position elsewhere. The background card and the card icon exclude each other here,
		/// so the icon is hidden and its status buttons are masked.
		/// </summary>
		public void OnClickBgCardVisibleOnButton()
		{
			this._nameCardInfo._bgCardVisible = true;
			this._nameCardPlate.SetCardFrameVisible(this._nameCardInfo._bgCardVisible);
			if (this._dispType == NameCardPanel.eDispType.EditBg)
			{
				Vector3 cardFramePosition = this._nameCardPlate.GetCardFramePosition();
				int bgCardPosX = (int)cardFramePosition.x;
				int bgCardPosY = (int)cardFramePosition.y;
				this._nameCardPlate.SetBgCardFrame(this._nameCardInfo._cardId, bgCardPosX, bgCardPosY, true);
			}
			else
			{
				this._nameCardPlate.SetBgCardFrame(this._nameCardInfo._cardId, this._nameCardInfo._bgCardPosX, this._nameCardInfo._bgCardPosY, false);
			}
			this._cardVisibleSetting.ChangeBgCardVisible(this._nameCardInfo._bgCardVisible);
			this._nameCardInfo._cardIconVisible = false;
			this._nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.ChangeCardVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.CardbuttonMaskEnable(true);
		}

		/// <summary>
		/// Hides the background card, shows the card icon again and unmasks the icon's status
		/// buttons, the reverse of the On handler.
		/// </summary>
		public void OnClickBgCardVisibleOffButton()
		{
			this._nameCardInfo._bgCardVisible = false;
			this._nameCardPlate.SetCardFrameVisible(this._nameCardInfo._bgCardVisible);
			this._cardVisibleSetting.ChangeBgCardVisible(this._nameCardInfo._bgCardVisible);
			this._nameCardInfo._cardIconVisible = true;
			this._nameCardPlate.SetCardIconVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.ChangeCardVisible(this._nameCardInfo._cardIconVisible);
			this._statusSetting.CardbuttonMaskEnable(false);
		}

		/// <summary>
		/// Draws the sign at its saved position with edit mode on. Unlike SetPlateCardData, it does
		/// not check rarity or sign id.
		/// </summary>
		public void OnClickSignVisibleOnButton()
		{
			this._nameCardInfo._signVisible = true;
			this._nameCardPlate.SetSignFrameVisible(this._nameCardInfo._signVisible);
			this._nameCardPlate.SetCardSign(this._nameCardInfo._cardId, this._nameCardInfo._signPosX, this._nameCardInfo._signPosY, true);
			this._cardVisibleSetting.ChangeSignVisible(this._nameCardInfo._signVisible);
		}

		public void OnClickSignVisibleOffButton()
		{
			this._nameCardInfo._signVisible = false;
			this._nameCardPlate.SetSignFrameVisible(this._nameCardInfo._signVisible);
			this._cardVisibleSetting.ChangeSignVisible(this._nameCardInfo._signVisible);
		}

		/// <summary>
		/// Moves and shrinks the plate to make room for the edit panels, then switches the
		/// controls.
		/// </summary>
		private void ChangeEditMode()
		{
			this._parentNameCard.transform.localPosition = this.PLATE_PARENT_EDIT_MENU_POS;
			this._parentNameCard.transform.localScale = this.PLATE_PARENT_EDIT_MENU_SCALE;
			this.InitEditMode();
		}

		/// <summary>
		/// Shows the edit controls, hides the top-screen buttons and takes the plate's frames out
		/// of drag mode. It sets the version-dependent layouts and disables the footer.
		/// CardSetting.SetNewUI reads the master data reference that SetCardIcon stores, so it
		/// depends on SetCardIcon having run before, which CreateData does through
		/// SetPlateCardData.
		/// </summary>
		private void InitEditMode()
		{
			this._profileSwitchButton.SetActive(false);
			this._editObj.SetActive(true);
			this._leftButtonObj.SetActive(true);
			this._saveButtonObj.SetActive(true);
			this._editListObj.SetActive(true);
			this._parentSwitchButton.SetActive(true);
			this._rightButtonObj.SetActive(false);
			this._twitterButton.gameObject.SetActive(false);
			this._cardBgSettingObj.SetActive(false);
			this._nameCardPlate.SetEditFrame(false);
			this._nameCardPlate.SetCardFrameEdit(false);
			this._nameCardPlate.SetSignFrameEdit(false);
			this._emblemSetting.SetNewUI();
			this._cardSetting.SetNewUI();
			this._cardSetting.SetCardIcon(this._nameCardInfo._cardId);
			this._dispType = eDispType.Edit;
			this.SetTitleBar();
			this._nameCardPlate.SetPreviewButtonEnable(true);
			this._sceneManager.SetFooterAllDisable();
		}

		public void OnClickResetButton()
		{
			this.ResetNameCardData();
		}

		/// <summary>
		/// Replaces the working card with the defaults from EditDataClear and redraws the plate and
		/// the controls. It then makes sure the default card's bundles are available, using the
		/// same per-card record as the album OK: a known card only gets its masks refreshed, and a
		/// new one is downloaded first. Finally the album selection is reset to this card.
		/// </summary>
		private void ResetNameCardData()
		{
			this._nameCardInfo.EditDataClear();
			this.SetPlateData();
			this.SetEditModeData();
			MasterCardData.CardData cardData = this._masterDataManager.masterCardData.Get(this._nameCardInfo._cardId);
			if (cardData != null)
			{
				// This clears the first-load flag that SetPlateData has just set.
				this._tempData.nameCardTempData._isNameCardFirstLoad = false;
				if (this._cardLoadListDic.ContainsKey(cardData.id))
				{
					this.CheckCardData(cardData);
				}
				else
				{
					List<string> list = new List<string>();
					list.Add(string.Format("card_{0:D6}_s.unity3d", cardData.id));
					list.Add(string.Format("card_{0:D6}_xl.unity3d", cardData.id));
					// Unlike the album path, the sign lookup here follows _isMySelf and is done
					// whatever the rarity.
					if (cardData.rarity >= 5)
					{
						list.Add(string.Format("card_bg_{0:D6}.unity3d", cardData.id));
					}
					else if (NameCardDefine.VER_250_ENABLE)
					{
						string assetName = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.charaId, cardData.pose);
						list.Add(assetName);
					}
					int cardSignId = this._workDataManager.nameCardData.GetCardSignId(cardData, this._isMySelf);
					if (cardSignId > 0)
					{
						string text = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", cardSignId, 3);
						list.Add(text);
					}
					this._cardLoadListDic.Add(cardData.id, list);
					SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
					base.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(list, delegate
					{
						this.CheckCardData(cardData);
						SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
					}, true, false));
				}
			}
			this._popupManager.albumList.ResetSelectIconData(cardData.id);
		}

		public void OnClickReturnButton()
		{
			this.ReturnNameCardData();
		}

		/// <summary>
		/// Throws away edits by reloading the stored card, then redraws the plate, the controls and
		/// the masks. _isResetFlag is kept set throughout, so SetPlateCardData does not force the
		/// card icon on for a low-rarity card.
		/// </summary>
		private void ReturnNameCardData()
		{
			this._isResetFlag = true;
			this.InitNameCardInfoData();
			this.SetPlateData();
			this.SetEditModeData();
			MasterCardData.CardData cardData = this._masterDataManager.masterCardData.Get(this._nameCardInfo._cardId);
			if (cardData != null)
			{
				this.CheckCardData(cardData);
			}
			this._isResetFlag = false;
			this._popupManager.albumList.ResetSelectIconData(cardData.id);
		}

		/// <summary>
		/// Sends the edited card; the result arrives in CallbackUpdateConnect or one of the update
		/// error callbacks.
		/// </summary>
		public void OnClickSaveButton()
		{
			this._isConnect = true;
			base.StartCoroutine(this.UpdataApi());
		}

		private void SaveNameCardData()
		{
		}

		/// <summary>
		/// True only when every compared field of the working card equals the stored card; the card
		/// icon flag is checked last. The string fields are cast to ObscuredString so that they
		/// compare as the same type as the stored values.
		/// </summary>
		private bool IsEditDataSaved()
		{
			bool result;
			if (this._nameCardInfo._framePos == this._nameCardData.framePos && (ObscuredString)this._nameCardInfo._nameCardId == this._nameCardData.nameCardId && this._nameCardInfo._bgId == this._nameCardData.bgId && this._nameCardInfo._cardId == this._nameCardData.cardId && this._nameCardInfo._bgCardPosX == this._nameCardData.bgCardPosX && this._nameCardInfo._bgCardPosY == this._nameCardData.bgCardPosY && this._nameCardInfo._signPosX == this._nameCardData.signPosX && this._nameCardInfo._signPosY == this._nameCardData.signPosY && this._nameCardInfo._emblemId1 == this._nameCardData.emblemId1 && this._nameCardInfo._emblemId2 == this._nameCardData.emblemId2 && this._nameCardInfo._prp == this._nameCardData.prp && this._nameCardInfo._pLv == this._nameCardData.pLv && this._nameCardInfo._fan == this._nameCardData.fan && this._nameCardInfo._pRank == this._nameCardData.pRank && (ObscuredString)this._nameCardInfo._comment == this._nameCardData.comment && (ObscuredString)this._nameCardInfo._pName == this._nameCardData.pName && this._nameCardInfo._nameCardIdVisible == this._nameCardData.nameCardIdVisible && this._nameCardInfo._idVisible == this._nameCardData.idVisible && this._nameCardInfo._bgCardVisible == this._nameCardData.bgCardVisible && this._nameCardInfo._signVisible == this._nameCardData.signVisible && this._nameCardInfo._prpVisible == this._nameCardData.prpVisible && this._nameCardInfo._pLvVisible == this._nameCardData.pLvVisible && this._nameCardInfo._fanVisible == this._nameCardData.fanVisible && this._nameCardInfo._pRankVisible == this._nameCardData.pRankVisible && this._nameCardInfo._commentVisible == this._nameCardData.commentVisible)
			{
				bool cardIconVisible = this._nameCardInfo._cardIconVisible;
				result = (cardIconVisible == this._nameCardData.cardVisible);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// After a save, a working id that is still "0" is filled again from the stored card just
		/// read back, and the plate's id label is updated to match.
		/// </summary>
		private void CheckCreateNameCard()
		{
			if (this._nameCardInfo._nameCardId == "0")
			{
				this.InitNameCardInfoData();
				this._nameCardPlate.SetNameCardId(this._nameCardInfo._nameCardId);
			}
		}

		/// <summary>
		/// Same plate position and scale as edit mode, then the exchange controls are shown.
		/// </summary>
		private void ChangeExchangeMode()
		{
			this._parentNameCard.transform.localPosition = this.PLATE_PARENT_EDIT_MENU_POS;
			this._parentNameCard.transform.localScale = this.PLATE_PARENT_EDIT_MENU_SCALE;
			this.InitExchangeMode();
		}

		/// <summary>
		/// Shows the exchange panel and hides the top and edit buttons and the tabs, then fills the
		/// two ids. After that the screen is Exchange.
		/// </summary>
		private void InitExchangeMode()
		{
			this._exchangeObj.SetActive(true);
			this._rightButtonObj.SetActive(false);
			this._twitterButton.gameObject.SetActive(false);
			this._leftButtonObj.SetActive(false);
			this._saveButtonObj.SetActive(false);
			this._cardBgSettingObj.SetActive(false);
			this._parentSwitchButton.SetActive(false);
			this.SetGameIdWithViewId();
			this._dispType = eDispType.Exchange;
			this.SetTitleBar();
		}

		private void SetGameIdWithViewId()
		{
			// Shows the viewer id from the certification and the working name card id on the
			// exchange screen.
			int viewerId = Cute.Certification.ViewerId;
			string text = viewerId.ToString();
			this._gameiIdLabel.text = text;
			this._nameCardIdLabel.text = this._nameCardInfo._nameCardId;
		}

		/// <summary>
		/// Puts the viewer id on the clipboard through the native plugin and shows a short
		/// confirmation popup.
		/// </summary>
		public void OnClickCopyGameIdButton()
		{
			int viewerId = Cute.Certification.ViewerId;
			string text = viewerId.ToString();
			Cute.NativePluginWrapper.SetStringToClipboard(text);
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmResult;
			this._popupManager.result.SetPopupData(type);
			this._popupManager.result.SetResultTextWithHeight(this._masterDataManager.GetStaticText(StaticText.TextId.Profile0031), 263, false, string.Empty, 0, 33f);
			this._popupManager.Open(type);
		}

		/// <summary>
		/// Puts the working name card id on the clipboard and shows a confirmation popup with its
		/// own text.
		/// </summary>
		public void OnClickCopyNameCardIdButton()
		{
			string nameCardId = this._nameCardInfo._nameCardId;
			Cute.NativePluginWrapper.SetStringToClipboard(nameCardId);
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmResult;
			this._popupManager.result.SetPopupData(type);
			this._popupManager.result.SetResultTextWithHeight(this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0126), 263, false, string.Empty, 0, 33f);
			this._popupManager.Open(type);
		}

		/// <summary>
		/// A full collection blocks exchanges before the popup opens. Otherwise the popup type is
		/// set to game id, and ApplyApi sends that type with the typed id.
		/// </summary>
		public void OnClickExchangeButtonToGameId()
		{
			if (this.IsOverNameCardNum())
			{
				this.OpenMaxNameCardErrorPopup();
			}
			else
			{
				this._popupManager.exchange.type = NameCardExchangePopup.eExchangeType.GameId;
				this._popupManager.Open(NameCardPopupManager.ePopupType.Exchange);
			}
		}

		/// <summary>
		/// Same as the game id variant, but the popup is set to name card id entry.
		/// </summary>
		public void OnClickExchangeButtonToNameCardId()
		{
			if (this.IsOverNameCardNum())
			{
				this.OpenMaxNameCardErrorPopup();
			}
			else
			{
				this._popupManager.exchange.type = NameCardExchangePopup.eExchangeType.NameId;
				this._popupManager.Open(NameCardPopupManager.ePopupType.Exchange);
			}
		}

		/// <summary>
		/// Compares the held and maximum counts from temp data; equal counts count as full, so 30
		/// of 30 returns true.
		/// </summary>
		private bool IsOverNameCardNum()
		{
			int nameCardNum = this._tempData.nameCardTempData._nameCardNum;
			int nameCardMaxNum = this._tempData.nameCardTempData._nameCardMaxNum;
			return nameCardNum >= nameCardMaxNum;
		}

		/// <summary>
		/// Shows an error popup with a close button, naming the limit.
		/// </summary>
		private void OpenMaxNameCardErrorPopup()
		{
			string window_title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0105);
			this._sceneManager.OpenErrorPopup(window_title, message, Popup.eButtonType.CLOSE, null, null, true);
		}

		/// <summary>
		/// The plain and the exchange labels of each button share the same text;
		/// SetOtherExchangeState decides which one is visible.
		/// </summary>
		private void SetOtherContentStaticText()
		{
			this._otherRequestButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0113);
			this._otherGetButtonLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0114);
			this._otherRequestButtonExchangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0113);
			this._otherGetButtonExchangeLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0114);
		}

		/// <summary>
		/// Binds the other-card request and get buttons to their confirm popups. The OK actions
		/// ConnectApply and ConnectGet are stored at the fixed indexes 6 and 15 of
		/// confirmCallbacks.
		/// </summary>
		private void SetOtherContentButtonCallback()
		{
			EventDelegate requestButtonCallback = new EventDelegate(this, "OnClickRequestButton");
			this._otherRequestButton.onClick.Add(requestButtonCallback);
			EventDelegate popupConfirmRequestApplyOkCallback = new EventDelegate(this, "ConnectApply");
			this._popupManager.confirmCallbacks[6] = popupConfirmRequestApplyOkCallback;
			EventDelegate getButtonCallback = new EventDelegate(this, "OnClickGetButton");
			this._otherGetButton.onClick.Add(getButtonCallback);
			EventDelegate popupConfirmRequestGetOkCallback = new EventDelegate(this, "ConnectGet");
			this._popupManager.confirmCallbacks[15] = popupConfirmRequestGetOkCallback;
		}

		private void OnClickRequestButton()
		{
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmApply;
			this._popupManager.confirm.SetPopupData(type);
			this._popupManager.Open(type);
		}

		/// <summary>
		/// The get confirmation text is the NameCard0121 format filled with the other player's
		/// name.
		/// </summary>
		private void OnClickGetButton()
		{
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmGet;
			string staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0121);
			string explainText = string.Format(staticTextSetName, this._nameCardInfo._pName);
			this._popupManager.confirm.SetPopupData(type);
			this._popupManager.confirm.SetGetExplainText(explainText);
			this._popupManager.Open(type);
		}

		/// <summary>
		/// Sends an exchange request for the shown other card. ApplyApi also sends the exchange
		/// popup's current type, whatever was last set.
		/// </summary>
		private void ConnectApply()
		{
			this._isConnect = true;
			string otherId = this._otherNameCardId;
			base.StartCoroutine(this.ApplyApi(otherId));
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Asks for a copy of the shown other card; the result arrives in
		/// CallbackDistoributeConnect or its error callback.
		/// </summary>
		private void ConnectGet()
		{
			this._isConnect = true;
			string otherNameCardId = this._otherNameCardId;
			base.StartCoroutine(this.DistoributeApi(otherNameCardId));
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Loads the own card. Success continues into InitNameCardPanel, and failures go to the two
		/// error callbacks.
		/// </summary>
		private IEnumerator StartApi()
		{
			NameCardLoadTask task = new NameCardLoadTask();
			task.SetParametr();
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackStartConnect), new Action<Cute.NetworkTask.ResultCode>(this.CallbackConnectError), new Action<int>(this.CallbackError)));
			yield break;
		}

		/// <summary>
		/// Clears the connecting flag and builds the view from the loaded data.
		/// </summary>
		private void CallbackStartConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
			this.InitNameCardPanel();
		}

		/// <summary>
		/// Only clears the connecting flag; no popup is shown for this failure.
		/// </summary>
		public void CallbackConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// A listed code with its own message gets a popup with a close button. Codes in the long
		/// list get the generic error and a title button whose action resets the software. Any
		/// other code only clears the connecting flag.
		/// </summary>
		public void CallbackError(int resultCode)
		{
			this._isConnect = false;
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (resultCode)
			{
			case 3263:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3258:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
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
			case 1457:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Stores the dragged frame positions first, so the request carries the current layout. It
		/// then turns each visibility flag into 1 or 0 and posts the full card under its current
		/// id.
		/// </summary>
		private IEnumerator UpdataApi()
		{
			this.SaveBgCardPos();
			NameCardUpdateTask task = new NameCardUpdateTask();
			int prpEnabled = this._nameCardInfo._prpVisible ? 1 : 0;
			int plvEnabled = this._nameCardInfo._pLvVisible ? 1 : 0;
			int fanEnabled = this._nameCardInfo._fanVisible ? 1 : 0;
			int rankEnabled = this._nameCardInfo._pRankVisible ? 1 : 0;
			int imgEnabled = this._nameCardInfo._bgCardVisible ? 1 : 0;
			int commentEnabled = this._nameCardInfo._commentVisible ? 1 : 0;
			int nameCardIdEnabled = this._nameCardInfo._nameCardIdVisible ? 1 : 0;
			int cardEnabled = this._nameCardInfo._cardIconVisible ? 1 : 0;
			int signEnabled = this._nameCardInfo._signVisible ? 1 : 0;
			int idEnabled = this._nameCardInfo._idVisible ? 1 : 0;
			string nameCardId = this._nameCardInfo._nameCardId;
			WorkNameCardSetPostTemData postData = default(WorkNameCardSetPostTemData);
			postData.SetData(this._nameCardInfo._nameCardId, this._nameCardInfo._cardId, this._nameCardInfo._emblemId1, this._nameCardInfo._emblemId2, 
				this._nameCardInfo._bgId, nameCardIdEnabled, idEnabled, prpEnabled, plvEnabled, fanEnabled, rankEnabled, commentEnabled, 
				cardEnabled, signEnabled, imgEnabled, this._nameCardInfo._comment, this._nameCardInfo._framePos, this._nameCardInfo._bgCardPosX, 
				this._nameCardInfo._bgCardPosY, this._nameCardInfo._signPosX, this._nameCardInfo._signPosY, this._nameCardInfo._emblemRank1, this._nameCardInfo._emblemRank2);
			task.SetParameter(nameCardId, postData);
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackUpdateConnect), new Action<Cute.NetworkTask.ResultCode>(this.CallbackUpdateConnectError), new Action<int>(this.CallbackUpdateError)));
			yield break;
		}

		/// <summary>
		/// Clears the connecting flag, re-reads the stored card so that IsEditDataSaved now matches
		/// the saved state, updates the id if it was still "0" and shows a saved popup.
		/// </summary>
		private void CallbackUpdateConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
			this._nameCardData = this._workDataManager.nameCardData.nameCardData;
			this.CheckCreateNameCard();
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmResult;
			string staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0132);
			this._popupManager.result.SetPopupData(type);
			this._popupManager.result.SetResultTextWithHeight(staticTextSetName, 263, false, string.Empty, 0, 33f);
			this._popupManager.Open(type);
		}

		public void CallbackUpdateConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// Code 207 has its own message and a close button. The codes in the long list get the
		/// generic error with a title button that resets the software, and other codes only clear
		/// the flag.
		/// </summary>
		public void CallbackUpdateError(int resultCode)
		{
			this._isConnect = false;
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (resultCode)
			{
			case 207:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError0207);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3251:
			case 3252:
			case 3253:
			case 3255:
			case 3256:
			case 3257:
			case 3259:
			case 3260:
			case 3262:
			case 3264:
			case 3265:
			case 3266:
			case 3269:
			case 1457:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Fetches another player's card by its name card id. Success builds the view through
		/// CallbackOtherNameCardConnect.
		/// </summary>
		private IEnumerator OtherNameCardApi(string otherNameCardId)
		{
			this._isConnect = false;
			NameCardOtherTask task = new NameCardOtherTask();
			task.SetParameter(otherNameCardId);
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackOtherNameCardConnect), new Action<Cute.NetworkTask.ResultCode>(this.CallbackOtherNameCardConnectError), new Action<int>(this.CallbackOtherNameCardError)));
			yield break;
		}

		/// <summary>
		/// Clears the connecting flag and builds the view from the fetched list.
		/// </summary>
		private void CallbackOtherNameCardConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
			this.InitNameCardPanel();
		}

		public void CallbackOtherNameCardConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// Codes 3254, 3261, 3263 and 3258 each show a specific message with a close button. The
		/// long list shows the generic error with a title button that resets the software.
		/// </summary>
		public void CallbackOtherNameCardError(int resultCode)
		{
			this._isConnect = false;
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
			switch (resultCode)
			{
			case 3254:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3261:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0136);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3263:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3258:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3251:
			case 3252:
			case 3253:
			case 3255:
			case 3256:
			case 3257:
			case 3259:
			case 3260:
			case 3262:
			case 3264:
			case 3265:
			case 3266:
			case 3269:
			case 207:
			case 1457:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Sends the target id together with the exchange popup's type as an integer. The answer's
		/// apply state is read from temp state in CallbackApplyConnect.
		/// </summary>
		private IEnumerator ApplyApi(string otherId)
		{
			int idType = (int)this._popupManager.exchange.type;
			NameCardApplyTask task = new NameCardApplyTask();
			task.SetParameter(otherId, idType);
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackApplyConnect), new Action<Cute.NetworkTask.ResultCode>(this.CallbackApplyConnectError), new Action<int>(this.CallbackApplyError)));
			yield break;
		}

		/// <summary>
		/// Turns the apply state into a result message and a new exchange state. Success marks a
		/// pending request, auto approval counts one more exchange and one more held card, and auto
		/// approval for a friend counts only a new exchange. Other states show their text with no
		/// count change. Only another player's card redraws its buttons from the new state, and a
		/// state without a case leaves the message empty.
		/// </summary>
		private void CallbackApplyConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmResult;
			this._popupManager.result.SetPopupData(type);
			int applyState = this._tempData.nameCardTempState._applyState;
			NameCardDefine.eApplyState eApplyState = (NameCardDefine.eApplyState)applyState;
			string explain_str = string.Empty;
			string name = this._tempData.nameCardTempState._otherName;
			string staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0119);
			NameCardDefine.eExchangeState eExchangeState = NameCardDefine.eExchangeState.None;
			switch (eApplyState)
			{
			case NameCardDefine.eApplyState.Success:
				staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0119);
				explain_str = string.Format(staticTextSetName, name);
				this._isRequested = true;
				eExchangeState = NameCardDefine.eExchangeState.Request;
				break;
			case NameCardDefine.eApplyState.AutoApproval:
				staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0141);
				explain_str = string.Format(staticTextSetName, name);
				eExchangeState = NameCardDefine.eExchangeState.Exchanged;
				this._tempData.nameCardTempData.newExchangeCount++;
				this._tempData.nameCardTempData._nameCardNum++;
				break;
			case NameCardDefine.eApplyState.AutoDenial:
				staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0140);
				explain_str = string.Format(staticTextSetName, name);
				break;
			case NameCardDefine.eApplyState.AutoApprovalFriend:
				staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0141);
				explain_str = string.Format(staticTextSetName, name);
				SingletonMonoBehaviour<TempData>.instance.nameCardTempData.newExchangeCount++;
				break;
			case NameCardDefine.eApplyState.AutoDenialOutFriend:
				explain_str = this._masterDataManager.GetStaticText(StaticText.TextId.System0047);
				break;
			default:
				break;
			}
			if (!this._isMySelf)
			{
				this._otherExchangeState = eExchangeState;
				this.SetOtherExchangeState();
			}
			this._popupManager.result.SetResultTextWithHeight(explain_str, 330, false, string.Empty, 0, 33f);
			this._popupManager.Open(type);
		}

		/// <summary>
		/// Only clears the connecting flag.
		/// </summary>
		public void CallbackApplyConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// Adds apply-specific codes (3268 and 3262) with their own messages on top of the shared
		/// ones. Code 3261 fills its format with 1.
		/// </summary>
		public void CallbackApplyError(int resultCode)
		{
			this._isConnect = false;
			string title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string message = this._masterDataManager.GetStaticText(StaticText.TextId.System0047);
			switch (resultCode)
			{
			case 3254:
				title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3261:
				title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
				message = string.Format(this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0136), 1);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3263:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3258:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3268:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0150);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3262:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0155);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3251:
			case 3252:
			case 3253:
			case 3255:
			case 3256:
			case 3257:
			case 3259:
			case 3260:
			case 3264:
			case 3265:
			case 3266:
			case 3269:
			case 207:
			case 1457:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Asks for a copy of the other player's card by its id.
		/// </summary>
		private IEnumerator DistoributeApi(string otherNameCardId)
		{
			NameCardDistoributeTask task = new NameCardDistoributeTask();
			task.SetParameter(otherNameCardId);
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackDistoributeConnect), new Action<Cute.NetworkTask.ResultCode>(this.CallbackDistoributeConnectError), new Action<int>(this.CallbackDistoributeError)));
			yield break;
		}

		/// <summary>
		/// Sets the state to Possession and redraws the buttons, then shows the NameCard0122
		/// message filled with the other player's name. _isPossession is also set, but the
		/// Possession branch does not read it, so it stays set until a Request render uses it.
		/// </summary>
		private void CallbackDistoributeConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
			this._isPossession = true;
			this._otherExchangeState = NameCardDefine.eExchangeState.Possession;
			this.SetOtherExchangeState();
			string staticTextSetName = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0122);
			string explainText = string.Format(staticTextSetName, this._nameCardInfo._pName);
			NameCardPopupManager.ePopupType type = NameCardPopupManager.ePopupType.ConfirmResult;
			this._popupManager.result.SetPopupData(type);
			this._popupManager.result.SetResultTextWithHeight(explainText, 263, false, string.Empty, 0, 33f);
			this._popupManager.Open(type);
		}

		/// <summary>
		/// Only clears the connecting flag.
		/// </summary>
		public void CallbackDistoributeConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// Besides the shared codes, 3260 shows its own message and also disables the get button
		/// straight away.
		/// </summary>
		public void CallbackDistoributeError(int resultCode)
		{
			this._isConnect = false;
			string title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string message = this._masterDataManager.GetStaticText(StaticText.TextId.System0047);
			switch (resultCode)
			{
			case 3254:
				title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3261:
				title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
				message = string.Format(this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0136), 1);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3263:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3258:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				break;
			case 3260:
				message = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0146);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, null, true);
				this._otherGetButton.isEnabled = false;
				break;
			case 3251:
			case 3252:
			case 3253:
			case 3255:
			case 3256:
			case 3257:
			case 3259:
			case 3262:
			case 3264:
			case 3265:
			case 3266:
			case 3269:
			case 207:
			case 1457:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Reads the setting popup and sends the exchange type index, distribution, guest and party
		/// flags, each as 1 or 0.
		/// </summary>
		private IEnumerator SettingApi()
		{
			int exchangeType = this._popupManager.requestSetting.requestButton.selectIndex;
			bool distributionEnable = this._popupManager.requestSetting.isDistribution;
			int distributionType = distributionEnable ? 1 : 0;
			int requestGuestType = this._popupManager.requestSetting.isRequestGuest ? 1 : 0;
			int requestPartyType = this._popupManager.requestSetting.isRequestParty ? 1 : 0;
			NameCardSettingTask task = new NameCardSettingTask();
			task.SetParameter(exchangeType, distributionType, requestGuestType, requestPartyType);
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackSettingConnect), new Action<Cute.NetworkTask.ResultCode>(this.CallbackSettingConnectError), new Action<int>(this.CallbackSettingError)));
			yield break;
		}

		/// <summary>
		/// Only after success are the popup values copied into temp data, so a failed save leaves
		/// the earlier settings for the next time the popup opens.
		/// </summary>
		private void CallbackSettingConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
			this._tempData.nameCardTempData._distributionType = (this._popupManager.requestSetting.isDistribution ? 1 : 0);
			this._tempData.nameCardTempData._exchangeType = this._popupManager.requestSetting.requestButton.selectIndex;
			this._tempData.nameCardTempData._isRequestGuest = this._popupManager.requestSetting.isRequestGuest;
			this._tempData.nameCardTempData._isRequestParty = this._popupManager.requestSetting.isRequestParty;
			this._popupManager.ClosePopup();
		}

		/// <summary>
		/// Only clears the connecting flag.
		/// </summary>
		public void CallbackSettingConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// No code has its own message here. The long list resets through the title button, and
		/// other codes only clear the flag.
		/// </summary>
		public void CallbackSettingError(int resultCode)
		{
			this._isConnect = false;
			string title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string message = this._masterDataManager.GetStaticText(StaticText.TextId.System0047);
			switch (resultCode)
			{
			case 3251:
			case 3252:
			case 3253:
			case 3255:
			case 3256:
			case 3257:
			case 3259:
			case 3262:
			case 3264:
			case 3265:
			case 3266:
			case 3269:
			case 207:
			case 1457:
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				this._sceneManager.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Loads the album data needed before editing; success enters edit mode.
		/// </summary>
		private IEnumerator LoadAlbum()
		{
			AlbumLoadTask task = new AlbumLoadTask();
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<Cute.NetworkTask.ResultCode>(this.CallbackSuccessLoadAlbum), new Action<Cute.NetworkTask.ResultCode>(this.CallbackAlbumFail), new Action<int>(this.CallbackAlbumError)));
			yield break;
		}

		/// <summary>
		/// Enters edit mode and then marks the album as loaded, so later edit presses skip this
		/// request.
		/// </summary>
		private void CallbackSuccessLoadAlbum(Cute.NetworkTask.ResultCode result)
		{
			this._isConnect = false;
			this.ChangeEditMode();
			this._tempData.nameCardTempData._isLoadAlbumData = true;
		}

		/// <summary>
		/// Only clears the connecting flag; edit mode is not entered.
		/// </summary>
		private void CallbackAlbumError(int errorCode)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// Only clears the connecting flag; edit mode is not entered.
		/// </summary>
		private void CallbackAlbumFail(Cute.NetworkTask.ResultCode error)
		{
			this._isConnect = false;
		}

		/// <summary>
		/// Working values of one name card, filled from either data source. Every field with a
		/// visibility suffix becomes a 1 or 0 flag in UpdataApi. The _d fields are not part of the
		/// card: they hold the reset targets used by EditDataClear.
		/// </summary>
		private struct NameCardInfo
		{
			public int _framePos;

			public string _nameCardId;

			public int _bgId;

			public int _cardId;

			public int _bgCardPosX;

			public int _bgCardPosY;

			public int _signPosX;

			public int _signPosY;

			public int _emblemId1;

			public int _emblemRank1;

			public int _emblemId2;

			public int _emblemRank2;

			public int _prp;

			public int _pLv;

			public int _fan;

			public int _pRank;

			public int _vId;

			public string _comment;

			public string _pName;

			public bool _nameCardIdVisible;

			public bool _cardIconVisible;

			public bool _bgCardVisible;

			public bool _signVisible;

			public bool _prpVisible;

			public bool _pLvVisible;

			public bool _fanVisible;

			public bool _pRankVisible;

			public bool _commentVisible;

			public bool _idVisible;

			/// <summary>
			/// The reset background is element 0 of the background list; the reset card and first
			/// emblem come from the own-card init.
			/// </summary>
			public int _dBgId;

			public int _dCardId;

			public int _dEmblemId1;

			public int _dEmblemRank1;

			/// <summary>
			/// Restores the default layout: left frame (1), the _d background, card and first
			/// emblem, and no second emblem. The background card frame goes to (-320, -206) and the
			/// sign to (0, 0), and the comment becomes a master text. All text statuses and the
			/// card icon are shown, the background card and sign are hidden, and the viewer id is
			/// hidden. The name card id and player name are kept.
			/// </summary>
			public void EditDataClear()
			{
				this._framePos = 1;
				this._bgId = this._dBgId;
				this._cardId = this._dCardId;
				this._bgCardPosX = -320;
				this._bgCardPosY = -206;
				this._signPosX = 0;
				this._signPosY = 0;
				this._emblemId1 = this._dEmblemId1;
				this._emblemRank1 = this._dEmblemRank1;
				this._emblemId2 = 0;
				this._emblemRank2 = 0;
				this._comment = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.NameCard0131);
				this._nameCardIdVisible = true;
				this._bgCardVisible = false;
				this._signVisible = false;
				this._prpVisible = true;
				this._pLvVisible = true;
				this._fanVisible = true;
				this._pRankVisible = true;
				this._commentVisible = true;
				this._cardIconVisible = true;
				this._idVisible = false;
			}
		}

		/// <summary>
		/// Draws the frame position radio buttons. The plain and the idol variant of each side
		/// always show the same state.
		/// </summary>
		[Serializable]
		public class PositionSetting
		{
			private const string OFF_BUTTON = "button_radio_off";

			private const string OFF_BUTTON_PRESSED = "button_radio_off_black";

			private const string ON_BUTTON = "button_radio_on";

			private const string ON_BUTTON_PRESSED = "button_radio_on_black";

			[SerializeField]
			private StageButton2D _buttonLeft;

			[SerializeField]
			private StageButton2D _buttonRight;

			[SerializeField]
			private StageButton2D _buttonLeftIdol;

			[SerializeField]
			private StageButton2D _buttonRightIdol;

			/// <summary>
			/// Maps the position through eFramePos. Left and any unknown value both show left as
			/// selected, and Right shows right. Every button is then switched off and on again, so
			/// it rebuilds with the sprite names just set.
			/// </summary>
			public void OnClickRadioButton(int pos)
			{
				NameCardDefine.eFramePos eFramePos = (NameCardDefine.eFramePos)pos;
				switch (eFramePos)
				{
				case NameCardDefine.eFramePos.Left:
					this._buttonLeft.normalSprite = ON_BUTTON;
					this._buttonLeft.pressedSprite = ON_BUTTON_PRESSED;
					this._buttonLeftIdol.normalSprite = ON_BUTTON;
					this._buttonLeftIdol.pressedSprite = ON_BUTTON_PRESSED;
					this._buttonRight.normalSprite = OFF_BUTTON;
					this._buttonRightIdol.normalSprite = OFF_BUTTON;
					break;
				case NameCardDefine.eFramePos.Right:
					this._buttonLeft.normalSprite = OFF_BUTTON;
					this._buttonLeftIdol.normalSprite = OFF_BUTTON;
					this._buttonRight.normalSprite = ON_BUTTON;
					this._buttonRight.pressedSprite = ON_BUTTON_PRESSED;
					this._buttonRightIdol.normalSprite = ON_BUTTON;
					this._buttonRightIdol.pressedSprite = ON_BUTTON_PRESSED;
					break;
				default:
					this._buttonLeft.normalSprite = ON_BUTTON;
					this._buttonLeft.pressedSprite = ON_BUTTON_PRESSED;
					this._buttonLeftIdol.normalSprite = ON_BUTTON;
					this._buttonLeftIdol.pressedSprite = ON_BUTTON_PRESSED;
					this._buttonRight.normalSprite = OFF_BUTTON;
					this._buttonRightIdol.normalSprite = OFF_BUTTON;
					break;
				}
				this._buttonRight.gameObject.SetActive(false);
				this._buttonRight.gameObject.SetActive(true);
				this._buttonLeft.gameObject.SetActive(false);
				this._buttonLeft.gameObject.SetActive(true);
				this._buttonLeftIdol.gameObject.SetActive(false);
				this._buttonLeftIdol.gameObject.SetActive(true);
				this._buttonRightIdol.gameObject.SetActive(false);
				this._buttonRightIdol.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Shows the small texture of the chosen background as a thumbnail.
		/// </summary>
		[Serializable]
		public class BgSetting
		{
			[SerializeField]
			private UITexture _thumbnail;

			public void ChangeBg(int bgId)
			{
				// A texture that is not loaded leaves the previous thumbnail in place.
				Texture2D texture2D = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.LoadTexture(bgId, NameCardDefine.IconSize.S);
				if (texture2D != null)
				{
					this._thumbnail.mainTexture = texture2D;
				}
			}
		}

		/// <summary>
		/// Card area of the edit panel. It shows the chosen card's texture and enables the
		/// background card button, and its layout depends on VER_250_ENABLE. The master data
		/// reference is stored by SetCardIcon and then used by SetNewUI.
		/// </summary>
		[Serializable]
		public class CardSetting
		{
			/// <summary>
			/// Local y of the background card button: -65 in the VER_250 layout, which hides the
			/// card texture and the change button, and -198 in the older layout.
			/// </summary>
			private const float CARD_BG_BTN_POS_NEW = -65f;

			private const float CARD_BG_BTN_POS_OLD = -198f;

			[SerializeField]
			private UITexture _cardTexture;

			[SerializeField]
			private StageButton2D _bgCardButton;

			[SerializeField]
			private UILabel _cardBgSetTitleLabel;

			[SerializeField]
			private UILabel _cardBgSetLabel;

			[SerializeField]
			private UILabel _cardBgWarningLabel;

			[SerializeField]
			private GameObject _cardBgLabelObj;

			[SerializeField]
			private GameObject _changeButton;

			private MasterCardData.CardData _cardData;

			private MasterDataManager _masterDataManager;

			public MasterCardData.CardData cardData
			{
				get
				{
					return this._cardData;
				}
			}

			/// <summary>
			/// Loads the card's small texture, sized through calcTextureSize, and stores the card;
			/// an unknown id leaves everything as it was. It also stores the master data reference
			/// that SetNewUI depends on.
			/// </summary>
			public void SetCardIcon(int cardId)
			{
				this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterCardData.CardData cardData = this._masterDataManager.masterCardData.Get(cardId);
				if (cardData == null)
				{
					return;
				}
				this._cardData = cardData;
				string assetPath = string.Format("Card/{0:000000}/card/card_{0:000000}_s", cardData.id);
				Texture2D mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetPath, true, false);
				this._cardTexture.mainTexture = mainTexture;
				this._cardTexture.width = ResourcesManager.calcTextureSize(mainTexture.width);
				this._cardTexture.height = ResourcesManager.calcTextureSize(mainTexture.height);
				this._cardTexture.color = Color.white;
			}

			public void BgCardButtonMaskEnable(bool enable)
			{
				this._bgCardButton.isEnabled = enable;
			}

			/// <summary>
			/// Switches the card area between the two layouts. VER_250 shows a title and a warning
			/// and hides the card texture and the change button; the older layout does the
			/// opposite. Both move the background card button to their y position.
			/// </summary>
			public void SetNewUI()
			{
				Vector3 localPosition = this._bgCardButton.gameObject.transform.localPosition;
				if (NameCardDefine.VER_250_ENABLE)
				{
					this._cardBgSetTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0128);
					this._cardBgSetLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0031);
					this._cardBgWarningLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0165);
					this._cardBgWarningLabel.gameObject.SetActive(true);
					this._cardBgSetTitleLabel.gameObject.SetActive(true);
					this._cardBgLabelObj.SetActive(false);
					this._cardTexture.gameObject.SetActive(false);
					this._changeButton.SetActive(false);
					localPosition.y = CARD_BG_BTN_POS_NEW;
					this._bgCardButton.gameObject.transform.localPosition = localPosition;
				}
				else
				{
					this._cardBgSetLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.NameCard0030);
					this._cardBgWarningLabel.gameObject.SetActive(false);
					this._cardBgSetTitleLabel.gameObject.SetActive(false);
					this._cardBgLabelObj.SetActive(true);
					this._cardTexture.gameObject.SetActive(true);
					this._changeButton.SetActive(true);
					localPosition.y = CARD_BG_BTN_POS_OLD;
					this._bgCardButton.gameObject.transform.localPosition = localPosition;
				}
			}
		}

		/// <summary>
		/// Emblem area of the edit panel: two emblem icons and a container whose height depends on
		/// the version.
		/// </summary>
		[Serializable]
		public class EmblemSetting
		{
			private const float OBJ_POS_OLD = -380f;

			private const float OBJ_POS_NEW = -297f;

			[SerializeField]
			private GameObject _emblemObj;

			[SerializeField]
			private EmblemIcon _emblem1;

			[SerializeField]
			private EmblemIcon _emblem2;

			/// <summary>
			/// Shows each slot only for an id above zero, with its rank; for example, ids (12, 0)
			/// show one emblem and hide the second. It does nothing when either icon reference is
			/// missing.
			/// </summary>
			public void SetEmblemData(int emblemId1, int emblemId2 = 0, int emblemRank1 = 0, int emblemRank2 = 0)
			{
				if (this._emblem1 == null || this._emblem2 == null)
				{
					return;
				}
				if (emblemId1 > 0)
				{
					this._emblem1.ChangeEmblem(emblemId1, true, true, emblemRank1);
					this._emblem1.gameObject.SetActive(true);
				}
				else
				{
					this._emblem1.gameObject.SetActive(false);
				}
				if (emblemId2 > 0)
				{
					this._emblem2.ChangeEmblem(emblemId2, true, true, emblemRank2);
					this._emblem2.gameObject.SetActive(true);
				}
				else
				{
					this._emblem2.gameObject.SetActive(false);
				}
			}

			/// <summary>
			/// Moves the emblem container to y -297 under VER_250_ENABLE and to -380 otherwise.
			/// </summary>
			public void SetNewUI()
			{
				Vector3 localPosition = this._emblemObj.transform.localPosition;
				if (NameCardDefine.VER_250_ENABLE)
				{
					localPosition.y = OBJ_POS_NEW;
					this._emblemObj.transform.localPosition = localPosition;
				}
				else
				{
					localPosition.y = OBJ_POS_OLD;
					this._emblemObj.transform.localPosition = localPosition;
				}
			}
		}

		/// <summary>
		/// On/off button pairs for the status items. For each item, only the button that would
		/// change the current state is active.
		/// </summary>
		[Serializable]
		public class StatusSetting
		{
			[SerializeField]
			private StageButton2D _prpButtonOn;

			[SerializeField]
			private StageButton2D _prpButtonOff;

			[SerializeField]
			private StageButton2D _pLvButtonOn;

			[SerializeField]
			private StageButton2D _pLvButtonOff;

			[SerializeField]
			private StageButton2D _fanButtonOn;

			[SerializeField]
			private StageButton2D _fanButtonOff;

			[SerializeField]
			private StageButton2D _pRankButtonOn;

			[SerializeField]
			private StageButton2D _pRankButtonOff;

			[SerializeField]
			private StageButton2D _commentButtonOn;

			[SerializeField]
			private StageButton2D _commentButtonOff;

			[SerializeField]
			private StageButton2D _nameCardIdButtonOn;

			[SerializeField]
			private StageButton2D _nameCardIdButtonOff;

			[SerializeField]
			private StageButton2D _idButtonOn;

			[SerializeField]
			private StageButton2D _idButtonOff;

			[SerializeField]
			private StageButton2D _cardButtonOn;

			[SerializeField]
			private StageButton2D _cardButtonOff;

			/// <summary>
			/// When the item is visible, only its Off button shows, and when hidden only its On
			/// button. The same pattern is used by every Change method below.
			/// </summary>
			public void ChangePrpVisible(bool visible)
			{
				this._prpButtonOn.gameObject.SetActive(!visible);
				this._prpButtonOff.gameObject.SetActive(visible);
			}

			public void ChangePlvVisible(bool visible)
			{
				this._pLvButtonOn.gameObject.SetActive(!visible);
				this._pLvButtonOff.gameObject.SetActive(visible);
			}

			public void ChangeFanVisible(bool visible)
			{
				this._fanButtonOn.gameObject.SetActive(!visible);
				this._fanButtonOff.gameObject.SetActive(visible);
			}

			public void ChangePrankVisible(bool visible)
			{
				this._pRankButtonOn.gameObject.SetActive(!visible);
				this._pRankButtonOff.gameObject.SetActive(visible);
			}

			public void ChangeCommentVisible(bool visible)
			{
				this._commentButtonOn.gameObject.SetActive(!visible);
				this._commentButtonOff.gameObject.SetActive(visible);
			}

			public void ChangeNameCardIdVisible(bool visible)
			{
				this._nameCardIdButtonOn.gameObject.SetActive(!visible);
				this._nameCardIdButtonOff.gameObject.SetActive(visible);
			}

			public void ChangeIdVisible(bool visible)
			{
				this._idButtonOn.gameObject.SetActive(!visible);
				this._idButtonOff.gameObject.SetActive(visible);
			}

			public void ChangeCardVisible(bool visible)
			{
				this._cardButtonOn.gameObject.SetActive(!visible);
				this._cardButtonOff.gameObject.SetActive(visible);
			}

			/// <summary>
			/// The argument has the opposite sense: true disables both card buttons and false
			/// enables them.
			/// </summary>
			public void CardbuttonMaskEnable(bool enable)
			{
				this._cardButtonOn.isEnabled = !enable;
				this._cardButtonOff.isEnabled = !enable;
			}
		}

		/// <summary>
		/// On/off pairs for the background card and the sign. Change methods show the opposite
		/// button, and mask methods enable or disable both buttons of a pair.
		/// </summary>
		[Serializable]
		public class CardVisibleSetting
		{
			[SerializeField]
			private StageButton2D _buttonOn;

			[SerializeField]
			private StageButton2D _buttonOff;

			[SerializeField]
			private StageButton2D _signButtonOn;

			[SerializeField]
			private StageButton2D _signButtonOff;

			public void ChangeBgCardVisible(bool visible)
			{
				this._buttonOn.gameObject.SetActive(!visible);
				this._buttonOff.gameObject.SetActive(visible);
			}

			public void ChangeSignVisible(bool visible)
			{
				this._signButtonOn.gameObject.SetActive(!visible);
				this._signButtonOff.gameObject.SetActive(visible);
			}

			/// <summary>
			/// Here true enables both buttons, the opposite of StatusSetting.CardbuttonMaskEnable.
			/// </summary>
			public void BgCardButtonMaskEnable(bool enable)
			{
				this._buttonOn.isEnabled = enable;
				this._buttonOff.isEnabled = enable;
			}

			public void SignButtonMaskEnable(bool enable)
			{
				this._signButtonOn.isEnabled = enable;
				this._signButtonOff.isEnabled = enable;
			}
		}

		/// <summary>
		/// Screens of this view: Top (viewing), Edit (editing panels), EditBg (dragging the
		/// background card and sign frames) and Exchange (ids and exchange buttons).
		/// </summary>
		private enum eDispType
		{
			Top,
			Edit,
			EditBg,
			Exchange
		}
	}
}
