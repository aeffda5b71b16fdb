/*
 * Runs an event team editing screen: a plate of five card icons showing one event unit at a time,
 * with unit switching, card replacement, a recommended-deck action and per-slot costume selection.
 * CreateEditTeam builds the icons and shows the first unit. From then on the 0-based selectUnit
 * picks which entry of the WorkDataManager event unit dictionary (key selectUnit + 1)
 * SetDeckUnitData draws. Unit switches start a six-frame slide-out that Update advances and
 * reverses into a slide-in, redrawing the cards at the midpoint. The tap flag, moveStatus_ and
 * frameCount_ are shared by the input handlers and Update, and every edit records the unit id in
 * TempData's change list and the saved selection ids.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class EventUnitEditTeam : EventUnitBase
	{
        public enum eUnitType
        {
            /// <summary>
            /// Only UNIT_DECK is assigned in this class, as the deckTypeId value set by
            /// CreateEditTeam.
            /// </summary>
            UNIT_DECK = 0,
            UNIT_FAVORITE,
        }

        /// <summary>
        /// Slide states for the plate, stored in moveStatus_ as ints; an Out state is always
        /// followed by the opposite-side In state.
        /// </summary>
        public enum ePlateMoveStatus
        {
            Plate_Non = 0,
            Plate_Right_Out,
            Plate_Left_Out,
            Plate_Right_In,
            Plate_Left_In,
        }

        /// <summary>
        /// Attribute given to EventUnitManager.attribute: the values of
        /// EventUnitManager.eAttributeSort, All being its None (no attribute filter).
        /// </summary>
        public enum eCardAttribute
        {
            Cute = 1,
            Cool = 2,
            Passion = 3,
            All = 4,
        }

        /// <summary>
        /// Raised by CallbackEditCard and CallbackDefaultIcon after editIndex and editUserCardId
        /// are set, so a handler can read which slot and card to replace.
        /// </summary>
        public delegate void DelegateFunc();
        public DelegateFunc CallbackEditTeam;

        /// <summary>
        /// Invoked with null when the cancel handler closes a popup.
        /// </summary>
        public delegate void SetPopupBack(Popup popup);
        public SetPopupBack PopupBackSetting;
        /// <summary>
        /// Forwarded long-press from a card icon, with the slot index and the serial id held by
        /// that icon.
        /// </summary>
        public delegate void CallbackPressFunc(int cardIndex, int serialId);
        public CallbackPressFunc CallbackPressFromTeam;
        /// <summary>
        /// Receives every tap flag change made through SetTapFlag and SetTapOnTeam, but not through
        /// SetTapFlagFromEdit.
        /// </summary>
        public delegate void CallbackSetFlagFunc(bool flag);
        public CallbackSetFlagFunc CallbackMemberSetFlag;

        /// <summary>
        /// Template that CreateEditTeam instantiates five times, once per deck slot.
        /// </summary>
        [SerializeField]
        private GameObject _cardIcon;

        /// <summary>
        /// Unit tabs; a tab's position in this array is the 0-based unit number, and OnClickButton
        /// matches clicks by GameObject name.
        /// </summary>
        [SerializeField]
        private GameObject[] _switchButtons;

        /// <summary>
        /// Edit buttons recognised by name: "RecommendButton" is acted on in OnClickEditButton,
        /// while "ResetButton" and "MainButton" only get their enabled state from
        /// SetEditButtonEnable.
        /// </summary>
        [SerializeField]
        private GameObject[] _editButtons;

        [SerializeField]
        private ViewInOutAnime _viewRightIn;

        /// <summary>
        /// Parent of the card icons; Update slides it horizontally and fades its UIWidget alpha.
        /// </summary>
        [SerializeField]
        private GameObject _editPlateObject;

        [SerializeField]
        private GameObject _rightButton;

        [SerializeField]
        private GameObject _leftButton;
        
        /// <summary>
        /// One label per slot, holding the bonus-included total that SetDeckUnitData computes.
        /// </summary>
        [SerializeField]
        private UILabel[] _totalStatusLabel;

        /// <summary>
        /// Toggle whose label reads Idle0154 while _statusFrame is shown and Idle0155 while the
        /// costume buttons are shown.
        /// </summary>
        [SerializeField]
        private GameObject _costumeStatusSwitch;

        [SerializeField]
        private GameObject _statusFrame;

        /// <summary>
        /// One costume button per slot; SetupCostumeButtons binds each to OnClickCostumeButton with
        /// its array index.
        /// </summary>
        [SerializeField]
        private StageButton2D[] _costumeButtons;
        
        [SerializeField]
        private GameObject _bigButtonsRoot;

        /// <summary>
        /// Serial of the card being replaced, or 0 when the chosen slot is empty; stays -1 until a
        /// card or empty slot is first tapped.
        /// </summary>
        private int editUserCardId_ = -1;
        private int localSelectUnit_;
        private int localTypeId_;
        private int localMainUnit_;
        /// <summary>
        /// True while the shown unit equals mainUnit, as set by CheckMainFlag; it turns both edit
        /// buttons off.
        /// </summary>
        private bool mainFlag_;
        private int editIndex_;
        /// <summary>
        /// True only when all five slots of the shown unit hold a serial above zero.
        /// </summary>
        private bool canMainFlag_;
        /// <summary>
        /// True when at least one slot of the shown unit holds a card.
        /// </summary>
        private bool leastOneIdolFlag_;
        /// <summary>
        /// The next three arrays run in parallel by slot index 0 to 4: icon GameObject, its card
        /// data (null for an empty slot), and its CardIcon component.
        /// </summary>
        private GameObject[] deckUnitCard_ = new GameObject[5];
        private WorkCardData.CardData[] deckCardWorkDataList_ = new WorkCardData.CardData[5];
        private CardIcon[] dispCardIconList_ = new CardIcon[5];
        private const int LIMIT_INPUT_LENGTH_TEAM = 20;
        private const int INPUT_TRANSLATION_BUFFER_SIZE = 20;
        private const float BIG_BUTTON_COSTUME_ADJUST_X = 108.0f;

        private MemberPopupRecommend eventUnitRecommendScript_;
        private RadioButton baseAttributeRadioButton_;
        private RadioButton baseParameterRadioButton_;
        /// <summary>
        /// An ePlateMoveStatus value as int; anything other than Plate_Non means a slide is running
        /// and blocks new switches.
        /// </summary>
        private int moveStatus_;
        /// <summary>
        /// Index of the current animation frame, 0 to FRAME_MAX - 1, into _moveList and
        /// _opacityList.
        /// </summary>
        private int frameCount_;

        private const string TAB_LEFT_ON = "tab_05_01_on";
        private const string TAB_CENTER_ON = "tab_05_02_on";
        private const string TAB_RIGHT_ON = "tab_05_03_on";
        private const string TAB_LEFT_OFF = "tab_05_01_off";
        private const string TAB_CENTER_OFF = "tab_05_02_off";
        private const string TAB_RIGHT_OFF = "tab_05_03_off";

        /// <summary>
        /// Per-frame x offset and alpha for the slide; both have FRAME_MAX (6) entries, so
        /// frameCount_ never indexes past their ends.
        /// </summary>
        private static int[] _moveList = new int[] { 40, 80, 120, 160, 200, 240 };
        private static float[] _opacityList = new float[] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f, 1.0f };

        /// <summary>
        /// Plate position captured in CreateEditTeam; every animation frame offsets from it instead
        /// of from the moved position.
        /// </summary>
        private Vector3 basePosition_;
        /// <summary>
        /// Tab turned off by ChangeSwitchButton when a slide reaches its midpoint.
        /// </summary>
        private int beforeSelectId_;

        private const int MASTER_STRING_RECOMMEND_TITLE = 33;
        private const int MASTER_STRING_RECOMMEND_EXPLAIN = 34;

        /// <summary>
        /// Character id per slot, reset to zeros by ClearUnitCharaList and refilled when a deck is
        /// rebuilt, used to spot a character appearing twice in the unit.
        /// </summary>
        private List<int> unitCharaIdList_ = new List<int>();

        /// <summary>
        /// Set by SetCardChangeUnit when two filled slots share a character id.
        /// </summary>
        private bool alreadyDuplicateFlag_;
        /// <summary>
        /// Slot of the last long-pressed icon, whose press state SetClosePopup turns off.
        /// </summary>
        private int pressCardIndex_;

        private const int CARD_MAX = 5;
        private const float DECK_CARD_POSITION_Y = 81.0f;
        private const int NONE_EVOLUTION_ID = 0;
        private const float DUPLICATE_POPUP_HEIGHT = 420.0f;

        private LocalData.LivePlayData liveLocalData_;
        private bool favoriteChangeFlag_;
        private const int FRAME_MAX = 6;

        private MemberCardDownloadManager manager_;

        /// <summary>
        /// Member cards fetched once in CreateEditTeam and handed to EventUnitManager when building
        /// a recommended deck.
        /// </summary>
        private List<KeyValuePair<int, WorkCardData.CardData>> sortList_;

        /// <summary>
        /// Number of event units for the current event id; NextMove and PrevMove wrap selectUnit
        /// within 0 to unitMaxCount_ - 1.
        /// </summary>
        private int unitMaxCount_ = 0;

        private UILabel costumeStatusSwitchLabel_;
        private List<UITexture> costumeButtonTextures_ = new List<UITexture>();
        /// <summary>
        /// Colliders of the costume buttons by slot, turned off during a slide so costume taps
        /// can't land mid-animation.
        /// </summary>
        private Collider[] costumeChangeBottuonColList_ = new Collider[5];

        /// <summary>
        /// Slot x positions on the plate: slot 0 in the middle, then 1 and 2 one step left and
        /// right, 3 and 4 two steps out.
        /// </summary>
        private static float[] cardPositionX = new float[] { 0.0f, -156.0f, 156.0f, -312.0f, 312.0f };

        public int deckTypeId
        {
            get { return localTypeId_; }
            set { localTypeId_ = value; }
        }

        public int editIndex
        {
            get { return editIndex_; }
            set { editIndex_ = value; }
        }

        public int selectUnit
        {
            get { return localSelectUnit_; }
            set { localSelectUnit_ = value; }
        }

        public int mainUnit
        {
            get { return localMainUnit_; }
            set { localMainUnit_ = value; }
        }

        public int editUserCardId
        {
            get { return editUserCardId_; }
            set { editUserCardId_ = value; }
        }

        public bool favoriteChangeFlag
        {
            get { return favoriteChangeFlag_; }
            set { favoriteChangeFlag_ = value; }
        }

        /// <summary>
        /// Caches the live play local data, which the edit handlers update with the selected unit
        /// id.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            liveLocalData_ = SingletonMonoBehaviour<LocalData>.instance.livePlay;
        }

        /// <summary>
        /// Costume buttons and the change callback are wired here; ChangeCostumeIcon reads
        /// costumeButtonTextures_, which only this setup fills.
        /// </summary>
        protected void Start()
        {
            // コスチューム選択関連
            SetupCostumeSelect();
        }

        public void SaveSelectedUnitId()
        {
			
        }

		/// <summary>
		/// Builds the five slot icons under the plate and shows the unit with key mainUnit + 1 (key
		/// 1). It also captures the plate's base position, links the plate script back to this
		/// component and sets the initial tab and button states. It must run before any handler
		/// here, since they all use the icon arrays, manager_ and sortList_.
		/// </summary>
		public void CreateEditTeam(MemberCardDownloadManager manager)
		{
			sortList_ = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberKeyValuePairList();

			manager_ = manager;

			EventUnitEditPlate eventUnitEditPlate = _editPlateObject.GetComponent<EventUnitEditPlate>();
			EventUnitEditTeam eventUnitEditTeam = this.GetComponent<EventUnitEditTeam>();
			eventUnitEditPlate.SetEditTeamScript(eventUnitEditTeam);

			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;

			// イベントユニット数の取得
			unitMaxCount_ = (int)workDataManager.eventUnitData.GetEventUnitCount(eventDeckData.eventId);
        
			// メイン：アイドル
			mainUnit = 0;

            // Taken before any slide, so Update's offsets are measured from the resting position.
            basePosition_ = _editPlateObject.transform.localPosition;

			// デッキの作成
			// とりあえずアイドル
			WorkEventUnitData.EventUnitData eventUnitData = workDataManager.eventUnitData.dictionary[mainUnit + 1];
			// Each pass appends a zero to unitCharaIdList_, leaving five entries for the per-slot
			// character ids.
			for (int index = 0; index < CARD_MAX; index++)
			{
				unitCharaIdList_.Add(0);
				deckUnitCard_[index] = Instantiate(_cardIcon);
				// Scale is reset before parenting, then the slot's x comes from cardPositionX and
				// y is fixed at DECK_CARD_POSITION_Y.
				deckUnitCard_[index].transform.localScale = Vector3.one;
				deckUnitCard_[index].transform.parent = _editPlateObject.transform;
				Vector3 setPos = deckUnitCard_[index].transform.localPosition;
				setPos.x = cardPositionX[index];
				setPos.y = DECK_CARD_POSITION_Y;
				deckUnitCard_[index].transform.localPosition = setPos;
				WorkCardData.CardData cardData = workDataManager.cardData.GetCardDataWithSerial((int)eventUnitData.GetUnitSerial(index));
				deckCardWorkDataList_[index] = cardData;
				dispCardIconList_[index] = deckUnitCard_[index].GetComponent<CardIcon>();
                dispCardIconList_[index].SetDefaultFlag(false);
				dispCardIconList_[index].SetDrag();
				// Dragging on any card icon drives the same unit switching as the arrow buttons.
				dispCardIconList_[index].CardIconDragNext = NextMove;
				dispCardIconList_[index].CardIconDragPrev = PrevMove;
				// Copied per iteration so each texture callback writes into its own slot and not
				// the loop's last index.
				int iconIndex = index;
				if (cardData != null)
				{
					manager_.RequestGetTexture((int)cardData.GetCardId(), (texture, id) => {
						// The texture is applied only when the id it arrives with equals this
						// slot's card id.
						if ((int)cardData.GetCardId() == id)
						{
							dispCardIconList_[iconIndex].SetTexture(texture);
						}
					}, (int)TextureDefine.DownloadQuality.Medium);
				}
                dispCardIconList_[index].SetActiveAll(false);
                dispCardIconList_[index].SetCardFrame((int)CardIcon.eCARD_FLAME_KIND.Coomon);
                dispCardIconList_[index].SetTouchStateOn();
				dispCardIconList_[index].CallbackOnClick = CallbackEditCard;
                dispCardIconList_[index].CallbackOnPress = CallbackOnPress;
				dispCardIconList_[index].cardIndex = index;
				dispCardIconList_[index].serialId = (int)eventUnitData.GetUnitSerial(index);
                dispCardIconList_[index].touchSeFlag = true;
			}


			// Fills the icons, labels and flags for unit 0 and sets mainFlag_ through
			// CheckMainFlag.
			SetDeckUnitData(mainUnit);
			deckTypeId = (int)eUnitType.UNIT_DECK;

			//set select unit
			selectUnit = mainUnit;

			//デッキユニット指定
			mainFlag_ = true;

			// ボタンの初期化
			SetSwitchImageOff(0);
			SetSwitchImageOn(selectUnit);
			SetEditButtonEnable();

            CreatePopup();
		}

        public ViewInOutAnime GetViewRightAnime()
        {
            return _viewRightIn;
        }

        // カード変更画面
        public void CallbackEditCard(int cardIndex, int serialId)
        {
            // Cleared so a duplicate result from an earlier change doesn't carry over.
            alreadyDuplicateFlag_ = false;

            if (_tapOnFlag == true)
            {
                editIndex = cardIndex;

                if (deckCardWorkDataList_[cardIndex] != null)
                {
                    editUserCardId = (int)deckCardWorkDataList_[cardIndex].serialId;
                } else
                {
                    editUserCardId = 0;
                }

                if (CallbackEditTeam != null)
                {
                    CallbackEditTeam();
                }
            }
        }

        // デフォルトアイコン時のコールバック
        public void CallbackDefaultIcon(int index)
        {
            if (_tapOnFlag == true)
            {
                editIndex = index;

                editUserCardId = 0;

                if (CallbackEditTeam != null)
                {
                    CallbackEditTeam();
                }
            }
        }

		// 切替ボタン
		public void OnClickButton(GameObject button)
		{
			if (_switchButtons.Length == 0)
				return;

			if (_tapOnFlag == true)
			{
				SetTapFlag(false);

				for (int i = 0; i < _switchButtons.Length; ++i)
				{
					if (button.name == _switchButtons[i].name)
					{
						//すでに選択中のユニット
						if (i == selectUnit)
						{
							// 監視スタート
							SetTapFlag(true);
							return;
						}
						// アニメ中以外の場合押せる
						if (moveStatus_ == (int)ePlateMoveStatus.Plate_Non)
                        {
                            beforeSelectId_ = selectUnit;
                            selectUnit = i;
                            moveStatus_ = (int)ePlateMoveStatus.Plate_Left_Out;
							frameCount_ = 0;
						}
					}
				}
			}
		}

        /// <summary>
        /// Runs at the midpoint of a slide, while the plate is faded out: swaps tab highlights,
        /// redraws the plate for the new unit and refreshes the edit buttons.
        /// </summary>
        public void ChangeSwitchButton()
        {
            // ボタンの初期化
            SetSwitchImageOn(selectUnit);
            SetSwitchImageOff(beforeSelectId_);
            // カードの切り替え
            SetDeckUnitData(selectUnit);

            SetEditButtonEnable();
        }

		// リセット＆可変ボタン
		public void OnClickEditButton(GameObject button)
		{
			if (_editButtons.Length == 0)
				return;

			if (_tapOnFlag == true)
			{
				for (int i = 0; i < _editButtons.Length; ++i)
				{
					if (button.name == _editButtons[i].name)
					{
						if (button.name == "RecommendButton")
						{
							SetTapFlag(false);

							OnClickRecommendDecideButton();

                            NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOnTeam);
						}
					}
				}
			}
		}

        /// <summary>
        /// Replaces the popup's content with a fresh active copy of the given object placed at
        /// (posX, posY) and returns the copy.
        /// </summary>
        private GameObject setInnerDataOfPopup(Popup popup, GameObject instance, float posX, float posY)
        {
            // 前の子を削除
            popup.RemoveChild();

            GameObject foundationObject = Instantiate(instance);
            foundationObject.SetActive(true);

            // 位置を設定
            Vector3 locationVector = foundationObject.transform.localPosition;
            locationVector.x = posX;
            locationVector.y = posY;
            foundationObject.transform.localPosition = locationVector;

            popup.AddChild(foundationObject);

            return foundationObject;
        }

        private void OnClickCancelButton(Popup popup)
        {
            popup.Close();
            PopupBackSetting(null);
        }
        
		/// <summary>
		/// Fills the selected unit with a recommended deck. It sets the attribute filter, lets
		/// EventUnitManager build the unit from sortList_, records the change and saves the unit as
		/// selected. It then pushes each slot's card to CostumeSelectManager and downloads costume
		/// assets and card textures before redrawing. The explanatory popup opens at once, without
		/// waiting for the downloads.
		/// </summary>
		private void OnClickRecommendDecideButton()
		{
			alreadyDuplicateFlag_ = false;

			ClearUnitCharaList();

			EventUnitManager eventUnitManager = EventUnitManager.Instance;

			// Tab index 0 is party unit type 1, hence the +1; a value matching none of the cases
			// leaves the previous attribute in place.
			switch ((EventDefine.ePartyUnitType)(selectUnit + 1))
			{
				case EventDefine.ePartyUnitType.All:
					eventUnitManager.attribute = (int)eCardAttribute.All;
					break;
				case EventDefine.ePartyUnitType.Cute:
					eventUnitManager.attribute = (int)eCardAttribute.Cute;
					break;
				case EventDefine.ePartyUnitType.Cool:
					eventUnitManager.attribute = (int)eCardAttribute.Cool;
					break;
				case EventDefine.ePartyUnitType.Passion:
					eventUnitManager.attribute = (int)eCardAttribute.Passion;
					break;
			}

			// カードデータ辞書の作成
			eventUnitManager.SetEventDeckUnit(sortList_, selectUnit + 1);

			TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
			// The change list holds each touched unit id once, keyed by insertion order: with {0:
			// 1} already present, recommending for unit 3 adds {1: 3}.
			if (eventDeckData._unitChangeList.ContainsValue(selectUnit + 1) == false)
			{
				int keyNum = eventDeckData._unitChangeList.Count;
				eventDeckData._unitChangeList.Add(keyNum, selectUnit + 1);
			}

			liveLocalData_.selectUnitId = selectUnit + 1;
			liveLocalData_.selectedMedleyUnitId = selectUnit + 1;
			// The LocalDataManager copy is updated only when that singleton exists; the cached
			// liveLocalData_ above always is.
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.selectUnitId = selectUnit + 1;
				localLiveData.selectedMedleyUnitId = selectUnit + 1;
			}

			WorkEventUnitData workEventUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData;
			// Read after SetEventDeckUnit, so the serials below are whatever the unit holds after
			// that call.
			WorkEventUnitData.EventUnitData workEventUnitDataWork = workEventUnitData.dictionary[selectUnit + 1];

			List<int> cardList = new List<int>();
			for (int index = 0; index < CARD_MAX; index++)
			{
				// Empty slots (serial 0) add no card id, leave their character id at 0 and get no
				// ChangeCard call.
				if ((int)workEventUnitDataWork.GetUnitSerial(index) > 0)
				{
					WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)workEventUnitDataWork.GetUnitSerial(index));
					cardList.Add((int)cardData.GetCardId());
					unitCharaIdList_[index] = (int)cardData.GetCharaId();
					CostumeSelectManager.ChangeCard((int)workEventUnitDataWork.unitId, index, (int)cardData.serialId);
				}
			}
            CostumeSelectManager costumeSelectManager = SingletonMonoBehaviour<CostumeSelectManager>.instance;
            costumeSelectManager.CreateEventUnitAssetBundleList(workEventUnitDataWork);
            // Costume assets are loaded first, then card textures, and only after both does
            // SetDeckData redraw the plate.
            costumeSelectManager.DownloadAssetGroupWithLoadAsset(() =>
            {
                costumeSelectManager.LoadEventUnitTextures(workEventUnitDataWork);
                manager_.SetDownloadAndLoadTextureList(cardList, () =>
                {
                    SetDeckData();
                }, (int)TextureDefine.DownloadQuality.Medium);
			});

			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			string title = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_RECOMMEND_TITLE);
			string explain = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_RECOMMEND_EXPLAIN);

			// popupSimple表示
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, explain, Popup.eButtonType.OK);
		}

        /// <summary>
        /// Completion step of the recommend flow: redraws the selected unit and updates the edit
        /// buttons.
        /// </summary>
        private void SetDeckData()
        {
            SetDeckUnitData(selectUnit);

			// ボタンの初期化
			SetEditButtonEnable();
        }

		/// <summary>
		/// Highlights a tab: the first tab gets the left sprite, the last the right one and any
		/// other the centre one, with white outlined labels. With four tabs, index 3 gets
		/// TAB_RIGHT_ON. Indices outside the array are ignored.
		/// </summary>
		private void SetSwitchImageOn(int switchNum)
		{
			if (switchNum >= 0 && switchNum <= _switchButtons.Length - 1)
			{
				StageButton2D stageButton2d = _switchButtons[switchNum].GetComponent<StageButton2D>();
				if (switchNum == 0)
				{
					stageButton2d.normalSprite = TAB_LEFT_ON;
				}
				else if (switchNum == _switchButtons.Length - 1)
				{
					stageButton2d.normalSprite = TAB_RIGHT_ON;
				}
				else
				{
					stageButton2d.normalSprite = TAB_CENTER_ON;
				}

				UILabel[] switchButtonText = _switchButtons[switchNum].GetComponentsInChildren<UILabel>();
				for (int listIndex = 0; listIndex < switchButtonText.Length; listIndex++)
				{
					switchButtonText[listIndex].color = TextDefine.GetColorData(TextDefine.eFontColor.White);
					switchButtonText[listIndex].effectColor = TextDefine.GetColorData(TextDefine.eFontColor.OutLine);
					switchButtonText[listIndex].effectStyle = UILabel.Effect.Outline8;
					switchButtonText[listIndex].effectDistance = new Vector2(2.5f, 2.5f);
				}
			}
		}

		/// <summary>
		/// Reverse of SetSwitchImageOn, using the off sprites and plain black labels; out-of-range
		/// indices are ignored.
		/// </summary>
		private void SetSwitchImageOff(int switchNum)
		{
			if (switchNum >= 0 && switchNum <= _switchButtons.Length - 1)
			{
				StageButton2D stageButton2d = _switchButtons[switchNum].GetComponent<StageButton2D>();
				if (switchNum == 0)
				{
					stageButton2d.normalSprite = TAB_LEFT_OFF;
				}
				else if (switchNum == _switchButtons.Length - 1)
				{
					stageButton2d.normalSprite = TAB_RIGHT_OFF;
				}
				else
				{
					stageButton2d.normalSprite = TAB_CENTER_OFF;
				}

				UILabel[] switchButtonText = _switchButtons[switchNum].GetComponentsInChildren<UILabel>();
				for (int listIndex = 0; listIndex < switchButtonText.Length; listIndex++)
				{
					switchButtonText[listIndex].color = TextDefine.GetColorData(TextDefine.eFontColor.Black);
					switchButtonText[listIndex].effectStyle = UILabel.Effect.None;
				}
			}
		}

		// ボタンのEnable状態を設定する
		private void SetEditButtonEnable()
		{
			bool workEnableFlag = true;
			if (mainFlag_ == true || canMainFlag_ == false)
			{
				workEnableFlag = false;
			}

			for (int i = 0; i < _editButtons.Length; ++i)
			{
				if (_editButtons[i].name == "ResetButton")
				{
					// もともと押せる場合は優先する
					bool workResetEnable = workEnableFlag;
					if (workEnableFlag == false && leastOneIdolFlag_ == true)
					{
						if (mainFlag_ == false)
						{
							workResetEnable = true;
						}
					}
					StageButton2D uiButton = _editButtons[i].GetComponent<StageButton2D>();
					uiButton.isEnabled = workResetEnable;
				}
				else if (_editButtons[i].name == "MainButton")
				{
					StageButton2D uiButton = _editButtons[i].GetComponent<StageButton2D>();
					uiButton.isEnabled = workEnableFlag;
				}
			}
		}

        /// <summary>
        /// Puts the card with serial selectedUserCardId into slot editIndex of the selected unit.
        /// It then writes the change to CostumeSelectManager, records the change and selection,
        /// loads the needed costume asset, and redraws before calling callback. Example: with
        /// editIndex 2 holding T and slot 4 already holding the chosen S, slot 4 receives T and
        /// slot 2 receives S, so the two cards swap rather than S appearing twice.
        /// </summary>
        public void SetCardChangeUnit(int selectedUserCardId, System.Action callback)
        {
            alreadyDuplicateFlag_ = false;

            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            WorkCardData.CardData cardData = workDataManager.cardData.GetCardDataWithSerial(selectedUserCardId);
			WorkEventUnitData.EventUnitData eventUnitData = workDataManager.eventUnitData.dictionary[selectUnit + 1];
			int realCostumeId = 0;
            ClearUnitCharaList();
            // The duplicate check below reads each slot after any swap, but slot editIndex still
            // holds its old serial because the new one is written only after the loop.
            for (int index = 0; index < CARD_MAX; index++)
			{
				// 既に使用されているかどうか
				if (editIndex != index)
				{
					if (selectedUserCardId == (int)eventUnitData.GetUnitSerial(index))
					{
						// 置き換える
						int changeId = (int)eventUnitData.GetUnitSerial(editIndex);
						eventUnitData.SetUnitSerial(index, changeId);
						// This result is overwritten by the editIndex call after the loop, so the
						// costume asset added later is always the one for the edited slot.
						realCostumeId = CostumeSelectManager.ChangeCard((int)eventUnitData.unitId, index, changeId);
					}
				}

				if ((int)eventUnitData.GetUnitSerial(index) > 0)
                {
                    WorkCardData.CardData workCardData = workDataManager.cardData.GetCardDataWithSerial((int)eventUnitData.GetUnitSerial(index));

                    // 被り判定ここから
                    if (alreadyDuplicateFlag_ == false)
                    {
                        // すでユニットに入っているかどうか
                        if (unitCharaIdList_.Contains((int)workCardData.GetCharaId()) == true)
                        {
                            alreadyDuplicateFlag_ = true;
                        }
                    }
                    unitCharaIdList_[index] = (int)workCardData.GetCharaId();

                }
			}

			// 該当数字に入れる
			realCostumeId = CostumeSelectManager.ChangeCard((int)eventUnitData.unitId, editIndex, selectedUserCardId);
			eventUnitData.SetUnitSerial(editIndex, selectedUserCardId);

            // カードの更新
			deckCardWorkDataList_[editIndex] = cardData;
            deckUnitCard_[editIndex].SetActive(true);
            dispCardIconList_[editIndex].SetDefaultFlag(false);

			TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
			if (eventDeckData._unitChangeList.ContainsValue((int)eventUnitData.unitId) == false)
			{
				int keyNum = eventDeckData._unitChangeList.Count;
				eventDeckData._unitChangeList.Add(keyNum, (int)eventUnitData.unitId);
			}
			
			liveLocalData_.selectUnitId = eventUnitData.unitId;
			liveLocalData_.selectedMedleyUnitId = eventUnitData.unitId;
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{

				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.selectUnitId = eventUnitData.unitId;
				localLiveData.selectedMedleyUnitId = eventUnitData.unitId;
			}
			int costumeIdTmp = DressUtil.ConvertRealCostumeId(realCostumeId);
			SingletonMonoBehaviour<CostumeSelectManager>.instance.AddCostumeAsset(costumeIdTmp);
			// The redraw and callback wait until the costume asset is ready; callback may be null.
			SingletonMonoBehaviour<CostumeSelectManager>.instance.DownloadAssetGroupWithLoadAsset(() =>
			{
				// カードの更新
				SetDeckUnitData(selectUnit);

				// ボタンの初期化
				SetEditButtonEnable();

				if (callback != null)
				{
					callback();
				}
			});

			
        }

        /// <summary>
        /// Draws unit unitNum (0-based, dictionary key unitNum + 1) onto the plate. It sets the
        /// attribute filter, then for each slot shows the card, requests its texture and writes its
        /// bonus-included total, or hides an empty slot. canMainFlag_ and leastOneIdolFlag_ are
        /// recomputed from scratch on each call.
        /// </summary>
        private void SetDeckUnitData(int unitNum)
        {
            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkEventUnitData workEventUnitData = workDataManager.eventUnitData;
			WorkEventUnitData.EventUnitData eventUnitDataWork = workEventUnitData.dictionary[unitNum + 1];

			// 合計値ボーナスの計算
			EventUnitManager eventUnitManager = EventUnitManager.Instance;

			// Same type-to-attribute mapping as in the recommend flow; an unmatched value keeps
			// the last attribute.
			switch ((EventDefine.ePartyUnitType)(unitNum + 1))
			{
				case EventDefine.ePartyUnitType.All:
					eventUnitManager.attribute = (int)eCardAttribute.All;
					break;
				case EventDefine.ePartyUnitType.Cute:
					eventUnitManager.attribute = (int)eCardAttribute.Cute;
					break;
				case EventDefine.ePartyUnitType.Cool:
					eventUnitManager.attribute = (int)eCardAttribute.Cool;
					break;
				case EventDefine.ePartyUnitType.Passion:
					eventUnitManager.attribute = (int)eCardAttribute.Passion;
					break;
			}

			// ユニットが成立しているかどうか
			canMainFlag_ = true;
			leastOneIdolFlag_ = false;
			EventDefine.ePartyPositionType ePartyPositionType = EventDefine.ePartyPositionType.None;
            for (int index = 0; index < CARD_MAX; index++)
			{
				if ((int)eventUnitDataWork.GetUnitSerial(index) > 0)
				{
					leastOneIdolFlag_ = true;
					deckUnitCard_[index].SetActive(true);
					dispCardIconList_[index].SetDefaultFlag(false);
					WorkCardData.CardData cardData = workDataManager.cardData.GetCardDataWithSerial((int)eventUnitDataWork.GetUnitSerial(index));
					deckCardWorkDataList_[index] = cardData;
					int iconIndex = index;
                    manager_.RequestGetTexture((int)cardData.GetCardId(), (texture, id) => {
                        if ((int)cardData.GetCardId() == id)
                        {
                            dispCardIconList_[iconIndex].SetTexture(texture);
                        }
                    }, (int)TextureDefine.DownloadQuality.Medium);
					dispCardIconList_[index].serialId = (int)eventUnitDataWork.GetUnitSerial(index);

					// 属性確認
					// ポジションタイプに対応したカードタイプを格納
					ePartyPositionType = (EventDefine.ePartyPositionType)index;
					int total = eventUnitManager.GetBonusInclude(cardData.GetAttribute(), cardData, ePartyPositionType, EventUnitManager.eParameterSort.Total);
					_totalStatusLabel[index].text = total.ToString();
				}
				else 
				{
					// A single empty slot is enough to mark the unit incomplete.
					canMainFlag_ = false;
					deckUnitCard_[index].SetActive(false);
					dispCardIconList_[index].SetDefaultFlag(true);
					dispCardIconList_[index].serialId = 0;
					deckCardWorkDataList_[index] = null;
				}
                
				// ユニット内コスチューム設定
				int costumeNum = (int)eventUnitDataWork.GetCostumeId(index);
				ChangeCostumeIcon((int)eventUnitDataWork.unitId, index, costumeNum);
			}

            // Must follow the loop, since SetEditButtonEnable callers rely on mainFlag_ matching
            // the unit just drawn.
            CheckMainFlag(unitNum);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			if (moveStatus_ == (int)ePlateMoveStatus.Plate_Non)
				return;

			int diffX = 0;
			float opacityNum = 0f;

            UIWidget plateWidget = _editPlateObject.GetComponent<UIWidget>();
            Color plateColor = plateWidget.color;

			switch (moveStatus_)
			{
				case (int)ePlateMoveStatus.Plate_Right_Out:
					diffX = _moveList[frameCount_];
                    opacityNum = (1f - _opacityList[frameCount_]);
					break;
				case (int)ePlateMoveStatus.Plate_Left_Out:
                    diffX = -_moveList[frameCount_];
                    opacityNum = (1f - _opacityList[frameCount_]);
					break;
				case (int)ePlateMoveStatus.Plate_Right_In:
                    // The In offset counts down from the last entry (240), so frame 5 lands
                    // exactly on the base position.
                    diffX = _moveList[_moveList.Length - 1] - _moveList[frameCount_];
                    opacityNum = _opacityList[frameCount_];
					break;
				case (int)ePlateMoveStatus.Plate_Left_In:
                    diffX = -(_moveList[_moveList.Length - 1] - _moveList[frameCount_]);
                    opacityNum = _opacityList[frameCount_];
					break;
			}

			// 値の代入
			Vector3 setPos = _editPlateObject.transform.localPosition;
            setPos.x = basePosition_.x + diffX;
			_editPlateObject.transform.localPosition = setPos;

            plateColor.a = opacityNum;
            plateWidget.color = plateColor;

			// フレームカウント
			frameCount_++;
			// After six frames an Out phase turns into the matching In phase and redraws content
			// while the plate is invisible. An In phase ends the slide and restores the arrows,
			// the tap flag, icon taps and costume colliders.
			if (frameCount_ >= FRAME_MAX)
			{
				// アニメストップ
				frameCount_ = 0;
				
				switch (moveStatus_)
				{
					case (int)ePlateMoveStatus.Plate_Right_Out:
						moveStatus_ = (int)ePlateMoveStatus.Plate_Left_In;
                        // ボタンの初期化
                        ChangeSwitchButton();
						break;

					case (int)ePlateMoveStatus.Plate_Left_Out:
						moveStatus_ = (int)ePlateMoveStatus.Plate_Right_In;
                        // ボタンの初期化
                        ChangeSwitchButton();
						break;

					case (int)ePlateMoveStatus.Plate_Left_In:
                        moveStatus_ = (int)ePlateMoveStatus.Plate_Non;

                        _rightButton.SetActive(true);
                        _leftButton.SetActive(true);
                        SetTapFlag(true);
                        SetDispCardIconTapEnable(true);
                        SetCostumeButtonColTapEnable(true);
                        break;

					case (int)ePlateMoveStatus.Plate_Right_In:
                        moveStatus_ = (int)ePlateMoveStatus.Plate_Non;

                        _rightButton.SetActive(true);
                        _leftButton.SetActive(true);
                        SetTapFlag(true);
                        SetDispCardIconTapEnable(true);
                        SetCostumeButtonColTapEnable(true);
						break;
				}
			}
		}

        /// <summary>
        /// Switches to the next unit, wrapping the last back to 0 (with four units, 3 becomes 0).
        /// It locks all taps and hides the arrows until Update finishes the slide, which runs out
        /// to the left and in from the right.
        /// </summary>
        public void NextMove()
        {
            if(_tapOnFlag == false)
            {
                return;
            }

            if (moveStatus_ == (int)ePlateMoveStatus.Plate_Non)
            {
                // タップ無効化
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);
                SetTapFlag(false);
                SetDispCardIconTapEnable(false);
                SetCostumeButtonColTapEnable(false);
                beforeSelectId_ = selectUnit;
                selectUnit++;
                if (selectUnit >= unitMaxCount_)
                {
                    selectUnit = 0;
                }
                moveStatus_ = (int)ePlateMoveStatus.Plate_Left_Out;
                frameCount_ = 0;

                _rightButton.SetActive(false);
                _leftButton.SetActive(false);
            }
        }

        /// <summary>
        /// Switches to the previous unit, wrapping 0 to unitMaxCount_ - 1 (with four units, 0
        /// becomes 3). The slide runs out to the right and in from the left.
        /// </summary>
        public void PrevMove()
        {
            if (_tapOnFlag == false)
            {
                return;
            }

            if (moveStatus_ == (int)ePlateMoveStatus.Plate_Non)
            {
                // タップ無効化
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);
                SetTapFlag(false);
                SetDispCardIconTapEnable(false);
                SetCostumeButtonColTapEnable(false);
                beforeSelectId_ = selectUnit;
                selectUnit--;
                if (selectUnit < 0)
                {
                    selectUnit = unitMaxCount_ - 1;
                }
                moveStatus_ = (int)ePlateMoveStatus.Plate_Right_Out;
                frameCount_ = 0;

                _rightButton.SetActive(false);
                _leftButton.SetActive(false);
            }
        }

        /// <summary>
        /// Sets mainFlag_ to whether unitNum is mainUnit, which is 0 after CreateEditTeam.
        /// </summary>
        private void CheckMainFlag(int unitNum)
        {
            if (unitNum == mainUnit)
            {
                mainFlag_ = true;
            }
            else
            {
                mainFlag_ = false;
            }
        }

        // カード長押し
        public void CallbackOnPress(int cardIndex, int serialId)
        {
            if(CallbackPressFromTeam != null)
            {
                pressCardIndex_ = cardIndex;
                CallbackPressFromTeam(cardIndex, serialId);
            }
        }

        /// <summary>
        /// Changes the tap flag without raising CallbackMemberSetFlag.
        /// </summary>
        public void SetTapFlagFromEdit(bool flag)
        {
            _tapOnFlag = flag;
        }

        public void SetTapFlag(bool flag)
        {
            _tapOnFlag = flag;
            if (CallbackMemberSetFlag != null)
            {
                CallbackMemberSetFlag(flag);
            }
        }

        /// <summary>
        /// Same as SetTapFlag(true); takes no argument so it can be passed directly as a timer
        /// callback.
        /// </summary>
        public void SetTapOnTeam()
        {
            _tapOnFlag = true;
            if (CallbackMemberSetFlag != null)
            {
                CallbackMemberSetFlag(true);
            }
        }


		/// <summary>
		/// Clears the press state on the icon last reported by CallbackOnPress only.
		/// </summary>
		public void SetClosePopup()
		{
			for (int index = 0; index < CARD_MAX; index++)
			{
				if (pressCardIndex_ == index)
				{
					dispCardIconList_[index].SetPopupPressFlagOff();
				}
			}
		}

        private void ClearUnitCharaList()
        {
            for(int index = 0; index < unitCharaIdList_.Count; index++)
            {
                unitCharaIdList_[index] = 0;
            }
        }

        /// <summary>
        /// Applies the enable state to all five icons; called when a slide starts and ends.
        /// </summary>
        private void SetDispCardIconTapEnable(bool enable)
        {
            for (int cardIndex = 0; cardIndex < CARD_MAX; ++cardIndex)
            {
                dispCardIconList_[cardIndex].SetPushEnable(enable);
            }
        }

        /// <summary>
        /// Assumes SetupCostumeButtons has filled all five collider entries.
        /// </summary>
        private void SetCostumeButtonColTapEnable(bool enable)
        {
            for (int index = 0; index < CARD_MAX; index++)
            {
                costumeChangeBottuonColList_[index].enabled = enable;
            }
        }

        /// <summary>
        /// コスチューム選択初期化
        /// </summary>
        private void SetupCostumeSelect()
        {
            if (_costumeStatusSwitch != null)
            {
                _costumeStatusSwitch.SetActive(true); // アクティブになっていない事があるため
                costumeStatusSwitchLabel_ = _costumeStatusSwitch.GetComponentInChildren<UILabel>();
            }
            
            if(_bigButtonsRoot != null)
            {
                Vector3 pos = _bigButtonsRoot.transform.localPosition;
                pos.x += BIG_BUTTON_COSTUME_ADJUST_X;
                _bigButtonsRoot.transform.localPosition = pos;
            }

            SetCostumeStatusSwitchText(StaticText.TextId.Idle0154);

            SetupCostumeButtons();
            // The handler works on the unit selected when it fires, refreshing that slot's icon
            // and recording the unit in the change list.
            SingletonMonoBehaviour<CostumeSelectManager>.instance.callbackChangeCostume = (index, costumeId) =>
            {
                int unitId = selectUnit + 1; // 0ベースから
                ChangeCostumeIcon(unitId, index, costumeId);

                TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
                if (eventDeckData._unitChangeList.ContainsValue(selectUnit + 1) == false)
                {
                    int keyNum = eventDeckData._unitChangeList.Count;
                    eventDeckData._unitChangeList.Add(keyNum, selectUnit + 1);
                }
            };
        }

        /// <summary>
        /// コスチュームボタン設定
        /// </summary>
        private void SetupCostumeButtons()
        {
            if (_costumeButtons == null)
            {
                return;
            }

            for (int index = 0; index < _costumeButtons.Length; index++)
            {
                if (_costumeButtons[index] == null)
                {
                    continue;
                }

                // NGUI finds OnClickCostumeButton by this name string, so renaming that method
                // breaks the binding; parameter 0 carries the slot index.
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickCostumeButton");
                eventDelegate.parameters[0].value = index;
                _costumeButtons[index].onClick.Add(eventDelegate);
                costumeButtonTextures_.Add(_costumeButtons[index].GetComponent<UITexture>());
                costumeChangeBottuonColList_[index] = _costumeButtons[index].GetComponent<Collider>();
            }
        }

        /// <summary>
        /// コスチューム切り替えスイッチのテキスト設定
        /// </summary>
        private void SetCostumeStatusSwitchText(StaticText.TextId textId)
        {
            if (costumeStatusSwitchLabel_ == null)
            {
                return;
            }

            costumeStatusSwitchLabel_.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(textId);
        }

        /// <summary>
        /// コスチュームボタン(大)の切り替え
        /// </summary>
        private void SetActiveCostumeButtons(bool isActive)
        {
            if (_costumeButtons == null)
            {
                return;
            }

            for (int index = 0; index < _costumeButtons.Length; index++)
            {
                if (_costumeButtons[index] == null)
                {
                    continue;
                }

                _costumeButtons[index].gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// コスチュームアイコン描画更新
        /// </summary>
        private void ChangeCostumeIcon(int unitId, int index, int costumeId)
        {
            WorkEventUnitData.EventUnitData eventUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[unitId];
            var cardSerialId = (int)eventUnitData.GetUnitSerial(index);
            
            int cardId = 0;
            WorkCardData work = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            if (work.ContainsSerialId(cardSerialId))
            {
                cardId = (int)work.GetCardDataWithSerial(cardSerialId).GetCardId();
            }

            CostumeSelectManager instance = SingletonMonoBehaviour<CostumeSelectManager>.instance;
            var realCostumeId = DressUtil.ConvertRealCostumeId(cardId, costumeId);
            var texture = instance.GetCostumeIcon(realCostumeId);
            costumeButtonTextures_[index].mainTexture = texture;
        }

        // コスチューム切り替えスイッチ
        public void OnClickCostumeStatusSwitch()
        {
            if (_statusFrame == null)
            {
                return;
            }

            _statusFrame.SetActive(!_statusFrame.activeSelf);

            SetActiveCostumeButtons(!_statusFrame.activeSelf);

            if (_statusFrame.activeSelf == true)
            {
                SetCostumeStatusSwitchText(StaticText.TextId.Idle0154);
            }
            else
            {
                SetCostumeStatusSwitchText(StaticText.TextId.Idle0155);
            }
        }

        // コスチューム選択開く
        private void OnClickCostumeButton(int index)
        {
            SingletonMonoBehaviour<CostumeSelectManager>.instance.OpenCostumeSelect(selectUnit + 1, index, true, true);
        }
    }
}
