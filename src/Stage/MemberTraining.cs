using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;


namespace Stage
{
	using static Cute.Toolbox;
	public class MemberTraining : MemberBase
	{
		
		//====================================================================================================
		/*
        *  定数・列挙
		*/
		//====================================================================================================
		
		public enum eTrainingState
		{
			/// <summary>
			/// Picking the card that receives the training; also where the trainer screen's back
			/// button leads.
			/// </summary>
			Base_Select,
			/// <summary>
			/// Picking partner cards or trainer items to feed the base card; the result screen's
			/// out-animation also leads here.
			/// </summary>
			Trainer_Select,
			/// <summary>
			/// Showing the outcome, entered only when TempData's status holds the result value at
			/// InitViewing.
			/// </summary>
			Training_Result,
		}

		/// <summary>
		/// Values of the base card before training. InitViewing copies them from TempData and hands
		/// them to the result screen with the serial; on a normal visit every field is zeroed
		/// except skillLevel, which starts at 1.
		/// </summary>
		public struct TrainingBeforeData
		{
			public int level;
			public int exp;
			public int hp;
			public int vocal;
			public int dance;
			public int visual;
			public int skillLevel;
		}

		/// <summary>
		/// When the highest rarity among the chosen partner cards is at or above this, the confirm
		/// popup's OK button starts disabled until its checkbox enables it through
		/// ConfirmCheckCallback.
		/// </summary>
		private const int CONFIRM_CHECKBOX_RARITY = 3;
		/// <summary>
		/// Cap on partner cards or trainer item units used in one training; the two selection
		/// arrays below are sized to the same 20 by literal.
		/// </summary>
		private const int TRAINER_TOTAL_NUM = 20;
		/// <summary>
		/// Live skill level at which skill items stop being offered or counted by the count dialog,
		/// the recommend routine and the plus buttons.
		/// </summary>
		private const int LIVE_SKILL_LEVEL_MAX = 10;
		/// <summary>
		/// Item ids strictly between this and TRAINER_ITEM_ID_MAX get their small icon bundle
		/// queued in Start; both bounds are excluded.
		/// </summary>
		private const int TRAINER_ITEM_ID_MIN = 30000;
		private const int TRAINER_ITEM_ID_MAX = 40000;
		/// <summary>
		/// Compared against TempData.trainingTemp.status: selection on a normal visit, result after
		/// a training request succeeded.
		/// </summary>
		private const int TEMP_STATUS_SELECT = 0;
		private const int TEMP_STATUS_RESULT = 1;
		/// <summary>
		/// Depth arguments for SetDownloadAndLoadTexture when the base card's image is loaded for
		/// the trainer screen and for the result screen.
		/// </summary>
		private const int BASE_CHARA_TEXTURE_DEPTH = 7;
		private const int RESULT_CHARA_TEXTURE_DEPTH = 2;
		
		//====================================================================================================
		/*
        *  メンバー変数
		*/
		//====================================================================================================
		
		[SerializeField]
		private GameObject			_baseMemberSelect;			/** 育成基準カード選択画面 */
		[SerializeField]
		private GameObject			_trainerMemberSelect;	/** 育成カード選択画面 */
		[SerializeField]
		private GameObject			_resultTraining;				/** 育成結果画面 */
		
		[SerializeField]
		private GameObject			_trainerMemberSortPopup;	/** 育成サポーターソート画面 */
		[SerializeField]
		private UILabel				_trainerSortLabel;
		[SerializeField]
		private UILabel				_trainerOrderLabel;

		[SerializeField]
		private GameObject 			_trainingConfirmPopup;
		[SerializeField]
		private GameObject 			_trainerConfirmPopup;
		[SerializeField]
		private GameObject			_memberPopupListObject;
		
		[SerializeField]
		private GameObject			_trainingRecommendPopup;		/** 育成おまかせ */
		[SerializeField]
		private GameObject			_trainerRecommendPopup;		/** 育成アイテムおまかせ */
		
		[SerializeField]
		private StageButton2D		_clearButton;
		[SerializeField]
		private StageButton2D		_trainingButton;
		
		[SerializeField]
		private GameObject			_viewRightObject;
		
		[SerializeField]
		private GameObject			_tutorialTexturerManagerPrefab;
		
		/// <summary>
		/// Slide animations of the sub-screens. Their out-callbacks are what switch between
		/// sub-screens; InitViewing sets them and PrepareEndView replaces them when the whole view
		/// leaves.
		/// </summary>
		private ViewInOutAnime _viewInOutRightBase;
		private ViewInOutAnime _viewInOutRightTrainer;
		private ViewInOutAnime _viewInOutLeftTrainer;
		private ViewInOutAnime _viewInOutRightResult;
		
		private MemberTrainingBase _trainingBase;
		private MemberTrainingTrainer _trainingTrainer;
		private MemberTrainingResult _trainingResult;
		
		/// <summary>
		/// Scripts of the popup contents; recommend and confirm scripts are taken from fresh copies
		/// each time their popup opens.
		/// </summary>
		private MemberPopupTrainingRecommend _recommendTrainingScript;
		private MemberPopupTrainerRecommend _recommendTrainerScript;
		private MemberPopupListDialog _memberPopupListDialog;
		private MemberPopupSort _baseMemberSortScript;
		private MemberPopupSort _trainerMemberSortScript;
		private MemberPopupTrainingConfirm _trainingConfirmScript;
		private MemberPopupTrainerConfirm _trainerConfirmScript;
		
		/// <summary>
		/// Radio buttons of the current sort popup copy, rebound every time a sort popup is
		/// instantiated; OnClickDecideButton reads their selectIndex.
		/// </summary>
		private RadioButton _baseAttributeRadioButton;
		private RadioButton _baseParameterRadioButton;
		private RadioButton _trainerAttributeRadioButton;
		private RadioButton _trainerParameterRadioButton;
		
		private MemberTrainingTask _trainingTask;
		private MemberTrainingTrainerTask _trainingTrainerTask;
		
		
		/// <summary>
		/// Current sub-screen as an int cast of eTrainingState; every switch over it compares
		/// against such casts.
		/// </summary>
		private int _trainingState;
		/// <summary>
		/// Chosen partner cards in choice order. Only the first _selectedNum entries matter and the
		/// rest are kept at 0, because the whole array is passed to the preview calculation, the
		/// circle numbers and the network task.
		/// </summary>
		private int[] _selectedIndexList = new int[20];
		private int[] _selectedSerialList = new int[20];
		/// <summary>
		/// Check list of whichever recommend popup was opened last; OnClickDecideRecommendButton
		/// reads its on/off list.
		/// </summary>
		private CheckButton _checkButton;
		private int _selectedNum;
		
		/// <summary>
		/// Trainer item id to chosen count. Entries can stay at 0 after a count is lowered, so
		/// every total skips values not above 0.
		/// </summary>
		private Dictionary<int, int> _useTrainerList = new Dictionary<int, int>();
		
		/// <summary>
		/// Base card icon shown on the trainer screen; a tap slides back to base selection, a press
		/// opens its detail.
		/// </summary>
		private CardIcon _baseCardIcon;
		/// <summary>
		/// Serial of the base card; 0 means none was picked in this instance, which
		/// SetTrainingSelectScene uses to restore it from TempData.
		/// </summary>
		private int _baseSerialCardId;
		/// <summary>
		/// Atlas paths loaded in FinishLoad and unloaded in FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>();
		/// <summary>
		/// The shared popup while it serves as training confirm, kept so ConfirmCheckCallback can
		/// toggle its OK button.
		/// </summary>
		private Popup _confirmPopup;
		
		/// <summary>
		/// Latest preview; its levelMax, skillFlag and skillLevelUpRate decide masks and plus
		/// buttons.
		/// </summary>
		private MemberTrainingManager.TrainingData _trainingData;
		private TrainingBeforeData _beforeData = new TrainingBeforeData();
		
		/// <summary>
		/// Feeding mode as an int of MemberTrainingBase.eTrainingMode; Start sets it to Trainer
		/// when TempData's last mode was items.
		/// </summary>
		private int _idolTrainerStatus;
		/// <summary>
		/// True when the last confirm popup was built for items, so cancelling clears its plate.
		/// </summary>
		private bool _trainerUseFlag;
		/// <summary>
		/// True while the count dialog from CallbackTextBox is open, so the OS back key closes that
		/// dialog first.
		/// </summary>
		private bool _trainerNumFlag;
		/// <summary>
		/// Copy of _trainingData.levelMax taken by both preview methods; SetTrainerButtonOnOff
		/// reads it, so a preview must be computed before that call.
		/// </summary>
		private bool _levelMaxFlag;
		
		
		//====================================================================================================
		/*
        *  ビュー制御メソッド
		*/
		//====================================================================================================
		
		private void Start()
		{
			// InitStart comes first because it fetches the sub-screen components and animations
			// that every later step uses.
			InitStart();
			_protectFlag = true;

			// Keeps item mode when the last training request used items, so returning from the
			// result keeps that mode.
			if (SingletonMonoBehaviour<TempData>.instance.trainingTemp.trainingMode == TempData.TrainingTempData.eTrainingMode.Trainer)
			{
				_idolTrainerStatus = (int)MemberTrainingBase.eTrainingMode.Trainer;
			}

			_workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			
			MemberResourceController library = MemberResourceController.Instance;
			Dictionary<int, WorkItemData.ItemData> itemDict = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary;
			
			// Queues the small icon bundle of each owned item whose id lies strictly inside the
			// range; the id is padded to five digits, so an id of 31234 queues
			// item_31234_s.unity3d.
			foreach (var itemInfo in itemDict)
			{
				if (itemInfo.Value.GetId() > TRAINER_ITEM_ID_MIN && itemInfo.Value.GetId() < TRAINER_ITEM_ID_MAX)
				{
					library.AddLoadResourceList(string.Format("item_{0:00000}_s.unity3d", itemInfo.Value.GetId()), false);
				}
			}
			
			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			// Only when coming back from a training: the result screen needs the training sound
			// bank and the character's voice bank, named by charaId padded to three digits, e.g. 7
			// gives chara_007.acb.
			if ((int)temp.status == TEMP_STATUS_RESULT)
			{
				library.AddLoadResourceList("s/se_training.acb", false);
				library.AddLoadResourceList(string.Format("v/chara_{0:D3}.acb", (int)temp.charaId), false);
			}
			
			_tutorialHelp = TutorialDefine.eTutorialHelp.MemberTraining;
			// The tutorial texture manager is created and starts loading only when the member
			// tutorial is to be shown.
			if (IsMemberTutorialView())
			{
				_tutorialManager = NGUITools.AddChild(gameObject, _tutorialTexturerManagerPrefab).GetComponent<TutorialTextureManager>();
				_tutorialManager.Create();
				_tutorialManager.Init(TutorialTextureView.TutorialId.IdolLessonTop);
				_tutorialManager.StartLoad();
			}
			
			// The three atlas bundles are queued last; RegistLoadResourceList commits the queue
			// before the scene manager starts loading.
			library.AddLoadResourceList("atlas_detail.unity3d", false);
			library.AddLoadResourceList("atlas_cardiconcommon.unity3d", false);
			library.AddLoadResourceList("atlas_member.unity3d", false);
			library.RegistLoadResourceList();
			
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}
		
		public override void FinishLoad()
		{
			base.FinishLoad();
			
			// These paths are also the list unloaded in FinishLoadFadeIn, so both stay in step
			// through _atlasList.
			_atlasList.Add("Atlas/Member/Member");
			_atlasList.Add("Atlas/Detail/Detail");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, delegate ()
			                                                                {
				// Everything in this callback runs only after the atlases are loaded.
				SetMemberSortPopup(_viewRightObject);
				// Turning the object off and on makes Unity run OnDisable and OnEnable on it and
				// its children.
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				
				TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
				// On return from a training, the base card's image is loaded before InitViewing
				// builds the result screen; on a normal visit InitViewing runs at once.
				if ((int)temp.status == TEMP_STATUS_RESULT)
				{
					WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial((int)temp.serialId);
					_downloadManager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), delegate ()
					                                           {
						InitViewing();
					}, RESULT_CHARA_TEXTURE_DEPTH);
				}
				else
				{
					InitViewing();
				}
				
			});
			
			OpenTutorial();
			// Back stays blocked until an in-animation callback (FinishSceneStart or
			// FinishSceneInResult) clears the flag.
			_backInvalidFlag = true;
		}
		
		public override void StartViewProcess()
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			EventDelegate finishedWork = null;
			
			// Selection: both sort labels come from the saved sort parameters and the base list
			// slides in, with FinishSceneStart unblocking back when done.
			switch ((int)temp.status)
			{
				case TEMP_STATUS_SELECT:
					MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, (int)sortOrderLocal.sortTrainingBaseParameter);
					MemberSingleton<MemberListManager>.instance.SetSortLabel(_trainerSortLabel, (int)sortOrderLocal.sortTrainerParameter);
					finishedWork = new EventDelegate(this, "FinishSceneStart");
					_viewInOutRightBase.SetInCallBack(finishedWork);
					_viewInOutRightBase.PlayInAnimation();
					break;
					
				case TEMP_STATUS_RESULT:
					finishedWork = new EventDelegate(this, "FinishSceneInResult");
					_viewInOutRightResult.SetInCallBack(finishedWork);
					_viewInOutRightResult.PlayInAnimation();
					// Resetting the status means a later start of this view opens on base
					// selection unless another training sets it to result again.
					temp.status = TEMP_STATUS_SELECT;
					break;
			}
			// The base list's plates are put back to their start position in either case.
			_trainingBase.memberCardList.wrapScrollManager.ResetPlatePosition();
		}
		
		//-------------------------------------------------
		
		/** 初期化 */
		public void InitStart()
		{
			// Caches the sub-screen components and their slide animations and initialises each
			// animation; InitViewing and every transition depend on these references.
			_trainingBase			= _baseMemberSelect.GetComponent<MemberTrainingBase>();
			_trainingTrainer		= _trainerMemberSelect.GetComponent<MemberTrainingTrainer>();
			_trainingResult			= _resultTraining.GetComponent<MemberTrainingResult>();
			
			_trainingConfirmScript	= _trainingConfirmPopup.GetComponent<MemberPopupTrainingConfirm>();
			_trainerConfirmScript	= _trainerConfirmPopup.GetComponent<MemberPopupTrainerConfirm>();
			
			_viewInOutRightBase		= _trainingBase.GetViewRightAnime();
			_viewInOutRightTrainer	= _trainingTrainer.GetViewRightAnime();
			_viewInOutLeftTrainer	= _trainingTrainer.GetViewLeftAnime();
			_viewInOutRightResult	= _trainingResult.GetViewRightAnime();
			
			_viewInOutRightBase.Init();
			_viewInOutRightTrainer.Init();
			_viewInOutLeftTrainer.Init();
			_viewInOutRightResult.Init();
			
			CheckEventUnitOpen();
		}
		
		/** ビューを操作状態に */
		public void InitViewing()
		{
			gameObject.SetActive(true);
			// Each card list gets a tap callback that picks the card and a press callback that
			// opens the detail popup tagged with its state, which SetDetailPopup uses to find the
			// list whose scrolling it pauses.
			_trainingBase.CreateBaseCardList(_downloadManager);
			_trainingBase.FrameScript().CallbackSerial = BaseCallbackMemberList;
			_trainingBase.FrameScript().CallbackOnPress =
				delegate(int cardIndex, int serialId)
			{
				CallbackOnClickPress(cardIndex, serialId, _trainingBase, eTrainingState.Base_Select);
			};
			
			_trainingTrainer.CreateTrainerCardList(_downloadManager);
			_trainingTrainer.FrameScript().CallbackSerial = TrainingCallbackMemberList;
			_trainingTrainer.FrameScript().CallbackOnPress =
				delegate(int cardIndex, int serialId)
			{
				CallbackOnClickPress(cardIndex, serialId, _trainingTrainer, eTrainingState.Trainer_Select);
			};
			
			// Trainer screen callbacks: item count changes, mode switch, and tapping an item's
			// count box.
			_trainingTrainer.CallbackTrainer = CallbackUseTrainer;
			_trainingTrainer.CallbackSwitch = CallbackTrainerSwitch;
			_trainingTrainer.CallbackClickTextBox = CallbackTextBox;
			
			_trainingConfirmScript.CallbackCheckButton = ConfirmCheckCallback;
			
			_trainingResult.SetCardIcon(_downloadManager);
			// The result screen and the base icon take the four-argument press handler directly
			// instead of a wrapping delegate.
			_trainingResult.CallbackOnClick = CallbackOnClickPress;
			
			_baseCardIcon = _trainingTrainer.BaseCardIcon();
			_baseCardIcon.CallbackOnClick = BaseIconCallback;
			_baseCardIcon.CallbackOnPress = CallbackOnClickPress;
			
			// ボタン初期化
			SetButtonsEnabled(false);
			
			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			
			// サブシーンごとの表示設定
			switch ((int)temp.status)
			{
				// Normal visit: TempData is reset, only the base list is shown, and the
				// before-values are cleared.
				case TEMP_STATUS_SELECT:
					temp.Reset();
					_trainingState = (int)eTrainingState.Base_Select;
					_baseMemberSelect.SetActive(true);
					_trainerMemberSelect.SetActive(false);
					_resultTraining.SetActive(false);
					
					_beforeData.level = 0;
					_beforeData.exp = 0;
					_beforeData.hp = 0;
					_beforeData.vocal = 0;
					_beforeData.dance = 0;
					_beforeData.visual = 0;
					_beforeData.skillLevel = 1;
					
					SetTrainingBaseTitleBar();
					break;
					
				// Return from training: only the result screen is shown, filled from the values
				// OnClickTrainingDecideButton stored in TempData before the request.
				case TEMP_STATUS_RESULT:
					_trainingState = (int)eTrainingState.Training_Result;
					_baseMemberSelect.SetActive(false);
					_trainerMemberSelect.SetActive(false);
					_resultTraining.SetActive(true);
					
					_beforeData.level = (int)temp.level;
					_beforeData.exp = (int)temp.exp;
					_beforeData.hp = (int)temp.hp;
					_beforeData.vocal = (int)temp.vocal;
					_beforeData.dance = (int)temp.dance;
					_beforeData.visual = (int)temp.visual;
					_beforeData.skillLevel = (int)temp.beforeSkillLevel;
					
					_trainingResult.SetCardData(_beforeData, (int)temp.serialId);
					SetTrainingResultTitleBar();
					break;
			}
			
			_trainingConfirmScript.CreateConfirmPopup(_downloadManager);
			
			// These out-callbacks chain the sub-screens: base out opens the trainer screen,
			// trainer out returns to base selection, result out opens the trainer screen for the
			// same card.
			EventDelegate del = new EventDelegate(this, "FinishSceneFromBase");
			_viewInOutRightBase.SetOutCallBack(del);
			del = new EventDelegate(this, "FinishSceneFromTrainer");
			_viewInOutRightTrainer.SetOutCallBack(del);
			del = new EventDelegate(this, "FinishSceneFromResult");
			_viewInOutRightResult.SetOutCallBack(del);
			
			// ソートポップアップの生成
			CreateBaseSortScript(_baseMemberSortPopup);
			CreateTrainerSortScript(_trainerMemberSortPopup);
			
			CreatePopup();
			
			// アイドル詳細から保護した時のコールバック
			_memberPopupIdolScript.CallbackProtect =
				delegate(int serialId, bool flag)
			{
				// ベースカードリスト並びに育成カードリストで保護されたカードのマスクを表示させる
				_trainingBase.memberCardList.SetProtectIcon(serialId, flag);
				_trainingTrainer.memberCardList.SetProtectIcon(serialId, flag, true);
				
				if (_trainingTrainer.memberCardList.IsSelectedFlag(serialId) && flag == true)
				{
					// Both arrays are copied and zeroed, then every entry whose serial differs
					// from the protected one is copied back in order; [11,22,33,0,...] with 22
					// protected becomes [11,33,0,...] and _selectedNum goes from 3 to 2.
					int[] oldSerialList = new int[_selectedSerialList.Length];
					int[] oldIndexList = new int[_selectedIndexList.Length];
					
					for (int num = 0; num < _selectedSerialList.Length; num++)
					{
						oldSerialList[num] = _selectedSerialList[num];
						_selectedSerialList[num] = 0;
						
						oldIndexList[num] = _selectedIndexList[num];
						_selectedIndexList[num] = 0;
					}
					
					int new_i = 0;
					for (int old_i = 0; old_i < _selectedSerialList.Length; old_i++)
					{
						if (oldSerialList[old_i] != serialId)
						{
							_selectedSerialList[new_i] = oldSerialList[old_i];
							_selectedIndexList[new_i] = oldIndexList[old_i];
							
							new_i++;
						}
					}
					
					_trainingTrainer.memberCardList.SetCircleNum(_selectedSerialList);
					
					// Masks, buttons and preview are then refreshed from the shortened selection.
					_selectedNum--;
					SetMaskAllCardIcons();
					SetButtonsEnabled(_selectedNum > 0);
					SetAfterData();
				}
				else if (flag == false)
				{
					// Unprotecting a card only needs the masks redone so it can be chosen again.
					SetMaskAllCardIcons();
				}
				
				// The result screen shows the protect state only while it is active.
				if (_trainingResult.gameObject.activeSelf)
				{
					_trainingResult.SetProtectedIcon(flag);
				}
			};
			
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			// The sort label starts from a fixed text and the order label from the saved base
			// order, ascending text for Ascending and descending text otherwise; SetBaseOrderLabel
			// below sets the order label again from master text.
			SystemTextLabelSetting setting = _baseSortLabel.GetComponent<SystemTextLabelSetting>();
			setting.SetText("Common0019");
			SystemTextLabelSetting orderSetting = _baseOrderLabel.GetComponent<SystemTextLabelSetting>();
			if ((int)sortOrderLocal.trainingBaseOrder == (int)Common.eOrderType.Ascending)
			{
				orderSetting.SetText("Common0039");
			}
			else
			{
				orderSetting.SetText("Common0040");
			}
			
			SetSortButton();
			StartCoroutine(StartMemberIn());
			SetBaseOrderLabel((int)sortOrderLocal.trainingBaseOrder);
			SetTrainerOrderLabel((int)sortOrderLocal.trainerOrder);
			
			// The base list is sorted by the saved attribute, parameter and order unless the view
			// opens on the result screen.
			if (_trainingState != (int)eTrainingState.Training_Result)
			{
				_trainingBase.FrameScript().SortList((int)sortOrderLocal.sortTrainingBaseAttribute, 
			                                         (int)sortOrderLocal.sortTrainingBaseParameter, 
			                                         (int)sortOrderLocal.trainingBaseOrder);
			}
			_isStart = true;
			
		}
		
		/** 選択カードアイコンのマスク状態をセットする */
		private void SetMaskAllCardIcons()
		{
			// Every unchosen card is masked when 20 are chosen, or when the preview reaches the
			// level cap and no skill can rise (no skill, or a rate of 100 or more). Otherwise
			// masks are cleared and, at the level cap, SetMaskNormal is applied on top. E.g. cap
			// reached with a skill at rate 60: masks cleared, then SetMaskNormal.
			bool fullSelectedFlag = _selectedNum == TRAINER_TOTAL_NUM;	// カードを全20枚選択しているか
			bool skillMaxFlag = _trainingData.skillLevelUpRate >= 100f;		// スキルレベルが100%を超えているか
			bool noSkillFlag = !_trainingData.skillFlag || skillMaxFlag;	// オーディションスキルが存在しないか、パーセントが100%を超えているか
			
			if (fullSelectedFlag || (_trainingData.levelMax && noSkillFlag))
			{
				_trainingTrainer.FrameScript().SetMaskAll(_selectedSerialList);
			}
			else
			{
				_trainingTrainer.FrameScript().SetMaskClear();
				
				if (_trainingData.levelMax)
				{
					// 育成上限の場合はLv上昇不要のため、マスクを表示させる
					_trainingTrainer.FrameScript().SetMaskNormal();
				}
			}
		}
		
		public void BaseCallbackMemberList(int cardIndex, int serialId)
		{
			// Negative serials are ignored, and taps stay locked until SetTrainingSelectScene
			// reopens them, so a second tap while the image loads does nothing. The image is
			// loaded first; only then does the base list slide out, and its out-callback opens the
			// trainer screen.
			if (_tapOnFlag && serialId >= 0)
			{
				_tapOnFlag = false;
				_baseSerialCardId = serialId;
				
				WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial(serialId);
				_downloadManager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), delegate ()
				                                           {
					_viewInOutRightBase.PlayOutAnimation();
				}, BASE_CHARA_TEXTURE_DEPTH);
			}
		}
		
		/** 育成カードリストを選択したときのコールバック */
		public void TrainingCallbackMemberList(int cardIndex, int serialdId)
		{
			// Toggles the tapped card: one already among the first _selectedNum serials is removed
			// with later picks moving up; any other is appended at the end.
			if (cardIndex >= 0)
			{
				bool containFlag = false;
				int containCircle = 0;
				
				for (int num = 0; num < _selectedNum; num++)
				{
					if (serialdId == _selectedSerialList[num])
					{
						containCircle = num;
						containFlag = true;
						break;
					}
				}
				
				if (containFlag)
				{
					// 探査情報は空いた場所で詰める
					for (int num = containCircle; num < _selectedNum; num++)
					{
						if (num == _selectedNum - 1)
						{
							_selectedIndexList[num] = 0;
							_selectedSerialList[num] = 0;
						}
						else
						{
							_selectedIndexList[num] = _selectedIndexList[num + 1];
							_selectedSerialList[num] = _selectedSerialList[num + 1];
						}
					}
					
					// At 20 every other card was masked, so dropping below 20 clears masks before
					// SetMaskAllCardIcons decides again.
					if (_selectedNum == TRAINER_TOTAL_NUM)
					{
						_trainingTrainer.FrameScript().SetMaskClear();
					}
					
					// 枠を外す
					_selectedNum--;
					_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
				}
				else
				{
					// 探査しているカードを記録する
					_selectedIndexList[_selectedNum] = cardIndex;
					_selectedSerialList[_selectedNum] = serialdId;
					_selectedNum++;
				}
				// The preview is recomputed before the masks because SetMaskAllCardIcons reads the
				// new _trainingData.
				SetAfterData();
				
				for (int num = 0; num < _selectedNum; num++)
				{
					_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
				}
				
				SetMaskAllCardIcons();
				SetButtonsEnabled(_selectedNum > 0);
				
				
			}
		}
		
		public void BaseIconCallback(int cardIndex, int serialId)
		{
			// Both halves slide out; the right half's out-callback resets the choices and returns
			// to base selection.
			if (_tapOnFlag)
			{
				_viewInOutRightTrainer.PlayOutAnimation();
				_viewInOutLeftTrainer.PlayOutAnimation();
			}
		}
		
		public void ConfirmCheckCallback(bool flag)
		{
			// The confirm popup's checkbox enables or disables its OK button.
			_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
		}
		
		public void CallbackUseTrainer(int itemId, int num)
		{
			// Stores the new count, then rebuilds every total from scratch over all items with a
			// count above 0.
			if (_useTrainerList.ContainsKey(itemId))
			{
				_useTrainerList[itemId] = num;
			}
			else
			{
				_useTrainerList.Add(itemId, num);
			}
			
			bool useFlag = false;
			int totalExp = 0;
			int totalNum = 0;
			float totalRate = 0.0f;
			
			WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial(_baseSerialCardId);
			
			foreach (var data in _useTrainerList)
			{
				if (data.Value > 0)
				{
					WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[data.Key];
					// Exp is effect value 1 times count, so 3 units of an item worth 100 add 300.
					// Skill rate comes only from items where either effect type is one of the two
					// audition skill increases.
					totalExp += (int)itemData.GetEffectValue1() * data.Value;
					totalNum += data.Value;
					
					if ((int)itemData.GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
						(int)itemData.GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited ||
						(int)itemData.GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
						(int)itemData.GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
					{
						totalRate += MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, itemData.GetId(), data.Value);
					}
					
					useFlag = true;
				}
			}
			
			// SetAfterTrainerData runs before SetTrainerButtonOnOff because the latter reads the
			// _levelMaxFlag it sets; clear and train buttons enable when any item has a positive
			// count.
			SetAfterTrainerData(totalExp, totalRate);
			SetTrainerButtonOnOff(cardData, totalRate, totalNum);
			SetButtonsEnabled(useFlag);
		}
		
		public void CallbackTrainerSwitch()
		{
			// Switching from card mode to item mode drops the card picks and their masks;
			// switching back clears the item counts. The preview and masks are recomputed either
			// way.
			if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
			{
				_idolTrainerStatus = (int)MemberTrainingBase.eTrainingMode.Trainer;
				
				SetButtonsEnabled(false);
				_trainingTrainer.FrameScript().SetMaskClear();
				for (int num = 0; num < _selectedNum; num++)
				{
					_selectedIndexList[num] = 0;
					_selectedSerialList[num] = 0;
				}
				_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
				_selectedNum = 0;
			}
			else
			{
				_idolTrainerStatus = (int)MemberTrainingBase.eTrainingMode.Idol;
				_useTrainerList.Clear();
				_trainingTrainer.SetClearList();
			}

			SetAfterData();
			CheckPartnerMask();
		}
		
		// ベースソートポップアップを開く
		public void SetSortButton()
		{
			// The base sort template is bound first; the sort and order buttons then get this
			// view's handlers added to their onClick lists.
			CreateBaseSortScript(_baseMemberSortPopup);
			StageButton2D sortButton = _sortButton.GetComponent<StageButton2D>();
			EventDelegate.Add(sortButton.onClick, OnClickBaseSortButton);
			StageButton2D orderButton = _orderButton.GetComponent<StageButton2D>();
			EventDelegate.Add(orderButton.onClick, OnClickBaseOrderButton);
		}
		
		//-------------------------------------------------------
		
		/** テキストボックスをタップしたときのコールバック */
		public void CallbackTextBox(int itemId, int num, TrainerContent trainerContent)
		{
			// Back is blocked while the count dialog is prepared and open; the dialog's pick and
			// close callbacks, or the early exit when no slots remain, unblock it.
			_backInvalidFlag = true;
			
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_baseSerialCardId);
			
			int totalNum = 0;
			float totalRate = 0.0f;
			int totalExp = 0;
			
			// Totals over every other item with a positive count; this item's old count is left
			// out because the dialog's pick replaces it.
			foreach (var data in _useTrainerList)
			{
				if (data.Key != itemId && data.Value > 0)
				{
					WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[data.Key];
					totalExp += (int)itemData.GetEffectValue1() * data.Value;

					totalRate +=  MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, data.Key, data.Value);
					
					totalNum += data.Value;
				}
			}
			
			// Slots left out of 20 once the other items are counted; with none left no dialog
			// opens.
			int maxValue = TRAINER_TOTAL_NUM - totalNum;		// 20人のアイドルを育成するのに、すでに設定された必要人数
			
			if (maxValue > 0)
			{
				int limitMaxValue = 0;
				int freeMaxValue = 0;
				
				// The offered maximum starts as the smaller of the slots left and num;
				// freeMaxValue keeps that value for the skill case below.
				if (maxValue > num)
				{
					limitMaxValue = num;
				}
				else
				{
					limitMaxValue = maxValue;
				}
				freeMaxValue = limitMaxValue;
				
				int baseMaxLevel = (int)cardData.GetBaseMaxLevel();
				// Exp still needed to reach the threshold of the base max level after the card's
				// own exp and the other items; a negative result is clamped to 0.
				int oldMaxExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)cardData.GetRarity(), baseMaxLevel);
				
				int nowRemainExp = oldMaxExp - ((int)cardData.exp + totalExp);
				
				if (nowRemainExp < 0)
				{
					nowRemainExp = 0;
				}
				
				WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[itemId];
				
				int exp = 0;
				
				//選択したアイテムで、現在上限突破可能な最大数量（現在の経験値＋カードの経験値を超えないギリギリのおまかせに必要な育成アイテムの数）
				if (nowRemainExp > 0)
				{
					for (int i = 1; i <= limitMaxValue; i++)
					{
						exp += (int)itemData.GetEffectValue1();
						
						if (exp > nowRemainExp)
						{
							limitMaxValue = i;
							break;
						}
					}
				}
				else
				{
					limitMaxValue = 0;
				}
				
				// With no exp needed, only skill items stay useful. For a skill item on a card
				// whose live skill is below level 10 with a total rate below 100, the maximum
				// becomes what CalcNumNeededToLevelUp returns for freeMaxValue and the missing
				// rate; otherwise it stays 0.
				if (limitMaxValue == 0)
				{
					if (cardData.liveSkillData != null)
					{
						if (itemData.GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
							itemData.GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
							itemData.GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited || 
							itemData.GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
						{
							if (totalRate < 100f && (int)cardData.liveSkillData.level < LIVE_SKILL_LEVEL_MAX)
							{
								limitMaxValue = MemberSingleton<MemberTrainingManager>.instance.CalcNumNeededToLevelUp(cardData, itemData.GetId(), freeMaxValue, 100f - totalRate);
							}
						}
					}
				}
				
				// A new dialog object is instantiated under this view's parent each time, at unit
				// scale and zero position.
				GameObject popupObj = Instantiate(_memberPopupListObject);
				popupObj.transform.parent = transform.parent;
				popupObj.transform.localScale = Vector3.one;
				popupObj.transform.localPosition = Vector3.zero;
				_memberPopupListDialog = popupObj.GetComponent<MemberPopupListDialog>();
				// On a pick, the item's count becomes the chosen number, its exp and (for skill
				// items) its rate are added to the totals captured above, and the preview and plus
				// buttons are refreshed.
				_memberPopupListDialog.Init(limitMaxValue , delegate (int selectNum)
				                            {
					_trainerNumFlag = false;
					_backInvalidFlag = false;
					trainerContent.SetUseCount(selectNum);
					
					SetButtonsEnabled((totalNum + selectNum) > 0);
					
					if (_useTrainerList.ContainsKey(itemId))
					{
						_useTrainerList[itemId] = selectNum;
					}
					else
					{
						_useTrainerList.Add(itemId, selectNum);
					}
					totalExp += ((int)itemData.GetEffectValue1() * selectNum);
					
					if (itemData.GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
						itemData.GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
						itemData.GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited || 
						itemData.GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
					{
						totalRate += MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, itemData.GetId(), selectNum);
					}
					
					SetAfterTrainerData(totalExp, totalRate);
					
					SetTrainerButtonOnOff(cardData, totalRate, totalNum + selectNum);
					
					
				}, delegate ()
				                            {
					_backInvalidFlag = false;
				});
				// Set after Init so the OS back key closes this dialog before anything else.
				_trainerNumFlag = true;
			}
			else
			{
				_backInvalidFlag = false;
			}
		}
		
		/** 並び順ポップアップを選択エリアにタップされた場合 */
		public void OnClickBaseSortButton()
		{
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				// The shared large popup is reused: its content is replaced by a fresh copy of the
				// base sort template, whose radio buttons are rebound because sortFlag is true.
				// Taps reopen after ORDER_TAP_WAIT through SetTapOn.
				Popup popup = _popupTitleL.GetComponent<Popup>();
				popup.height = 600f;
				popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
				
				SetInnerDataOfPopup(popup, _baseMemberSortPopup, 0f, 0f, true);
				
				EventDelegate del = new EventDelegate(this, "OnClickCancelButton");
				del.parameters[0].value = popup;							// popupの値を次のパラメータにセット 
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, del);
				del = new EventDelegate(this, "OnClickDecideButton");
				del.parameters[0].value = popup;							// popupの値を次のパラメータにセット 
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, del);
				popup.Open();
				_popup = popup;
				
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}
		
		public void OnClickBaseOrderButton()
		{
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				// Toggles the saved order: Descending becomes Ascending and any other value
				// becomes Descending. The list is re-sorted at once; the saved data is written
				// when Save runs on back or view end.
				if ((int)sortOrderLocal.trainingBaseOrder == (int)Common.eOrderType.Descending)
				{
					sortOrderLocal.trainingBaseOrder = (int)Common.eOrderType.Ascending;
				}
				else
				{
					sortOrderLocal.trainingBaseOrder = (int)Common.eOrderType.Descending;
				}
				
				SetBaseOrderLabel((int)sortOrderLocal.trainingBaseOrder);
				_trainingBase.FrameScript().SortList((int)sortOrderLocal.sortTrainingBaseAttribute, (int)sortOrderLocal.sortTrainingBaseParameter, (int)sortOrderLocal.trainingBaseOrder);			
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}
		
		/** ソートボタンの振り分け制御 */
		private void SetBaseOrderLabel(int order)
		{
			// Descending shows the descending text; any other value shows the ascending text.
			if (order == (int)Common.eOrderType.Descending)
			{
				_baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040);
			}
			else
			{
				_baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0039);
			}
		}
		
		public void OnClickTrainerSortButton()
		{
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				Popup popup = _popupTitleL.GetComponent<Popup>();
				popup.height = 600f;
				popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
				
				SetInnerDataOfPopup(popup, _trainerMemberSortPopup, 0f, 0f, true);
				
				EventDelegate del = new EventDelegate(this, "OnClickCancelButton");
				del.parameters[0].value = popup;					// popupの値を次のパラメータにセット 
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, del);
				del = new EventDelegate(this, "OnClickDecideButton");
				del.parameters[0].value = popup;					// popupの値を次のパラメータにセット 
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, del);
				popup.Open();
				// Unlike the base sort popup, this one also enables its OK button explicitly after
				// opening.
				popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				_popup = popup;
				
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}
		
		public void OnClickTrainerOrderButton()
		{
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				// Same toggle as the base order, applied to the trainer list's saved order.
				if ((int)sortOrderLocal.trainerOrder == (int)Common.eOrderType.Descending)
				{
					sortOrderLocal.trainerOrder = (int)Common.eOrderType.Ascending;
				}
				else
				{
					sortOrderLocal.trainerOrder = (int)Common.eOrderType.Descending;
				}
				
				SetTrainerOrderLabel((int)sortOrderLocal.trainerOrder);
				_trainingTrainer.FrameScript().SortList((int)sortOrderLocal.sortTrainerAttribute, (int)sortOrderLocal.sortTrainerParameter, (int)sortOrderLocal.trainerOrder);
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}
		
		/** ソートボタンの振り分け制御 */
		private void SetTrainerOrderLabel(int order)
		{
			if (order == (int)Common.eOrderType.Descending)
			{
				_trainerOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040);
			}
			else
			{
				_trainerOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0039);
			}
		}
		
		//-------------------------------------------------------
		
		/** おまかせボタンを押したとき */
		public void OnClickRecommendButton()
		{
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				Popup popup = _popupTitleL.GetComponent<Popup>();
				popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
				
				// 育成中は育成状態で違うものを表示
				if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
				{
					popup.height = 400f;
					
					GameObject innerObj = SetInnerDataOfPopup(popup, _trainingRecommendPopup, 0f, 0f, false);
					_recommendTrainingScript = innerObj.GetComponent<MemberPopupTrainingRecommend>();
					
					_checkButton = _recommendTrainingScript.GetCheckButton();
					_checkButton.Init();
					_checkButton.SetButtonListOn();
					_checkButton.SetButtonOnOff(1);
					_checkButton.SetButtonOnOff(3);
					
					EventDelegate del = new EventDelegate(this, "OnClickCancelButton");
					del.parameters[0].value = popup;                      // popupの値を次のパラメータにセット 
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, del);
					del = new EventDelegate(this, "OnClickDecideRecommendButton");
					del.parameters[0].value = popup;                      // popupの値を次のパラメータにセット 
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, del);
					popup.Open();
					popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
					_popup = popup;
				}
				else
				{
					popup.height = 520f;
					GameObject innerObj = SetInnerDataOfPopup(popup, _trainerRecommendPopup, 0f, 0f, false);
					_recommendTrainerScript = innerObj.GetComponent<MemberPopupTrainerRecommend>();
					
					_checkButton = _recommendTrainerScript.GetCheckButton();
					_checkButton.Init();
					
					EventDelegate del = new EventDelegate(this, "OnClickCancelButton");
					del.parameters[0].value = popup;                      // popupの値を次のパラメータにセット 
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, del);
					del = new EventDelegate(this, "OnClickDecideRecommendButton");
					del.parameters[0].value = popup;                      // popupの値を次のパラメータにセット 
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, del);
					popup.Open();
					popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
					_popup = popup;
				}
				
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}
		
		/// <summary>
		/// Inserts or overwrites the count for an item; the recommend routine uses it both when
		/// storing picks and when giving units back.
		/// </summary>
		private void SetUseTrainerList(int itemId, int num)
		{
			if (_useTrainerList.ContainsKey(itemId))
			{
				_useTrainerList[itemId] = num;
			}
			else
			{
				_useTrainerList.Add(itemId, num);
			}
		}
		
		/** 育成開始ボタンを押したとき */
		public void OnClickTrainingConfirmButton()
		{
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				// Card mode fills the confirm content with the chosen serials and their highest
				// rarity before the popup opens.
				if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
				{
					_trainingConfirmScript.SetConfirmPopup(_selectedSerialList);
					_trainingConfirmScript.SetMaxRarity(_trainingData.maxRarity);
				}
				
				_confirmPopup = _popupTitleL.GetComponent<Popup>();
				_confirmPopup.height = 600f;
				_confirmPopup.buttonType = Popup.eButtonType.OK_CANCEL;
				
				if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
				{
					GameObject innerObj = SetInnerDataOfPopup(_confirmPopup, _trainingConfirmPopup, 0f, 0f, false);
					MemberPopupTrainingConfirm trainingConfirmPopupScript = innerObj.GetComponent<MemberPopupTrainingConfirm>();
					trainingConfirmPopupScript.CallbackCheckButton = ConfirmCheckCallback;
					// Card mode removes any after-open callback left from an earlier item confirm.
					_confirmPopup.RemoveCallbackFuncAfterOpeningPopup();
					_trainerUseFlag = false;
				}
				else
				{
					GameObject innerObj = SetInnerDataOfPopup(_confirmPopup, _trainerConfirmPopup, 0f, 0f, false);
					_trainerConfirmScript = innerObj.GetComponent<MemberPopupTrainerConfirm>();
					// Item mode builds the confirm plate only after the popup has opened, through
					// CreateTrainerConfirmPopup.
					_confirmPopup.SetCallbackFuncAfterOpningPopup(CreateTrainerConfirmPopup);
					_trainerUseFlag = true;
				}
				
				
				EventDelegate del = new EventDelegate(this, "OnClickCancelButton");
				del.parameters[0].value = _confirmPopup;			// popupの値を次のパラメータにセット 
				_confirmPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, del);
				del = new EventDelegate(this, "OnClickTrainingDecideButton");
				del.parameters[0].value = _confirmPopup;			// popupの値を次のパラメータにセット 
				_confirmPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, del);
				_confirmPopup.Open();
				
				if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
				{
					// With a highest rarity of 3 or more OK starts disabled until the checkbox is
					// ticked; a highest rarity of 2 leaves OK enabled.
					if (_trainingData.maxRarity >= CONFIRM_CHECKBOX_RARITY)
					{
						_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
					}
					else
					{
						_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
					}
				}
				else
				{
					_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				}
				
				_popup = _confirmPopup;
				
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}
		
		private void CreateTrainerConfirmPopup()
		{
			_trainerConfirmScript.CreateConfirmPopup(_downloadManager);
			_trainerConfirmScript.SetConfirmTrainerPopup(_useTrainerList);
		}
		
		/** 初期化ボタンを押したとき */
		public void OnClickClearButton()
		{
			// Card mode drops picks, masks and preview values; item mode clears the counts. Both
			// disable clear and train.
			if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
			{
				_trainingTrainer.FrameScript().SetMaskClear();
				for (int num = 0; num < _selectedNum; num++)
				{
					_selectedIndexList[num] = 0;
					_selectedSerialList[num] = 0;
				}
				_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
				_selectedNum = 0;
				SetAfterData();
			}
			else
			{
				_useTrainerList.Clear();
				_trainingTrainer.SetClearList();
			}
			
			SetButtonsEnabled(false);
		}
		
		/** ベース選択に戻る */
		public void OnClickReturnBaseSelect()
		{
			if (_tapOnFlag)
			{
				_tapOnFlag = false;
				// The result slides out; its out-callback opens the trainer screen for the same
				// base card.
				_viewInOutRightResult.PlayOutAnimation();
			}
		}
		
		private void SetButtonsEnabled(bool isEnabled)
		{
			_clearButton.isEnabled = isEnabled;
			_trainingButton.isEnabled = isEnabled;
		}
		
		/** ポップアップ制御ユーティリティ */
		private GameObject SetInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY, bool sortFlag)
		{
			// Removes the old content, instantiates a copy of the template so the template itself
			// stays untouched, and places it at posX, posY. For sort popups the sort script of the
			// current sub-screen is rebound to the copy, so decide reads the copy's radio buttons.
			popup.RemoveChild();
			
			GameObject innerObj = Instantiate(basePopup);
			innerObj.SetActive(true);
			Vector3 innerPos = innerObj.transform.localPosition;
			innerPos.x = posX;
			innerPos.y = posY;
			innerObj.transform.localPosition = innerPos;
			
			if (sortFlag)
			{
				switch (_trainingState)
				{
					case (int)eTrainingState.Base_Select:
						CreateBaseSortScript(innerObj);
						break;
						
					case (int)eTrainingState.Trainer_Select:
						CreateTrainerSortScript(innerObj);
						break;
				}
			}
			
			popup.AddChild(innerObj, 0f, 0f);
			
			return innerObj;
		}

		/** ベースカードのソートポップアップ */
		private void CreateBaseSortScript(GameObject sortPopupObject)
		{
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			
			// Base sort uses the Training sort type; its radio buttons start from the saved base
			// attribute and parameter.
			_baseMemberSortScript = sortPopupObject.GetComponent<MemberPopupSort>();
			_baseMemberSortScript.sortType = (int)Common.eSortType.Training;
			_baseMemberSortScript.CreatePopupColumn();
			_baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
			_baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();
			
			_baseAttributeRadioButton.Init((int)sortOrderLocal.sortTrainingBaseAttribute);
			_baseParameterRadioButton.Init((int)sortOrderLocal.sortTrainingBaseParameter);
		}
		
		/** 育成カードのソートポップアップ */
		private void CreateTrainerSortScript(GameObject sortPopupObject)
		{
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			
			// Trainer sort uses the TrainingByPartner sort type and the saved trainer attribute
			// and parameter.
			_trainerMemberSortScript = sortPopupObject.GetComponent<MemberPopupSort>();
			_trainerMemberSortScript.sortType = (int)Common.eSortType.TrainingByPartner;
			_trainerMemberSortScript.CreatePopupColumn();
			_trainerParameterRadioButton = _trainerMemberSortScript.GetParameterRadioButton();
			_trainerAttributeRadioButton = _trainerMemberSortScript.GetAttributeRadioButton();
			
			_trainerAttributeRadioButton.Init((int)sortOrderLocal.sortTrainerAttribute);
			_trainerParameterRadioButton.Init((int)sortOrderLocal.sortTrainerParameter);
		}
		
		private void OnClickCancelButton(Popup popup)
		{
			// The item plate is cleared only when the last confirm was built for items. The rest
			// waits until the close finishes: OK is re-enabled and the stored popup's callbacks
			// are removed.
			if (_trainerUseFlag)
			{
				_trainerConfirmScript.ClearPlate();
			}
			popup.Close();
			popup.SetCallbackFuncAfterClosingPopup(delegate ()
			                                       {
				popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				_popup.RemoveAllCallbackFunc();
				_popup = null;
			});
		}
		
		private void OnClickDecideRecommendButton(Popup popup)
		{
			bool showDialog = false;
			
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_baseSerialCardId);
			if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
			{
				int baseMaxLevel = (int)cardData.GetBaseMaxLevel();
				// At the base max level only skill can rise, so the recommender is told to pick
				// skill cards only.
				if (baseMaxLevel == (int)cardData.level)
				{
					_recommendTrainingScript.skillOnlyFlag = true;
				}
				else
				{
					_recommendTrainingScript.skillOnlyFlag = false;
				}
				
				LocalData.MemberSortOrderData sortOrder = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
				// Recommendations follow the trainer list's saved attribute filter.
				_recommendTrainingScript.attribute = (int)sortOrder.sortTrainerAttribute;
				
				List<bool> checkters = _checkButton.GetButtonOnOffList();
				
				int[] array = _recommendTrainingScript.GetRecommend(checkters, _baseSerialCardId);
				
				// Earlier serials are zeroed before refilling; the index list is left as it was.
				int num = 0;
				bool isMax = false;
				// サポカをクリアする
				for (int i = num; i < _selectedSerialList.Length; i++)
				{
					_selectedSerialList[i] = 0;
				}
				// Before each positive serial the preview is recomputed from those added so far.
				// The walk stops once the level cap is reached unless only skill matters, and
				// stops at the cap when no skill can rise; at the cap with a skill, cards without
				// a live skill are skipped. E.g. if A and B together reach the cap, C is checked
				// with A and B in place and the walk stops before adding it.
				for (int j = 0; j < array.Length; j++)
				{
					if (array[j] > 0)
					{
						SetAfterData();
						isMax = true;
						if (!_recommendTrainingScript.skillOnlyFlag && _trainingData.levelMax)
						{
							break;
						}
						else if (_trainingData.levelMax && (!_trainingData.skillFlag || _trainingData.skillLevelUpRate >= 100f))
						{
							break;
						}
						else
						{
							if (isMax && _trainingData.levelMax && _trainingData.skillFlag)
							{
								WorkCardData.CardData recommendCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(array[j]);
								if (recommendCardData.liveSkillData == null)
								{
									continue;
								}
							}
							
							_selectedSerialList[num] = array[j];
							num++;
						}
					}
				}
				_selectedNum = num;
				
				SetAfterData();
				_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
				
				// Masks follow the same rule as SetMaskAllCardIcons except that SetMaskNormal is
				// not applied here; an empty result also queues a notice.
				if (_selectedNum > 0)
				{
					if (_selectedNum == TRAINER_TOTAL_NUM || (_trainingData.levelMax && (!_trainingData.skillFlag || _trainingData.skillLevelUpRate >= 100f)))
					{
						_trainingTrainer.FrameScript().SetMaskAll(_selectedSerialList);
					}
					else
					{
						_trainingTrainer.FrameScript().SetMaskClear();
					}
					
				}
				else
				{
					if (_trainingData.levelMax && (!_trainingData.skillFlag || _trainingData.skillLevelUpRate >= 100f))
					{
						_trainingTrainer.FrameScript().SetMaskAll(_selectedSerialList);
					}
					else
					{
						_trainingTrainer.FrameScript().SetMaskClear();
					}
					// Nothing was chosen, so a notice opens once the recommend popup is closed.
					showDialog = true;
				}
				SetButtonsEnabled(_selectedNum > 0);
				CheckPartnerMask();
			}
			else
			{
				// Item mode: counts are cleared, the recommender orders the owned items, and
				// counts are filled until the exp to the base max level (and, when wanted, a skill
				// rate of 100) is covered or 20 units are used.
				_trainingTrainer.SetClearList();
				
				Dictionary<int, int> recommendList = new Dictionary<int, int>();
				List<WorkItemData.ItemData> workItemDataList = _trainingTrainer.GetWorkItemDataList();
				List<WorkItemData.ItemData> recommendItemDataList = _recommendTrainerScript.GetRecommendTrainer(workItemDataList);

				int baseMaxLevel = (int)cardData.GetBaseMaxLevel();
				int oldMaxExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)cardData.GetRarity(), baseMaxLevel);

				bool skillCheck = false;
				bool expCheck = false;
				
				// Skill is pursued only when the card has a live skill below level 10 and the
				// SkillNone check is off.
				if (cardData.liveSkillData != null)
				{
					if ((int)cardData.liveSkillData.level < LIVE_SKILL_LEVEL_MAX)
					{
						List<bool> checkList = _recommendTrainerScript.GetCheckButton().GetButtonOnOffList();
						
						if (!checkList[(int)MemberPopupTrainerRecommend.eCheckButtonType.SkillNone])
						{
							skillCheck = true;
						}
					}
				}
				
				// Exp already at or past the base max level's threshold counts as covered from the
				// start.
				int remainExp = oldMaxExp - (int)cardData.exp;
				
				if (remainExp <= 0)
				{
					remainExp = 0;
					expCheck = true;
				}
				
				int current = 0;
				int num = 0;	// 確認用の変数
				float totalRate = 0.0f;
				bool isMax = false;
				
				// With no exp left to gain and no skill to pursue, nothing is picked.
				if (remainExp > 0 || skillCheck)
				{
					for (int i = 0; i < recommendItemDataList.Count; i++)
					{
						if (num >= TRAINER_TOTAL_NUM)
						{
							break;
						}
						int itemCount = 0;
						
						// Once exp is covered, only skill items are considered.
						if (expCheck)
						{
							if (recommendItemDataList[i].GetEffectType1() != (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp && 
								recommendItemDataList[i].GetEffectType2() != (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp && 
								recommendItemDataList[i].GetEffectType1() != (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited && 
								recommendItemDataList[i].GetEffectType2() != (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
							{
								continue;
							}
						}
						
						// Below the base max level the walk ends as soon as exp is covered.
						if ((int)cardData.level < (int)cardData.GetBaseMaxLevel())
						{
							if (expCheck)
							{
								break;
							}
						}
						
						int reachNum = 0;
						
						// 育成状態からの上限到達摘め込み（スキル上昇機能）
						if (recommendItemDataList[i].GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
							recommendItemDataList[i].GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
							recommendItemDataList[i].GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited || 
							recommendItemDataList[i].GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
						{
							if ((int)cardData.level == (int)cardData.GetBaseMaxLevel())
							{
								reachNum = MemberSingleton<MemberTrainingManager>.instance.CalcNumNeededToLevelUp(cardData, recommendItemDataList[i].GetId(), recommendItemDataList[i].num, 100f - totalRate);
								
								int nowTotalNum = num;
								num += reachNum;
								itemCount += reachNum;
								
								if (num >= TRAINER_TOTAL_NUM)
								{
									num = TRAINER_TOTAL_NUM;
									itemCount = num - nowTotalNum;
									isMax = true;
								}
								
								totalRate += MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, recommendItemDataList[i].GetId(), itemCount);
								
								current += (int)recommendItemDataList[i].GetEffectValue1() * itemCount;
								
								if (current >= remainExp)
								{
									expCheck = true;
									
									// When skill is wanted and the rate reaches 100 at the base
									// max level, and this item is worth more than the previous
									// one, earlier items give back one unit at a time while the
									// surplus above 100 still covers one unit's rate; each
									// subtracted rate is rounded up.
									if (skillCheck)
									{
										if (totalRate >= 100f)
										{
											isMax = true;
											if ((int)cardData.level == (int)cardData.GetBaseMaxLevel())
											{
												if (i > 0)
												{
													if ((int)recommendItemDataList[i].GetEffectValue1() > (int)recommendItemDataList[i - 1].GetEffectValue1())
													{
														for (int j = (i - 1); j >= 0; j--)
														{
															if (recommendList.ContainsKey(recommendItemDataList[j].GetId()))
															{
																while (recommendList[recommendItemDataList[j].GetId()] > 0)
																{
																	float checkOverRate = totalRate - 100f;
																	if (checkOverRate >= MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, recommendItemDataList[j].GetId(), 1))
																	{
																		totalRate -= Mathf.CeilToInt(MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, recommendItemDataList[j].GetId(), 1));
																		recommendList[recommendItemDataList[j].GetId()]--;
																		SetUseTrainerList(recommendItemDataList[j].GetId(), recommendList[recommendItemDataList[j].GetId()]);
																		num--;
																	}
																	else
																	{
																		break;
																	}
																}
															}
														}
													}
												}
											}
										}
									}
									else
									{
										isMax = true;
									}
									
								}
							}
						}
						
						// Otherwise single units are taken after the reachNum already counted,
						// adding exp and, for skill items, rate, until exp is covered (plus a rate
						// of 100 when skill is wanted) or 20 units are used. Once exp is covered
						// no more units are added, though the loop keeps checking.
						if (!isMax)
						{
							for (int k = reachNum + 1; k <= recommendItemDataList[i].num; k++)
							{
								if (current < remainExp)
								{
									current += (int)recommendItemDataList[i].GetEffectValue1();
									
									if (recommendItemDataList[i].GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
										recommendItemDataList[i].GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
										recommendItemDataList[i].GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited || 
										recommendItemDataList[i].GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
									{
										totalRate += MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, recommendItemDataList[i].GetId(), 1);
									}
									
									itemCount++;
									num++;
									
									if (current >= remainExp)
									{
										expCheck = true;
										
										if (skillCheck)
										{
											if (totalRate >= 100f)
											{
												isMax = true;
												break;
											}
										}
										else
										{
											isMax = true;
											break;
										}
									}
									
									if (num >= TRAINER_TOTAL_NUM)
									{
										isMax = true;
										break;
									}
								}
								else
								{
									if (current >= remainExp)
									{
										expCheck = true;
										
										if (skillCheck)
										{
											if (totalRate >= 100f)
											{
												isMax = true;
												break;
											}
										}
										else
										{
											isMax = true;
											break;
										}
									}
								}
							}
						}
						
						// Trim when exp is covered below the cap: needing 250, two earlier units
						// worth 100 and one unit worth 500 make 700; surplus 450 removes one
						// earlier unit (600), surplus 350 removes the other (500), and with none
						// of that item left only the 500 unit remains.
						if (i > 0 && (int)recommendItemDataList[i].GetEffectValue1() > (int)recommendItemDataList[i - 1].GetEffectValue1()
						    && (int)cardData.level < (int)cardData.GetBaseMaxLevel() && expCheck)
						{
							for (int j = (i - 1); j >= 0; j--)
							{
								if (recommendList.ContainsKey(recommendItemDataList[j].GetId()))
								{
									while (recommendList[recommendItemDataList[j].GetId()] > 0)
									{
										int checkOver = current - remainExp;
										if (checkOver >= (int)recommendItemDataList[j].GetEffectValue1())
										{
											recommendList[recommendItemDataList[j].GetId()]--;
											SetUseTrainerList(recommendItemDataList[j].GetId(), recommendList[recommendItemDataList[j].GetId()]);
											current -= (int)recommendItemDataList[j].GetEffectValue1();
											
											if (recommendItemDataList[j].GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
												recommendItemDataList[j].GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUp || 
												recommendItemDataList[j].GetEffectType1() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited || 
												recommendItemDataList[j].GetEffectType2() == (int)MemberPartyInfo.eMemberTrainerTrainingEffect.AuditionSkillPercentUpLimited)
											{
												totalRate -= MemberSingleton<MemberTrainingManager>.instance.CalcSkillLevelRateByNormalTrainer(cardData, recommendItemDataList[j].GetId(), 1);
											}
											
											num--;
										}
										else
										{
											break;
										}
									}
								}
							}
						}
						
						// Every item reached is recorded, even with 0 units, so clear and train
						// enable whenever any item was walked.
						recommendList.Add(recommendItemDataList[i].GetId(), itemCount);
						SetUseTrainerList(recommendItemDataList[i].GetId(), itemCount);
						
						if (isMax)
						{
							break;
						}
					}
				}
				
				// The rate is rounded up before the preview and plus buttons are set.
				SetAfterTrainerData(current, Mathf.CeilToInt(totalRate));
				SetTrainerButtonOnOff(cardData, Mathf.CeilToInt(totalRate), num);
				
				if (recommendList.Count > 0)
				{
					_trainingTrainer.SetRecommendList(recommendList);
				}
				SetButtonsEnabled(recommendList.Count > 0);
			}
			// The recommend popup closes before any notice opens.
			popup.Close();
			_popup.RemoveAllCallbackFunc();
			_popup = null;
			
			if (showDialog)
			{
				MasterDataManager mdManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				string title = mdManager.GetStaticText(StaticText.TextId.Idle0129);
				string message = mdManager.GetStaticText(StaticText.TextId.Idle0130);
				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, message, Popup.eButtonType.OK);
			}
		}
		
		private void OnClickDecideButton(Popup popup)
		{
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			
			// Applies the radio choices to the current list and stores them in the saved sort
			// data; the order stays as saved.
			switch (_trainingState)
			{
				case (int)eTrainingState.Base_Select:
					_trainingBase.FrameScript().SortList(_baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, (int)sortOrderLocal.trainingBaseOrder);
					sortOrderLocal.sortTrainingBaseAttribute = _baseAttributeRadioButton.selectIndex;
					sortOrderLocal.sortTrainingBaseParameter = _baseParameterRadioButton.selectIndex;
					MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);
					break;
					
				case (int)eTrainingState.Trainer_Select:
					_trainingTrainer.FrameScript().SortList(_trainerAttributeRadioButton.selectIndex, _trainerParameterRadioButton.selectIndex, (int)sortOrderLocal.trainerOrder);
					// Changing the trainer attribute filter drops all chosen cards, their masks
					// and the preview values.
					if ((int)sortOrderLocal.sortTrainerAttribute != _trainerAttributeRadioButton.selectIndex)
					{
						// 属性が変わった場合は選択状態をクリアする
						_trainingTrainer.FrameScript().SetMaskClear();
						for (int num = 0; num < _selectedNum; num++)
						{
							_selectedIndexList[num] = 0;
							_selectedSerialList[num] = 0;
						}
						_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
						_selectedNum = 0;
						SetAfterData();
						SetButtonsEnabled(false);
						CheckPartnerMask();
					}
					sortOrderLocal.sortTrainerAttribute = _trainerAttributeRadioButton.selectIndex;
					sortOrderLocal.sortTrainerParameter = _trainerParameterRadioButton.selectIndex;
					MemberSingleton<MemberListManager>.instance.SetSortLabel(_trainerSortLabel, _trainerParameterRadioButton.selectIndex);
					break;
			}
			popup.Close();
			_popup.RemoveAllCallbackFunc();
			_popup = null;
		}
		
		private void OnClickTrainingDecideButton(Popup popup)
		{
			// Back stays blocked through the request and the view change.
			_backInvalidFlag = true;
			popup.Close();
			_popup.RemoveAllCallbackFunc();
			_popup = null;
			
			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			
			// Values before training: params 0 to 3 are stored as hp, vocal, dance and visual, and
			// the skill level only when the live skill id is above Non. InitViewing reads these
			// back on the result screen.
			temp.serialId = _baseSerialCardId;
			
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_baseSerialCardId);
			
			temp.charaId = cardData.GetCharaId();
			temp.level = cardData.level;
			temp.exp = cardData.exp;
			temp.hp = cardData.GetParam(0);
			temp.vocal = cardData.GetParam(1);
			temp.dance = cardData.GetParam(2);
			temp.visual = cardData.GetParam(3);
			
			if ((int)cardData.GetLiveSkillId() > (int)MemberLiveInfo.eLiveSkillId.Non)
			{
				temp.beforeSkillLevel = cardData.liveSkillData.level;
			}
			
			if (_idolTrainerStatus == (int)MemberTrainingBase.eTrainingMode.Idol)
			{
				StartCoroutine(StartLoad());
			}
			else
			{
				StartCoroutine(StartTrainerLoad());
			}
		}
		
		/** 育成API(アイドル基準) */
		private IEnumerator StartLoad()
		{
			// Sends the full 20-entry serial array, zeros included, and records card mode in
			// TempData so Start restores the mode later.
			_trainingTask = new MemberTrainingTask();
			_trainingTask.SetParameter(_baseSerialCardId, _selectedSerialList);
			SingletonMonoBehaviour<TempData>.instance.trainingTemp.trainingMode = TempData.TrainingTempData.eTrainingMode.Idol;
			
			yield return StartCoroutine(NetworkManager.Connect(_trainingTask, CallbackSuccess, CallbackLoad));
		}
		
		/** 育成API(サポーター基準) */
		private IEnumerator StartTrainerLoad()
		{
			// Sends the item counts, zero entries included, and records item mode in TempData.
			_trainingTrainerTask = new MemberTrainingTrainerTask();
			_trainingTrainerTask.SetParameter(_baseSerialCardId, _useTrainerList);
			SingletonMonoBehaviour<TempData>.instance.trainingTemp.trainingMode = TempData.TrainingTempData.eTrainingMode.Trainer;
			
			yield return StartCoroutine(NetworkManager.Connect(_trainingTrainerTask, CallbackSuccess, CallbackLoad));
		}
		
		private void CallbackSuccess(NetworkTask.ResultCode resultCode)
		{
			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			// Setting the result status is what makes the next start of this view open on the
			// result screen.
			temp.status = TEMP_STATUS_RESULT;
			
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Training_Anim);
		}
		
		private void CallbackLoad(NetworkTask.ResultCode error)
		{
		}

		private void SetTrainingSelectScene()
		{
			// 戻ってきた時に、リストの選択状態がベースカードと同一の選択状態にする
			if (_baseSerialCardId == 0)
			{
				TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
				_baseSerialCardId = (int)temp.serialId;
			}
			
			_baseMemberSelect.SetActive(false);
			_trainerMemberSelect.SetActive(true);
			_resultTraining.SetActive(false);
			_trainingTrainer.SetBaseCard(_baseSerialCardId);
			_trainingState = (int)eTrainingState.Trainer_Select;
			SetTrainingPartnerTitleBar();
			
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_trainerSortLabel, (int)sortOrderLocal.sortTrainerParameter);
			_backInvalidFlag = false;
			
			// Any character voice from the result screen is stopped on entering the trainer
			// screen.
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			// Preview and masks are recomputed for the current picks; taps reopen only at the end,
			// after all state is set.
			SetAfterData();
			CheckPartnerMask();
			
			_tapOnFlag = true;
		}
		
		/** ベース選択へ戻る */
		private void SetBaseSelectScene()
		{
			// Full reset back to base selection: card picks, masks, item counts, mode (back to
			// card mode), buttons, preview and TempData's card values; the base list is then
			// re-sorted from saved settings.
			_baseMemberSelect.SetActive(true);
			_trainerMemberSelect.SetActive(false);
			_resultTraining.SetActive(false);
			_baseCardIcon.ResetCardState();
			_trainingState = (int)eTrainingState.Base_Select;
			_trainingTrainer.FrameScript().SetMaskClear();
			for (int num = 0; num < _selectedNum; num++)
			{
				_selectedIndexList[num] = 0;
				_selectedSerialList[num] = 0;
			}
			_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
			_selectedNum = 0;
			_trainingTrainer.SetIdolPanel(-1);
			_idolTrainerStatus = (int)MemberTrainingBase.eTrainingMode.Idol;
			_trainingTrainer.SetClearList();
			SetButtonsEnabled(false);
			_backInvalidFlag = false;
			SetAfterData();
			SetTrainingBaseTitleBar();

			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			temp.ResetCard();
			
			MemberSingleton<MemberListManager>.instance.listType = (int)MemberListManager.eListType.Train;
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

			MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, (int)sortOrderLocal.sortTrainingBaseParameter);
			_trainingBase.FrameScript().SortList((int)sortOrderLocal.sortTrainingBaseAttribute, (int)sortOrderLocal.sortTrainingBaseParameter, (int)sortOrderLocal.trainingBaseOrder);
			SetBaseOrderLabel((int)sortOrderLocal.trainingBaseOrder);
			
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			
			_tapOnFlag = true;
		}

		/** 育成結果画面からベース画面へ */
		private void SetBaseSelectFromResult()
		{
			// Goes from the result screen straight to base selection, clearing card picks and
			// masks but not the item counts or the mode.
			_baseMemberSelect.SetActive(true);
			_resultTraining.SetActive(false);
			_resultTraining.SetActive(false);
			_trainingState = (int)eTrainingState.Base_Select;
			_trainingTrainer.FrameScript().SetMaskClear();
			for (int num = 0; num < _selectedNum; num++)
			{
				_selectedIndexList[num] = 0;
				_selectedSerialList[num] = 0;								
			}
			_trainingTrainer.FrameScript().SetCircleNum(_selectedSerialList);
			_selectedNum = 0;
			SetTrainingBaseTitleBar();
			
			MemberSingleton<MemberListManager>.instance.listType = (int)MemberListManager.eListType.Train;
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, (int)sortOrderLocal.sortTrainingBaseParameter);
			SetBaseOrderLabel((int)sortOrderLocal.trainingBaseOrder);
			_trainingBase.FrameScript().SortList((int)sortOrderLocal.sortTrainingBaseAttribute, (int)sortOrderLocal.sortTrainingBaseParameter, (int)sortOrderLocal.trainingBaseOrder);
			
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			_backInvalidFlag = false;
			_tapOnFlag = true;
		}
		
		/** サポートパネルのデータ更新 */
		private void SetAfterTrainerData(int totalExp, float totalRate)
		{
			// Item-mode preview from summed exp and rate; skillLevelUpRate is overwritten with
			// GetSkillUpLimitRate of the rate, and levelMax is cached for SetTrainerButtonOnOff.
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_baseSerialCardId);
			_trainingData = MemberSingleton<MemberTrainingManager>.instance.CalcTrainingTrainerAfterData(cardData, totalExp, totalRate);
			_trainingData.skillLevelUpRate = MemberSingleton<MemberTrainingManager>.instance.GetSkillUpLimitRate(totalRate);
			_trainingTrainer.SetAfterData(_trainingData, cardData);
			_levelMaxFlag = _trainingData.levelMax;
		}
		
		/** サポートカードからの育成のデータセット */
		private void SetAfterData()
		{
			// Card-mode preview computed from the whole selection array.
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_baseSerialCardId);
			_trainingData = MemberSingleton<MemberTrainingManager>.instance.CalcTrainingAfterData(cardData, _selectedSerialList);
			_trainingTrainer.SetAfterData(_trainingData, cardData);
			_levelMaxFlag = _trainingData.levelMax;
		}
		
		private void SetTrainerButtonOnOff(WorkCardData.CardData cardData, float totalRate, int totalNum)
		{
			// 最大人数で上限値に達していたらボタンOFF
			// 最大人数以下で上限値に達していたらスキルのみボタンON。
			// 上限値に達していなければ全ボタンON
			if (TRAINER_TOTAL_NUM <= totalNum)
			{
				_trainingTrainer.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.All_Off);
			}
			else
			{
				if (_levelMaxFlag)
				{
					if (cardData.liveSkillData != null)
					{
						if ((int)cardData.liveSkillData.level < LIVE_SKILL_LEVEL_MAX)
						{
							if (totalRate >= 100.0f)
							{
								_trainingTrainer.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.All_Off);
							}
							else
							{
								_trainingTrainer.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.Non_Skill_Off);
							}
						}
						else
						{
							_trainingTrainer.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.All_Off);
						}
					}
					else
					{
						_trainingTrainer.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.All_Off);
					}
				}
				else
				{
					_trainingTrainer.SetButtonOnOff(MemberUseTrainerList.ePlusOffOn.All_On);
				}
			}
		}

		private void SetTrainingBaseTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0048));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0049));
		}
		
		private void SetTrainingPartnerTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0097));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0098));
		}
		
		private void SetTrainingResultTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0060));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0099));
		}
		
		/** 選択後の特殊なマスク表示状態の確認 */
		private void CheckPartnerMask()
		{
			// Unlike SetMaskAllCardIcons this never clears masks and ignores the 20-card count; at
			// the cap SetMaskAll and then SetMaskNormal can both apply.
			if (_trainingData.levelMax && (!_trainingData.skillFlag || _trainingData.skillLevelUpRate >= 100f))
			{
				_trainingTrainer.FrameScript().SetMaskAll(_selectedSerialList);
			}
			if (_trainingData.levelMax)
			{
				_trainingTrainer.FrameScript().SetMaskNormal();
			}
		}
		
		//====================================================================================================
		/*
        *  オーバーライドメソッド
		*/
		//====================================================================================================
		
		/** バックボタンを押したとき */
		public override void OnClickBackButton()
		{
			// Base selection goes to member top. The trainer screen saves the sort data and slides
			// both halves out, whose callback resets to base selection. The result screen slides
			// out, whose callback opens the trainer screen. The flags are set first so repeated
			// presses are ignored.
			if (_backInvalidFlag != true)
			{
				if (_tapOnFlag)
				{
					switch (_trainingState)
					{
						case (int)eTrainingState.Base_Select:
							ChangeViewMemberTop();
							break;
							
						case (int)eTrainingState.Trainer_Select:
							LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
							sortOrderLocal.Save();
							_backInvalidFlag = true;
							_tapOnFlag = false;
							_viewInOutRightTrainer.PlayOutAnimation();
							_viewInOutLeftTrainer.PlayOutAnimation();
							break;
							
						case (int)eTrainingState.Training_Result:
							_backInvalidFlag = true;
							_tapOnFlag = false;
							_viewInOutRightResult.PlayOutAnimation();
							break;
					}
				}
			}
		}
		
		/** 画面遷移前処理 */
		public override void PrepareEndView()
		{
			LocalData.MemberSortOrderData sortOrderLocal = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			sortOrderLocal.Save();
			
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			
			// Replacing the out-callbacks here makes the next out-animation release resources
			// instead of switching sub-screen.
			EventDelegate finishedWork = new EventDelegate(this, "FinishSceneOutAnime");
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			switch (_trainingState)
			{
				case (int)eTrainingState.Base_Select:
					_viewInOutRightBase.SetOutCallBack(finishedWork);
					_viewInOutRightBase.PlayOutAnimation();
					break;
					
				case (int)eTrainingState.Trainer_Select:
					_viewInOutRightTrainer.SetOutCallBack(finishedWork);
					_viewInOutRightTrainer.PlayOutAnimation();
					_viewInOutLeftTrainer.PlayOutAnimation();
					break;
					
				case (int)eTrainingState.Training_Result:
					_viewInOutRightResult.SetOutCallBack(finishedWork);
					_viewInOutRightResult.PlayOutAnimation();
					_trainingResult.StopGaugeUpSe();
					break;
			}
		}
		
		public override void FinishLoadFadeIn()
		{
			// Atlases loaded in FinishLoad are unloaded before the base fade-in handling.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
			base.FinishLoadFadeIn();
		}
		
		/** シーンアウトアニメ終了 */
		private void FinishSceneOutAnime()
		{
			ReleaseUnloadResourceList();
		}
		
		private void FinishSceneFromBase()
		{
			// Opens the trainer screen, shortens the title bar and slides both halves in.
			SetTrainingSelectScene();
			SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);
			_viewInOutRightTrainer.PlayInAnimation();
			_viewInOutLeftTrainer.PlayInAnimation();
		}
		
		private void FinishSceneFromTrainer()
		{
			// Resets to base selection, restores the normal title bar and slides the base list in.
			SetBaseSelectScene();
			SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Normal);
			_viewInOutRightBase.PlayInAnimation();
		}
		
		private void FinishSceneFromResult()
		{
			SetTrainingSelectScene();
			_trainingResult.StopGaugeUpSe();
			SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);
			_viewInOutRightTrainer.PlayInAnimation();
			_viewInOutLeftTrainer.PlayInAnimation();
		}
		
		private void FinishSceneInResult()
		{
			TempData.TrainingTempData temp = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			
			// The voice plays only when the comment entry for key (charaId, 1, 1) has isVoice; the
			// gauge animation starts either way and back is unblocked.
			ulong mKey = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey((int)temp.charaId, 1, 1);
			
			MasterCardComments.CardComments cardComment = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get(mKey);
			if (cardComment.isVoice)
			{
				SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoice((int)temp.charaId);
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara((int)temp.charaId, SoundDefine.eCharaVoiceCueId.Etc_Lesson, false);
			}
			
			_trainingResult.SetGaugeUpAnim();
			_backInvalidFlag = false;
		}
		
		private void FinishSceneStart()
		{
			_backInvalidFlag = false;
			// Clearing the in-callback means later slides of the base list, when returning from
			// the trainer screen, do not call this again.
			_viewInOutRightBase.SetInCallBack(null);
		}
		
		public override void OnPushOsBackKey()
		{
			if (_isTutorial)
			{
				return;
			}
			
			// Base handling runs first; then the innermost open item is closed: the count dialog,
			// else a popup (the detail popup through the base close), else the screen-level back.
			if (!_backInvalidFlag && _tapOnFlag)
			{
				base.OnPushOsBackKey();
				
				if (_trainerNumFlag)
				{
					_memberPopupListDialog.BackClose();
					_trainerNumFlag = false;
				}
				else if (_popup != null)
				{
					if (_detailPopupOnFlag)
					{
						base.OnClickCloseButton(_popup);
					}
					else
					{
						_popup.Close();
						_popup.RemoveAllCallbackFunc();
						_popup = null;
					}
				}
				else
				{
					OnClickBackButton();
				}
			}
		}
		
		/** 「詳細」を開く */
		public void CallbackOnClickPress(int cardIndex, int serialId, ViewBase memberTrainingType, eTrainingState type)
		{
			// Requires popups allowed and taps open; taps are locked before the detail opens, and
			// CallbackSetFlag, when set, receives false.
			if(_popupOnOffFlag && _tapOnFlag)
			{
				_tapOnFlag = false;
				
				if(CallbackSetFlag != null)
				{
					CallbackSetFlag(false);
				}
				SetDetailPopup(cardIndex, serialId, memberTrainingType, type);
			}
		}
		
		
		/** 詳細ポップアップを開く */
		public void SetDetailPopup(int cardIndex, int serialId, ViewBase memberTrainingType, eTrainingState type)
		{
			// Scrolling behind the popup is paused: the list's current enabled state is saved into
			// defaultEnabledScrollView and scrolling turned off, and the close callback calls
			// SetEnabledScrollView with true for the same list. memberTrainingType is cast to the
			// sub-screen type named by type, so the two must match.
			_detailPopup.SetCallbackFuncAfterClosingPopup(delegate() 
			                                              {
				MemberCardListBase memberCardList;
				switch (type)
				{
					// ベースカードから詳細を見る
					case eTrainingState.Base_Select:
						memberCardList = ((MemberTrainingBase)memberTrainingType).memberCardList;
						SetEnabledScrollView(memberCardList, true);
						break;
					case eTrainingState.Trainer_Select:
						memberCardList = ((MemberTrainingTrainer)memberTrainingType).memberCardList;
						SetEnabledScrollView(memberCardList, true);
						break;
					case eTrainingState.Training_Result:
						break;
				}
			});
			
			switch (type)
			{
				case eTrainingState.Base_Select:
					MemberCardListBase memberCardListBase = ((MemberTrainingBase)memberTrainingType).memberCardList;
					memberCardListBase.defaultEnabledScrollView = memberCardListBase.scrollView.enabled;
					SetEnabledScrollView(memberCardListBase, false);
					break;
				case eTrainingState.Trainer_Select:
					MemberCardListBase memberCardListTrainer = ((MemberTrainingTrainer)memberTrainingType).memberCardList;
					memberCardListTrainer.defaultEnabledScrollView = memberCardListTrainer.scrollView.enabled;
					SetEnabledScrollView(memberCardListTrainer, false);
					break;
				case eTrainingState.Training_Result:
					break;

			}
			
			base.SetDetailPopup(cardIndex, serialId);
		}
		
		/// <summary>
		/// Same as the press delegates set on the lists in InitViewing.
		/// </summary>
		private void CallbackBaseCardOnClickPress(int cardIndex, int serialId)
		{
			CallbackOnClickPress(cardIndex, serialId, _trainingBase, eTrainingState.Base_Select);
		}
		
		private void CallbackTrainerCardOnClickPress(int cardIndex, int serialId)
		{
			CallbackOnClickPress(cardIndex, serialId, _trainingTrainer, eTrainingState.Trainer_Select);
		}
		
		/** アイドル詳細から保護した時のコールバック */
		private void CallbackProtect(int serialId, bool flag)
		{
			// ベースカードリスト並びに育成カードリストで保護されたカードのマスクを表示させる
			_trainingBase.memberCardList.SetProtectIcon(serialId, flag);
			_trainingTrainer.memberCardList.SetProtectIcon(serialId, flag, true);
			
			if (_trainingTrainer.memberCardList.IsSelectedFlag(serialId) && flag == true)
			{
				int[] oldSerialList = new int[_selectedSerialList.Length];
				int[] oldIndexList = new int[_selectedIndexList.Length];
				
				for (int num = 0; num < _selectedSerialList.Length; num++)
				{
					oldSerialList[num] = _selectedSerialList[num];
					_selectedSerialList[num] = 0;
					
					oldIndexList[num] = _selectedIndexList[num];
					_selectedIndexList[num] = 0;
				}
				
				int new_i = 0;
				for (int old_i = 0; old_i < _selectedSerialList.Length; old_i++)
				{
					if (oldSerialList[old_i] != serialId)
					{
						_selectedSerialList[new_i] = oldSerialList[old_i];
						_selectedIndexList[new_i] = oldIndexList[old_i];
						
						new_i++;
					}
				}
				
				_trainingTrainer.memberCardList.SetCircleNum(_selectedSerialList);
				
				_selectedNum--;
				SetMaskAllCardIcons();
				SetButtonsEnabled(_selectedNum > 0);
				SetAfterData();
			}
			else if (flag == false)
			{
				SetMaskAllCardIcons();
			}
			
			if (_trainingResult.gameObject.activeSelf)
			{
				_trainingResult.SetProtectedIcon(flag);
			}
		}
	}
}
