using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// 編成 - チーム編集クラス. Shows the five members of one unit, slides between units, and keeps
	/// the units whose members or costumes changed so MemberEdit can save them when it ends.
	/// </summary>
	public class MemberEditTeam : MemberBase
	{
		public enum eUnitType
		{
			UNIT_DECK = 0,
			UNIT_FAVORITE,
		}

		public enum ePlateMoveStatus
		{
			Plate_Non = 0,
			Plate_Right_Out,
			Plate_Left_Out,
			Plate_Right_In,
			Plate_Left_In,
		}

		public delegate void DelegateFunc();
		public DelegateFunc CallbackEditTeam;

		public delegate void SetPopupBack(Popup popup);
		public SetPopupBack PopupBackSetting;
		public delegate void CallbackPressFunc(int cardIndex, int serialId);
		public CallbackPressFunc CallbackPressFromTeam;
		public delegate void CallbackSetFlagFunc(bool flag);
		public CallbackSetFlagFunc CallbackMemberSetFlag;

		[SerializeField]
		private GameObject _cardIcon;

		[SerializeField]
		private ViewInOutAnime _viewRightIn;

		[SerializeField]
		private GameObject _editPlateObject;

		[SerializeField]
		private GameObject _rightButton;

		[SerializeField]
		private GameObject _leftButton;

		[SerializeField]
		private UILabel _unitNameLabel;

		[SerializeField]
		private MemberEditSwitch _editSwitch;

		private const int CARD_MAX = 5;
		private const float DECK_CARD_POSITION_Y = 81.0f;
		private const int FRAME_MAX = 6;

		/// <summary>
		/// Per-frame offsets and opacities for the six-frame plate slide, as in the event unit edit.
		/// </summary>
		private static int[] _moveList = new int[] { 40, 80, 120, 160, 200, 240 };
		private static float[] _opacityList = new float[] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f, 1.0f };
		private static float[] cardPositionX = new float[] { 0.0f, -156.0f, 156.0f, -312.0f, 312.0f };

		private int editUserCardId_ = -1;
		private int localSelectUnit_;
		private int localFavoriteSelectUnit_;
		private int localTypeId_;
		private int localMainUnit_;
		private int editIndex_;
		private bool favoriteChangeFlag_;
		private int pressCardIndex_;
		private int moveStatus_;
		private int frameCount_;
		private int unitMaxCount_;
		private Vector3 basePosition_;

		private GameObject[] deckUnitCard_ = new GameObject[CARD_MAX];
		private WorkCardData.CardData[] deckCardWorkDataList_ = new WorkCardData.CardData[CARD_MAX];
		private CardIcon[] dispCardIconList_ = new CardIcon[CARD_MAX];

		private MemberEditPlate editPlate_;
		private MemberCardDownloadManager manager_;
		private LocalData.LivePlayData liveLocalData_;

		/// <summary>
		/// Unit ids that changed, keyed 0, 1, 2... in the order they first changed; each id is
		/// kept once. MemberUnitEditTask reads the keys 0 to Count - 1.
		/// </summary>
		private Dictionary<int, int> _unitChangeList = new Dictionary<int, int>();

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

		/// <summary>
		/// The shown unit, zero-based; its unit id is selectUnit + 1.
		/// </summary>
		public int selectUnit
		{
			get { return localSelectUnit_; }
			set { localSelectUnit_ = value; }
		}

		public int favoriteSelectUnit
		{
			get { return localFavoriteSelectUnit_; }
			set { localFavoriteSelectUnit_ = value; }
		}

		/// <summary>
		/// The main unit, zero-based.
		/// </summary>
		public int mainUnit
		{
			get { return localMainUnit_; }
			set { localMainUnit_ = value; }
		}

		/// <summary>
		/// Serial of the card in the slot being edited, 0 for an empty slot and -1 when no slot is
		/// picked.
		/// </summary>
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

		protected override void Awake()
		{
			base.Awake();

			liveLocalData_ = SingletonMonoBehaviour<LocalData>.instance.livePlay;
		}

		public ViewInOutAnime GetViewRightAnime()
		{
			return _viewRightIn;
		}

		public Dictionary<int, int> GetChangeUnitList()
		{
			return _unitChangeList;
		}

		/// <summary>
		/// The shown unit becomes the unit the live screens start on.
		/// </summary>
		public void SaveSelectedUnitId()
		{
			liveLocalData_.selectUnitId = selectUnit + 1;
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData.selectUnitId = selectUnit + 1;
			}
		}

		public void CreateEditTeam(MemberCardDownloadManager manager)
		{
			manager_ = manager;

			editPlate_ = _editPlateObject.GetComponent<MemberEditPlate>();
			editPlate_.SetEditTeamScript(this);

			WorkUnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
			unitMaxCount_ = StageUtil.GetUnitMaxNum();

			// The main unit is shown first; without one the first unit is.
			WorkUnitData.UnitData mainUnitData = workUnitData.GetMainUnit();
			mainUnit = (mainUnitData != null) ? (int)mainUnitData.unitId - 1 : 0;
			selectUnit = mainUnit;
			deckTypeId = (int)eUnitType.UNIT_DECK;

			// Saved once so every slide frame offsets from the resting position.
			basePosition_ = _editPlateObject.transform.localPosition;

			for (int index = 0; index < CARD_MAX; index++)
			{
				deckUnitCard_[index] = Instantiate(_cardIcon);
				deckUnitCard_[index].transform.parent = _editPlateObject.transform;
				deckUnitCard_[index].transform.localScale = Vector3.one;
				Vector3 setPos = deckUnitCard_[index].transform.localPosition;
				setPos.x = cardPositionX[index];
				setPos.y = DECK_CARD_POSITION_Y;
				deckUnitCard_[index].transform.localPosition = setPos;

				dispCardIconList_[index] = deckUnitCard_[index].GetComponent<CardIcon>();
				dispCardIconList_[index].SetDrag();
				dispCardIconList_[index].CardIconDragNext = NextMove;
				dispCardIconList_[index].CardIconDragPrev = PrevMove;
				dispCardIconList_[index].SetActiveAll(false);
				dispCardIconList_[index].SetCardFrame((int)CardIcon.eCARD_FLAME_KIND.Coomon);
				dispCardIconList_[index].SetTouchStateOn();
				dispCardIconList_[index].CallbackOnClick = CallbackEditCard;
				dispCardIconList_[index].CallbackOnPress = CallbackOnPress;
				dispCardIconList_[index].cardIndex = index;
				dispCardIconList_[index].touchSeFlag = true;
			}

			// A costume picked in the costume select changes the shown unit, which is then saved
			// with the others.
			SingletonMonoBehaviour<CostumeSelectManager>.instance.callbackChangeCostume = (index, costumeId) =>
			{
				ChangeCostumeIcon(index, costumeId);
				AddChangeUnit(selectUnit + 1);
			};

			SetDeckUnitData(selectUnit);
		}

		/// <summary>
		/// Puts the chosen card into the slot being edited. A card already in another slot of the
		/// same unit swaps places with the edited slot's card (which may be none), so no card is in
		/// the unit twice. The unit is then recorded as changed.
		/// </summary>
		public void SetCardChangeUnit(int selectedUserCardId)
		{
			if (deckTypeId == (int)eUnitType.UNIT_FAVORITE)
			{
				WorkFavoriteData.FavoriteData favoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary[favoriteSelectUnit];
				for (int index = 0; index < CARD_MAX; index++)
				{
					if (index != editIndex && (int)favoriteData.GetUnitSerial(index) == selectedUserCardId)
					{
						favoriteData.SetUnitSerial(index, (int)favoriteData.GetUnitSerial(editIndex));
					}
				}
				favoriteData.SetUnitSerial(editIndex, selectedUserCardId);
				favoriteChangeFlag = true;
				return;
			}

			WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[selectUnit + 1];
			int unitId = (int)unitData.unitId;
			for (int index = 0; index < CARD_MAX; index++)
			{
				if (index != editIndex && (int)unitData.GetUnitSerial(index) == selectedUserCardId)
				{
					// 置き換える
					int changeId = (int)unitData.GetUnitSerial(editIndex);
					unitData.SetUnitSerial(index, changeId);
					CostumeSelectManager.ChangeCard(unitId, index, changeId);
				}
			}

			// 該当数字に入れる
			CostumeSelectManager.ChangeCard(unitId, editIndex, selectedUserCardId);
			unitData.SetUnitSerial(editIndex, selectedUserCardId);

			AddChangeUnit(unitId);
		}

		private void AddChangeUnit(int unitId)
		{
			if (_unitChangeList.ContainsValue(unitId) == false)
			{
				_unitChangeList.Add(_unitChangeList.Count, unitId);
			}
		}

		/// <summary>
		/// Called when the team view has slid back in: the shown unit is drawn again with its new
		/// members.
		/// </summary>
		public void FinishEditCard()
		{
			SetDeckUnitData(selectUnit);
		}

		/// <summary>
		/// Changes the costume icon of a slot of the shown unit.
		/// </summary>
		public void ChangeCostumeIcon(int index, int costumeId)
		{
			editPlate_.ChangeCostumeIcon(index, costumeId, selectUnit + 1);
		}

		// カード変更画面
		public void CallbackEditCard(int cardIndex, int serialId)
		{
			if (_tapOnFlag == true)
			{
				editIndex = cardIndex;

				// An empty slot has no card data, and 0 is passed as the user card id.
				if (deckCardWorkDataList_[cardIndex] != null)
				{
					editUserCardId = (int)deckCardWorkDataList_[cardIndex].serialId;
				}
				else
				{
					editUserCardId = 0;
				}

				if (CallbackEditTeam != null)
				{
					CallbackEditTeam();
				}
			}
		}

		// カード長押し
		public void CallbackOnPress(int cardIndex, int serialId)
		{
			if (CallbackPressFromTeam != null)
			{
				pressCardIndex_ = cardIndex;
				CallbackPressFromTeam(cardIndex, serialId);
			}
		}

		private void SetDeckUnitData(int unitNum)
		{
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkUnitData.UnitData unitData = workDataManager.unitData.dictionary[unitNum + 1];
			// A favourite unit shows the cards of its room.
			WorkFavoriteData.FavoriteData favoriteData = (deckTypeId == (int)eUnitType.UNIT_FAVORITE) ? workDataManager.favoriteData.dictionary[favoriteSelectUnit] : null;

			if (_unitNameLabel != null)
			{
				_unitNameLabel.text = (favoriteData != null) ? favoriteData.roomName : unitData.unitName;
			}

			for (int index = 0; index < CARD_MAX; index++)
			{
				int serialId = (favoriteData != null) ? (int)favoriteData.GetUnitSerial(index) : (int)unitData.GetUnitSerial(index);
				dispCardIconList_[index].serialId = serialId;
				if (serialId > 0)
				{
					WorkCardData.CardData cardData = workDataManager.cardData.GetCardDataWithSerial(serialId);
					deckCardWorkDataList_[index] = cardData;
					dispCardIconList_[index].SetDefaultFlag(false);
					int iconIndex = index;
					// A texture that arrives late is applied only if the slot still shows that
					// card.
					manager_.RequestGetTexture((int)cardData.GetCardId(), (texture, id) => {
						if (deckCardWorkDataList_[iconIndex] != null && (int)deckCardWorkDataList_[iconIndex].GetCardId() == id)
						{
							dispCardIconList_[iconIndex].SetTexture(texture);
						}
					}, (int)Idol.ImageType.SKILL);
				}
				else
				{
					deckCardWorkDataList_[index] = null;
					dispCardIconList_[index].SetDefaultFlag(true);
				}
			}

			if (favoriteData == null)
			{
				editPlate_.SetUnitCostumeIcon(unitNum + 1);
			}
		}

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
					diffX = _moveList[_moveList.Length - 1] - _moveList[frameCount_];
					opacityNum = _opacityList[frameCount_];
					break;
				case (int)ePlateMoveStatus.Plate_Left_In:
					diffX = -(_moveList[_moveList.Length - 1] - _moveList[frameCount_]);
					opacityNum = _opacityList[frameCount_];
					break;
			}

			Vector3 setPos = _editPlateObject.transform.localPosition;
			setPos.x = basePosition_.x + diffX;
			_editPlateObject.transform.localPosition = setPos;

			plateColor.a = opacityNum;
			plateWidget.color = plateColor;

			frameCount_++;
			// An Out phase turns into the In phase from the other side and swaps the shown unit
			// while the plate is invisible; an In phase ends the slide and gives back taps.
			if (frameCount_ >= FRAME_MAX)
			{
				frameCount_ = 0;

				switch (moveStatus_)
				{
					case (int)ePlateMoveStatus.Plate_Right_Out:
						moveStatus_ = (int)ePlateMoveStatus.Plate_Left_In;
						SetDeckUnitData(selectUnit);
						break;

					case (int)ePlateMoveStatus.Plate_Left_Out:
						moveStatus_ = (int)ePlateMoveStatus.Plate_Right_In;
						SetDeckUnitData(selectUnit);
						break;

					case (int)ePlateMoveStatus.Plate_Left_In:
					case (int)ePlateMoveStatus.Plate_Right_In:
						moveStatus_ = (int)ePlateMoveStatus.Plate_Non;
						// The arrows step through the main units only; a favourite unit is chosen by its button.
						_rightButton.SetActive(deckTypeId != (int)eUnitType.UNIT_FAVORITE);
						_leftButton.SetActive(deckTypeId != (int)eUnitType.UNIT_FAVORITE);
						SetTapFlag(true);
						SetDispCardIconTapEnable(true);
						// Costumes belong to the main units.
						editPlate_.SetCostumeChangeColEnable(deckTypeId != (int)eUnitType.UNIT_FAVORITE);
						break;
				}
			}
		}

		public void NextMove()
		{
			if (_tapOnFlag == false || deckTypeId == (int)eUnitType.UNIT_FAVORITE)
			{
				return;
			}

			if (moveStatus_ == (int)ePlateMoveStatus.Plate_Non)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);
				SetTapFlag(false);
				SetDispCardIconTapEnable(false);
				editPlate_.SetCostumeChangeColEnable(false);
				selectUnit++;
				// Wraps to the first unit past the last.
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

		public void PrevMove()
		{
			if (_tapOnFlag == false || deckTypeId == (int)eUnitType.UNIT_FAVORITE)
			{
				return;
			}

			if (moveStatus_ == (int)ePlateMoveStatus.Plate_Non)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);
				SetTapFlag(false);
				SetDispCardIconTapEnable(false);
				editPlate_.SetCostumeChangeColEnable(false);
				selectUnit--;
				// Wraps to the last unit below 0.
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
		/// A group button: the main units (eUnitType.UNIT_DECK) or the favourite units
		/// (UNIT_FAVORITE). The switch takes the group and the plate slides to its chosen unit.
		/// </summary>
		public void OnClickGroupButton(int typeId)
		{
			if (_tapOnFlag == false || moveStatus_ != (int)ePlateMoveStatus.Plate_Non)
			{
				return;
			}

			deckTypeId = typeId;
			// The switch's types are in the order of eUnitType.
			_editSwitch.SetSwitchType((MemberEditSwitch.eEditSwitchType)typeId);
			OnClickUnitButton((typeId == (int)eUnitType.UNIT_FAVORITE) ? favoriteSelectUnit : selectUnit);
		}

		/// <summary>
		/// A unit button of the shown group, zero-based: the switch's mark moves over it and the
		/// plate slides to that unit.
		/// </summary>
		public void OnClickUnitButton(int buttonNum)
		{
			if (_tapOnFlag == false || moveStatus_ != (int)ePlateMoveStatus.Plate_Non)
			{
				return;
			}

			_editSwitch.SetMainSpritePosition(buttonNum);
			if (deckTypeId == (int)eUnitType.UNIT_FAVORITE)
			{
				favoriteSelectUnit = buttonNum;
			}
			else
			{
				selectUnit = buttonNum;
			}
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);
			SetTapFlag(false);
			SetDispCardIconTapEnable(false);
			editPlate_.SetCostumeChangeColEnable(false);
			moveStatus_ = (int)ePlateMoveStatus.Plate_Left_Out;
			frameCount_ = 0;

			_rightButton.SetActive(false);
			_leftButton.SetActive(false);
		}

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

		public void SetClosePopup()
		{
			// Only the long-pressed icon has its press flag cleared when the popup closes.
			dispCardIconList_[pressCardIndex_].SetPopupPressFlagOff();
		}

		private void SetDispCardIconTapEnable(bool enable)
		{
			for (int cardIndex = 0; cardIndex < CARD_MAX; ++cardIndex)
			{
				dispCardIconList_[cardIndex].SetPushEnable(enable);
			}
		}
	}
}
