/*
 * Drives a three-step card screen: pick a base card, pick partner cards whose star values are
 * totalled against a remaining limit, then confirm and show a result. Start queues resource
 * bundles and starts the scene load, and FinishLoad loads atlases before calling InitView, which
 * builds the lists, wires callbacks and chooses a sub-view from the status kept in
 * TempData.limitTemp. Moving between sub-views goes through ViewInOutAnime out-callbacks
 * (FinishSceneFromBase, FinishSceneFromPartner, FinishSceneFromResult), each of which resets state
 * and plays the next in-animation. Partner choices live in two parallel 20-slot arrays packed at
 * the front, with _selectedNum, _nowSelectedStarRank and _restLimitNum deciding masking, button
 * state and the over-limit warning. Confirming writes the choice into TempData, sends a
 * MemberLimitTask and changes view; when the screen reloads in Result status it opens on the
 * result sub-view.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Screen controller built on MemberBase; it relies on inherited flags such as _tapOnFlag
	/// (blocks repeated taps) and _backInvalidFlag (blocks back input) that most handlers below set
	/// and clear.
	/// </summary>
	public class MemberLimit : MemberBase
	{
		/// <summary>
		/// Root of the base-card selection sub-view; InitStart reads its MemberLimitBase component.
		/// </summary>
		[SerializeField]
			private GameObject
            _baseMemberSelect;
		/// <summary>
		/// Root of the partner selection sub-view; InitStart reads its MemberLimitPartner
		/// component, which also supplies the left and right animations and the base card icon.
		/// </summary>
		[SerializeField]
			private GameObject
            _partnerMemberSelect;
		/// <summary>
		/// Root of the result sub-view, shown only when the screen starts in Result status.
		/// </summary>
		[SerializeField]
			private GameObject
            _resultLimit;
		/// <summary>
		/// Template for the confirm popup body. Its own MemberPopupLimitConfirm component is
		/// configured, and the object is then instantiated into the shared popup each time the
		/// limit button is pressed.
		/// </summary>
		[SerializeField]
			private GameObject
            _limitConfirmPopup;
		/// <summary>
		/// Clear button; SetButtonsEnable enables it only while at least one partner is selected.
		/// </summary>
		[SerializeField]
			private StageButton2D
            _clearButton;
		/// <summary>
		/// Limit (confirm) button; it has the same enable rule as the clear button.
		/// </summary>
		[SerializeField]
			private StageButton2D
            _limitButton;
		/// <summary>
		/// Passed to SetMemberSortPopup in the atlas-loaded callback before InitView runs.
		/// </summary>
		[SerializeField]
			private GameObject
            _viewRightObject;
		/// <summary>
		/// Instantiated under this object in Start only when IsMemberTutorialView returns true.
		/// </summary>
		[SerializeField]
			private GameObject
            _tutorialTexturerManagerPrefab;

		/// <summary>
		/// Current sub-view stored as an int cast from eLimitState; OnClickBackButton and
		/// PrepareEndView branch on it to pick which animation to play.
		/// </summary>
		private int
            _limitState = (int)eLimitState.Base_Select;

		/// <summary>
		/// Component cached by InitStart from _baseMemberSelect; most list operations go through
		/// its FrameScript().
		/// </summary>
		private MemberLimitBase
            _limitBase;
		/// <summary>
		/// Partner-list component cached by InitStart; it owns the selection circles, masks and
		/// star display.
		/// </summary>
		private MemberLimitPartner
            _limitTrainer;
		/// <summary>
		/// Result component cached by InitStart; it gets card data only when the view starts in
		/// Result status.
		/// </summary>
		private MemberLimitResult
            _limitResult;
		/// <summary>
		/// Component on the confirm template, set up once in InitView and given status and card
		/// list before each clone.
		/// </summary>
		private MemberPopupLimitConfirm
			_limitPopupConfirmScript;

		/// <summary>
		/// Right-side animation of the base view; its out-callback FinishSceneFromBase opens the
		/// partner view.
		/// </summary>
		private ViewInOutAnime
            _viewInOutRightBase;
		/// <summary>
		/// Right-side animation of the partner view; its out-callback FinishSceneFromPartner
		/// returns to base selection.
		/// </summary>
		private ViewInOutAnime
            _viewInOutRightTrainer;
		/// <summary>
		/// Left-side animation of the partner view; it always plays together with the right one and
		/// gets no callback of its own here.
		/// </summary>
		private ViewInOutAnime
            _viewInOutLeftTrainer;
		/// <summary>
		/// Result-view animation; its out-callback FinishSceneFromResult returns to base selection.
		/// </summary>
		private ViewInOutAnime
            _viewInOutRightResult;

		/// <summary>
		/// Set only when setInnerDataOfPopup runs with sortFlag true, that is, from
		/// CreateSortPopup.
		/// </summary>
		private MemberPopupSort
			_baseMemberSortScript;

		/// <summary>
		/// Attribute radio button from the sort popup; OnClickSortDecideButton reads its
		/// selectIndex.
		/// </summary>
		private RadioButton
			_baseAttributeRadioButton;
		/// <summary>
		/// Parameter radio button from the sort popup; it supplies both the sort parameter and the
		/// sort label.
		/// </summary>
		private RadioButton
			_baseParameterRadioButton;

		/// <summary>
		/// Network task created fresh in StartLoad for each confirmation.
		/// </summary>
		private MemberLimitTask
			_limitTask;

		// リミットに使用される個数.
		private int
			_selectedNum;

		/// <summary>
		/// Icon in the partner view that shows the chosen base card; tapping it goes back to base
		/// selection.
		/// </summary>
		private CardIcon
			_baseCardIcon;

		/// <summary>
		/// List indices of the selected partners, packed in slots 0.._selectedNum-1 with 0 in
		/// unused slots; the capacity of 20 matches the cap on _restLimitNum.
		/// </summary>
		private int[]
			_selectedIndexList = new int[20];

		/// <summary>
		/// Serial ids parallel to _selectedIndexList, with 0 marking an empty slot; the whole
		/// 20-slot array goes to SetCircleNum, SetMaskAll, the confirm popup and MemberLimitTask.
		/// </summary>
		private int[]
			_selectedSerialList = new int[20];

		/// <summary>
		/// Atlases added in FinishLoad and unloaded again in FinishLoadFadeIn.
		/// </summary>
		private List<string>
			_atlasList = new List<string>();
		/// <summary>
		/// Serial of the base card, set on a base tap and used for the partner limit, the TempData
		/// record and the network task.
		/// </summary>
		private int
			_baseSerialCardId;
		/// <summary>
		/// Remaining star capacity of the base card, at most 20; it is set in
		/// SetLimitPartnerTitleBar and stays 0 until the partner view first opens.
		/// </summary>
		private int
			_restLimitNum;

		/// <summary>
		/// Title and explanation text ids for each sub-view; base and partner views share the same
		/// title id.
		/// </summary>
		private const StaticText.TextId LIMIT_BASE_TITLE =
            StaticText.TextId.Idle0065;

		private const StaticText.TextId LIMIT_BASE_EXPLAIN =
            StaticText.TextId.Idle0066;

		private const StaticText.TextId LIMIT_PARTNER_TITLE =
            StaticText.TextId.Idle0065;

		/// <summary>
		/// Used as a format string that receives _restLimitNum in SetLimitPartnerTitleBar.
		/// </summary>
		private const StaticText.TextId LIMIT_PARTNER_EXPLAIN =
            StaticText.TextId.Idle0067;
		private const StaticText.TextId LIMIT_RESULT_TITLE =
            StaticText.TextId.Idle0073;
		private const StaticText.TextId LIMIT_RESULT_EXPLAIN =
            StaticText.TextId.Idle0099;

		/// <summary>
		/// Shared popup reused by CreateSortPopup; it is the same Popup component that the confirm
		/// dialog also fills.
		/// </summary>
		private Popup
			_sortPopup;

		/// <summary>
		/// Height applied to the shared popup for both the sort and the confirm contents.
		/// </summary>
		private const int POPUP_HEIGHT = 600;

		/// <summary>
		/// True when the partner star total exceeds _restLimitNum; it switches the confirm popup to
		/// the Star type and disables its decide button.
		/// </summary>
		private bool
			_limitOverFlag;

		/// <summary>
		/// Sub-views of this screen, stored into _limitState as ints.
		/// </summary>
		public enum eLimitState
		{
			Base_Select		= 0,
			Trainer_Select	= 1,
			Result			= 2,
		}

		/// <summary>
		/// Sum of (starLessonStep + ADD_STAR_RANK) over the selected partners; compared against
		/// _restLimitNum for masking and the over-limit flag.
		/// </summary>
		private int
            _nowSelectedStarRank;

		/// <summary>
		/// Added to each partner's starLessonStep so that a partner at step 0 still counts as 1; a
		/// partner at step 2 counts as 3.
		/// </summary>
		private const int ADD_STAR_RANK = 1;

		/// <summary>
		/// Entry point: prepares the sub-views, reserves bundles, optionally starts the tutorial,
		/// then registers the list and starts loading. AddLoadResourceList calls must all come
		/// before RegistLoadResourceList.
		/// </summary>
		private void Start()
		{
			// Runs first so that the component and animation references exist before anything else
			// touches them.
			InitStart();

			//	プロテクト属性を付与する.
			_protectFlag = true;

			//	リソースの読み込みを開始する.
			MemberResourceController resource = MemberResourceController.Instance;

			//	リソースの追加予約.
			resource.AddLoadResourceList("atlas_detail.unity3d");
			// Atlas bundles matching the atlas paths that FinishLoad loads into _atlasList.
			resource.AddLoadResourceList("atlas_cardiconcommon.unity3d");
			resource.AddLoadResourceList("atlas_member.unity3d");
			resource.AddLoadResourceList("anime_fl_sln_resultstaricon_00.unity3d");
			resource.AddLoadResourceList("s/se_limit.acb");

			//	画面遷移記録更新.
			TempData.LimitTempData temp =
                SingletonMonoBehaviour<TempData>.instance.limitTemp;
			// Result status is written by OnClickLimitDecideButton before the view change, so this
			// branch runs when the screen is rebuilt to show a result.
			if (temp.status == (int)TempData.LimitTempData.eLimitStatus.Result) {
				// Reserves the character's voice cue sheet for FinishInResultAnimation; the id is
				// zero-padded to three digits, so charaId 7 gives "v/chara_007.acb".
				resource.AddLoadResourceList(string.Format("v/chara_{0:D3}.acb", temp.charaId));
			}

		    // チュートリアル.
		    _tutorialHelp = TutorialDefine.eTutorialHelp.MemberLimit;
		    // The tutorial texture manager is created and starts loading only when the tutorial
		    // should be shown.
		    if (IsMemberTutorialView()) {
		        _tutorialManager = NGUITools.AddChild(gameObject, _tutorialTexturerManagerPrefab).GetComponent<TutorialTextureManager>();
                _tutorialManager.Create();
                _tutorialManager.Init(TutorialTextureView.TutorialId.IdolStarLessonTop);
                _tutorialManager.StartLoad();
            }

            // Registers after every add, including the conditional voice sheet, so all of them are
            // part of this load.
            resource.RegistLoadResourceList();

            //	リソースのロード開始.
            SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

			// Starts the scene load of everything registered above.
			sceneManager.StartLoad();
		}

		/// <summary>
		/// Atlas loading is asynchronous: the sort view, the layout toggle and InitView all run in
		/// its callback, while OpenTutorial and the back lock run at once. Back input stays blocked
		/// until FinishSceneStart or FinishInResultAnimation clears _backInvalidFlag.
		/// </summary>
		public override void FinishLoad()
		{
			// These paths are unloaded again in FinishLoadFadeIn.
			_atlasList.Add("Atlas/Member/Member");
			_atlasList.Add("Atlas/Detail/Detail");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");

			// Everything that needs the atlases waits for this callback.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, () => {
				//	ソート関係のビューを先に設定.
				SetMemberSortPopup(_viewRightObject);

				//	一回オンオフしないとレイアウトがくるうので暫定対応.
				gameObject.SetActive(false);
				gameObject.SetActive(true);

                TempData.LimitTempData limit =
                    SingletonMonoBehaviour<TempData>.instance.limitTemp;
                // In Result status the base card's texture (STAR_LESSON category) is downloaded
                // before InitView, so the result view can show it.
                if (limit.status == (int)TempData.LimitTempData.eLimitStatus.Result) {
                    WorkCardData.CardData card =
                        _workCardData.GetCardDataWithSerial(limit.serialId);
                    _downloadManager.SetDownloadAndLoadTexture(card.GetCardId(), () =>
                    {
                        InitView();
                    },
                        WebAPI.RequestCGCategory.STAR_LESSON
                    );
                } else {
                    InitView();
                }
			});

			// Called without waiting for the atlas callback above.
			OpenTutorial();

			//	処理が終わるタイミングで動かしたい機能をオンにする(戻るボタン禁止)
			_backInvalidFlag = true;
		}

		/// <summary>
		/// Chooses the in-animation from the saved status. Base_Select sorts the base list by the
		/// saved settings and unlocks back input through FinishSceneStart. Result plays the result
		/// animation, which leads to FinishInResultAnimation. Any other status plays no
		/// in-animation.
		/// </summary>
		public override void StartViewProcess()
		{
			//	タイトルバーのIn演出.
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
			TempData.LimitTempData temp = SingletonMonoBehaviour<TempData>.instance.limitTemp;

			LocalData.MemberSortOrderData user = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

			EventDelegate callBack = null;
			switch(temp.status)
            {
				case(int)TempData.LimitTempData.eLimitStatus.Base_Select:
					_baseMemberSelect.SetActive(true);
					// Label and list order come from the persisted sort settings, so they match
					// what the user last chose.
					SetBaseOrderLabel(user.limitBaseOrder);
					MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, user.sortLimitBaseParameter);

					_limitBase.
                        FrameScript().
                        SortList(
                            user.sortLimitBaseAttribute,
                            user.sortLimitBaseParameter,
                            user.limitBaseOrder,
                            0
                        );

					// EventDelegate names the target method as a string, so renaming
					// FinishSceneStart breaks this link silently.
					callBack = new EventDelegate(this, "FinishSceneStart");
					_viewInOutRightBase.SetInCallBack(callBack);
					_viewInOutRightBase.PlayInAnimation();
					break;
				case (int)TempData.LimitTempData.eLimitStatus.Result:
					callBack = new EventDelegate(this, "FinishInResultAnimation");
					_viewInOutRightResult.SetInCallBack(callBack);
					_viewInOutRightResult.PlayInAnimation();
					// Resets the status after scheduling the animation so that a later rebuild
					// starts at base selection; FinishInResultAnimation reads temp.charaId, not
					// the status.
					temp.status = (int)TempData.LimitTempData.eLimitStatus.Base_Select;
					break;
			}

			// Resets the base list plate positions in both cases.
			_limitBase.memberCardList.wrapScrollManager.ResetPlatePosition();
		}

		/// <summary>
		/// Caches the sub-view components and their in/out animations and initialises each
		/// animation. Start calls it before anything else, since InitView, StartViewProcess and the
		/// handlers all use these fields.
		/// </summary>
		public void InitStart()
		{
			// Activates this object before the sub-view components are read.
			gameObject.SetActive(true);

			// Each GetComponent assumes the serialized object carries that component.
			_limitBase = _baseMemberSelect.GetComponent<MemberLimitBase>();
			_limitTrainer = _partnerMemberSelect.GetComponent<MemberLimitPartner>();
			_limitResult = _resultLimit.GetComponent<MemberLimitResult>();
			_limitPopupConfirmScript =
                _limitConfirmPopup.GetComponent<MemberPopupLimitConfirm>();

			_viewInOutRightBase = _limitBase.GetViewRightAnime();
			_viewInOutRightTrainer = _limitTrainer.GetViewRightAnime();
			_viewInOutLeftTrainer = _limitTrainer.GetViewLeftAnime();
			_viewInOutRightResult = _limitResult.GetViewRightAnime();

			_viewInOutRightBase.Init();
			_viewInOutRightTrainer.Init();
			_viewInOutLeftTrainer.Init();
			_viewInOutRightResult.Init();

			//	中央列基準でスクロール可能なタイプかどうかチェック.
			CheckEventUnitOpen();
		}

		/// <summary>
		/// 画面の初期化.
		/// </summary>
		public override void InitView()
		{
			// Builds all three sub-views, wires every tap, press and protect callback, chooses the
			// visible sub-view from temp.status, links the out-animations to their transition
			// handlers, then starts the member in-coroutine. Status and selection state must be
			// set here before any tap can arrive.
			gameObject.SetActive (true);
			TempData.LimitTempData temp =
                SingletonMonoBehaviour<TempData>.instance.limitTemp;

			//	一覧生成.
			_limitBase.CreateBaseCardList(_downloadManager);
			// All three sub-views are built up front even though only one is shown, so later
			// switches need only SetActive calls.
			_limitTrainer.CreateTrainerCardList(_downloadManager);
			_limitResult.SetCardIcon(_downloadManager);
			_limitPopupConfirmScript.CreatePopupConfirm ();

			//	selectTypeBase
			_limitBase.
                FrameScript().
                CallbackSerial = BaseCallbackMemberList;

			//	selectTypeTrainer
			_limitTrainer.
                FrameScript().
                CallbackSerial = TrainingCallbackMemberList;

			//	サーペスパネルから詳細開いたとき
			_limitBase.
                FrameScript().
                CallbackOnPress = (int cardIndex, int serialId) => {
                // A long press in the base list opens the detail popup and marks it Base_Select,
                // so the popup's close callback re-enables that list's scrolling.
                CallbackOnClickPress(
                    cardIndex,
                    serialId,
                    _limitBase,
                    MemberLimit.eLimitState.Base_Select
                );
            };

			_limitTrainer.
                FrameScript().
                CallbackOnPress = (int cardIndex, int serialId) => {
                // Same as above for the partner list, tagged Trainer_Select.
                CallbackOnClickPress(
                    cardIndex,
                    serialId,
                    _limitTrainer,
                    MemberLimit.eLimitState.Trainer_Select
                );
            };

			// The result view supplies its own arguments, including the sub-view and type.
			_limitResult.
                CallbackOnClick = CallbackOnClickPress;


			//	ベースアイドルカードアイコン
			_baseCardIcon = _limitTrainer.BaseCardIcon();

			//	詳細ボタンコールバック
			_baseCardIcon.CallbackOnClick = BaseIconCallback;
			// Tapping the base icon goes back to base selection; pressing it opens the detail
			// popup.
			_baseCardIcon.CallbackOnPress = CallbackOnClickPress;

			//	必要素材を選択する前のため、ボタンを押せないように制御.
			SetButtonsEnable(false);

			// Base_Select clears all stored limit data with temp.Reset. Result shows the stored
			// base card and partner count and sets _limitState, so back input and PrepareEndView
			// use the result animation.
			switch(temp.status)
            {
				case (int)TempData.LimitTempData.eLimitStatus.Base_Select:
					temp.Reset();
					_baseMemberSelect.SetActive(true);
					_partnerMemberSelect.SetActive(false);
					_resultLimit.SetActive(false);

					//	リミット画面のベース選択に関わるタイトルバー設定をする.
					SetLimitBaseTitleBar();
					break;
				case (int)TempData.LimitTempData.eLimitStatus.Result:
					_baseMemberSelect.SetActive(false);
					_partnerMemberSelect.SetActive(false);
					_resultLimit.SetActive(true);
					// Values written by OnClickLimitDecideButton before the view change.
					_limitResult.SetCardData((int)temp.serialId, (int)temp.selectedNum);
					_limitState = (int)eLimitState.Result;
					SetLimitResultTitleBar();
					break;
			}

			// Later lookups in BaseCallbackMemberList, SetLimitPartnerTitleBar and
			// OnClickLimitDecideButton use this reference.
			_workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

			//	OUTアニメーション(共通機能)→ビューOFF(個別機能)
			EventDelegate callBack = new EventDelegate(this, "FinishSceneFromBase");
			// Out-callbacks define the transitions: base out opens the partner view, and partner
			// or result out returns to base. PrepareEndView later replaces them with
			// FinishSceneOutAnime when the screen closes.
			_viewInOutRightBase.SetOutCallBack(callBack);
			callBack = new EventDelegate(this, "FinishSceneFromPartner");
			_viewInOutRightTrainer.SetOutCallBack(callBack);
			callBack = new EventDelegate(this, "FinishSceneFromResult");
			_viewInOutRightResult.SetOutCallBack(callBack);

			// 共通詳細ポップアップ生成.
			CreatePopup ();

			//	詳細ポップアップに追加
			CreateSortPopup();

			//	プロテクトのコールバックを登録する
			_memberPopupIdolScript.CallbackProtect = (int serialId, bool flag) => {
				// Runs when protection is toggled in the detail popup: both lists update the icon,
				// and a selected partner that becomes protected is dropped from the selection.
				_limitBase.memberCardList.SetProtectIcon(serialId, flag, false);
				_limitTrainer.memberCardList.SetProtectIconForStarLessonPartner(
                    serialId,
                    flag
                );

				// Applies only when a currently selected partner is being protected.
				if (_limitTrainer.memberCardList.IsSelectedFlag(serialId)
                    && flag == true) {
					//	serialIdがセットされている状態でプロテクトされたら

					//	解除する.
					int[] tmpSerialList = new int[_selectedSerialList.Length];
					// Copies both arrays out and zeroes them, so the next loop can rebuild them
					// without gaps.
					int[] tmpSelectedList = new int[_selectedIndexList.Length];

					//	移動する.
					for (int index = 0; index < _selectedSerialList.Length; index++) {
						tmpSerialList[index] = _selectedSerialList[index];
						_selectedSerialList[index] = 0;
						tmpSelectedList[index] = _selectedIndexList[index];
						_selectedIndexList[index] = 0;
					}

					// Refills the front slots in their old order, skipping the protected serial.
					// Example: serials [5, 8, 9, 0, …] with 8 protected become [5, 9, 0, …].
					int checkIndex = 0;
					for (int index = 0; index < _selectedSerialList.Length; index++) {
						if (tmpSerialList[index] != serialId) {
							_selectedSerialList[checkIndex] = tmpSerialList[index];
							_selectedIndexList[checkIndex] = tmpSelectedList[index];
							checkIndex++;
						}
					}

					//	サークル(円)の状態を戻す
					_limitTrainer.memberCardList.SetCircleNum(_selectedSerialList);

					// リミット元アイドルの数を減らしておく.
					_selectedNum--;

					//	星の数を減らしておく.
					WorkCardData.CardData tmpCard =
                        SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
					// This subtracts starLessonStep + 1, the same amount TrainingCallbackMemberList
					// counts. The star total is recomputed from the list on the next
					// partner tap.
					_nowSelectedStarRank -= (tmpCard.starLessonStep + ADD_STAR_RANK);
					// Updates the star display and over-limit flag from the reduced total.
					_limitTrainer.SetStarSprite(_nowSelectedStarRank);
					CheckChangingLimitOverFlag();

					//	助演アイドルのフィルター状態を戻す.
					_limitTrainer.FrameScript().SetMaskClear();
					// Clears all masks first; the buttons stay enabled only while a partner
					// remains.
					SetButtonsEnable(_selectedNum > 0);
				} else if (flag == false) {
					//	個別解除の場合はフィルターを更新する.
					SetMaskAllCardIcons();
				}

				//	リザルト演出中.
				if (_limitResult.gameObject.activeSelf) {
					// Updates the protect icon only while the result view is showing.
					_limitResult.SetProtectedIcon(flag);
				}
			};
			
			//	ソート昇順ボタンのラベル
			SystemTextLabelSetting BSortLabelSetting = 
                _baseSortLabel.GetComponent<SystemTextLabelSetting>();
			// Sets the text keys on the sort and order labels beside the base list.
			BSortLabelSetting.SetText("Common0019", null);

			//	ソート順表記変更
			SystemTextLabelSetting BOrderLabelSetting =
                _baseOrderLabel.GetComponent<SystemTextLabelSetting>();
			BOrderLabelSetting.SetText("Common0039", null);

			//	Startアニメ開始.
			StartCoroutine(StartMemberIn());
			// Marked as started after the in-coroutine is launched.
			_isStart = true;
		}
		
		// Idolタップ.
		public  void BaseCallbackMemberList(int cardIndex, int serialId)
		{
			// Ignored while taps are locked or the serial is negative. The lock is lifted again by
			// SetLimitSelectScene, which runs from FinishSceneFromBase once the out-animation
			// ends.
			if (_tapOnFlag == true && serialId >= 0) {
				_tapOnFlag = false;
				_baseSerialCardId = serialId;
				WorkCardData.CardData tmpSerial = _workCardData.GetCardDataWithSerial(serialId);
                // Downloads the base card texture (UPGRADE category) before the out-animation, so
                // the partner view can show the card when it opens.
                _downloadManager.
                    SetDownloadAndLoadTexture(
                        tmpSerial.GetCardId(),
                        () =>{
                        _viewInOutRightBase.PlayOutAnimation();
                    },
                        WebAPI.RequestCGCategory.UPGRADE
                    );
			}
		}

		/// <summary>
		/// Trainingキャラをタップしたとき.
		/// </summary>
		/// <param name="cardIndex">Card index.</param>
		/// <param name="serialdId">Seriald identifier.</param>
		public void TrainingCallbackMemberList(int cardIndex, int serialdId)
		{
			// Toggles one partner. The loop finds the card and sums the star values of the current
			// selection. A deselect shifts later slots left and subtracts the card's value, and a
			// select appends at _selectedNum and adds it. Example: limit 5 and partners at steps 0
			// and 2 give 1 + 3 = 4; adding a step-1 partner gives 6, which is over the limit.
			if (cardIndex >= 0) {
				int tmpStarRankNum = 0;
				WorkDataManager work =
                    SingletonMonoBehaviour<WorkDataManager>.instance;
				WorkCardData.CardData tmpSerial =
                    work.cardData.GetCardDataWithSerial(serialdId);

				//	解除したアイドルが選択済みアイドルの中にいるかどうかを取る.
				bool selectFlag = false;
				// Stays 0 unless a match is found; it is used only when selectFlag is true.
				int correctIndex = 0;
				for (int index = 0; index < _selectedNum; index++) {
					if (cardIndex == _selectedIndexList[index]) {
						correctIndex = index;
						selectFlag = true;
					}

					// Empty slots (serial 0) add nothing to the total.
					if (_selectedSerialList[index] > 0) {
						WorkCardData.CardData tmpCardData =
                            work.cardData.GetCardDataWithSerial(_selectedSerialList[index]);
						tmpStarRankNum +=
                            tmpCardData.starLessonStep + ADD_STAR_RANK;
					}
				}

				if (selectFlag == true) {
					//	解除作業.
					//	indexをずらす.
					for (int index = correctIndex; index < _selectedNum; index++) {
						// The last used slot is cleared once the entries after the removed one
						// have moved down.
						if (index == _selectedNum - 1) {
							//	最後だったらリセット.
							_selectedIndexList[index] = 0;
							_selectedSerialList[index] = 0;
						} else {
							//	index情報をずらす.
							_selectedIndexList[index] = _selectedIndexList[index + 1];
							_selectedSerialList[index] = _selectedSerialList[index + 1];
						}
					}

					// Clears the masks when the selection was full by count, or when removing this
					// card takes the total from at or above the limit to below it. Example: limit
					// 5, total 6, removing a card worth 2 leaves 4, so the masks clear.
					if (_selectedNum == _restLimitNum ||
                        ( tmpStarRankNum >= _restLimitNum &&
                          (tmpStarRankNum - (tmpSerial.starLessonStep + ADD_STAR_RANK)) < _restLimitNum)) {
						//	MAX状態から何か解除したらもう一回選択できるようにする必要がある(丸アイコンだけ).
						_limitTrainer.FrameScript().SetMaskClear();
					}

					//	選択数を減らす
					_selectedNum--;

					//	サークル(円)の状態を戻す
					_limitTrainer.FrameScript().SetCircleNum(_selectedSerialList);
					// tmpStarRankNum held the total before the toggle, so the tapped card's value
					// is subtracted or added next.
					tmpStarRankNum -= (tmpSerial.starLessonStep + ADD_STAR_RANK);
				} else {
					//	index情報を保存する.
					_selectedIndexList[_selectedNum] = cardIndex;
					_selectedSerialList[_selectedNum] = serialdId;

					//	選択数を増やす
					_selectedNum++;

					//	サークル(円)の状態を戻す
					_limitTrainer.FrameScript().SetCircleNum(_selectedSerialList);
					tmpStarRankNum += (tmpSerial.starLessonStep + ADD_STAR_RANK);
				}

				//	星カウントをセットする.
				_nowSelectedStarRank = tmpStarRankNum;
				_limitTrainer.SetStarSprite(_nowSelectedStarRank);

				//	リミットオーバーしているかどうかのチェック.
				CheckChangingLimitOverFlag();

				//	フィルター状態を更新する.
				SetMaskAllCardIcons();

				SetButtonsEnable(_selectedNum > 0);
			}
		}

		/// <summary>
		/// フィルター状態を調整する.
		/// </summary>
		private void SetMaskAllCardIcons()
		{
			// Masks every unselected partner once the star total reaches the limit or the count
			// equals it. It returns early while _restLimitNum is 0, so nothing is masked before
			// the partner view has set the limit.
			if (_restLimitNum == 0) {
				return;
			}

			if (_nowSelectedStarRank >= _restLimitNum) {
				_limitTrainer.FrameScript().SetMaskAll(_selectedSerialList);
			} else if (_selectedNum == _restLimitNum) {
                _limitTrainer.FrameScript().SetMaskAll(_selectedSerialList);
			}
		}

		/// <summary>
		/// 最大値をオーバーしているかどうかのチェック.
		/// </summary>
		private void CheckChangingLimitOverFlag()
		{
			// Uses a strict comparison: with limit 5, a total of 5 is allowed and 6 sets the flag.
			if (_nowSelectedStarRank > _restLimitNum) {
				_limitOverFlag = true;
			} else {
				_limitOverFlag = false;
			}
		}

		/// <summary>
		/// ボタンが押せるかどうかのフラグをセットする(最初は押させない).
		/// </summary>
		/// <param name="enabled">If set to <c>true</c> enabled.</param>
		private void SetButtonsEnable(bool enabled)
		{
			// Both buttons share one state, so a cleared selection disables both.
			_clearButton.isEnabled = enabled;
			_limitButton.isEnabled = enabled;
		}

		/// <summary>
		/// Iconタップ.
		/// </summary>
		/// <param name="cardIndex">Card index.</param>
		/// <param name="serialId">Serial identifier.</param>
		public void BaseIconCallback(int cardIndex, int serialId)
		{
			// Plays both partner out-animations; the right one's callback, FinishSceneFromPartner,
			// clears the selection and reopens the base list.
			if (_tapOnFlag) {
				_viewInOutRightTrainer.PlayOutAnimation ();
				_viewInOutLeftTrainer.PlayOutAnimation ();
			}
		}

		/// <summary>
		/// 実行するかどうか確認して実行してくれる.
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void ConfirmCheckCallback(bool flag) {
			// Lets the confirm popup body turn the decide (second) button of the currently open
			// popup on or off.
			_popup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
		}

		//	ここからベースのソート.
		public void OnClickBaseSortButton()
		{
			// Rebuilds the sort popup before opening it, so the radio buttons start from the saved
			// settings. Taps unlock again after ORDER_TAP_WAIT through SetTapOn.
			if (_tapOnFlag) {
				_tapOnFlag = false;

				CreateSortPopup();

				_sortPopup.Open();
				// Recorded so that OnPushOsBackKey can close it.
				_popup = _sortPopup;

				NGUISurpport.Timer(
                    this,
                    ORDER_TAP_WAIT,
                    SetTapOn
                );
			}
		}

		/// <summary>
		/// ノーマル中央リストの昇順、降順ソート
		/// </summary>
		public void OnClickBaseOrderButton()
		{
			LocalData.MemberSortOrderData memberSortOrder =
                SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

			if (_tapOnFlag) {
				_tapOnFlag = false;
				// Toggles the order between 1 and 2, and any other stored value becomes 1;
				// SetBaseOrderLabel shows Common0040 for 1 and Common0039 otherwise.
				if (memberSortOrder.limitBaseOrder == 1) {
					memberSortOrder.limitBaseOrder = 2;
				} else {
					memberSortOrder.limitBaseOrder = 1;
				}

				SetBaseOrderLabel(memberSortOrder.limitBaseOrder);

				//	一覧をソート,ラベルの種類、リストデータの保持.
				MemberSingleton<MemberListManager>.instance.SetSortLabel(
                    _baseSortLabel,
                    memberSortOrder.sortLimitBaseParameter
                );
				// The list type is set before sorting, so the list manager treats the data as the
				// base list.
				MemberSingleton<MemberListManager>.instance.listType = (int)MemberListType.EnumListType.LimitBase;
				_limitBase.
                    FrameScript().
                    SortList(
                        memberSortOrder.sortLimitBaseAttribute,
                        memberSortOrder.sortLimitBaseParameter,
                        memberSortOrder.limitBaseOrder,
                        0
                    );

				// Taps are re-enabled on a timer rather than at once, which limits repeated
				// toggling.
				NGUISurpport.Timer(
                    this,
                    ORDER_TAP_WAIT,
                    SetTapOn
                );
			}
		}

		/// <summary>
		/// ソート順を横に貼り付けたラベルを変更する.
		/// </summary>
		/// <param name="order">Order.</param>
		private void SetBaseOrderLabel(int order)
		{
			// Only the value 1 picks Common0040; every other order value gets Common0039.
			if (order == 1) {
				_baseOrderLabel.text =
                    SingletonMonoBehaviour<MasterDataManager>.instance.
                    GetStaticText(StaticText.TextId.Common0040);
			} else {
				_baseOrderLabel.text =
					SingletonMonoBehaviour<MasterDataManager>.instance.
					GetStaticText(StaticText.TextId.Common0039);
			}
		}

		/// <summary>
		/// 確認ポップアップ.
		/// </summary>
		public void OnClickLimitConfirmButton()
		{
			// Builds the confirm dialog in the shared popup. The body shows Star type when over
			// the limit, Cancel goes to OnClickCancelButton and Decide goes to
			// OnClickLimitDecideButton, and Decide starts disabled while over the limit.
			if (_tapOnFlag) {
				_tapOnFlag = false;

				//	ポップアップのステータス.
				MemberPopupLimitConfirm.ePopupType tmpEvolvePopupType =
					MemberPopupLimitConfirm.ePopupType.Normal;

				//	変更あったら更新する
				if (_limitOverFlag) {
					tmpEvolvePopupType = MemberPopupLimitConfirm.ePopupType.Star;
				}

				// 共通確認ポップアップ生成.
				_limitPopupConfirmScript.SetStatus (tmpEvolvePopupType);
				// Passes the whole 20-slot serial array with the used count and the limit.
				_limitPopupConfirmScript.SetCardDataList(_selectedSerialList, _selectedNum, _restLimitNum);
				// The same shared popup also holds the sort contents; setInnerDataOfPopup removes
				// the previous child before adding the new one.
				Popup popup = _popupTitleL.GetComponent<Popup>();

				popup.height = POPUP_HEIGHT;
				popup.buttonType = Popup.eButtonType.OK_CANCEL;
				GameObject popupDetail = setInnerDataOfPopup (popup, _limitConfirmPopup, 0f, 0f, false);
				MemberPopupLimitConfirm script = popupDetail.GetComponent<MemberPopupLimitConfirm> ();
				// Wired on the clone, since that instance is the one inside the popup.
				script.CallbackCheckButton = ConfirmCheckCallback;

				EventDelegate callbackFirst =
					new EventDelegate(this, "OnClickCancelButton");
				// parameters[0] is the Popup argument of the named method, so the handler closes
				// this exact popup.
				callbackFirst.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callbackFirst);

				EventDelegate callbackSecond =
					new EventDelegate(this, "OnClickLimitDecideButton");
				callbackSecond.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callbackSecond);

				popup.Open ();

				//	変更があった場合は実行出来ないようにする.
				if (_limitOverFlag) {
					// Decide stays disabled while over the limit until the body's check callback
					// turns it on.
					popup.SetEnabledButton (Popup.eButtonIndex.SECOND, false);
				} else {
					popup.SetEnabledButton (Popup.eButtonIndex.SECOND, true);
				}

				_popup = popup;

				NGUISurpport.Timer(
                    this,
                    ORDER_TAP_WAIT,
                    SetTapOn
                );
			}
		}

		/// <summary>
        /// 右側の選択を全て解除する.
        /// </summary>
		public void OnClickClearButton()
		{
			// Clears the whole partner selection. Only the first _selectedNum slots are zeroed,
			// since the packed layout keeps the rest at 0. _limitOverFlag is left as it was, but
			// the buttons are disabled and the next partner tap recomputes the flag before
			// enabling them.
			_limitTrainer.FrameScript().SetMaskClear();

			for (int index = 0; index < _selectedNum; index++) {
				_selectedIndexList[index] = 0;
				_selectedSerialList[index] = 0;
			}

			_limitTrainer.FrameScript().SetCircleNum(_selectedSerialList);

			_selectedNum = 0;

			//	カードのリセット
			_nowSelectedStarRank = _selectedNum;
			_limitTrainer.SetStarSprite(_nowSelectedStarRank);

			SetButtonsEnable(false);
		}

		/// <summary>
		/// The result view's out-callback, FinishSceneFromResult, returns to base selection.
		/// </summary>
		public void OnClickOkButton()
		{
			//	ビューの向きを横向きにしておく(OUTアニメの方向がリザルト前の方向になる).
			_viewInOutRightResult.PlayOutAnimation();
		}

		/// <summary>
        /// ポップアップの中のデータ.
        /// </summary>
		private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY,bool sortFlag)
		{
			// Replaces the popup's contents with a fresh clone of basePopup at the given local
			// position. With sortFlag, it also caches the sort script and radio buttons and
			// initialises them from the saved sort settings.
			popup.RemoveChild();

			var clone = UnityEngine.Object.Instantiate(basePopup) as GameObject;
			clone.SetActive(true);

			Vector3 popupLocalPos = clone.transform.localPosition;
			popupLocalPos.x = posX;
			popupLocalPos.y = posY;
			clone.transform.localPosition = popupLocalPos;
			
			popup.AddChild(clone, 0f, 0f);

			if (sortFlag) {
				_baseMemberSortScript = clone.GetComponent<MemberPopupSort> ();
				// sortType is set before CreatePopupColumn builds the columns.
				_baseMemberSortScript.sortType = 4;
				_baseMemberSortScript.CreatePopupColumn();
				_baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
				_baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();
				LocalData.MemberSortOrderData memberSortOrder =
					SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
				_baseAttributeRadioButton.Init(memberSortOrder.sortLimitBaseAttribute);
				_baseParameterRadioButton.Init(memberSortOrder.sortLimitBaseParameter);
			}

			return clone;
		}

		/// <summary>
        /// ソートポップアップ生成.
        /// </summary>
		public void CreateSortPopup()
		{
			// Fills the shared popup with the sort body: Cancel goes to OnClickCancelButton and
			// Decide to OnClickSortDecideButton. It then refreshes the labels and adds click
			// listeners to the sort and order buttons.
			_sortPopup = _popupTitleL.GetComponent<Popup>();
			_sortPopup.height = POPUP_HEIGHT;
			_sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			setInnerDataOfPopup(_sortPopup, _baseMemberSortPopup, 0f, 0f,true);

			EventDelegate callbackSort =
				new EventDelegate(this, "OnClickCancelButton");
			callbackSort.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton (Popup.eButtonIndex.FIRST, callbackSort);

			EventDelegate callbackSortdecide =
				new EventDelegate(this, "OnClickSortDecideButton");
			callbackSortdecide.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton (Popup.eButtonIndex.SECOND, callbackSortdecide);

			//	リミッター選択画面のベースアイドル選択のソートボタンの初期化.
			LocalData.MemberSortOrderData memberSortOrder =
				SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			SetBaseOrderLabel(memberSortOrder.limitBaseOrder);
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortOrder.sortLimitBaseParameter);

			StageButton2D orderButton = _sortButton.GetComponent<StageButton2D>();
			// _sortButton opens the sort popup, and _orderButton toggles ascending or descending
			// order.
			EventDelegate.Add(orderButton.onClick, new EventDelegate.Callback(OnClickBaseSortButton));

			StageButton2D decideButton = _orderButton.GetComponent<StageButton2D>();
			EventDelegate.Add (decideButton.onClick, new EventDelegate.Callback (OnClickBaseOrderButton));
		}

		/// <summary>
		/// リミット切断アイドルの確定.
		/// </summary>
		/// <param name="popup">Popup.</param>
		public void OnClickLimitDecideButton(Popup popup)
		{
			// Writes the full choice into TempData: base card, character, serial, Result status,
			// the before-step, count, money and drop values, plus each partner's card id by slot.
			// It then sends the network task; on success the view changes and this screen later
			// reopens in Result status.
			WorkCardData.CardData tmpCardData =
                _workCardData.GetCardDataWithSerial(_baseSerialCardId);
			//	外側タップでポップアップをとじたときに押せないようにする.
			_backInvalidFlag = true;

			popup.Close();
			_popup = null;

			//	シングルトンのデータを初期化.
			TempData.LimitTempData temp =
                SingletonMonoBehaviour<TempData>.instance.limitTemp;
			temp.cardId = tmpCardData.GetCardId();
			temp.charaId = tmpCardData.GetCharaId();
			temp.serialId = _baseSerialCardId;
			temp.status = (int)TempData.LimitTempData.eLimitStatus.Result;
			temp.beforeStep = tmpCardData.step;
			temp.selectedNum = _selectedNum;
			temp.beforeMoneyUp = tmpCardData.GetMoneyUp();
			temp.beforeDropUp = tmpCardData.GetDropUp();
			// Checks all 20 slots; slots with serial 0 are skipped, so their temp entries are not
			// written here.
			for(int index = 0; index < 20; index++)
            {
				if (_selectedSerialList[index] > 0)
                {
					WorkCardData.CardData tmpCardLimitData =
						_workCardData.GetCardDataWithSerial(_selectedSerialList[index]);
					temp[index] = tmpCardLimitData.GetCardId();
				}
			}

			//	データとってくる.
			StartCoroutine(StartLoad());
		}
		
		/// <summary>
        /// ソート変更のポップアップ用.
        /// </summary>
		public void OnClickSortDecideButton(Popup popup)
		{
			//	タイプ別のラベルセットから数字を取ってくる.
			MemberSingleton<MemberListManager>.instance.SetSortLabel(
                _baseSortLabel,
                _baseParameterRadioButton.selectIndex
            );

			//	一覧をソート,ラベルの種類、リストデータの保持.
			MemberSingleton<MemberListManager>.instance.listType = (int)MemberListType.EnumListType.LimitBase;

			// Sorts with the radio selections and the saved order, then stores the selections in
			// user data, which PrepareEndView saves.
			LocalData.MemberSortOrderData user = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

			_limitBase.
                FrameScript().
                SortList(
                    _baseAttributeRadioButton.selectIndex,
                    _baseParameterRadioButton.selectIndex,
                    user.limitBaseOrder,
                    0
                );

			// Taps are unlocked at once here, without the timer used by the open handlers.
			popup.Close ();
			_popup = null;

			//	データ保持.
			user.sortLimitBaseAttribute = _baseAttributeRadioButton.selectIndex;
			user.sortLimitBaseParameter = _baseParameterRadioButton.selectIndex;

			_tapOnFlag = true;
		}
		
		/// <summary>
        /// ポップアップを閉じる.
        /// </summary>
		public void OnClickCancelButton(Popup popup)
		{
			// Closes the given popup, clears _popup so the OS back key sees no open popup, and
			// unlocks taps.
			popup.Close();
			_popup = null;

			_tapOnFlag = true;
		}
		
		//	リミットのロードを実行する.
		private IEnumerator StartLoad()
		{
			// Sends the base serial and the whole 20-slot partner serial array; CallbackSuccess
			// runs on success.
			this._limitTask = new MemberLimitTask();
			this._limitTask.SetParameter(this._baseSerialCardId,
                this._selectedSerialList);

			yield return StartCoroutine(
                Cute.Toolbox.NetworkManager.Connect(
                this._limitTask,
                CallbackSuccess,
                CallbackLoad,
                null
            ));
		}

		private void CallbackSuccess(Cute.NetworkTask.ResultCode result)
		{
			// Switches to the limit animation view; the data it needs is already in
			// TempData.limitTemp.
			SingletonMonoBehaviour<SceneManager>.instance.
                ChangeView(StageSceneDefine.eViewId.Member_Limit_Anim, false);
		}

		/// <summary>
		/// Passed to Connect as the second callback; its body is empty.
		/// </summary>
		private void CallbackLoad(Cute.NetworkTask.ResultCode error)
		{
		}
		
		/// <summary>
		/// 助演アイドル選択シーン.
		/// </summary>
		private void SetLimitSelectScene()
		{
			// Shows the partner view after the base out-animation. SetLimitPartnerTitleBar must
			// run here, because it sets _restLimitNum, which every later partner tap compares
			// against.
			_baseMemberSelect.SetActive(false);
			_partnerMemberSelect.SetActive(true);
			SetButtonsEnable(false);

			// Gives the partner view the chosen base card for its icon.
			_limitTrainer.SetBaseCard (_baseSerialCardId);

			_limitState = (int)eLimitState.Trainer_Select;

			SetLimitPartnerTitleBar();

			// Unlocks back and tap input, which BaseCallbackMemberList had locked.
			_backInvalidFlag = false;
			_tapOnFlag = true;
		}
		
		/// <summary>
		/// リミット元アイドル選択シーン.
		/// </summary>
		private void SetBaseSelectScene()
		{
			// Returns from the partner view to base selection: clears the selection, masks and
			// circles, resets the card data in temp, and re-sorts the base list by the saved
			// settings.
			_baseMemberSelect.SetActive(true);
			_partnerMemberSelect.SetActive(false);
			// Resets the base card icon shown in the partner view.
			_baseCardIcon.ResetCardState();

			_limitState = (int)eLimitState.Base_Select;
			
			_limitTrainer.FrameScript().SetMaskClear();

			// Zeroing the used slots is enough because the selection is packed at the front.
			for (int index = 0; index < _selectedNum; index++) {
				_selectedIndexList[index] = 0;
				_selectedSerialList[index] = 0;
			}

			_limitTrainer.FrameScript().SetCircleNum(_selectedSerialList);
			
			_selectedNum = 0;

			SetLimitBaseTitleBar();

			//	シングルトンのデータを初期化.
			TempData.LimitTempData temp =
                SingletonMonoBehaviour<TempData>.instance.limitTemp;
			// Clears the card data kept in TempData.limitTemp.
			temp.ResetCard();

			MemberSingleton<MemberListManager>.instance.listType = (int)MemberListType.EnumListType.LimitBase;
			LocalData.MemberSortOrderData memberSortOrder =
				SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortOrder.sortLimitBaseParameter);
			SetBaseOrderLabel(memberSortOrder.limitBaseOrder);
			
			_limitBase.
                FrameScript().
                SortList(
                    memberSortOrder.sortLimitBaseAttribute,
                    memberSortOrder.sortLimitBaseParameter,
                    memberSortOrder.limitBaseOrder,
                    0
                );

			//	ボタンのイベントを初期化する.
			_backInvalidFlag = false;
			// Unlocks input that OnClickBackButton or BaseIconCallback may have locked.
			_tapOnFlag = true;
		}

		/// <summary>
		/// リザルト画面から戻ってきた時の表示.
		/// </summary>
		private void SetBaseSelectFromResult()
		{
			//	元画面に切り替わる.
			_baseMemberSelect.SetActive(true);
			// Same reset as SetBaseSelectScene, but hides the result view and also stops any voice
			// still playing from the result.
			_resultLimit.SetActive(false);

			//	状態を切り離し元アイドル選択状態.
			_limitState = (int)eLimitState.Base_Select;

			_limitTrainer.FrameScript().SetMaskClear();
			for (int index = 0; index < _selectedNum; index++) {
				_selectedIndexList[index] = 0;
				_selectedSerialList[index] = 0;
			}

			_limitTrainer.FrameScript().SetCircleNum(_selectedSerialList);

			_selectedNum = 0;

			SetLimitBaseTitleBar();

			TempData.LimitTempData temp =
                SingletonMonoBehaviour<TempData>.instance.limitTemp;
			temp.ResetCard();

			MemberSingleton<MemberListManager>.instance.listType = (int)MemberListType.EnumListType.LimitBase;
			LocalData.MemberSortOrderData memberSortOrder =
				SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortOrder.sortLimitBaseParameter);
			SetBaseOrderLabel(memberSortOrder.limitBaseOrder);

			_limitBase.
                FrameScript().
                SortList(
                    memberSortOrder.sortLimitBaseAttribute,
                    memberSortOrder.sortLimitBaseParameter,
                    memberSortOrder.limitBaseOrder,
                    0
                );

			// Stops the star-lesson voice started by FinishInResultAnimation.
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice () == true) {
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}

			_backInvalidFlag = false;
			_tapOnFlag = true;
		}
		
		/// <summary>
		/// The title and explanation text come from master data by text id.
		/// </summary>
		private void SetLimitBaseTitleBar() {
			SceneManager scene = SingletonMonoBehaviour<SceneManager>.instance;
			scene.SetTitleBarTitle(
                SingletonMonoBehaviour<MasterDataManager>.instance.
                GetStaticText(LIMIT_BASE_TITLE)
            );

			scene.SetTitleBarExplain(
                SingletonMonoBehaviour<MasterDataManager>.instance.
                GetStaticText(LIMIT_BASE_EXPLAIN)
            );
		}

		private void SetLimitPartnerTitleBar() {
			// Computes the remaining capacity as max star rank minus current step, capped at 20 to
			// fit the selection arrays. Example: max 50 and step 12 give 38, capped to 20; max 10
			// and step 7 give 3.
			WorkCardData.CardData tmpCardData =
                _workCardData.GetCardDataWithSerial(_baseSerialCardId);

			if (tmpCardData.GetMaxStarRank() - tmpCardData.step > 20) {
				_restLimitNum = 20;
			} else {
				_restLimitNum = tmpCardData.GetMaxStarRank() - tmpCardData.step;
			}

			SceneManager scene = SingletonMonoBehaviour<SceneManager>.instance;
			scene.SetTitleBarTitle(
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LIMIT_PARTNER_TITLE)
            );

			// The explanation text is a format string that receives _restLimitNum.
			scene.SetTitleBarExplain(
                string.Format(
                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LIMIT_PARTNER_EXPLAIN),
                _restLimitNum
                )
            );
		}

		private void SetLimitResultTitleBar() {
			SceneManager scene = SingletonMonoBehaviour<SceneManager>.instance;
			scene.SetTitleBarTitle(
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LIMIT_RESULT_TITLE)
            );

			scene.SetTitleBarExplain(
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LIMIT_RESULT_EXPLAIN)
            );
		}

		/// <summary>
        /// 戻るボタン入力時の動作を設定する.
        /// </summary>
		public override void OnClickBackButton()
		{
			// Does nothing while back is blocked or taps are locked.
			if (_backInvalidFlag || _tapOnFlag == false) {
				return;
			}

			switch (_limitState) {
			//	ベース選択で戻すとアイドル一覧に戻る
			case (int)eLimitState.Base_Select:
				ChangeViewMemberTop();
				break;
			//	切離し元選択状態で戻る
			case (int)eLimitState.Trainer_Select:
				// Both partner animations play out, and the right one's callback returns to base
				// selection; the locks are released there.
				_viewInOutRightTrainer.PlayOutAnimation();
                _viewInOutLeftTrainer.PlayOutAnimation();
                _backInvalidFlag = true;
                _tapOnFlag = false;
                break;
			//	結果画面状態で戻る
			case (int)eLimitState.Result:
                // The result out-callback returns to base selection and releases the locks.
                _viewInOutRightResult.PlayOutAnimation();
                _backInvalidFlag = true;
                _tapOnFlag = false;
                break;
				
			}


		}

		/// <summary>
        /// 画面が閉じる際に呼ばれる画面個別処理.
        /// </summary>
		public override void PrepareEndView()
		{
			// Runs when the screen closes: stops voice, saves the sort settings, and swaps the
			// current sub-view's out-callback to FinishSceneOutAnime so resources are released
			// instead of a sub-view transition.
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice () == true) {
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}

			LocalData.MemberSortOrderData memberSortOrder =
				SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			// Sort changes are kept in memory until this call saves them.
			memberSortOrder.Save();

			//	OUTアニメーション(共通機能)→ビューOFF(個別機能)
			EventDelegate callBack = new EventDelegate (this, "FinishSceneOutAnime");
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation ();
			switch (_limitState) {
			//	ベースアイドル選択画面
			case (int)eLimitState.Base_Select:
				_viewInOutRightBase.SetOutCallBack(callBack);
				_viewInOutRightBase.PlayOutAnimation();
				break;
			//	セレクター選択画面
			case (int)eLimitState.Trainer_Select:
				_viewInOutRightTrainer.SetOutCallBack(callBack);
				_viewInOutRightTrainer.PlayOutAnimation();
				// The left animation plays without a callback; only the right one ends the screen.
				_viewInOutLeftTrainer.PlayOutAnimation();
				break;
			case (int)eLimitState.Result:
				_viewInOutRightResult.SetOutCallBack(callBack);
				_viewInOutRightResult.PlayOutAnimation();
				break;
			}
		}

        /// <summary>
        /// ロード画面のフェードインが終了したときのイベント.
        /// </summary>
        public override void FinishLoadFadeIn()
        {
            //  ソート系読み込みしたアトラスの退避.
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);

            // Atlases are unloaded before the base handling runs.
            base.FinishLoadFadeIn();
        }

		/// <summary>
		/// 画面OUTアニメ終了時に呼び出される.
		/// </summary>
		private void FinishSceneOutAnime() {
			//使用していたリソースをunloadリストに登録.
			ReleaseUnloadResourceList ();
		}

		/// <summary>
        /// 画面In演出が終わったら戻るボタンを入力させるようにする.
        /// </summary>
		private void FinishSceneStart()
		{
			// Unlocks back input and removes itself, so later base in-animations, after returning
			// from the partner or result views, do not call it again.
			_backInvalidFlag = false;
			_viewInOutRightBase.SetInCallBack(null);
		}

		/// <summary>
		/// ベース選択から、離し元選択に切り替わる瞬間.
		/// </summary>
		private void FinishSceneFromBase() {
			// The partner state and title are set before its in-animations start.
			SetLimitSelectScene();
			_viewInOutRightTrainer.PlayInAnimation ();
			_viewInOutLeftTrainer.PlayInAnimation ();
		}

		/// <summary>
        /// 切り離し選択から、ベース選択に戻る瞬間.
        /// </summary>
		private void FinishSceneFromPartner()
		{
			SetBaseSelectScene();
			_viewInOutRightBase.PlayInAnimation ();
		}

		/// <summary>
        /// リザルトから戻った瞬間.
        /// </summary>
		private void FinishSceneFromResult()
		{
			SetBaseSelectFromResult();
			_viewInOutRightBase.PlayInAnimation ();
		}

		/// <summary>
		/// リミットリザルトのIN演出が終わって一定時間たったら呼ばれる.
		/// </summary>
		private void FinishInResultAnimation()
		{
			// Unlocks back input, plays the character's star-lesson voice if the comment record
			// for this character is voiced, and shows any pending mission reward.
			_backInvalidFlag = false;

			TempData.LimitTempData temp =
                SingletonMonoBehaviour<TempData>.instance.limitTemp;
			// The key is built from temp.charaId, written by OnClickLimitDecideButton before the
			// view change.
			ulong key = SingletonMonoBehaviour<MasterDataManager>.instance.
                masterCardComments.
                GetKey(temp.charaId, 1, 1);
			MasterCardComments.CardComments cardComments =
                SingletonMonoBehaviour<MasterDataManager>.instance.
                masterCardComments.
                Get(key);
			// LoadCharaVoice runs before PlayVoiceChara; the cue sheet itself was reserved in
			// Start.
			if (cardComments.isVoice) {
				SingletonMonoBehaviour<AudioManager>.instance.
					LoadCharaVoice(temp.charaId);
				SingletonMonoBehaviour<AudioManager>.instance.
					PlayVoiceChara(
					temp.charaId,
					SoundDefine.eCharaVoiceCueId.Etc_StarLesson,
					false);
			}

			CheckMissionReward ();
		}

		/// <summary>
		/// ミッション報酬があったら判定する
		/// </summary>
		private void CheckMissionReward()
		{
			// The flag is cleared after the popup data is set, so the reward popup is shown only
			// once.
			if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == true) {
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				//	表示したので出さない
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}

		/// <summary>
        /// OSの戻るボタンの処理.
        /// </summary>
		public override void OnPushOsBackKey()
		{
			// During the tutorial and while input is locked, the OS back key is ignored entirely.
			if (_isTutorial == true) {
				return;
			}
			if (_backInvalidFlag || _tapOnFlag == false) {
				return;
			}

			// Base handling runs before this screen decides whether to close a popup or go back.
			base.OnPushOsBackKey ();

			//	ポップアップあったら閉じて終わり
			if (_popup != null) {
				//	詳細開いているかどうか
				if (_detailPopupOnFlag) {
					// A detail popup closes through the base close handler; other popups close
					// directly here.
					base.OnClickCloseButton(_popup);
				} else {
					_popup.Close();
					_popup = null;

				}
			} else {
				// With no popup open, it behaves like the on-screen back button.
				OnClickBackButton();
			}
		}
		
		/// <summary>
        /// 押したらコールバックを受け取る.
        /// </summary>
		public void CallbackOnClickPress(
            int cardIndex,
            int serialId,
            ViewBase memberLimitType,
            eLimitState type)
		{
			// Opens the detail popup only while popups are allowed and taps are unlocked; it locks
			// taps and tells the listener through CallbackSetFlag before opening.
			if (_popupOnOffFlag && _tapOnFlag) {
				_tapOnFlag = false;

				//　フラグを衝突回避しての詳細でないときに，プロテクトが押せないようにする
				if (CallbackSetFlag != null) {
					CallbackSetFlag(false);
				}

				SetDetailPopup(cardIndex, serialId, memberLimitType, type);
			}
		}

		/// <summary>
        /// 詳細を開く
        /// </summary>
		public void SetDetailPopup(
            int cardIndex,
            int serialId,
            ViewBase memberLimitType,
            eLimitState type)
		{
			// Disables scrolling on the list that opened the popup and records its previous state
			// in defaultEnabledScrollView. It registers a close callback that turns scrolling back
			// on. Types other than Base_Select and Trainer_Select leave scrolling unchanged.
			MemberCardListBase memberCardList;


			//	閉じたら元に戻すメソッドを登録しておく.
			_detailPopup.SetCallbackFuncAfterClosingPopup (() => {
				// Registered before the switch below, so closing always restores the list chosen
				// by the same type.
				switch (type) {
				case eLimitState.Base_Select:
					memberCardList = ((MemberLimitBase)memberLimitType).memberCardList;
					SetEnabledScrollView(memberCardList, true);
					break;
				case eLimitState.Trainer_Select:
					memberCardList = ((MemberLimitPartner)memberLimitType).memberCardList;
					SetEnabledScrollView (memberCardList, true);
					break;
				};
			});

			//	一覧のスクロールを無効にする.
			switch (type) {
			case eLimitState.Base_Select:
				memberCardList = ((MemberLimitBase)memberLimitType).memberCardList;
				// Stores whether scrolling was enabled before disabling it.
				memberCardList.defaultEnabledScrollView =
					memberCardList.scrollView.enabled;
				SetEnabledScrollView(memberCardList, false);
				break;
			case eLimitState.Trainer_Select:
				memberCardList = ((MemberLimitPartner)memberLimitType).memberCardList;
				memberCardList.defaultEnabledScrollView =
					memberCardList.scrollView.enabled;
				SetEnabledScrollView(memberCardList, false);
				break;
			}

			// The base class opens the detail popup once the list is locked.
			base.SetDetailPopup(cardIndex, serialId);
		}
    }
}
