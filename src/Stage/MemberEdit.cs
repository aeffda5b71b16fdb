using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;

namespace Stage
{
	/// <summary>
	/// Team formation screen. Toggles between the team view (Edit_Team) and the card picker
	/// (Edit_Select), and sends unit and favourite changes to the server when the screen ends.
	/// </summary>
	public class MemberEdit : MemberBase
	{
		//---------------------------------------------
		//定数
		private const int UNIT_MAX = 9;
		/// <summary>
		/// Must stay the same as MemberDefine.UNIT_MEMBER_NUM; the loops below read this many slots
		/// per unit.
		/// </summary>
		private const int UNIT_MEMBER_NUM = 5;
		
		//---------------------------------------------
		//プレハブ
		[SerializeField] GameObject _editTeam = null;
		[SerializeField] GameObject _selectCardList = null;
		[SerializeField] GameObject _viewRightObject = null;
		[SerializeField] GameObject _tutorialTexturerManagerPrefab = null;

		//---------------------------------------------
		//コンポーネント取得用のやつ
		private MemberEditTeam _memberEditTeam;
		private MemberEditSelectCard _memberSelectCard;

		//---------------------------------------------
		//変数
		private int _editState;	// 0 = 編集, 1 = 切り替え
		
		// 右側View位置変更用
		private ViewInOutAnime _viewInOutRightEdit = null;
		private ViewInOutAnime _viewInOutRightSelect = null;

		private MemberUnitEditTask _memberUnitEditTask = null;
		private RoomFavoriteEditTask _roomFavoriteEditTask = null;
		private MemberCardDownloadManager _manager;

		private bool _selectConfirmFlag = false;
		private Popup _selectConfirmPopup = null;

		private List<string> _atlasList = new List<string>();

		private List<int> _unitRequest;

		#region Unity標準関数
		// Use this for initialization
		void Start()
		{
		    // Runs before any unit data is read so the number of units returned by GetUnitMaxNum
		    // reflects whether unit addition is enabled.
		    SingletonMonoBehaviour<TempData>.instance.unitTempData.CheckUnitAddEnabled();

			gameObject.AddComponent<MemberManager>();
			_manager = GetComponent<MemberCardDownloadManager>();
			_protectFlag = true;
			
			InitStart();

			_unitRequest = new List<int>();
			// Collects every distinct card id placed in a unit so its textures load before the
			// first view. Unit keys begin at 1, so loop index i maps to key i + 1.
			for (int i = 0; i < StageUtil.GetUnitMaxNum(); i++)
			{
				WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[i + 1];
				for (int j = 0; j < UNIT_MEMBER_NUM; j++)
				{
					// A serial of 0 or below marks an empty slot and is skipped.
					if (unitData.GetUnitSerial(j) > 0)
					{
						WorkCardData.CardData cardData = this._workCardData.GetCardDataWithSerial(unitData.GetUnitSerial(j));
						if (!_unitRequest.Contains(cardData.GetCardId()))
						{
							_unitRequest.Add(cardData.GetCardId());
						}
					}
				}
			}

			// Two favourite sets are read, keyed 0 and 1; at the first missing key the loop stops,
			// and no later key is checked.
			for (int i = 0; i < 2; i++)
			{
				if (!SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary.ContainsKey(i))
				{
					break;
				}
				WorkFavoriteData.FavoriteData favoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary[i];
				for (int j = 0; j < 5; j++)
				{
					if (favoriteData.GetUnitSerial(j) > 0)
					{
						WorkCardData.CardData cardData = this._workCardData.GetCardDataWithSerial(favoriteData.GetUnitSerial(j));
						if (!_unitRequest.Contains(cardData.GetCardId()))
						{
							_unitRequest.Add(cardData.GetCardId());
							// For favourite cards only, when the evolution id is 0 the series id
							// is also requested, with one texture set per id.
							if (cardData.GetEvolutionId() == 0 && !_unitRequest.Contains((int)cardData.GetSeriesId()))
							{
								_unitRequest.Add((int)cardData.GetSeriesId());
							}
						}
					}
				}
			}

			_tutorialList.Add(TutorialDefine.eTutorialHelp.MemberEdit);
			_tutorialTextureList.Add(TutorialTextureView.TutorialId.IdolFormTopVer198);
			_tutorialList.Add(TutorialDefine.eTutorialHelp.CostumeSelect);
			_tutorialTextureList.Add(TutorialTextureView.TutorialId.CostumeSelect);
			if (GameDefine.UNIT_ADD_ENABLE)
			{
				_tutorialList.Add(TutorialDefine.eTutorialHelp.UnitNumAdd);
				_tutorialTextureList.Add(TutorialTextureView.TutorialId.UnitNumAdd);
			}
			// Opens the first tutorial the player hasn't seen yet, in the same order as the list
			// above; the unit-add tutorial is included only when unit addition is enabled.
			SetupNextTutorial(true);
			
			// 前の画面がメンバートップならメンバートップでやっていること
			if (SceneManager.instance.GetPrevViewId() != StageSceneDefine.eViewId.Member_Top)
			{
				MemberTop.RegistCommonResourceList(this._downloadManager, this._workCardData);
			}
			
			MemberResourceController instance = MemberResourceController.Instance;
			instance.AddLoadResourceList("atlas_detail.unity3d", false);
			instance.AddLoadResourceList("atlas_cardiconcommon.unity3d", false);
			instance.AddLoadResourceList("anime_fl_cmn_henseicursor_00.unity3d", false);
			instance.AddLoadResourceList("anime_fl_cmn_henseidowncursor_00.unity3d", false);
			instance.AddLoadResourceList("anime_fl_cmn_henseiupcursor_00.unity3d", false);
			instance.AddLoadResourceList("atlas_dressselect.unity3d", false);
			
			// Costume bundles for every unit are queued here so they load together with the
			// screen's own atlases.
			SingletonMonoBehaviour<CostumeSelectManager>.instance.CreateAllUnitAssetBundleList();
			var costumeAssetList = SingletonMonoBehaviour<CostumeSelectManager>.instance.loadCostumeAssetList;
			for (int i = 0; i < costumeAssetList.Count; i++)
			{
				instance.AddLoadResourceList(costumeAssetList[i], false);
			}
			
			instance.RegistLoadResourceList();
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}
		#endregion
		
		/// <summary>
		/// Shows the first tutorial in list order that still has to be seen and then stops. When
		/// none is left the mask stays off and _isTutorial is left as it was.
		/// </summary>
		private void SetupNextTutorial(bool isSceneAdd, System.Action endCallback = null)
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
			
			for (int idx = 0; idx < _tutorialList.Count; idx++)
			{
				_tutorialHelp = _tutorialList[idx];
				if (!IsMemberTutorialView())
				{
					continue;
				}

				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
				
				if (_tutorialManager == null)
				{
					_tutorialManager = NGUITools.AddChild(gameObject, _tutorialTexturerManagerPrefab).GetComponent<TutorialTextureManager>();
					_tutorialManager.Create();
				}

				_tutorialManager.Init(_tutorialTextureList[idx]);
				_tutorialManager.StartLoad(endCallback, isSceneAdd);

				_isTutorial = true;
				break;
			}
		}
		
		protected override void FinishTutorial()
		{
			base.FinishTutorial();
			// Called when a tutorial closes, so the tutorials are shown one after another until
			// none is left.
			SetupNextTutorial(false, () =>
			{
				OpenTutorial();
			});
		}

		public override void FinishLoad()
		{
			_atlasList.Add("Atlas/Member/Member");
			_atlasList.Add("Atlas/Detail/Detail");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			_atlasList.Add("Atlas/DressSelect/DressSelect");
			
			SingletonMonoBehaviour<CostumeSelectManager>.instance.FinishDownload();
			var costume = SingletonMonoBehaviour<CostumeSelectManager>.instance;
			costume.LoadAllUnitTextures();
			// The view is built only after the atlases load. Turning the object off and on again
			// reruns OnDisable/OnEnable so the widgets pick up the new atlases, and InitView waits
			// for the unit textures as well.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, () =>
			{
			    SetMemberSortPopup(_viewRightObject);
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				_downloadManager.SetDownloadAndLoadTextureList(_unitRequest, delegate()
				{
					this.InitView();
				}, 7);
			});
			
			OpenTutorial();
		}
		
		// 開始時処理
		public override void StartViewProcess()
		{
			_viewInOutRightEdit.PlayInAnimation();
			SceneManager.instance.PlayTitleBarSceneInAnimation();
			_memberSelectCard.FrameScript().wrapScrollManager.ResetPlatePosition();
			_selectCardList.SetActive(false);
		}
		
		// 起動時処理
		public void InitStart()
		{
			_memberEditTeam = _editTeam.GetComponent<MemberEditTeam>();
			_memberSelectCard = _selectCardList.GetComponent<MemberEditSelectCard>();

		    CallbackSetFlag = new CallbackSetFunc(this.SetTapFlag);
			CallbackCloseButton = new CallbackCloseFunc(this.SetClosePopup);
			
			_viewInOutRightEdit = _memberEditTeam.GetViewRightAnime();
			_viewInOutRightSelect = _memberSelectCard.GetViewRightAnime();
			_viewInOutRightEdit.Init();
			_viewInOutRightSelect.Init();
			
			_memberEditTeam.CallbackEditTeam = CallbackEditTeam;
			_memberSelectCard.CallbackSelectCard = CallbackEditSelect;

			_memberEditTeam.CallbackPressFromTeam = new MemberEditTeam.CallbackPressFunc(this.CallbackOnClickPress);
			_memberSelectCard.CallbackPressFromSelected = (cardIndex, serialId) =>
			{
				this.CallbackOnClickPress(cardIndex, serialId, _memberSelectCard, eViewType.SelectCard);
			};

			_memberEditTeam.PopupBackSetting = new MemberEditTeam.SetPopupBack(this.SettingBackPopup);
			_memberSelectCard.PopupBackSetting = new MemberEditSelectCard.SetPopupBack(this.SettingBackPopup);

			_memberEditTeam.CallbackMemberSetFlag = new MemberEditTeam.CallbackSetFlagFunc(this.CallbackSetFlagFrom);
			_memberSelectCard.CallbackMemberSetFlag = new MemberEditSelectCard.CallbackSetFlagFunc(this.CallbackSetFlagFrom);

			_memberSelectCard.CallbackConfirmSetFlag = new MemberEditSelectCard.CallbackConfirmFunc(this.CallbackConfirmFromSelect);
		}

		// 初期化
		public override void InitView()
		{
			gameObject.SetActive(true);
			_selectCardList.SetActive(true);
			
			_memberEditTeam.CreateEditTeam(_manager);
			_memberSelectCard.CreateBaseCardList(_manager, _baseMemberSortPopup, _baseSortLabel, _baseOrderLabel);
			_memberSelectCard.SetSortPopup(_sortButton, _orderButton);


			SetEditTeamTitleBar();

			EventDelegate outDelegateEdit = new EventDelegate(this, "FinishEditInAnime");
			_viewInOutRightEdit.SetInCallBack(outDelegateEdit);

			outDelegateEdit = new EventDelegate(this, "FinishSceneFromEdit");
			_viewInOutRightEdit.SetOutCallBack(outDelegateEdit);
			outDelegateEdit = new EventDelegate(this, "FinishSceneFromSelect");
			_viewInOutRightSelect.SetOutCallBack(outDelegateEdit);
			
			CreatePopup();
			_memberPopupIdolScript.CallbackProtect = (serialId, flag) =>
			{
				_memberSelectCard.memberCardList.SetProtectIcon(serialId, flag);
			};
			
			StartCoroutine(StartMemberIn());
			
			_isStart = true;
		}

		// チーム編集画面でレフトエリアからのボタン押下関数
		public void CallbackEditTeam()
		{
			// A negative editUserCardId means no slot has been picked, so nothing happens.
			if (this._memberEditTeam.editUserCardId >= 0)
			{
				_viewInOutRightEdit.PlayOutAnimation();
				_tapOnFlag = false;
				SetTapFlag(false);
				SceneManager.instance.SetFooterEnabled(false);
			}
		}

		// カード選択画面でレフトエリアからのボタン押下関数
		public void CallbackEditSelect()
		{
			if (_memberSelectCard.selectedUserCardId > 0)
			{
				WorkCardData.CardData select = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_memberSelectCard.selectedUserCardId);
				// The slide-out starts only once the chosen card's texture is loaded, so the team
				// view never shows a card with no image.
				this._downloadManager.SetDownloadAndLoadTexture(select.GetCardId(),delegate()
				{
					_viewInOutRightSelect.PlayOutAnimation();
				}, 7);

				_tapOnFlag = false;

				_selectConfirmFlag = false;
				SceneManager.instance.SetFooterEnabled(false);
			}
		}

		// チーム編集画面用TitleBar設定
		private void SetEditTeamTitleBar()
		{
			SceneManager sceneManager = SceneManager.instance;
			sceneManager.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0002));
			sceneManager.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0084));
			sceneManager.SetExplainFontSize(TitleBar.eFontSize.Small);
		}

		// アイドル選択画面用TitleBar設定
		private void SetEditSelectTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0002));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0085));
		}

		// Backkeyのアクション
		public override void OnClickBackButton()
		{
			// Back is ignored while taps are locked or a back transition is already running.
			if (_tapOnFlag && !_backInvalidFlag)
			{
				switch (_editState)
				{
					// チーム編集
					case (int)eEditState.Edit_Team:
						if (SceneManager.instance.GetPrevViewId() == StageSceneDefine.eViewId.DressShop)
						{
							SceneManager.instance.ChangeView(StageSceneDefine.eViewId.DressShop, false);
						}
						else
						{
						    ChangeViewMemberTop();
						}
						break;
						// 画像選択
					case (int)eEditState.Edit_Select:
						
						// Replaces the out callback for this one exit so leaving the picker
						// through Back doesn't apply the selection; FinishSceneFromEdit sets the
						// normal callback again.
						EventDelegate outDelegateSelect = new EventDelegate(this, "FinishSceneFromSelectWithNone");
						_viewInOutRightSelect.SetOutCallBack(outDelegateSelect);
						_viewInOutRightSelect.PlayOutAnimation();
						_backInvalidFlag = true;
						break;
				}
			}
		}

		// 解放前処理
		public override void PrepareEndView()
		{
		    _memberSelectCard.SaveSortData();

			// When units changed, the unit save runs first and the favourite save follows in its
			// success callback. Favourites alone are saved directly, and with no changes the
			// screen leaves right away.
			if (this._memberEditTeam.GetChangeUnitList().Count > 0)
			{
				this._memberEditTeam.SaveSelectedUnitId();
				StartCoroutine(this.StartLoad());
			}
			else if (this._memberEditTeam.favoriteChangeFlag)
			{
				StartCoroutine(this.StartLoadFavorite());
			}
			else
			{
				SceneManager.instance.PlayTitleBarSceneOutAnimation();
				
				EventDelegate outDelegateRight = new EventDelegate(this, "FinishSceneOutAnime");
				switch (_editState)
				{
					case (int)eEditState.Edit_Team:
						_viewInOutRightEdit.SetOutCallBack(outDelegateRight);
						_viewInOutRightEdit.PlayOutAnimation();
						break;
					case (int)eEditState.Edit_Select:
						_viewInOutRightSelect.SetOutCallBack(outDelegateRight);
						_viewInOutRightSelect.PlayOutAnimation();;
						break;
				}
			}
			
			var costume = SingletonMonoBehaviour<CostumeSelectManager>.instance;
			costume.Clear();
		}
		
		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
			base.FinishLoadFadeIn();
		}
		
		private IEnumerator StartLoad()
		{
			this._memberUnitEditTask = new MemberUnitEditTask();
			this._memberUnitEditTask.SetParameter(this._memberEditTeam.mainUnit + 1, this._memberEditTeam.GetChangeUnitList());
			// CallbackLoad is empty, so if the save fails no out animation is played and the
			// screen doesn't move on from here.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(this._memberUnitEditTask, new Action<NetworkTask.ResultCode>(this.CallbackSuccessUnit), new Action<NetworkTask.ResultCode>(this.CallbackLoad), null));
		}
		
		private IEnumerator StartLoadFavorite()
		{
			this._roomFavoriteEditTask = new RoomFavoriteEditTask();
			this._roomFavoriteEditTask.SetParameter();
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(this._roomFavoriteEditTask, new Action<NetworkTask.ResultCode>(this.CallbackSuccessFavorite), new Action<NetworkTask.ResultCode>(this.CallbackLoad), null));
		}
		
		private void CallbackSuccessUnit(NetworkTask.ResultCode resultCode)
		{
		    // Units were saved first; favourites are sent once that succeeds, so both requests
		    // never run at the same time.
		    if (_memberEditTeam.favoriteChangeFlag)
		    {
		        StartCoroutine(StartLoadFavorite());
		    }
		    else
		    {
		        SceneManager.instance.PlayTitleBarSceneOutAnimation();
        			
		        EventDelegate outDelegateRight = new EventDelegate(this, "FinishSceneOutAnime");
		        switch (_editState)
		        {
                    case (int)eEditState.Edit_Team:
                        _viewInOutRightEdit.SetOutCallBack(outDelegateRight);
                        _viewInOutRightEdit.PlayOutAnimation();
                        break;
                    case (int)eEditState.Edit_Select:
                        _viewInOutRightSelect.SetOutCallBack(outDelegateRight);
                        _viewInOutRightSelect.PlayOutAnimation();;
                        break;
                }
            }
		}
		
		private void CallbackSuccessFavorite(NetworkTask.ResultCode resultCode)
		{
			SceneManager.instance.PlayTitleBarSceneOutAnimation();
			
			EventDelegate outDelegateRight = new EventDelegate(this, "FinishSceneOutAnime");
			switch (_editState)
			{
				case (int)eEditState.Edit_Team:
					_viewInOutRightEdit.SetOutCallBack(outDelegateRight);
					_viewInOutRightEdit.PlayOutAnimation();
					break;
				case (int)eEditState.Edit_Select:
					_viewInOutRightSelect.SetOutCallBack(outDelegateRight);
					_viewInOutRightSelect.PlayOutAnimation();;
					break;
			}
		}
		
		private void CallbackLoad(NetworkTask.ResultCode error)
		{
		}

		// 画面アウト後の処理
		private void FinishSceneOutAnime()
		{
			ReleaseUnloadResourceList();
		}
		

		// 画面アウト後の処理
		private void FinishSceneFromEdit()
		{
			_editTeam.SetActive(false);
			_selectCardList.SetActive(true);
			_memberSelectCard.SetCardList(this._memberEditTeam.editUserCardId, this._memberEditTeam.selectUnit, this._memberEditTeam.favoriteSelectUnit, this._memberEditTeam.deckTypeId, this._memberEditTeam.editIndex);
			// Sets the slot back to "none picked" so a later CallbackEditTeam won't open the
			// picker again by accident.
			this._memberEditTeam.editUserCardId = -1;
			SetEditSelectTitleBar();
			_editState = (int)eEditState.Edit_Select;
			_backInvalidFlag = false;
			EventDelegate outDelegateSelect = new EventDelegate(this, "FinishSceneFromSelect");
			_viewInOutRightSelect.SetOutCallBack(outDelegateSelect);
			_viewInOutRightSelect.PlayInAnimation();

			SetTapFlag(true);
			_tapOnFlag = true;
			SceneManager.instance.SetFooterEnabled(true);
		}
		
		private void FinishSceneFromSelect()
		{
		    _memberSelectCard.SaveSortData();

			// Applies the chosen card; then the selection is cleared so a later exit can't apply
			// it a second time.
			this._memberEditTeam.SetCardChangeUnit(this._memberSelectCard.selectedUserCardId);
			this._memberSelectCard.selectedUserCardId = 0;
			SetEditTeamTitleBar();

			_selectCardList.SetActive(false);
			
			var costume = SingletonMonoBehaviour<CostumeSelectManager>.instance;
			costume.CreateAllUnitAssetBundleList();
			// Input and the team view come back only once the costume assets for the new line-up
			// are loaded. The unit key is selectUnit + 1 because keys begin at 1.
			costume.DownloadAssetGroupWithLoadAsset(() =>
			{
				SetTapFlag(true);
				_tapOnFlag = true;
				_backInvalidFlag = false;
				_editState = (int)eEditState.Edit_Team;
				_editTeam.SetActive(true);
				
				costume.LoadAllUnitTextures();
				
				WorkUnitData.UnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[this._memberEditTeam.selectUnit + 1];
				this._memberEditTeam.ChangeCostumeIcon(this._memberEditTeam.editIndex, workUnitData.GetCostumeId(this._memberEditTeam.editIndex));
				
				_viewInOutRightEdit.PlayInAnimation();
				SceneManager.instance.SetFooterEnabled(true);
			});
		}
		
		private void FinishSceneFromSelectWithNone()
		{
			this._memberSelectCard.SaveSortData();
			this._memberSelectCard.selectedUserCardId = 0;
			_editTeam.SetActive(true);
			_selectCardList.SetActive(false);
			SetEditTeamTitleBar();
			_editState = (int)eEditState.Edit_Team;
			_backInvalidFlag = false;

			_viewInOutRightEdit.PlayInAnimation();
			_tapOnFlag = true;
			SceneManager.instance.SetFooterEnabled(true);
		}
		
		public void FinishEditInAnime()
		{
			_memberEditTeam.FinishEditCard();
		}
		
		// 戻るポップアップの管理用関数
		public void SettingBackPopup(Popup popup)
		{
			_popup = popup;
		}

		// タップフラグ管理
		public void SetTapFlag(bool flag)
		{
			_memberEditTeam.SetTapFlagFromEdit(flag);
			_memberSelectCard.SetTapFlagFromEdit(flag);
		}

		// 詳細閉じる通信
		public void SetClosePopup()
		{
			_memberEditTeam.SetClosePopup();
		}

		// フラグのボタンから変更
		public void CallbackSetFlagFrom(bool flag)
		{
			_tapOnFlag = flag;

			// Locks the panel that is hidden, not the active one, which already controls its own
			// input.
			switch (_editState)
			{
				case (int)eEditState.Edit_Team:
					_memberSelectCard.SetTapFlagFromEdit(flag);
				break;
				case (int)eEditState.Edit_Select:
					_memberEditTeam.SetTapFlagFromEdit(flag);
				break;
			}
		}

		public void CallbackConfirmFromSelect(bool flag, Popup popup)
		{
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
    
	    //-----------------------------------------------------
	    // OSバックキー押下時
		//-----------------------------------------------------
	    public override void OnPushOsBackKey()
		{
			// Back is ignored during tutorials. An open costume picker is closed first, and that
			// uses up the key press.
			if (_isTutorial)
			{
				return;
			}

			// コスチューム変更画面が開いていたら閉じる
			if (SingletonMonoBehaviour<CostumeSelectManager>.instance.isOpenCostumeSelect)
			{
				SingletonMonoBehaviour<CostumeSelectManager>.instance.CloseCostumeSelect(true);
				return;
			}

			// ボタンの制御
			if (_tapOnFlag)
			{
				base.OnPushOsBackKey();

				if (_popup != null)
				{
					if (_detailPopupOnFlag)
					{
						OnClickCloseButton(_popup);
					}
					else
					{
						_popup.Close();
						_popup = null;
					}
				}
				else
				{
					OnClickBackButton();
				}
			}
			else if (_selectConfirmFlag)
			{
				if (_selectConfirmPopup != null)
				{
					base.OnPushOsBackKey();
					_memberSelectCard.OnClickCancelButton(_selectConfirmPopup);
				}
			}
		}
		
		private void ced(int cardIndex, int serialId)
		{
			this.CallbackOnClickPress(cardIndex, serialId, _memberSelectCard, eViewType.SelectCard);
		}
		
		
		// 詳細ポップアップを表示 編成画面
		public void CallbackOnClickPress(int cardIndex, int serialId, MemberBase memberEditType, eViewType type)
		{
			if (_popupOnOffFlag && _tapOnFlag)
			{
				_tapOnFlag = false;
				if (CallbackSetFlag != null)
				{
					CallbackSetFlag(false);
				}
				this.SetDetailPopup(cardIndex, serialId, memberEditType, type);
			}
		}
		
		public void SetDetailPopup(int cardIndex, int serialId, MemberBase memberEditType, eViewType type)
		{
			// When the popup is for the card list, its scroll view is turned off while the popup
			// shows and set back to its stored state after it closes.
			_detailPopup.SetCallbackFuncAfterClosingPopup(() =>
			{
				switch (type)
				{
					case eViewType.SelectCard:
						MemberCardListBase memberCardList = ((MemberEditSelectCard)memberEditType).memberCardList;
						SetEnabledScrollView(memberCardList, true);
						break;
					case eViewType.EditTeam:
					default:
						break;
				}
			});
			switch (type)
			{
				case eViewType.SelectCard:
					MemberCardListBase memberCardList = ((MemberEditSelectCard)memberEditType).memberCardList;
					memberCardList.defaultEnabledScrollView = memberCardList.scrollView.enabled;
					SetEnabledScrollView(memberCardList, false);
					break;
				case eViewType.EditTeam:
				default:
					break;
			}
			base.SetDetailPopup(cardIndex, serialId);
		}

		public void GoGuestSetting()
		{
			var temp = SingletonMonoBehaviour<TempData>.instance;
			temp.profileTemp.SetProfile(StageSceneDefine.eViewId.Member_Edit, 0);
			temp.profileTemp.openProfileType = global::Profile.eProfileType.MYSELF_GUEST_SETTING;
			SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top, false);
		}

		#region 列挙体
		/// <summary>
		/// Values are stored in _editState as ints: 0 = team view, 1 = card picker.
		/// </summary>
		public enum eEditState
		{ 
			Edit_Team,
			Edit_Select
		};
		
		public enum eViewType
		{
			None          = -1,
			EditTeam      = 0,
			SelectCard    = 1,
		};
		#endregion
	}
}
