/*
 * Runs the result screen's popups: level-up, producer rank rewards, unlock rewards, friend request
 * and approval, card detail, item detail and room story. Init builds two shared host popups. Each
 * Create method instantiates one content prefab at most once, guarded by an existence bit, and
 * attaches it to a host as a child keyed by its ePopupType value. Each Open method records
 * _openPopupType, sets the Active and Opening bits, shows only its own child and opens the host.
 * The hosts report back through OnFinishOpen and OnFinishClose, which branch on _openPopupType,
 * and callers learn that a close is complete through _finishClosePopup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Stage
{
	/// <summary>
	/// All state lives in _openPopupType and the _bitFlags bits, so only one popup is tracked at a
	/// time. Opening another type overwrites the type that the open and close callbacks branch on.
	/// </summary>
	public class LiveResultStatusPopupManager : MonoBehaviour
	{
		/// <summary>
		/// Base height of the reward popup. FinishLoadReleaseRewardPopup adds REWARD_ITEM_HEIGHT
		/// for each visible item.
		/// </summary>
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;
		/// <summary>
		/// Used when the raised level is 10 or more, and STYLE2 is used below that. A rise of 12
		/// gives height 424, and a rise of 9 gives 454.
		/// </summary>
		private const int LEVEL_UP_POPUP_HEIGHT_STYLE1 = 424;
		private const int LEVEL_UP_POPUP_HEIGHT_STYLE2 = 454;
		private const int IDOL_DETAIL_POPUP_HEIGHT = 600;
		private const int ITEM_DETAIL_HEIGHT = 330;
		private const int FRIEND_REQUEST_POPUP_HEIGHT = 400;
		private const int FRIEND_APPROVAL_POPUP_HEIGHT = 290;
		private const int ADD_ROOM_STORY_HEIGHT = 360;
		/// <summary>
		/// Used twice: as the base passed to SetBaseHeight, and as the upward shift for each
		/// visible reward item. Three items move the content up by 150.
		/// </summary>
		private const int REWARD_ITEM_POS_HEIGHT = 50;
		private const int REWARD_ITEM_HEIGHT = 93;

		/// <summary>
		/// Evaluated when the component is created, two screen widths to the right. The main host
		/// is parked here while idle instead of being deactivated.
		/// </summary>
		private Vector3 POPUP_SCREEN_OUT_POS = new Vector3( Screen.width * 2.0f, 0, 0 );

		/// <summary>
		/// Text ids looked up through MasterDataManager for the friend request title and body and
		/// for the two reward popup titles.
		/// </summary>
		private const StaticText.TextId STATIC_FRIEND_SEND_TITLE = StaticText.TextId.Friend0066;
		private const StaticText.TextId STATIC_FRIEND_SEND_TEXT = StaticText.TextId.Friend0026;
		private const StaticText.TextId STATIC_TEXT_BONUS_TITLE = StaticText.TextId.LiveResult0023;
		private const StaticText.TextId STATIC_TEXT_RANK_TITLE = StaticText.TextId.LiveResult0053;

		/// <summary>
		/// The content currently shown. OnFinishOpen, OnFinishClose, Close and OnPushOkButton all
		/// branch on it, and the API error path can rewrite it.
		/// </summary>
		private LiveResultStatusPopupManager.ePopupType _openPopupType;
		/// <summary>
		/// Local position of the reward content as instantiated. FinishLoadReleaseRewardPopup
		/// offsets from this origin each time, so the shifts don't add up across uses.
		/// </summary>
		private Vector3 _releaseRewardPopupPosition;
		/// <summary>
		/// Shown position of the main host, captured in Init before the host is moved off screen.
		/// </summary>
		private Vector3 _popupPos;

		/// <summary>
		/// One bit for each eBitFlg member below Max, which serves as the count.
		/// </summary>
		private System.Collections.BitArray _bitFlags = new System.Collections.BitArray((int)eBitFlg.Max);

		//PopupMessageのクラス
		[SerializeField] private GameObject _popup;
		[SerializeField] private GameObject _popupTitleS;
		[SerializeField] private GameObject _popupNoTitleL;

		//LevelUpのクラス
		//就任レベルアップPopup
		[SerializeField] private GameObject _levelUpPopup;
		//カードと報酬情報
		[SerializeField] private GameObject _releaseRewardPopup;
		//フレンドのカードと情報
		[SerializeField] private GameObject _friendDataDisplay;
		[SerializeField] private GameObject _friendApproval;
		//アイドル情報
		[SerializeField] private GameObject _memberPopupIdolDetail;
		[SerializeField] private GameObject _detailItem;
		//アットポン部屋
		[SerializeField] private GameObject _addRoomStoryPopup;
		[SerializeField] private MemberCardDownloadManager _memberDownLoadManager;

		/// <summary>
		/// _popupClass hosts the level-up, reward, approval and item children, and
		/// _popupNoTitleLClass hosts the card detail. The two title-S instances host the friend
		/// request and the room story.
		/// </summary>
		private Popup _popupClass;
		private Popup _popupTitleSClass;
		private Popup _popupNoTitleLClass;
		private Popup _popupFriendRequestClass;
		private Popup _popupAddRoomStoryClass;

		//LevelUp
		private LiveResultReleasePopup _releaseRewardPopupClass;
		private LiveResultLevelUpPopup _levelUpPopupClass;
		private MemberPopupIdolDetail _memberPopupIdolDetailClass;
		private LiveResultDetailItem _detailItemClass;
		private FriendDataDisplay _friendDataDisplayClass;
		private LiveResultAtaponStoryPopup _addRoomStoryPopupClass;

		//閉じるイベントコールバック
		public OnEventCallback _finishClosePopup;
		public OnEventCallback _finishLoadCard;

		public delegate void OnEventCallback();

		/// <summary>
		/// Must run before any Create or Open call, since those use the hosts built here. The main
		/// host stays active but is masked off and moved off screen, with button FIRST wired to
		/// close and SECOND to OK. The no-title host gets a single close button and the fixed
		/// detail height of 600.
		/// </summary>
		public void Init()
		{
			GameObject popupObj = GameObject.Instantiate(_popup);
			popupObj.transform.SetParent(this.gameObject.transform);
			popupObj.transform.localScale = Vector3.one;
			_popupClass = popupObj.GetComponent<Popup>();
			// Read before the SetPosition call below, so it holds the on-screen spot that the Open
			// methods restore.
			_popupPos = popupObj.transform.localPosition;
			_popupClass.SetMaskActive( false );
			_popupClass.SetPosition( POPUP_SCREEN_OUT_POS );
			_popupClass.gameObject.SetActive( true );

			_popupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			EventDelegate cancelButtonEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelButtonEvent);
			EventDelegate okButtonEvent = new EventDelegate(this, "OnPushOkButton");
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonEvent);
			
			_popupClass.SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishOpen));

			GameObject popupNoTitleLObj = GameObject.Instantiate(_popupNoTitleL);
			popupNoTitleLObj.transform.SetParent(this.gameObject.transform);
			popupNoTitleLObj.transform.localScale = Vector3.one;
			_popupNoTitleLClass = popupNoTitleLObj.GetComponent<Popup>();
			_popupNoTitleLClass.buttonType = Popup.eButtonType.CLOSE;
			_popupNoTitleLClass.height = IDOL_DETAIL_POPUP_HEIGHT;
			_popupNoTitleLClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			EventDelegate noTitleLButtonEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupNoTitleLClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, noTitleLButtonEvent);
			_popupNoTitleLClass.SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishOpen));

			// Resets every flag, including the existence bits that the Create methods test.
			_bitFlags.SetAll(false);
		}

		//Popup作成
		public void CreateLevelUpPopup()
		{
			// The existence bit is set before instantiation, so each Create method builds its
			// content at most once and later calls return here.
			if(IsBitFlg(eBitFlg.ExistLevelUpPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistLevelUpPopup, true);
			GameObject popupObj = GameObject.Instantiate(_levelUpPopup);
			_levelUpPopupClass = popupObj.GetComponent<LiveResultLevelUpPopup>();
			_levelUpPopupClass.Init();

			// The child is registered under its ePopupType value so SetActiveChild can show it on
			// its own later. The host itself is not opened here.
			_popupClass.AddChild((int)ePopupType.Level_Up, popupObj, 0, 0);
		}
		public void CreateReleaseRewardPopup()
		{
			if(IsBitFlg(eBitFlg.ExistReleaseRewardPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistReleaseRewardPopup, true);
			GameObject popupObj = GameObject.Instantiate(_releaseRewardPopup);
			_releaseRewardPopupClass = popupObj.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
			_releaseRewardPopupClass.loadFlag = false;
			_releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);
			// Captured before the object is handed to AddChild.
			_releaseRewardPopupPosition = popupObj.transform.localPosition;

			// The reward child calls back here once its data is loaded.
			// FinishLoadReleaseRewardPopup then sizes and opens the host, which is why the two
			// reward Open methods never call Open themselves.
			_releaseRewardPopupClass._finishLoad = delegate()
			{
				FinishLoadReleaseRewardPopup();
			};

			_popupClass.AddChild((int)ePopupType.Release_Reward, popupObj, 0, 0);
		}

		public void CreateFriendRequestPopup()
		{
			if(IsBitFlg(eBitFlg.ExistFriendRequestPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistFriendRequestPopup, true);
			// _popupTitleSClass is also assigned in CreateAddRoomStoryPopup. Each Open method points
			// this field at its own popup.
			GameObject popupSObj = GameObject.Instantiate(_popupTitleS);
			popupSObj.transform.SetParent(this.gameObject.transform);
			popupSObj.transform.localScale = Vector3.one;
			_popupTitleSClass = popupSObj.GetComponent<Popup>();
			// OpenFriendRequestPopup restores _popupTitleSClass from this field.
			_popupFriendRequestClass = _popupTitleSClass;
			// The close and open callbacks for this host are attached in OpenFriendRequestPopup on
			// every open, not here.
			_popupTitleSClass.buttonType = Popup.eButtonType.YES_NO;
			_popupTitleSClass.height = FRIEND_REQUEST_POPUP_HEIGHT;
			EventDelegate cancelButtonEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelButtonEvent);
			EventDelegate okButtonEvent = new EventDelegate(this, "OnPushOkButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonEvent);

			GameObject friendDataObj = GameObject.Instantiate(_friendDataDisplay);
			_friendDataDisplayClass = friendDataObj.GetComponent<FriendDataDisplay>();
			//テキストの読み込み
			_friendDataDisplayClass.SetTitle( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_FRIEND_SEND_TITLE) );
			_friendDataDisplayClass.SetText( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_FRIEND_SEND_TEXT) );
			
			// The friend card and text sit in the title-S host, while the approval message created
			// next goes into the main host.
			_popupTitleSClass.AddChild( (int)LiveResultStatusPopupManager.ePopupType.Friend_Request, friendDataObj, 0, 0 );
		}

		public void CreateApprovalPopup()
		{
			if(IsBitFlg(eBitFlg.ExistFriendApprovalPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistFriendApprovalPopup, true);
			GameObject approvalObj = GameObject.Instantiate(_friendApproval);
			approvalObj.GetComponent<LiveResultFriendRequestPopup>().SetText();
			// Shown only by OnFinishClose after a friend request has been sent successfully.
			_popupClass.AddChild( (int)ePopupType.Friend_Approval, approvalObj, 0, 0 );
		}
		
		public void CreateCardInfoPopup()
		{
			if(IsBitFlg(eBitFlg.ExistCardInfoPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistCardInfoPopup, true);
			GameObject memberObj = GameObject.Instantiate(_memberPopupIdolDetail);
			_memberPopupIdolDetailClass = memberObj.GetComponent<MemberPopupIdolDetail>();
			// The download manager assigned in the inspector is handed to the detail frame.
			_memberPopupIdolDetailClass.CreateDetailFrame(_memberDownLoadManager);
			_popupNoTitleLClass.AddChild( (int)ePopupType.Card_Info, memberObj, 0, 0 );
		}
		
		public void CreateItemInfoPopup()
		{
			if(IsBitFlg(eBitFlg.ExistItemInfoPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistItemInfoPopup, true);
			GameObject memberObj = GameObject.Instantiate(_detailItem);
			_detailItemClass = memberObj.GetComponent<LiveResultDetailItem>();
			_detailItemClass.Init();
			_popupClass.AddChild( (int)ePopupType.Item_Info, memberObj, 0, 0 );
		}

		public void CreateAddRoomStoryPopup()
		{
			if(IsBitFlg(eBitFlg.ExistAddRoomPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistAddRoomPopup, true);
			GameObject popupSObj = GameObject.Instantiate(_popupTitleS);
			popupSObj.transform.SetParent(this.gameObject.transform);
			popupSObj.transform.localScale = Vector3.one;
			// A separate instance from the friend request host. Close and the network callbacks
			// act on whichever host was assigned to _popupTitleSClass last.
			_popupTitleSClass = popupSObj.GetComponent<Popup>();
			_popupAddRoomStoryClass = _popupTitleSClass;
			EventDelegate cancelButtonEvent = new EventDelegate(this, "OnPushCloseButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelButtonEvent);
			EventDelegate okButtonEvent = new EventDelegate(this, "OnPushOkButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonEvent);
			_popupTitleSClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			_popupTitleSClass.SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishOpen));

			GameObject storyObj = GameObject.Instantiate(_addRoomStoryPopup);
			_addRoomStoryPopupClass = storyObj.GetComponent<LiveResultAtaponStoryPopup>();
			_addRoomStoryPopupClass.Init( true );
			_popupTitleSClass.AddChild( (int)ePopupType.Add_Room_Story, storyObj, 0, 0 );
		}

		//情報取得
		public bool IsOpen()
		{
			// Set by every Open method and cleared in OnFinishClose or Init, so it stays true
			// until the host reports that its close has finished.
			return IsBitFlg(eBitFlg.Active);
		}

		public bool IsOpening()
		{
			// True from an Open call until the host reports through OnFinishOpen that the open has
			// finished.
			return IsBitFlg(eBitFlg.Opening);
		}

		public ePopupType OpenType()
		{
			return _openPopupType;
		}

		////// Popup開閉 //////
		public void OpenLevelUpPopup( int upLevel )
		{
			_openPopupType = ePopupType.Level_Up;

			CreateLevelUpPopup();

			SetBitFlg(eBitFlg.Active, true);
			SetBitFlg(eBitFlg.Opening, true);
			// Hides every child first, so the level-up child is the only content in the shared
			// host.
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild( (int)ePopupType.Level_Up, true );
			_levelUpPopupClass.SetData( upLevel );
			_levelUpPopupClass.StartAnimation();
			_popupClass.buttonType = Popup.eButtonType.OK;
			// Picks the host height from the size of the level rise.
			if( upLevel >= 10 )
			{
				_popupClass.height = LEVEL_UP_POPUP_HEIGHT_STYLE1;
			}
			else
			{
				_popupClass.height = LEVEL_UP_POPUP_HEIGHT_STYLE2;
			}

			_popupClass.SetMaskActive( true );
			// Moves the host back from its off-screen parking spot before opening.
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
		}

		public void OpenProducerRankUpPopup( int producerRank )
		{
			_openPopupType = ePopupType.Producer_Rank_Up;

			CreateReleaseRewardPopup();

			SetBitFlg(eBitFlg.Active, true);
			SetBitFlg(eBitFlg.Opening, true);
			// Clears items left from an earlier use of the shared reward child.
			_releaseRewardPopupClass.ResetData();
			_releaseRewardPopupClass.SetTitleText( (SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_RANK_TITLE)) );

			//報酬アイテム情報
			MasterUserRank.UserRank userRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get( producerRank );

			// An unknown rank yields null, which leaves the list empty, but LoadData below still
			// runs.
			if (userRank != null) 
			{
				// Reads exactly two reward slots of the rank and skips slots whose Type is None,
				// so zero, one or two items are added.
				for (int rewardIndex = 0; rewardIndex < 2; rewardIndex++) 
				{
					if (userRank.rewardData [rewardIndex].Type != (int)RewardType.None) 
					{
						//データの読み込み
						string path = StageUtil.GetRewardIconTexturePath( (int)userRank.rewardData [rewardIndex].Type, (int)userRank.rewardData [rewardIndex].Id, 0, false );
						_releaseRewardPopupClass.AddData( (int)userRank.rewardData [rewardIndex].Type,
														  (int)userRank.rewardData [rewardIndex].Value,
														  (int)userRank.rewardData [rewardIndex].Id,
														  SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName (path) );
					}
				}
			}

			//Popupの位置揃え
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild( (int)ePopupType.Release_Reward, true );
			// Always the close button here. The story variant is chosen only in
			// OpenReleaseRewardPopup.
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			_releaseRewardPopupClass.LoadData();
		}

		public void OpenReleaseRewardPopup()
		{
			_openPopupType = ePopupType.Release_Reward;

			CreateReleaseRewardPopup();

			SetBitFlg(eBitFlg.Active, true);
			SetBitFlg(eBitFlg.Opening, true);
			_releaseRewardPopupClass.ResetData();
			_releaseRewardPopupClass.SetTitleText( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BONUS_TITLE) );

			// For each entry, category is the reward type and value serves as the id, while the
			// amount argument is 0.
			for(int i=0; i<SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count; i++)
			{
				string path = StageUtil.GetRewardIconTexturePath( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].category, (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].value, 0, false );
				_releaseRewardPopupClass.AddData( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].category,
				                                  0,
				                                  (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].value,
				                                  SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(path) );
			}

			//Popupの位置揃え
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild( (int)ePopupType.Release_Reward, true );
			// With nothing visible the host is never opened. OnFinishClose runs directly instead,
			// clearing Active and raising _finishClosePopup so the caller's sequence continues.
			if( _releaseRewardPopupClass.GetVisibleItemNum() == 0 )
			{
				OnFinishClose();
				return;
			}

			//ストーリー解放があるかどうか
			bool existStory = false;
			TempData.LiveResultTempData wkTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// Any Story entry switches the buttons to COMMU_CLOSE. The OK path for this in
			// OnPushOkButton moves to the main story view.
			for( int i = 0; i < wkTempData._openList.Count; i++ )
			{
				if( wkTempData._openList[i].category == (int)RewardType.Story )
				{
					existStory = true;
					break;
				}
			}

			if( existStory == true )
			{
				_popupClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
			}
			else
			{
				_popupClass.buttonType = Popup.eButtonType.CLOSE;
			}
			_releaseRewardPopupClass.LoadData();
		}
		
		public void OpenFriendRequestPopup()
		{
			_openPopupType = ePopupType.Friend_Request;
			
			CreateFriendRequestPopup();
			// Restores the friend request host in case the room story popup took over the shared
			// field.
			_popupTitleSClass = _popupFriendRequestClass;
			CreateApprovalPopup();

			SetBitFlg(eBitFlg.Active, true);
			// Clears a Connecting bit left from an earlier request, so Close is not blocked.
			SetBitFlg(eBitFlg.Connecting, false);
			SetBitFlg(eBitFlg.Opening, true);

			// Attached on every open because the API error path replaces the close callback and
			// FinishAfterCloseErrorPopup removes it.
			_popupTitleSClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			_popupTitleSClass.SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishOpen));

			TempData.FriendTempData friendData = new TempData.FriendTempData();
			friendData.name = SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.supporterName;
			friendData.userLevel = SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.supporterLevel;
			friendData.producerRank = SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.supporterRank;
			friendData.emblemId = SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.emblemId;
			// The display data comes from the supporter chosen for the live, copied field by field
			// into a fresh FriendTempData.
			_friendDataDisplayClass.SetData( friendData, SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.cardData, true );

			// FriendRequestFlag marks a successful send. It starts false, so closing with the
			// cancel button ends the flow instead of opening the approval message.
			SetBitFlg(eBitFlg.FriendRequestFlag, false);

			//Popupを開く
			_popupTitleSClass.Open();
		}
		
		/// <summary>
		/// Expects CreateCardInfoPopup to have run, since it uses _memberPopupIdolDetailClass
		/// without creating it. It also reads both card textures from the download manager without
		/// loading them.
		/// </summary>
		public void OpenCardInfoPopup( WorkCardData.CardData cardData, bool isNew = false )
		{
			_openPopupType = ePopupType.Card_Info;

			SetBitFlg(eBitFlg.Active, true);
			SetBitFlg(eBitFlg.Opening, true);

			// A newly obtained card opens without the detail sound effect.
			_memberPopupIdolDetailClass.playSeFlag = !isNew;

			// The right panel stays hidden until OnFinishOpen shows it.
			_memberPopupIdolDetailClass.VisibleRightPanel( false );
			_memberPopupIdolDetailClass.SetCardData(cardData, 
			                                        delegate(){
														// Once the card data is applied, the detail object
														// is toggled off and on to re-run its enable
														// handling. The host then opens 0.3 seconds later
														// through NGUISurpport.Timer.
														_memberPopupIdolDetailClass.gameObject.SetActive( false );
														_memberPopupIdolDetailClass.gameObject.SetActive( true );

														NGUISurpport.Timer( this, 0.3f, 
														                   delegate(){
																				_popupNoTitleLClass.Open();
																		   }
																   );
													} ,									                                    
			                                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureById(LiveResultDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId()),
			                                        true, false, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureById(LiveResultDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId()) );
			// This path selects tab 1, while the download variant selects tab 0.
			_memberPopupIdolDetailClass.SetTab( 1 );
		}

		//結果画面と素材画面から別れたのでダウンロードしながらできるバージョン
		public void OpenCardInfoPopupWithDownload( WorkCardData.CardData cardData, bool isParty = false )
		{
			_openPopupType = ePopupType.Card_Info;

			SetBitFlg(eBitFlg.Active, true);
			SetBitFlg(eBitFlg.Opening, true);

			// The scene mask stays on while assets download and is turned off in
			// FinishDownloadCardInfo once the host opens.
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( true );

			if( isParty == true )
			{
				_memberPopupIdolDetailClass.leaderSkillDisplay = GameDefine.eLeaderSkillDisplay.Special;
			}
			else
			{
				_memberPopupIdolDetailClass.leaderSkillDisplay = GameDefine.eLeaderSkillDisplay.Normal;
			}

			// Queues the large and petit icons and, if the card has voice comments, a voice file
			// named from the card id. All of them load in one LoadData batch before
			// FinishDownloadCardInfo runs.
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadDataWithTextureCreate( LiveResultDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId() );
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadDataWithTextureCreate( LiveResultDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId() );
			if( SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice( (int)cardData.GetCardId() ) )
			{
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("v/card_{0}.acb", cardData.GetCardId()));
			}
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.LoadData( () => {
				FinishDownloadCardInfo( cardData );
			} );
		}

		/// <summary>
		/// Same setup as OpenCardInfoPopup, but with the sound effect always on, no delay before
		/// opening, and tab 0.
		/// </summary>
		private void FinishDownloadCardInfo( WorkCardData.CardData cardData )
		{
			_memberPopupIdolDetailClass.playSeFlag = true;

			_memberPopupIdolDetailClass.VisibleRightPanel( false );
			_memberPopupIdolDetailClass.SetCardData(cardData, 
			                                        delegate(){
				_memberPopupIdolDetailClass.gameObject.SetActive( false );
				_memberPopupIdolDetailClass.gameObject.SetActive( true );

				_popupNoTitleLClass.Open();
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( false );

			},									                                    
			                                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureById(LiveResultDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId()),
			                                        true, false, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureById(LiveResultDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId()) );
			_memberPopupIdolDetailClass.SetTab( 0 );
		}

		public void OpenItemInfoPopup(int itemId)
		{
			_openPopupType = ePopupType.Item_Info;

			SetBitFlg(eBitFlg.Active, true);
			CreateItemInfoPopup();

			_detailItemClass.SetItemData(itemId);
			
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild( (int)ePopupType.Item_Info, true );
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			// Item details use the fixed height of 330, and a long-tap sound plays once Open is
			// called.
			_popupClass.height = ITEM_DETAIL_HEIGHT;

			_popupClass.SetMaskActive(true);
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Tap_Long );
		}

		public void OpenAddRoomStoryPopup( int addRoomIndex )
		{
			SetBitFlg(eBitFlg.Active, true);
			CreateAddRoomStoryPopup();
			// Restores the room story host in case the friend request popup took over the shared
			// field.
			_popupTitleSClass = _popupAddRoomStoryClass;

			_popupTitleSClass.SetActiveALLChildren(false);
			_popupTitleSClass.SetActiveChild( (int)ePopupType.Add_Room_Story, true );
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup );

			_openPopupType = ePopupType.Add_Room_Story;
			// addRoomIndex selects an entry in _getAddRoomStoryId, and the id stored there picks
			// the story shown.
			int id = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId[addRoomIndex];
			_addRoomStoryPopupClass.SetData( id );

			// OnPushOkButton turns the OK of COMMU_CLOSE into a scene change to the main story
			// view.
			_popupTitleSClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
			_popupTitleSClass.height = ADD_ROOM_STORY_HEIGHT;

			_popupTitleSClass.Open();
		}

		public void Close(bool isBackKey = false)
		{
			// Ignored while downloads are running or a friend request is in flight, so neither one
			// is cut off by a close.
			if(SingletonMonoBehaviour<LiveResultDownloadManager>.instance.IsLoading() || IsBitFlg(eBitFlg.Connecting))
			{
				return;
			}
			if(isBackKey)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
			}

			// Voice is stopped for the level-up and rank-up popups, and for the card detail only
			// when its playVoiceFlag is set.
			if(_openPopupType == ePopupType.Level_Up || 
			   _openPopupType == ePopupType.Producer_Rank_Up ||
			   (_openPopupType == ePopupType.Card_Info && _memberPopupIdolDetailClass.playVoiceFlag == true) )
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			
			// All hosts are closed, not only the open one. The title-S host is still null if
			// neither the friend request nor the room story popup has been created.
			_popupClass.Close();
			_popupNoTitleLClass.Close();
			if(_popupTitleSClass != null)
			{
				_popupTitleSClass.Close();
			}
		}
		
		void OnPushCloseButton()
		{
			Close(false);
		}
		/// <summary>
		/// OK means a different thing for each type. Room story changes the scene, a reward changes
		/// the view without closing, and any other type sends the friend request.
		/// </summary>
		void OnPushOkButton()
		{
			if(_openPopupType == ePopupType.Add_Room_Story)
			{
				// ChangeScene makes OnFinishClose stop right after clearing Active, so the host is
				// not parked and _finishClosePopup is not raised once the view changes.
				SetBitFlg(eBitFlg.ChangeScene, true);
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_MainCommu);
				Close(false);
			}
			else if(_openPopupType == ePopupType.Release_Reward)
			{
				//ニューワールド表から復帰
				SingletonMonoBehaviour<TempData>.instance.storyTemp.mainStoryViewState = MainStoryConsts.ViewState.Ones;
				// The host is not closed on this path.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_MainCommu);
			}
			else
			{
				// Connecting blocks Close until one of the three network handlers clears it.
				SetBitFlg(eBitFlg.Connecting, true);
				StartCoroutine("StartConnectFriendRequestPopup");
			}
		}

		/// <summary>
		/// Called by every host after it closes. It is also called directly for an empty reward
		/// list and after the API error popup.
		/// </summary>
		private void OnFinishClose()
		{
			SetBitFlg(eBitFlg.Active, false);

			if(IsBitFlg(eBitFlg.ChangeScene))
			{
				return;
			}

			if(_openPopupType != ePopupType.Card_Info)
			{
				// A successful friend request chains straight into the approval message in the
				// main host. The flag is cleared first, so closing the approval message ends the
				// flow normally.
				if(_openPopupType == ePopupType.Friend_Request && IsBitFlg(eBitFlg.FriendRequestFlag))
				{
					SetBitFlg(eBitFlg.FriendRequestFlag, false);

					_openPopupType = ePopupType.Friend_Approval;
					_popupClass.buttonType = Popup.eButtonType.OK;
					_popupClass.height = FRIEND_APPROVAL_POPUP_HEIGHT;

					_popupClass.SetActiveALLChildren(false);
					_popupClass.SetActiveChild( (int)ePopupType.Friend_Approval, true );
					_popupClass.SetMaskActive(true);
					_popupClass.SetPosition( _popupPos );

					_popupClass.Open();
					return;
				}

				// Parks the main host off screen with its mask off but keeps it active. The card
				// detail skips this step because it lives in the no-title host.
				_popupClass.SetMaskActive( false );
				_popupClass.SetPosition( POPUP_SCREEN_OUT_POS );
				_popupClass.gameObject.SetActive( true );
			}
	
			if(_finishClosePopup != null)
			{
				_finishClosePopup();
			}
		}

		/// <summary>
		/// With 3 visible items, the host height becomes 200 + 3 × 93 = 479, and the content moves
		/// up 3 × 50 = 150 from its created position.
		/// </summary>
		private void FinishLoadReleaseRewardPopup()
		{
			//高さの再調整
			//就任報酬だけなので条件分岐はなし
			_popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + (_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT);

			//位置の再調整
			Vector3 popupPos = _releaseRewardPopupPosition;
			float height = _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
			popupPos.y += height;
			_releaseRewardPopupClass.transform.localPosition = popupPos;
			// Toggled off and on after the move to re-run the child's enable handling.
			_releaseRewardPopupClass.gameObject.SetActive(false);
			_releaseRewardPopupClass.gameObject.SetActive(true);

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup );

			_popupClass.SetMaskActive(true);
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();

			StartCoroutine( "ResetScrollView" );
		}

		private IEnumerator ResetScrollView()
		{
			// Waits one frame, so the scroll reset runs after the reactivation and Open call
			// above.
			yield return null;

			_releaseRewardPopupClass.ResetScrollPosition();
		}

		/// <summary>
		/// Clears Opening, then toggles the visible child for its type off and on. For the card
		/// detail it instead reveals the right panel that the Open methods hid.
		/// </summary>
		private void OnFinishOpen()
		{
			SetBitFlg(eBitFlg.Opening, false);

			if(_openPopupType == ePopupType.Level_Up)
			{
				_levelUpPopupClass.gameObject.SetActive(false);
				_levelUpPopupClass.gameObject.SetActive(true);
			}
			else if(_openPopupType == ePopupType.Producer_Rank_Up || _openPopupType == ePopupType.Release_Reward)
			{
				_releaseRewardPopupClass.gameObject.SetActive(false);
				_releaseRewardPopupClass.gameObject.SetActive(true);
			}
			else if(_openPopupType == ePopupType.Friend_Request)
			{
				_friendDataDisplayClass.gameObject.SetActive(false);
				_friendDataDisplayClass.gameObject.SetActive(true);
			}
			else if(_openPopupType == ePopupType.Card_Info)
			{
				_memberPopupIdolDetailClass.VisibleRightPanel( true );
			}
		}

		/// <summary>
		/// Sends the request for the selected supporter's id. The outcome comes back through one of
		/// three handlers: success, connection error or API error.
		/// </summary>
		IEnumerator StartConnectFriendRequestPopup()
		{
			FriendRequestTask task = new FriendRequestTask();
			task.SetParameter( (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.supporterId );
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
			                                                  FinishConnectFriendRequestPopup,
			                                                  FinishConnectErrorFriendRequest,
			                                                  FinishConnectAPIErrorFriendRequest));
		}
		
		/// <summary>
		/// Success sets FriendRequestFlag before closing, so OnFinishClose goes on to open the
		/// approval message.
		/// </summary>
		private void FinishConnectFriendRequestPopup(NetworkTask.ResultCode resultCode)
		{
			SetBitFlg(eBitFlg.Connecting, false);
			SetBitFlg(eBitFlg.FriendRequestFlag, true);
			_popupTitleSClass.Close();
		}
		
		/// <summary>
		/// Closing with the flag false ends the flow with no approval message.
		/// </summary>
		private void FinishConnectErrorFriendRequest(NetworkTask.ResultCode resultCode)
		{
			SetBitFlg(eBitFlg.Connecting, false);
			SetBitFlg(eBitFlg.FriendRequestFlag, false);
			_popupTitleSClass.Close();
		}
		
		private void FinishConnectAPIErrorFriendRequest(int code)
		{
			SetBitFlg(eBitFlg.Connecting, false);
			SetBitFlg(eBitFlg.FriendRequestFlag, false);

			// For these codes OpenType reports Friend_Approval afterwards. OnFinishClose treats
			// that type the same as Friend_Request here because FriendRequestFlag is false.
			if(code == 1455 || 
			   code == 1457 || 
			   code == 1452 || 
			   code == 1451 || 
			   code == 1458 || 
			   code == 1454)
			{
				//送信できなかった場合は承認ポップアップを表示したいので変更しておく
				_openPopupType = ePopupType.Friend_Approval;
			}

			System.Action errorCallback = () => { this.FinishAfterCloseErrorPopup(); };

			//API、初期化のエラーの場合PopupがLiveResult内なので独自にNetworkCallbackGenericErrorポップアップ作成
			_popupTitleSClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(() => { FriendListPopupManager.OpenApiErrorResultPopup(code, errorCallback); } ));
			_popupTitleSClass.Close();
		}

		private void FinishAfterCloseErrorPopup()
		{
			// Drops the replaced callback, then finishes the close directly.
			// OpenFriendRequestPopup attaches OnFinishClose again on the next open.
			_popupTitleSClass.RemoveCallbackFuncAfterClosingPopup();
			OnFinishClose();
		}


		////// フラグ変更 //////
		private void SetBitFlg(eBitFlg flg, bool value )
		{
			_bitFlags.Set((int) flg, value);
		}

		private bool IsBitFlg(eBitFlg flg)
		{
			return _bitFlags[(int) flg];
		}

		/// <summary>
		/// Indices into _bitFlags. Max must stay last because it sizes the array.
		/// </summary>
		private enum eBitFlg
		{
			//既にポップアップを作成しているか
			ExistLevelUpPopup = 0,
			ExistReleaseRewardPopup,
			ExistFriendRequestPopup,
			ExistFriendApprovalPopup,
			ExistCardInfoPopup,
			ExistItemInfoPopup,
			ExistAddRoomPopup,

			FriendRequestFlag,		//申請前のPopupかどうか

			/// <summary>
			/// Active means a popup is shown or not yet reported closed, Connecting means a friend
			/// request is in flight, ChangeScene means OK led to a view change, and Opening means
			/// the open is not yet reported.
			/// </summary>
			Active,
			Connecting,
			ChangeScene,
			Opening,

			Max
		}

		//開いてるPopup情報
		public enum ePopupType
		{
			/// <summary>
			/// These values double as the child indices passed to AddChild and SetActiveChild, so
			/// they must stay distinct within each host.
			/// </summary>
			Level_Up = 0,
			Producer_Rank_Up,
			Release_Reward,
			Friend_Request,
			Friend_Approval,
			Card_Info,
			Item_Info,
			Add_Room_Story,
		}
	}
}
