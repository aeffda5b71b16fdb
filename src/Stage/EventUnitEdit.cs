/*
 * Runs the event unit editing screen, which switches between a team view (_editState 0) and a card
 * selection list (_editState 1) by playing one out and the other in. Start queues card, atlas and
 * costume bundles and the tutorials. FinishLoad then loads the UI atlases and downloads card
 * textures, and only after that does InitView build both panels and route their callbacks into
 * this class. Choosing a slot plays the team view out, and FinishSceneFromEdit opens the list.
 * Choosing a card or pressing back returns through FinishSceneFromSelect or
 * FinishSceneFromSelectWithNone. On exit, PrepareEndView sends any queued unit changes to the
 * server, then plays the current view out and releases resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static Stage.SoundDefine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

namespace Stage
{
	public class EventUnitEdit : EventUnitBase
	{
		[SerializeField]
		private GameObject _editTeam;
		[SerializeField]
		private GameObject _selectCardList;
		[SerializeField]
		private GameObject _viewRightObject;

		[SerializeField]
		private GameObject _tutorialManagerPrefab;

		/// <summary>
		/// Indices into the EventMulti master strings. The title (22) is shared by both views,
		/// while the explain line is 23 for team editing and 24 for card exchange.
		/// </summary>
		const int MASTER_STRING_INDEX_UNIT_TITLE = 22;
		const int MASTER_STRING_INDEX_UNIT_EDIT_EXPLAIN = 23;
		const int MASTER_STRING_INDEX_UNIT_EXCHANGE_EXPLAIN = 24;

		private EventUnitEditTeam _eventUnitEditTeam = null;
		private EventUnitEditSelectCard _eventUnitSelectCard = null;
		/// <summary>
		/// Holds an eEditState value as a plain int: 0 while the team view is shown, 1 while the
		/// selection list is shown. Back handling, exit and flag forwarding all switch on it.
		/// </summary>
		private int _editState;

		private List<string> _atlasList = new List<string>();
		private ViewInOutAnime _viewInOutRightEdit = null;
		private ViewInOutAnime _viewInOutRightSelect = null;
		private EventUnitLoadTask _eventUnitTask = null;
		private MemberCardDownloadManager _manager;
		/// <summary>
		/// Set through CallbackConfirmFromSelect while the selection list shows its confirm popup,
		/// so the OS back key can cancel that popup even when taps are otherwise blocked.
		/// </summary>
		private bool _selectConfirmFlag;
		private Popup _selectConfirmPopup;
		/// <summary>
		/// Card ids of the members placed in the event's units. Filled in Start and downloaded as
		/// the second texture pass in FinishLoad.
		/// </summary>
		private List<int> _unitRequest;

		/// <summary>
		/// These two lists are parallel: help entry i is shown with texture entry i, so both must
		/// be added together and in the same order.
		/// </summary>
		protected List<TutorialDefine.eTutorialHelp> _tutorialList = new List<TutorialDefine.eTutorialHelp>();
		protected List<TutorialTextureView.TutorialId> _tutorialTextureList = new List<TutorialTextureView.TutorialId>();

		public enum eEditState
		{
			Edit_Team = 0,
			Edit_Select
		}

		private const int UNIT_MAX = 9;
		private const int UNIT_MEMBER_NUM = 5;

		void Start()
		{
			// コンポーネント Download
			_manager = GetComponent<MemberCardDownloadManager>();
			// Must run first, because it fetches both panel components and wires the callbacks
			// used by everything after it.
			InitStart();

			// デッキユニット読み込み
            MemberResourceController resourceController = MemberResourceController.Instance;

            // ロードの指定
            LocalData.MemberSortOrderData memberSortOrder = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            memberSortOrder.EventLoad();

			TempData.MemberTempData memberTemp = SingletonMonoBehaviour<TempData>.instance.memberTemp;
			// Keeps a card id from being queued more than once when several owned cards share it.
			List<int> loadedUniqIds = new List<int>();

			// 一旦全てロードしておく
			if (_downloadManager != null)
			{
				List<WorkCardData.CardData> memberList = _workCardData.GetMemberList();
				for (int i = 0; i < memberList.Count; i++)
				{
					WorkCardData.CardData data = memberList[i];
					if (!loadedUniqIds.Contains(data.GetCardId()))
					{
						int index = _downloadManager.CalcIndex(data.GetCardId(), 0);

						// A bundle is queued only when memberTemp does not already hold the index
						// computed for the card, so cards whose index is already held are skipped.
						if (!memberTemp.CheckIndexList(index))
						{                           
							// ロード
							string resourceName = "card_" + String.Format("{0:D6}", data.GetCardId()) + "_sm.unity3d";
                            resourceController.AddLoadResourceList(resourceName, true);
							loadedUniqIds.Add(data.GetCardId());
						}

						// Cards with evolution id 0 get a second check, against the index computed
						// from their series id.
						if (data.GetEvolutionId() == 0)
						{
							index = _downloadManager.CalcIndex(data.GetSeriesId(), 0);

							if (!memberTemp.CheckIndexList(index))
							{                          
								// ロード
								string resourceName = "card_" + String.Format("{0:D6}", data.GetCardId()) + "_sm.unity3d";
                                resourceController.AddLoadResourceList(resourceName, true);
								loadedUniqIds.Add(data.GetCardId());
							}
						}
                    }
				}
			}

			// デッキ情報の取得
			_unitRequest = new List<int>();
			WorkPartyUserData.PartyUserData partyData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;

            int eventUnitCount = (int)SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.GetEventUnitCount((int)partyData.eventId);
            for (int index = 0; index < eventUnitCount; index++)
			{
                // Event units are keyed from 1 up to the count for the party's event, so index + 1
                // maps the zero-based loop onto those keys.
                WorkEventUnitData.EventUnitData data = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[index + 1];
                for (int j = 0; j < UNIT_MEMBER_NUM; j++ )
                {
                    // Each unit has five member slots. A serial of 0 or less marks an empty slot
                    // and is skipped.
                    if ((int)data.GetUnitSerial(j) > 0)
                    {
                        WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial(data.GetUnitSerial(j));
                        if (!_unitRequest.Contains(data.GetUnitSerial(j)))
                        {
                            // The card id resolved from the slot serial is what gets stored, not
                            // the serial itself.
                            _unitRequest.Add(cardData.GetCardId());
                        }
                    }
                }
			}

			// アトラスの読み込み
            resourceController.AddLoadResourceList("atlas_detail.unity3d", false);
            resourceController.AddLoadResourceList("atlas_cardiconcommon.unity3d", false);
            resourceController.AddLoadResourceList("anime_fl_cmn_henseicursor_00.unity3d", false);
            resourceController.AddLoadResourceList("anime_fl_cmn_henseidowncursor_00.unity3d", false);
            resourceController.AddLoadResourceList("anime_fl_cmn_henseiupcursor_00.unity3d", false);
			resourceController.AddLoadResourceList("atlas_member.unity3d", false);
			resourceController.AddLoadResourceList("atlas_dressselect.unity3d", false);

			// 衣装リスト取得
			CostumeSelectManager costumeManager = SingletonMonoBehaviour<CostumeSelectManager>.instance;
			// isParty is set before the asset list is built, and the list is read afterwards, so
			// the costume bundles queued here are built under the party setting.
			costumeManager.isParty = true;
			costumeManager.CreateAllUnitAssetBundleList();
			List<string> costumeList = costumeManager.loadCostumeAssetList;
			for (int i = 0; i < costumeList.Count; i++)
			{
				resourceController.AddLoadResourceList(costumeList[i], false);
			}

			// Registers everything queued above in one call, so it has to stay after the last
			// AddLoadResourceList.
			resourceController.RegistLoadResourceList();

			// Two tutorials are queued in order. SetupNextTutorial starts the first one whose view
			// check passes.
			_tutorialList.Add(TutorialDefine.eTutorialHelp.EventUnitTop);
			_tutorialTextureList.Add(TutorialTextureView.TutorialId.EventUnitTop);

			_tutorialList.Add(TutorialDefine.eTutorialHelp.CostumeSelect);
			_tutorialTextureList.Add(TutorialTextureView.TutorialId.CostumeSelect);

			SetupNextTutorial(true);

			// 待機解除
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		/// <summary>
		/// ロード完了後にドラッグ可能範囲を取得し、表示する
		/// </summary>
		public override void FinishLoad()
		{
			// Kept in _atlasList so that FinishLoadFadeIn can unload the same set once the screen
			// has faded in.
			_atlasList.Add("Atlas/Member/Member");
			_atlasList.Add("Atlas/Detail/Detail");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			_atlasList.Add("Atlas/DressSelect/DressSelect");

			CostumeSelectManager costumeManager = SingletonMonoBehaviour<CostumeSelectManager>.instance;
			costumeManager.FinishDownload();
			costumeManager.LoadAllUnitTextures();

			// Everything inside this callback waits for the UI atlases, while OpenTutorial below
			// runs right away without waiting.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, () =>
			{
				SetMemberSortPopup(_viewRightObject);

				// スクロールバー対応
				base.gameObject.SetActive(false);
				base.gameObject.SetActive(true);

				// Collects the distinct card ids of every owned member, so a card id shared by
				// several cards is requested once.
				List<int> _allDownloadRequest = new List<int>();

				// 一旦全てロードしておく
				if (_downloadManager != null)
				{
					List<WorkCardData.CardData> memberList = _workCardData.GetMemberList();
					for (int i = 0; i < memberList.Count; i++)
					{
						WorkCardData.CardData data = memberList[i];
						if (!_allDownloadRequest.Contains(data.GetCardId()))
						{
							_downloadManager.CalcIndex(data.GetCardId(), 6);
							_allDownloadRequest.Add(data.GetCardId());
						}
					}
				}

				// カードをテクスチャでダウンロード
				_downloadManager.SetDownloadAndLoadTextureList(_allDownloadRequest, () =>
				{
					_downloadManager.SetDownloadAndLoadTextureList(_unitRequest, () =>
					{
						this.InitView();
					}
					, 7);
				}
				, 6);
			});

			OpenTutorial();
		}

		/// <summary>
		/// Shows the first queued tutorial whose view check passes, then stops. If none passes, the
		/// scene mask stays off and _isTutorial is left unchanged. The tutorial manager is created
		/// from the prefab on first use and reused afterwards.
		/// </summary>
		private void SetupNextTutorial(bool isSceneAdd, Action endCallback = null)
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);

			for (var i = 0; i < _tutorialList.Count; ++i)
			{
				// The base check takes no argument, so the candidate is stored in _tutorialHelp
				// before the check.
				this._tutorialHelp = _tutorialList[i];

				if (! this.IsEventUnitTutorialView()) continue;

				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

				if (this._tutorialManager == null)
				{
					this._tutorialManager = NGUITools.AddChild(this.gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
					this._tutorialManager.Create();
				}

				this._tutorialManager.Init(this._tutorialTextureList[i]);
				this._tutorialManager.StartLoad(endCallback, isSceneAdd);

				this._isTutorial = true;

				break;
			}
		}

		protected override void FinishTutorial()
		{
			base.FinishTutorial();

			// After a tutorial ends, the next one that passes is looked for, with OpenTutorial
			// handed to the manager's StartLoad as its end callback.
			this.SetupNextTutorial(false, () => { this.OpenTutorial(); });
		}

		/// <summary>
		/// 画面演出開始
		/// </summary>
		public override void StartViewProcess()
		{
			// Only the team view plays in. The selection list is reset to its first plates and
			// hidden until a slot is chosen.
			_viewInOutRightEdit.PlayInAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
			_eventUnitSelectCard.FrameScript().wrapScrollManager.ResetPlatePosition();
			_selectCardList.SetActive(false);
		}

		/// <summary>
		/// Start関数で行う情報の初期化
		/// </summary>
		public void InitStart()
		{
			// 初期化
			this._eventUnitEditTeam = _editTeam.GetComponent<EventUnitEditTeam>();
			this._eventUnitSelectCard = _selectCardList.GetComponent<EventUnitEditSelectCard>();
			this.CallbackSetFlag = new CallbackSetFunc(SetTapFlag);
			this.CallbackCloseButton = new CallbackCloseFunc(SetClosePopup);
			this._viewInOutRightEdit = this._eventUnitEditTeam.GetViewRightAnime();
			this._viewInOutRightSelect = this._eventUnitSelectCard.GetViewRightAnime();
			this._viewInOutRightEdit.Init(false, true);
			this._viewInOutRightSelect.Init(false, true);

			// コールバック
			this._eventUnitEditTeam.CallbackEditTeam = new EventUnitEditTeam.DelegateFunc(CallbackEditTeam);
			this._eventUnitSelectCard.CallbackSelectCard = new EventUnitEditSelectCard.DelegateFunc(CallbackEditSelect);
			this._eventUnitEditTeam.CallbackPressFromTeam = new EventUnitEditTeam.CallbackPressFunc(CallbackOnClickPress);
			this._eventUnitSelectCard.CallbackPressFromSelected = new EventUnitEditSelectCard.CallbackPressFunc(CallbackOnClickPress);
			this._eventUnitEditTeam.PopupBackSetting = new EventUnitEditTeam.SetPopupBack(SettingBackPopup);
			this._eventUnitSelectCard.PopupBackSetting = new EventUnitEditSelectCard.SetPopupBack(SettingBackPopup);
			this._eventUnitEditTeam.CallbackMemberSetFlag = new EventUnitEditTeam.CallbackSetFlagFunc(CallbackSetFlagFrom);
			this._eventUnitSelectCard.CallbackMemberSetFlag = new EventUnitEditSelectCard.CallbackSetFlagFunc(CallbackSetFlagFrom);
			this._eventUnitSelectCard.CallbackConfirmSetFlag = new EventUnitEditSelectCard.CallbackConfirmFunc(CallbackConfirmFromSelect);
		}

		/// <summary>
		/// 情報取得後の初期表示
		/// </summary>
		public override void InitView()
		{
			base.gameObject.SetActive(true);
			this._selectCardList.SetActive(true);

			// EditTeamの初期化
			this._eventUnitEditTeam.CreateEditTeam(this._manager);

			// SelectCardの初期化
			this._eventUnitSelectCard.CreateBaseCardList(this._manager, this._baseMemberSortPopup, this._baseSortLabel, this._baseOrderLabel);
			this._eventUnitSelectCard.SetSortPopup(this._sortButton, this._orderButton);
          
			// タイトルバー情報設定
			SetEditTeamTitleBar();

            // 表示完了のコールバック設定
            EventDelegate callback = new EventDelegate(this, "FinishSceneFromEdit");
            _viewInOutRightEdit.SetOutCallBack(callback);
            callback = new EventDelegate(this, "FinishSceneFromSelect");
            _viewInOutRightSelect.SetOutCallBack(callback);

            CreatePopup();
            // When a card's protect state changes in the idol popup, the selection list's icon is
            // updated as well. A list that does not exist yet is ignored.
            _memberPopupIdolScript.CallbackProtect = (serialId, flag) =>
            {
                if (_eventUnitSelectCard.memberCardList == null)
                {
                    return;
                }
                _eventUnitSelectCard.memberCardList.SetProtectIcon(serialId, flag, false);
            };

            StartCoroutine(this.StartMemberIn());

			this._isStart = true;
		}

		/// <summary>
		/// カード編集画面への遷移
		/// </summary>
		public void CallbackEditTeam()
		{
            // カードを選択している時
            if (this._eventUnitEditTeam.editUserCardId >= 0)
			{
			    //メンバーカードのポップアップ表示する時の場合
				this._viewInOutRightEdit.PlayOutAnimation(true);
				// Taps and the footer stay off for the whole transition and are turned back on by
				// FinishSceneFromEdit.
				this._tapOnFlag = false;
                SetTapFlag(false);
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);
			}
		}

		/// <summary>
		/// カード変更からユニット表示への遷移
		/// </summary>
		public void CallbackEditSelect()
		{
			// A selectedUserCardId of 0 means nothing is chosen; it is reset to 0 whenever the
			// list is left. The chosen card's texture is downloaded first, and only then does the
			// list play out.
			if (this._eventUnitSelectCard.selectedUserCardId > 0)
			{
				WorkCardData.CardData data = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(this._eventUnitSelectCard.selectedUserCardId);
				_downloadManager.SetDownloadAndLoadTexture(data.GetCardId(), () =>
				{
					this._viewInOutRightSelect.PlayOutAnimation(true);
				}
				, 7);

				this._tapOnFlag = false;
				// Cleared so the back key no longer targets the confirm popup.
				_selectConfirmFlag = false;
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);
			}
		}

		/// <summary>
		/// EditTeamのタイトルバー設定
		/// </summary>
		private void SetEditTeamTitleBar()
		{
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_UNIT_TITLE));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_UNIT_EDIT_EXPLAIN));
		}

		/// <summary>
		/// SelectのタイトルバーをEditTeamに移動した時セットします
		/// </summary>
		private void SetEditSelectTitleBar()
		{
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_UNIT_TITLE));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_UNIT_EXCHANGE_EXPLAIN));
		}

		/// <summary>
		/// 戻るボタンをクリックした時
		/// </summary>
		public override void OnClickBackButton()
		{
			// _backInvalidFlag blocks a second back press while the list is animating out. It is
			// cleared once the team view is shown again.
			if (_tapOnFlag && !_backInvalidFlag)
			{
				switch (_editState)
				{
					case 0:
                        TempData.MemberTempData memberTemp = SingletonMonoBehaviour<TempData>.instance.memberTemp;
                        memberTemp.dataFlag = true;
                        // From the team view, back leaves the screen for the view id held by
                        // EventUnitManager.
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(EventUnitManager.Instance.returnViewId, false);
						break;
					case 1:
						EventDelegate cb = new EventDelegate(this, "FinishSceneFromSelectWithNone");
						// This replaces the list's normal out callback, FinishSceneFromSelect, so
						// the team view returns without applying a card. FinishSceneFromEdit
						// restores the normal callback each time the list opens.
						this._viewInOutRightSelect.SetOutCallBack(cb);
						this._viewInOutRightSelect.PlayOutAnimation(true);
						this._backInvalidFlag = true;
						break;
				}
			}
		}

		/// <summary>
		/// ADVに行く前にしたいこと
		/// </summary>
		public override void PrepareEndView()
		{
			// ソート情報保存
			_eventUnitSelectCard.SaveSortData();

			// 変更があればサーバー通信
			if (SingletonMonoBehaviour<TempData>.instance.eventDeckData._unitChangeList.Count > 0)
			{
				_eventUnitEditTeam.SaveSelectedUnitId();
				StartCoroutine(StartLoad());
			}
            //なければ画面をもどる(SceneEnd)のOutAnimeを呼んで
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
				EventDelegate cb = new EventDelegate(this, "FinishSceneOutAnime");
				switch (_editState)
				{
					case 0:
						_viewInOutRightEdit.SetOutCallBack(cb);
						_viewInOutRightEdit.PlayOutAnimation(true);
						break;
					case 1:
						_viewInOutRightSelect.SetOutCallBack(cb);
						_viewInOutRightSelect.PlayOutAnimation(true);
						break;
				}
			}

			// Runs in both branches, even while the server request may still be pending.
			SingletonMonoBehaviour<CostumeSelectManager>.instance.Clear();
		}

		/// <summary>
		/// INアニメーションが終わったタイミングで呼ばれる
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// Unloads the atlases loaded in FinishLoad once the in animation has ended, then lets
			// the base class finish.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// ローディングタスクの開始。
		/// </summary>
		private IEnumerator StartLoad()
		{
			this._eventUnitTask = new EventUnitLoadTask();
			this._eventUnitTask.SetParameter(SingletonMonoBehaviour<TempData>.instance.eventDeckData._unitChangeList);
			// On success, CallbackSuccessUnit plays the current view out. CallbackLoad is passed
			// as well but has an empty body.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(this._eventUnitTask, CallbackSuccessUnit, CallbackLoad, null));
		}

		/// <summary>
		/// ロードタスク成功コールバック関数。
		/// </summary>
		private void CallbackSuccessUnit(Cute.NetworkTask.ResultCode resultCode)
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			EventDelegate cb = new EventDelegate(this, "FinishSceneOutAnime");
			// Same exit as the no-change branch of PrepareEndView: whichever view is showing plays
			// out, and FinishSceneOutAnime then releases resources.
			switch (_editState)
			{
				case 0:
					_viewInOutRightEdit.SetOutCallBack(cb);
					_viewInOutRightEdit.PlayOutAnimation(true);
					break;
				case 1:
					_viewInOutRightSelect.SetOutCallBack(cb);
					_viewInOutRightSelect.PlayOutAnimation(true);
					break;
			}
		}

		/// <summary>
		/// ロードタスクコールバック関数。
		/// </summary>
		private void CallbackLoad(Cute.NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// EditTeamをOUT終了したら呼ばれる
		/// </summary>
		private void FinishSceneOutAnime()
		{
			this.ReleaseUnloadResourceList();
		}

		/// <summary>
		/// アニメーション終了コールバックタスク。
		/// </summary>
		private void FinishSceneFromEdit()
		{
			// Switches to the selection list and hands it the chosen card, unit, deck type and
			// slot index from the team view before editUserCardId is reset to -1.
			this._editTeam.SetActive(false);
			this._selectCardList.SetActive(true);
			this._eventUnitSelectCard.SetCardList(_eventUnitEditTeam.editUserCardId, _eventUnitEditTeam.selectUnit, _eventUnitEditTeam.deckTypeId, _eventUnitEditTeam.editIndex);
			_eventUnitEditTeam.editUserCardId = -1;
			this.SetEditSelectTitleBar();
			this._editState = 1;
			this._backInvalidFlag = false;

			// Restores the normal out callback, which OnClickBackButton may have replaced with
			// FinishSceneFromSelectWithNone.
			EventDelegate cb = new EventDelegate(this, "FinishSceneFromSelect");
			this._viewInOutRightSelect.SetOutCallBack(cb);
			this._viewInOutRightSelect.PlayInAnimation(true);
			this._tapOnFlag = true;
			this.SetTapFlag(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
		}

		/// <summary>
		/// カード変更から帰還の時のコールバック処理
		/// </summary>
		private void FinishSceneFromSelect()
		{
			this._editTeam.SetActive(true);
			this._selectCardList.SetActive(false);
			this.SetEditTeamTitleBar();
			// The team view plays in and the footer returns only after SetCardChangeUnit calls
			// back, while taps are re-enabled straight away below.
			_eventUnitEditTeam.SetCardChangeUnit(_eventUnitSelectCard.selectedUserCardId, () =>
			{
				this._viewInOutRightEdit.PlayInAnimation(true);
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
			});
			_eventUnitSelectCard.selectedUserCardId = 0;
			this._editState = 0;
			this._backInvalidFlag = false;
			this._tapOnFlag = true;
			this.SetTapFlag(true);
		}

		/// <summary>
		/// カード変更から帰還の時のコールバック処理(カード変更が無い場合)
		/// </summary>
		private void FinishSceneFromSelectWithNone()
		{
			// Same return as FinishSceneFromSelect except that nothing is applied to the team, and
			// the in animation and footer start at once.
			this._eventUnitSelectCard.selectedUserCardId = 0;
			this._editTeam.SetActive(true);
			this._selectCardList.SetActive(false);
			this.SetEditTeamTitleBar();
			this._editState = 0;
			this._backInvalidFlag = false;
			this._viewInOutRightEdit.PlayInAnimation(true);
			this._tapOnFlag = true;
			this.SetTapFlag(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
		}

		/// <summary>
		/// ポップアップを表示する際に必要な情報を設定
		/// </summary>
		/// <param name="popup">The popup.</param>
		public void SettingBackPopup(Popup popup)
		{
			this._popup = popup;
		}

		/// <summary>
		/// タップ許可
		/// </summary>
		/// <param name="flag"></param>
		public void SetTapFlag(bool flag)
		{
			// Both panels always get the same flag here, unlike CallbackSetFlagFrom.
			_eventUnitEditTeam.SetTapFlagFromEdit(flag);
			_eventUnitSelectCard.SetTapFlagFromEdit(flag);
		}

		/// <summary>
		/// ポップアップ用コールバック関数。
		/// </summary>
		public void SetClosePopup()
		{
			_eventUnitEditTeam.SetClosePopup();
		}

		/// <summary>
		/// ポップアップを閉じた時のコールバック
		/// </summary>
		/// <param name="flag"></param>
		public void CallbackSetFlagFrom(bool flag)
		{
			this._tapOnFlag = flag;
			// The flag goes only to the panel that is not showing: the selection list in state 0,
			// the team view in state 1.
			switch (_editState)
			{
				case 0:
					this._eventUnitSelectCard.SetTapFlagFromEdit(flag);
					break;
				case 1:
					this._eventUnitEditTeam.SetTapFlagFromEdit(flag);
					break;
			}
		}

		/// <summary>
		/// カード編集時の確認ポップアップのフラグ設定
		/// </summary>
		/// <param name="flag"></param>
		public void CallbackConfirmFromSelect(bool flag, Popup popup)
		{
			// The popup is kept only while the flag is true, so OnPushOsBackKey can cancel it. A
			// false flag drops the reference.
			_selectConfirmFlag = flag;
			if (flag)
			{
				_selectConfirmPopup = popup;
			}
			else
			{
				_selectConfirmPopup = null;
			}
		}
	

        /// <summary>
        /// Handles the OS back key in priority order. It is ignored during a tutorial, then it
        /// closes the costume selector, then it closes an open popup or goes back. When taps are
        /// blocked, it cancels the selection confirm popup if one is open.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            if (_isTutorial)
            {
                return;
            }
            if (SingletonMonoBehaviour<CostumeSelectManager>.instance.isOpenCostumeSelect)
            {
                SingletonMonoBehaviour<CostumeSelectManager>.instance.CloseCostumeSelect(true);
                return;
            }
            if (this._tapOnFlag)
            {
                if (this._popup != null)
                {
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(eSeId.Common_Cancel, false);
                    // A detail popup closes through OnClickCloseButton. Any other popup is closed
                    // and forgotten here, so the next press goes back.
                    if (_detailPopupOnFlag)
                    {
                        this.OnClickCloseButton(this._popup);
                    }
                    else
                    {
                        this._popup.Close();
                        this._popup = null;
                    }
                }
                else
                {
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(eSeId.Common_Cancel, false);
                    this.OnClickBackButton();
                }
            }
            else
            {
                if (_selectConfirmFlag && _selectConfirmPopup != null)
                {
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(eSeId.Common_Cancel, false);
                    _eventUnitSelectCard.OnClickCancelButton(_selectConfirmPopup);
                }
            }


        }
    }
}
