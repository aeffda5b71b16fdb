/*
 * Builds three popups (mission detail, reward collection, and filter/search) under one parent and
 * reopens them on demand. Each popup is a frame with a content prefab placed inside it. Init must
 * run before the Create methods, because they pass the stored panel to the content components. The
 * Create methods must run before any Open method, which only reconfigures the built popups'
 * height, buttons and callbacks on each call. Each Open records its popup as the active one, so
 * ClosePopup and IsPopupOpen act on whichever popup opened last. Button handlers are bound by
 * method name through EventDelegate, so renaming a Move method breaks its button without a compile
 * error.
 */
using UnityEngine;

namespace Stage
{
	public class MissionPopupManager : MonoBehaviour
	{
		/// <summary>
		/// Picks the second button's destination in OpenDetail. Detail, Reward, Filter and OTHER
		/// have no case there, so the callback stays null for them.
		/// </summary>
		public enum ePopupType
		{
			Detail,
			Reward,
			Filter,
			IDOL,
			COMMU,
			LIVE,
			ROOM,
			GACHA,
			MENU,
			FRIEND,
			ALBUM,
			UWASA,
			PROFILE,
			EVENT,
			LOTTERY,
			OTHER, //何か別の画面で使う場合
            CLOSE,		//ミッション画面を閉じるのみ
		}

		/// <summary>
		/// Fixed height applied to the filter popup on every OpenFilter. The detail and reward
		/// popups take their height from their content instead.
		/// </summary>
		private const int POPUP_HEIGHT = 590;

		/// <summary>
		/// Parent that every created popup frame is attached to through NGUITools.AddChild.
		/// </summary>
		[SerializeField]
		private GameObject _popupsParent;

		/*
		 * Prefabs...
		 */
		#region prefab

		[SerializeField]
		private GameObject _prefabPopupTitleS;

		/// <summary>
		/// Frame without a title, used only for the reward-collection popup.
		/// </summary>
		[SerializeField]
		private GameObject _prefabPopupNoTitleS;

		/// <summary>
		/// Large titled frame, used only for the filter popup.
		/// </summary>
		[SerializeField]
		private GameObject _prefabPopupTitleL;

		/// <summary>
		/// Content prefabs placed inside the frames. Each must carry the component type its Create
		/// method requests, or Unity's GetComponent leaves the inner reference null.
		/// </summary>
		[SerializeField]
		private GameObject _prefabPopupDetailReward;

		[SerializeField]
		private GameObject _prefabPopupGetReward;

		[SerializeField]
		private GameObject _prefabPopupFilterMission;
		#endregion//_prefab

		/// <summary>
		/// Set by Init. It is passed to the detail and reward content, refreshed after rewards
		/// open, and sorted by SearchMission.
		/// </summary>
		private MissionPanel _missionPanel;

		/// <summary>
		/// Frames built by the Create methods. They are null until those run, and the Open methods
		/// use them without checks.
		/// </summary>
		private Popup _popupDetailReward;
		private Popup _popupGetReward;
		private Popup _popupFilterMission;

		/// <summary>
		/// Written only in the EVENT case of OpenDetail, so that MoveEventScene, which runs later
		/// from a button press, can find the mission's event.
		/// </summary>
		private WorkMissionData.MissionInfoData _workMissionData;

		private MissionDetailPopup _missionDetailPopup;
		private MissionGetRewardPopup _missionGetRewardPopup;
		private MissionFilterPopup _missionFilterPopup;

		public MissionDetailPopup missionDetailPopup { get { return _missionDetailPopup; } }
		public MissionGetRewardPopup missionGetRewardPopup { get { return _missionGetRewardPopup; } }
		public MissionFilterPopup missionFilterPopup { get { return _missionFilterPopup; } }

		/// <summary>
		/// Last popup opened. Closing does not clear it, so IsPopupOpen reports the popup's active
		/// state rather than whether the field is null.
		/// </summary>
		private Popup _activePopup;

		/// <summary>
		/// Last name-search text. A status search passes it along unchanged, so the value persists
		/// between searches.
		/// </summary>
		private string _filterString = string.Empty;

		/**
		 * 初期化
		 */ 
		public void Init( MissionPanel missionPanel )
		{
			_missionPanel = missionPanel;
		}

		/**
		 * 詳細ポップアップを開く
		 */ 
		public void OpenDetail(ePopupType popupType, WorkMissionData.MissionInfoData infoData, float rate, string musicName, string musicIcon)
		{
			EventDelegate callback = null;

			switch (popupType)
			{
			case ePopupType.ROOM:
				// 詳細情報をセットする
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				// Height is read after SetMissionDetailInfo so that the frame matches the content
				// just filled in.
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
								
				callback = new EventDelegate( this, "MoveRoomScene" );
				break;

			case ePopupType.LIVE:
				
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, musicName, musicIcon);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				// A detailId of 0 falls back to 1. For example, detailId 12 is passed as the
				// lookup's first argument with difficulty 1.
				int liveDetailId = 1;
				TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				if (infoData.detailId != 0 ) {
					liveDetailId = (int)infoData.detailId;
				}
				MasterLiveDetail.LiveDetail liveDetail = MasterDataUtil.GetLiveDetailDataFromLiveIdAndDifficulty(liveDetailId, 1);
				// Records the song's live and detail ids in the shared live temp data before the
				// button leads to live selection.
				temp._liveId = liveDetail.liveDataId;
				temp._liveDetailId = liveDetail.id;
                if (temp.isMV &&
					!SingletonMonoBehaviour<WorkDataManager>.instance.liveData.IsPlayableMVMode((int)liveDetail.liveDataId))
                {
					//未所持（または利用制限状態）中で動的にMV利用しようとすると、default曲が利用されてしまう。MV無効とする。
					temp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                }
                // Resets the song list's filter and sort so that earlier choices on that list do
                // not carry over.
                temp._songFilterType = LiveDefine.eLiveSelectFliterType.All;
                temp._songSortType = LiveDefine.eLiveSelectSortType.Default;


                callback = new EventDelegate( this, "MoveLiveScene" );
				break;

			case ePopupType.IDOL:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveMemberScene" );
				break;

			case ePopupType.GACHA:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveGachaScene" );
				break;

			case ePopupType.COMMU:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveCommuScene" );
				break;

			case ePopupType.FRIEND:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveFriendScene" );
				break;

			case ePopupType.MENU:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveMenuScene" );
				break;

			case ePopupType.ALBUM:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveAlbumScene" );
				break;

			case ePopupType.UWASA:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveUwasaScene" );
				break;

			case ePopupType.PROFILE:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;
				
				callback = new EventDelegate( this, "MoveProfileScene" );
				break;

			case ePopupType.EVENT:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;

				// Saved for MoveEventScene. Only this case writes the field, so the event move
				// depends on OpenDetail having run with EVENT.
				_workMissionData = infoData;

				callback = new EventDelegate( this,"MoveEventScene");
				break;

			case ePopupType.LOTTERY:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CHALLENGE_CLOSE;

				callback = new EventDelegate( this,"MoveCampaignScene");
				break;

			// Uses a plain close button layout, and points the second button at closing this same
			// popup instead of changing the view.
			case ePopupType.CLOSE:
				_missionDetailPopup.SetMissionDetailInfo(infoData, rate, string.Empty, string.Empty);
				_popupDetailReward.height = _missionDetailPopup.popupHeight;
				_popupDetailReward.buttonType = global::Stage.Popup.eButtonType.CLOSE;
                
				callback = new EventDelegate( this, "OnPushCloseButton");
				// OnPushCloseButton receives its popup through parameters[0], so the target is
				// bound here.
				callback.parameters[0].value = _popupDetailReward;
				break;
			}
            
			_popupDetailReward.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
			// Runs after every open, so each mission's description starts at the top rather than
			// at the previous scroll position.
			_popupDetailReward.SetCallbackFuncAfterOpningPopup( () =>
			                                                   {
				_missionDetailPopup.ResetScrollPos();
                } );
			_popupDetailReward.Open();
			_activePopup = _popupDetailReward;
		}
		
		/**
		 * 報酬受け取りランポップアップを開く
		 */ 
		public void OpenGetReward()
		{
			// Reward data must be built before the height is read, because the frame is sized to
			// the generated content.
			_missionGetRewardPopup.CreateRewardData();

			_popupGetReward.height = _missionGetRewardPopup.popupHeight;
			// Reset runs both before opening and again after the frame is toggled.
			_popupGetReward.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, _missionGetRewardPopup.Reset );
			_popupGetReward.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, () =>
			{
				// Deactivating and reactivating the frame right after it opens fires Unity's
				// OnDisable and OnEnable on its components. Then the content is reset and the
				// panel's clear icons are refreshed.
				_popupGetReward.gameObject.SetActive(false);
				_popupGetReward.gameObject.SetActive(true);
				_missionGetRewardPopup.Reset();
				_missionPanel.SetClearIcon();
			});
			_popupGetReward.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, () =>
			{
				//ポップアップクローズ時にRewardListをクリア
				SingletonMonoBehaviour<WorkDataManager>.instance.missionData.ClearRewardList();
			});

			_popupGetReward.Open();
			_activePopup = _popupGetReward;
		}

		/// <summary>
		/// Uses the fixed POPUP_HEIGHT rather than a content height. Name search is reset before
		/// opening and again inside the after-open toggle.
		/// </summary>
		public void OpenFilter()
		{
			_popupFilterMission.height = MissionPopupManager.POPUP_HEIGHT;
			_popupFilterMission.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, _missionFilterPopup.ResetNameSearch );
			_popupFilterMission.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, () =>
			{
				_missionFilterPopup.ResetNameSearch();
				_popupFilterMission.gameObject.SetActive(false);
				_popupFilterMission.gameObject.SetActive(true);
			});
			_popupFilterMission.Open();
			_activePopup = _popupFilterMission;
		}

		
		//コンテンツ付きのポップアップ(タイトル有り)_SSサイズ
		private Popup CreateInnerPopupTitleS<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
		{
			// The frame goes under the shared parent. The content is instantiated separately,
			// forced active, positioned at the origin and then handed to popup.AddChild.
			GameObject popupObj = NGUITools.AddChild( _popupsParent.gameObject, _prefabPopupTitleS );
			Popup popup = popupObj.GetComponent<Popup>();
			popup.buttonType = buttonType;
			GameObject innerObj = GameObject.Instantiate(prefabPopup);
			innerObj.SetActive(true);
			innerObj.transform.localPosition = Vector3.zero;
			popup.AddChild(innerObj);
			innnerPopup = innerObj.GetComponent<T>();
			return popup;
		}

		//コンテンツ付きのポップアップ(タイトル無し)_Sサイズ
		private Popup CreateInnerPopupNoTitleS<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
		{
			// Same steps as the titled S helper; only the frame prefab differs.
			GameObject popupObj = NGUITools.AddChild( _popupsParent.gameObject, _prefabPopupNoTitleS );
			Popup popup = popupObj.GetComponent<Popup>();
			popup.buttonType = buttonType;
			GameObject innerObj = GameObject.Instantiate(prefabPopup);
			innerObj.SetActive(true);
			innerObj.transform.localPosition = Vector3.zero;
			popup.AddChild(innerObj);
			innnerPopup = innerObj.GetComponent<T>();
			return popup;
		}

		//コンテンツ付きのポップアップ(タイトル有り)_Lサイズ
		private Popup CreateInnerPopupTitleL<T>(out T innerPopup, GameObject prefabPopup, Popup.eButtonType buttonType) 
		{
			// Same steps again, with the large titled frame.
			GameObject popupObj = NGUITools.AddChild( _popupsParent.gameObject, _prefabPopupTitleL);
			Popup popup = popupObj.GetComponent<Popup>();
			popup.buttonType = buttonType;
			GameObject innerObj = GameObject.Instantiate(prefabPopup);
			innerObj.SetActive(true);
			innerObj.transform.localPosition = Vector3.zero;
			popup.AddChild(innerObj);
			innerPopup = innerObj.GetComponent<T>();
			return popup;
		}

		/**
		 * 報酬 詳細用ポップアップを作る
		 */ 
		public void CreatePopupMissionDetailReward()
		{
			// The FIRST button closes this popup, using the popup itself as the callback
			// parameter. OpenDetail later sets only the SECOND button.
			_popupDetailReward = this.CreateInnerPopupTitleS(out _missionDetailPopup, _prefabPopupDetailReward, global::Stage.Popup.eButtonType.CHALLENGE_CLOSE);
			_missionDetailPopup.Init( _missionPanel );

			EventDelegate callback = new global::EventDelegate(this, "OnPushCloseButton");
			callback.parameters[0].value = _popupDetailReward;
			_popupDetailReward.SetCallbackFuncForButton(global::Stage.Popup.eButtonIndex.FIRST, callback);
		}

		/**
		 * 報酬受け取り用のポップアップを作る
		 */ 
		public void CreatePopupMissionGetReward()
		{
			// The FIRST button closes the popup and the SECOND moves to the present view. Neither
			// is changed by OpenGetReward.
			_popupGetReward = this.CreateInnerPopupNoTitleS(out _missionGetRewardPopup, _prefabPopupGetReward, global::Stage.Popup.eButtonType.PRESENT_CLOSE);
			_missionGetRewardPopup.Init( _missionPanel );
			
			{
				global::EventDelegate callback = new global::EventDelegate(this, "OnPushCloseButton");
				callback.parameters[0].value = _popupGetReward;
				_popupGetReward.SetCallbackFuncForButton(global::Stage.Popup.eButtonIndex.FIRST, callback);
			}

			{
				global::EventDelegate callback = new global::EventDelegate(this, "MovePresentScene");
				_popupGetReward.SetCallbackFuncForButton(global::Stage.Popup.eButtonIndex.SECOND, callback);
			}
		}
		
		/**
		 * ミッションソート
		 */ 
		public void CreatePopupMissionSort()
		{
			_popupFilterMission = this.CreateInnerPopupTitleL(out _missionFilterPopup, _prefabPopupFilterMission, global::Stage.Popup.eButtonType.SEARCH_CANCEL);
			
			// The callback is assigned before Init so that any input-state report made during Init
			// already reaches the search button.
			_missionFilterPopup.InputEnableCallback = SetPopupButtonEnable;
			_missionFilterPopup.Init();
			{
				global::EventDelegate callback = new global::EventDelegate(this, "OnPushCloseButton");
				callback.parameters[0].value = _popupFilterMission;
				_popupFilterMission.SetCallbackFuncForButton(global::Stage.Popup.eButtonIndex.FIRST, callback);
			}
			
			{
				// The SECOND button runs the search, which closes the popup itself.
				global::EventDelegate callback = new global::EventDelegate(this, "SearchMission");
				_popupFilterMission.SetCallbackFuncForButton(global::Stage.Popup.eButtonIndex.SECOND, callback);
			}
		}

		/// <summary>
		/// Does nothing when no popup has opened yet or when the last one is already inactive.
		/// </summary>
		public void ClosePopup()
		{
			if (_activePopup == null)
			{
				return;
			}
			if (_activePopup.IsActive())
			{
				_activePopup.Close();
			}
		}

		public bool IsPopupOpen()
		{
			if (_activePopup == null)
			{
				return false;
			}

			return _activePopup.IsActive();
		}
		
		/// <summary>
		/// Target of the by-name close callbacks. The popup arrives through parameters[0].
		/// </summary>
		private void OnPushCloseButton(Popup popup)
		{
			popup.Close();
		}

		/**
		 * 遷移系
		 */
		private void MoveRoomScene()
		{
			// Each move changes the view first and then closes whichever popup is active.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Room_Mine, false );
			ClosePopup();
		}

		private void MoveMemberScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Member_Top, false );
			ClosePopup();
		}

		private void MoveLiveScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Select, false );
			ClosePopup();
		}
		
		private void MoveCommuScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Story_Select, false );
			ClosePopup();
		}

		private void MoveGachaScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Select, false );
			ClosePopup();
		}

		private void MoveMenuScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Menu_Top, false );
			ClosePopup();
		}

		private void MoveHomeScene()
		{
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
			ClosePopup();
		}

		private void MoveFriendScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Top, false);
			ClosePopup();
		}
		
		private void MoveAlbumScene()
		{
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Album_Top, false);
			ClosePopup();
		}
		
		private void MoveUwasaScene()
		{
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Uwasa_Top, false);
			ClosePopup();
		}

		private void MoveProfileScene()
		{
			// Fills the profile temp data with Menu_Top and 0 before the view change so the
			// profile view opens with it set.
			SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile( global::Stage.StageSceneDefine.eViewId.Menu_Top, 0 );
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top, false);
			ClosePopup();
		}

		private void MoveEventScene()
		{
			// Maps the mission saved by OpenDetail to its limited-mission master row, and that
			// row's event id to the open event info. For example, an open event of type Caravan
			// leads to Caravan_Top.
			MasterLimitedMission masterLimitedMission = SingletonMonoBehaviour<MasterDataManager>.instance.masterLimitedMission;
			MasterLimitedMission.LimitedMission limitedMission = masterLimitedMission.GetWithLimitedMissionId( (int)_workMissionData.id );

			int eventId = (int)limitedMission.eventId;
			WorkEventData.OpenEventInfo workEventData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo( eventId );

			// When no open event info exists, or its type is not listed, the move falls back to
			// live selection.
			if(workEventData != null)
			{
				switch ((WorkEventData.EventType)workEventData.eventType) 
				{
					
				case WorkEventData.EventType.Atapon:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Top, false);

					break;
					
				case WorkEventData.EventType.Caravan:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Caravan_Top, false);
					
					break;
					
				case WorkEventData.EventType.Medley:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top, false);

					break;
					
				case WorkEventData.EventType.Party:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Top, false);
					
					break;
					
				case WorkEventData.EventType.Tour:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top, false);
					
					break;
					
				default:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select, false);
					
					break;
				}
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select, false);
			}

			ClosePopup();
		}

		private void MovePresentScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Present_Get, false );
			ClosePopup();
		}

		private void MoveCampaignScene()
		{
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Lottery_Top, false);
			ClosePopup();
		}

		/**
		 * ミッションソート
		 */
		private void SearchMission()
		{
			//今のステータスを判断
			if( _missionFilterPopup.nowTabStatus == MissionFilterPopup.eTabStatus.IdolName )
			{
				// Name tab: the typed text is submitted first so the label holds it. The name
				// search covers all statuses and is skipped when the label is null.
				_missionFilterPopup.SubmitInput();
				_filterString = _missionFilterPopup.labelFilterString;
				if( _filterString != null ) {
					_missionPanel.ExecSort( MissionPanel.Filter.NameSearch, _filterString, MissionPanel.StatusFilter.AllStatus, true );
				}
			}
			else
			{
				// Other tabs filter by status and reuse the last name string.
				_missionPanel.ExecSort( MissionPanel.Filter.StatusSearch, _filterString, _missionFilterPopup.GetFilterType(), true);
			}
			// Runs whether or not a search was executed.
			ClosePopup();
		}
		
		/**
		 * 決定ボタン関係
		 */
		public void SetPopupButtonEnable( bool flag )
		{
			// Called by the filter content through InputEnableCallback to enable or disable the
			// search button.
			_popupFilterMission.SetEnabledButton(Popup.eButtonIndex.SECOND, flag );
		}
	}
}
