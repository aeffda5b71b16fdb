/*
 * Runs the member training screen: it shows a chosen base card with its level, experience gauge
 * and skill rate, and switches between a card list panel and a training item panel.
 * CreateTrainerCardList must run first, because it instantiates the base card icon and the card
 * list and builds the item list, whose callbacks pass through this class to CallbackTrainer and
 * CallbackClickTextBox. SetBaseCard then fills the labels and the list for one serial id.
 * SetAfterData updates them with the result of the items currently chosen. The open tab is held in
 * _status and _switchNum, which SetIdolPanel and SetTrainerPanel keep in step with the tab images.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage {
	public class MemberTrainingTrainer : ViewBase {
		#region define
		private const string TAB_LEFT_ON   = "tab_02_01_on";
		private const string TAB_RIGHT_ON  = "tab_02_03_on";
		private const string TAB_LEFT_OFF  = "tab_02_01_off";
		private const string TAB_RIGHT_OFF = "tab_02_03_off";
		
		private const string VALUE_STRING = "{0}";
		private const string MAX_ZERO_EXP = "0";
		#endregion
		
		/// <summary>
		/// Kept as an int in _status: Idol means the card list panel is shown, and Trainer means
		/// the item panel is shown.
		/// </summary>
		public enum eTrainerStatus : int {
			Idol,
			Trainer,
		}

		private MemberCardListShort _memberCardList;
		private GameObject _cardList;
		private GameObject _baseCard;
		private CardIcon _cardIconScript;
		
		public delegate void CallbackTrainerFunc(int index, int num);
		public CallbackTrainerFunc CallbackTrainer = null;
		public delegate void CallbackSwitchFunc();
		public CallbackSwitchFunc CallbackSwitch = null;
		public delegate void CallbackTextBoxFunc(int itemId, int num, TrainerContent trainerContent);
		public CallbackTextBoxFunc CallbackClickTextBox = null;

		public GameObject CardList;
		[SerializeField] private GameObject BaseCard;
		[SerializeField] private int _xNum;
		
		[SerializeField] private GameObject _cardBase;
		[SerializeField] private GameObject _listBase;
		[SerializeField] private GameObject _trainerBase;
		
		[SerializeField] private UILabel _getExpLabel;
		[SerializeField] private UILabel _levelBefore;
		[SerializeField] private UILabel _levelAfter;
		[SerializeField] private UILabel _nextLevelLabel;
		[SerializeField] private UILabel _skillRateLabel;
		[SerializeField] private UISprite _gauge;
		
		[SerializeField] private GameObject _sortObject;
		[SerializeField] private GameObject _orderObject;
		[SerializeField] private ViewInOutAnime _viewRightIn;
		[SerializeField] private ViewInOutAnime _viewLeftIn;

		[SerializeField] private GameObject[] _switchButtons;
		[SerializeField] private GameObject _maxObject;
		[SerializeField] private GameObject _arrowObject;
		[SerializeField] private GameObject _nextLevelNameLabelObject;
		
		/// <summary>
		/// Starts as Idol, and Init switches it to Trainer when the saved training mode in TempData
		/// is Trainer.
		/// </summary>
		private int _status = (int)eTrainerStatus.Idol;
		/// <summary>
		/// Index into _switchButtons of the tab drawn as selected; the panel methods turn this
		/// tab's image off when another index is chosen.
		/// </summary>
		private int _switchNum = 0;
		
		private MemberUseTrainerList _memberUseTrainerScript;
		/// <summary>
		/// False until the first SetBaseCard builds the card list; after that, calls only re-sort
		/// the existing list.
		/// </summary>
		private bool _cardListFlag = false;
		
		/// <summary>
		/// Set by SetBaseCard when the card is already at its base max level; SetAfterData then
		/// shows MAX_ZERO_EXP instead of the gained exp.
		/// </summary>
		private bool _maxFlag = false;
		
		private MemberCardDownloadManager _manager;
		
		private List<WorkItemData.ItemData> _workItemList;
		
		private bool _isInit = false;

		public MemberCardListShort memberCardList
		{
			get { return _memberCardList; }
		}
		
		/// <summary>
		/// Runs its body only once, guarded by _isInit. It is called lazily from SetBaseCard,
		/// SetAfterData and OnClickTypeButton, so the starting tab is read from TempData when the
		/// screen is first used.
		/// </summary>
		private void Init() {
			if ( _isInit ) {
				return;
			}
			_isInit = true;

			if ( SingletonMonoBehaviour<TempData>.instance.trainingTemp.trainingMode == TempData.TrainingTempData.eTrainingMode.Trainer ) {
				_status = (int)eTrainerStatus.Trainer;
			}
		}
		
		public void CreateTrainerCardList(MemberCardDownloadManager manager) {
			_manager = manager;
			// The prefab copy is parented under _cardBase with unit scale and zero local position,
			// so it sits at the parent's origin.
			_baseCard = Instantiate(BaseCard);
			_baseCard.transform.parent        = _cardBase.transform;
			_baseCard.transform.localScale    = Vector3.one;
			_baseCard.transform.localPosition = Vector3.zero;
			
			_cardIconScript = _baseCard.GetComponent< CardIcon >();
			_cardIconScript.touchSeFlag = true;		//基礎カードにはタッチ時のSEを鳴らすスクリプトをつけとく
			_cardIconScript.SetActiveAll(false);
			_cardIconScript.SetTouchStateOn();
			_cardIconScript.touchSeFlag = true;		//基礎カードにはタッチ時のSEを鳴らすスクリプトをつけとく	
		
			// BaseCard must have a child named "Status"; otherwise FindChild returns null and
			// reading .gameObject throws.
			GameObject statusObj = _baseCard.transform.FindChild("Status").gameObject;
			statusObj.SetActive(false);
			
			//育成装置の育成ファイルの生成
			_memberUseTrainerScript = _trainerBase.GetComponent<MemberUseTrainerList>();
			// The item plates are built before the card list, and the returned list is kept for
			// GetWorkItemDataList. The item list's callbacks are bound to this class's relay
			// methods.
			_workItemList = _memberUseTrainerScript.CreateTrainerItemList( _manager );
			_memberUseTrainerScript.CallbackTrainerContents = CallbackTrainerContents;
			_memberUseTrainerScript.CallbackClickTextBox = CallbackTextBox;
			
			_cardList = Instantiate( CardList );
			_cardList.transform.parent        = _listBase.transform;
			_cardList.transform.localScale    = Vector3.one;
			_cardList.transform.localPosition = Vector3.zero;
			_memberCardList = _cardList.GetComponent< MemberCardListShort >();
			_memberCardList.SetCardDownLoadManager( manager );
						
			// The item panel stays hidden until SetBaseCard or a tab click picks a panel.
			_trainerBase.SetActive(false);
		}

		/// <summary>
		/// Needs CreateTrainerCardList to have run, because it uses _manager, _cardIconScript and
		/// _memberCardList. It resets the display to "no items used": 0 exp gained, the same level
		/// before and after, and a 0% skill rate.
		/// </summary>
		public void SetBaseCard(int serialId) {
			Init();
			//カード情報取得
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
			
			LocalData.MemberSortOrderData order = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

			// The texture arrives through a callback, which applies it only when the returned card
			// id matches this card's id.
			_manager.RequestGetTexture( (int)cardData.GetCardId(), delegate(Texture2D texture2D2, int cardId) {
				if ( (int)cardData.GetCardId() == cardId ) {
					_cardIconScript.SetTexture(texture2D2);
				}
			}, (int)Stage.BaseCardIcon.eMode.Self_MemberTraining);
			
			//カードエッジ画像の変更
			_cardIconScript.SetCardFrame((int) CardIcon.eCardFrame.Size_74x73);
			
			//カードシリアルIDの変更
			_cardIconScript.serialId = (int)cardData.serialId;
			UIWidget widget = _baseCard.GetComponent< UIWidget >();
			// Sets the base card's NGUI widget depth to 500.
			widget.depth = 500;
			
			int maxLevel = (int)cardData.GetBaseMaxLevel();
			//取得経験値
			_getExpLabel.text = string.Format(VALUE_STRING, 0);
			//before Level
			_levelBefore.text = string.Format(VALUE_STRING, cardData.level);
			//after Level
			_levelAfter.text = string.Format(VALUE_STRING, cardData.level);
			//次のレベルまでの経験値
			int lastLevelExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)cardData.GetRarity(), (int)cardData.level);
			// Both values are thresholds from CalcNextLevelExp for the current level and the next
			// level, so the label shows the threshold for the next level minus the card's exp.
			int nextLevelExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)cardData.GetRarity(), (int)cardData.level + 1);
			int nextLevelExpValue = nextLevelExp - (int)cardData.exp;
			_nextLevelLabel.text = string.Format(VALUE_STRING, nextLevelExpValue);
			//Skill成功率
			_skillRateLabel.text = string.Format("{0}%", 0.ToString());
			//経験値バーの状態と値の設定
			int maxExp = nextLevelExp - lastLevelExp;
			int useExp = (int)cardData.exp - lastLevelExp;
			// Gauge value example: lastLevelExp 1000, nextLevelExp 1500 and exp 1200 give maxExp
			// 500 and useExp 200, so the fill is 0.4 and the label shows 300.
			float value = (float)useExp / (float)maxExp;
			//最大レベルかどうかに応じた値の設定
			if ( maxLevel == (int)cardData.level ) {
				_maxFlag = true;
				_gauge.fillAmount = 1.0f;
				//「MAX」の表示、次のレベルまでの経験値の消し
				_maxObject.SetActive(true);
				_arrowObject.SetActive(false);
				_nextLevelNameLabelObject.SetActive(false);
				_nextLevelLabel.gameObject.SetActive(false);
				_levelAfter.gameObject.SetActive(false);
			} else {
				_maxFlag = false;
				_gauge.fillAmount = value;
				//「MAX」の表示、次のレベルまでの経験値の追加
				_maxObject.SetActive(false);
				_arrowObject.SetActive(true);
				_nextLevelNameLabelObject.SetActive(true);
				_nextLevelLabel.gameObject.SetActive(true);
				_levelAfter.gameObject.SetActive(true);
			}
			
			// The list's skill flag is on only when the card has a live skill above Non and its
			// level equals the base max level.
			if ( (int)cardData.GetLiveSkillId() > (int)MemberLiveInfo.eLiveSkillId.Non ) {
				//アビリティスキルがついている場合の処理
				if ( (int)cardData.level == (int)cardData.GetBaseMaxLevel() ) {
					_memberCardList.SetOnSkillFlag(true);
				} else {
					_memberCardList.SetOnSkillFlag(false);
				}
			} else {
				_memberCardList.SetOnSkillFlag(false);
			}
			_memberCardList.serialId = serialId;
			
			// The first call sets the list type and flags, applies the saved trainer sort order
			// and builds the list. Later calls only set the type and selection again and re-sort
			// with the same saved order. Both paths clear the item counts through
			// ReloadTrainerList.
			if ( !_cardListFlag ) {
				//リスト開いた場合の動作
				//listTypeをプレゼントボックスに変更
				MemberSingleton<MemberListManager>.instance.listType = MemberListData.ListType.Presentbox;
				MemberSingleton<MemberListManager>.instance.SetResetSetting();
				MemberSingleton<MemberListManager>.instance.selectSerialId = serialId;
				
				//決定ボタンはいらない、詳細ボタンはいる、編集ボタンはいる
				_memberCardList.numFlag = true;
				_memberCardList.clickFlag = true;
				_memberCardList.editFlag = true;
				
				MemberSingleton<MemberListManager>.instance.SetAttributeType((int)order.sortTrainerAttribute);
				MemberSingleton<MemberListManager>.instance.SetParameterType((int)order.sortTrainerParameter);
				MemberSingleton<MemberListManager>.instance.SetOrderType((int)order.trainerOrder);
				
				// _xNum comes from the inspector and is passed through unchanged.
				_memberCardList.CreateCardDataList(_xNum);
				_cardListFlag = true;
				
				_memberUseTrainerScript.ReloadTrainerList();
				
			} else {
				//listTypeをプレゼントボックスに変更
				MemberSingleton<MemberListManager>.instance.listType = MemberListData.ListType.Presentbox;
				MemberSingleton<MemberListManager>.instance.selectSerialId = serialId;
				_memberCardList.editFlag = true;
				
				_memberCardList.SortList((int)order.sortTrainerAttribute, (int)order.sortTrainerParameter, (int)order.trainerOrder);
				
				_memberUseTrainerScript.ReloadTrainerList();
			}
			
			// _switchNum is set to the other tab's index so the panel method draws that tab as
			// off. For buttons [IdolButton, TrainerButton] in Idol, _switchNum is 1 and imageCount
			// is 0, so tab 0 turns on, tab 1 turns off, and _switchNum ends at 0.
			if ( _status == (int)eTrainerStatus.Idol ) {
				_switchNum = 1;
				SetIdolPanel();
			} else {
				_switchNum = 0;
				SetTrainerPanel();
			}
		}
		
		/// <summary>
		/// Shows the result of the chosen items on the labels and gauge, and writes levelMax on the
		/// trainingData it is given. In the Trainer tab it also enables or disables the item plus
		/// buttons.
		/// </summary>
		public void SetAfterData(MemberTrainingManager.TrainingData trainingData, WorkCardData.CardData cardData) {
			Init();
			//取得経験値
			if ( !_maxFlag ) {
				_getExpLabel.text = string.Format( VALUE_STRING, trainingData.getExp );
			} else {
				_getExpLabel.text = MAX_ZERO_EXP;
			}
			
			//before Level
			_levelBefore.text = string.Format( VALUE_STRING, cardData.level );
			//after Level
			_levelAfter.text = string.Format( VALUE_STRING, trainingData.afterLevel );
			
			//次のレベルまでの経験値
			int nextExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)cardData.GetRarity(), ( trainingData.afterLevel + 1));
			// Computed for both branches, but written to the label only when the result is below
			// max level.
			int nextLevelExp = nextExp - trainingData.afterExp;
			
			//Skill成功率
			int skillRate = (int)trainingData.skillLevelUpRate;
			_skillRateLabel.text = string.Format("{0}%", skillRate.ToString());
			
			int maxLevel = (int)cardData.GetBaseMaxLevel();
			//経験値バーの状態と値の設定
			if ( trainingData.afterLevel >= maxLevel ) {
				trainingData.levelMax = true;
				_gauge.fillAmount = 1.0f;
				if ( _status == (int)eTrainerStatus.Trainer ) {
					//限界突破カードが支援カードだった場合、スキルレベルが10でなければ特別に追加
					if ( cardData.liveSkillData != null && cardData.liveSkillData.level < (int)WorkCardData.LiveSkillData.eSkillMaxLevel.Normal ) {
						_memberUseTrainerScript.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.Non_Skill_Off);
					} else {
						_memberUseTrainerScript.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.All_Off);
					}
				}
				_nextLevelNameLabelObject.SetActive(false);
				_nextLevelLabel.gameObject.SetActive(false);
			} else {
				trainingData.levelMax = false;
				//次のレベルまでの経験値の追加
				_nextLevelLabel.text = string.Format( VALUE_STRING, nextLevelExp);
				int max = nextExp - trainingData.beforeLevelExp;
				int use = trainingData.afterExp - trainingData.beforeLevelExp;
				// Example: beforeLevelExp 1000, nextExp 1500 and afterExp 1400 give max 500 and
				// use 400, so the fill is 0.8 and the label shows 100.
				float value = (float)use / (float)max;
				_gauge.fillAmount = value;
				if ( _status == (int)eTrainerStatus.Trainer) {
					_memberUseTrainerScript.SetButtonOnOff( MemberUseTrainerList.ePlusOffOn.All_On );
				}
				_nextLevelNameLabelObject.SetActive(true);
				_nextLevelLabel.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Finds the clicked button by name. It switches panels and raises CallbackSwitch only when
		/// the clicked tab differs from _status, so clicking the open tab does nothing. An empty
		/// button array returns before Init runs.
		/// </summary>
		public void OnClickTypeButton(GameObject button) {
			if ( _switchButtons.Length == 0) {
				return;
			}
			Init();
			
			for ( int i = 0; i < _switchButtons.Length; i++ ) {
				if ( button.name == _switchButtons[i].name ) {
					switch (_switchButtons[i].name) {
					//アイドルに変更
					case "IdolButton":
						if ( _status == (int)eTrainerStatus.Trainer ) {
							SetIdolPanel( i );
							CallbackSwitchContent();
						}
						break;
					//支援カードに変更
					case "TrainerButton":
						if ( _status == (int)eTrainerStatus.Idol ) {
							SetTrainerPanel( i );
							CallbackSwitchContent();
						}
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// 選択対象タブの画像変更
		/// </summary>
		/// <param name="switchNum"></param>
		private void SetSwitchTypeImageOn(int switchNum) {
			// An index outside the array is ignored, for example -1 when no button has the
			// searched name. Index 0 gets the left tab sprite and any other index gets the right
			// one.
			if ( switchNum >= 0 && switchNum <= _switchButtons.Length - 1 ) {
				StageButton2D stageButton2D = _switchButtons[switchNum].GetComponent< StageButton2D >();
				if ( switchNum == 0 ) {
					stageButton2D.normalSprite = TAB_LEFT_ON;
				} else {
					stageButton2D.normalSprite = TAB_RIGHT_ON;
				}
				UILabel[] switchTextLabel = _switchButtons[switchNum].GetComponentsInChildren< UILabel >();
				int switchTextLength = switchTextLabel.Length;
				for ( int switchTextSpace = 0; switchTextSpace < switchTextLength; switchTextSpace++ ) {
					NGUISurpport.SetTextFormat( switchTextLabel[switchTextSpace], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
				}				
			}
		}
		/// <summary>
		/// 選択非対象タブの画像変更
		/// </summary>
		/// <param name="switchNum"></param>
		private void SetSwitchTypeImageOff(int switchNum) {
			// Uses the same index rule as SetSwitchTypeImageOn, but applies the off sprites and
			// the black label style.
			if ( switchNum >= 0 && switchNum <= _switchButtons.Length - 1 ) {
				StageButton2D stageButton2D = _switchButtons[switchNum].GetComponent< StageButton2D >();
				if ( switchNum == 0 ) {
					stageButton2D.normalSprite = TAB_LEFT_OFF;
				} else {
					stageButton2D.normalSprite = TAB_RIGHT_OFF;
				}
				UILabel[] switchTextLabel = _switchButtons[switchNum].GetComponentsInChildren< UILabel >();
				int switchTextLength = switchTextLabel.Length;
				for ( int switchTextSpace = 0; switchTextSpace < switchTextLength; switchTextSpace++ ) {
					NGUISurpport.SetTextFormat( switchTextLabel[switchTextSpace], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
				}				
			}
		}
		
		public List<WorkItemData.ItemData> GetWorkItemDataList() {
			return _workItemList;
		}
		
		public void SetButtonOnOff(MemberUseTrainerList.ePlusOffOn plusCondition) {
			_memberUseTrainerScript.SetButtonOnOff(plusCondition);
		}
		
		public void SetRecommendList(Dictionary<int, int> recommendList) {
			// An empty dictionary is ignored, which leaves any earlier recommendation in place.
			if ( recommendList.Count > 0 ) {
				_memberUseTrainerScript.SetRecommendList(recommendList);
			}
		}
		
		public void SetClearList() {
			// Clears the item counts, and ReloadTrainerList also reports 0 for every item through
			// CallbackTrainer.
			_memberUseTrainerScript.ReloadTrainerList();
		}
		
		/// <summary>
		/// Relays item count changes from MemberUseTrainerList; if no subscriber is set, the change
		/// is dropped.
		/// </summary>
		public void CallbackTrainerContents(int itemId, int num) {
			if ( CallbackTrainer != null ) {
				CallbackTrainer(itemId, num);
			}
		}
		
		public void CallbackSwitchContent() {
			if ( CallbackSwitch != null ) {
				CallbackSwitch();
			}
		}
		
		public void CallbackTextBox(int itemId, int num, TrainerContent trainerContent) {
			if ( CallbackClickTextBox != null ) {
				CallbackClickTextBox(itemId, num, trainerContent);
			}
		}

		/// <summary>
		/// The default of -1 means the IdolButton index is looked up by name, and the last match
		/// wins. This panel shows the card list and the sort and order controls.
		/// </summary>
		public void SetIdolPanel( int imageCount = -1 ) {
			if ( imageCount == -1 ) {
				for ( int i = 0; i < _switchButtons.Length; i++ ) {
					switch (_switchButtons[i].name) {
					case "IdolButton":
						imageCount = i;
						break;
					}
				}
			}
			_listBase.SetActive(true);
			_trainerBase.SetActive(false);
			_status = (int)eTrainerStatus.Idol;
			
			SetSwitchTypeImageOn(imageCount);
			if ( _switchNum != imageCount ) {
				SetSwitchTypeImageOff(_switchNum);
			}
			_switchNum = imageCount;
			
			_sortObject.SetActive(true);
			_orderObject.SetActive(true);
		}
		/// <summary>
		/// Mirrors SetIdolPanel for TrainerButton, but hides the sort and order controls and resets
		/// the item scroll position.
		/// </summary>
		private void SetTrainerPanel( int imageCount = -1 ) {
			if ( imageCount == -1 ) {
				for ( int i = 0; i < _switchButtons.Length; i++ ) {
					switch (_switchButtons[i].name) {
					case "TrainerButton":
						imageCount = i;
						break;
					}
				}
			}
			_listBase.SetActive(false);
			_trainerBase.SetActive(true);
			_status = (int)eTrainerStatus.Trainer;

			SetSwitchTypeImageOn(imageCount);
			if ( _switchNum != imageCount ) {
				SetSwitchTypeImageOff(_switchNum);
			}
			_switchNum = imageCount;
			
			_sortObject.SetActive(false);
			_orderObject.SetActive(false);
			
			_memberUseTrainerScript.ResetScrollPotition();
		}
		public ViewInOutAnime GetViewRightAnime() {
			return _viewRightIn;
		}
		public ViewInOutAnime GetViewLeftAnime() {
			return _viewLeftIn;
		}
		public MemberCardListShort FrameScript() {
			return _memberCardList;
		}
		public CardIcon BaseCardIcon() {
			return _cardIconScript;
		}
	}
}
