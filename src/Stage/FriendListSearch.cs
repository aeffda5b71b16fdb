/*
 * Runs the friend-search screen. On entry it either rebuilds the plates from data it already
 * holds, when the return-from-profile flag is set, or fetches candidates through FriendSearchTask.
 * Button presses then lead into popups for applying, approving, messaging, searching by ID and
 * opening a profile. The private _step field locks input so only one popup flow starts at a time,
 * and Update puts it back to Wait once the popup closes. Each network action stores its popup in
 * _closePopupTemp, and the success or result-code callback closes that popup and queues the next
 * popup through the popup's after-close callback. State shared across views lives in the TempData
 * singleton, mainly selectFriendTemp and friendSearchTempData.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Handlers are bound to popup and plate buttons by method name through EventDelegate, so
	/// renaming any handler here breaks its binding without a compile error.
	/// </summary>
	public class FriendListSearch : FriendListBase
	{
		/// <summary>
		/// Static text ids read by SetTitleBar for the title bar heading and its explanation line.
		/// </summary>
		private const StaticText.TextId TITLE_BAR_TITLE		= StaticText.TextId.Friend0014;
		private const StaticText.TextId TITLE_BAR_EXPLAIN	= StaticText.TextId.Friend0015;
		
		/// <summary>
		/// Title and body of the simple popup shown when the search result is the player's own
		/// account.
		/// </summary>
		private const StaticText.TextId ERR_POPUP_TITLE					= StaticText.TextId.Friend0068;
		private const StaticText.TextId ERR_POPUP_EXPLAIN_MYSELF		= StaticText.TextId.Friend0069;

		/// <summary>
		/// Push handlers only act in Wait. Update clears the three popup states once no popup is
		/// open, while Exe is left only through a search callback or a cancel.
		/// </summary>
		private enum Step
		{
			Wait,
			CommentPopup,
			SearchPopup,
			ApplyPopup,
			Exe,
		}
		private Step							_step			= Step.Wait;

		static private Popup.CallbackFuncWithoutParams			brr;

		public FriendListSearch()
		{
		}

		/// <summary>
		/// Hides the friend count first. The return flag is cleared before InitFriend so the next
		/// entry fetches again; otherwise the list is built by the search success callback.
		/// </summary>
		protected override void GetList()
		{
			SetFriendCountVisible( false );
			if( SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isReturnFromProfile )
			{
				SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isReturnFromProfile		= false;
				InitFriend();
			}
			else
			{
				StartCoroutine( StartFriendSearchApi() );
			}
		}

		/// <summary>
		/// If a search result popup was open when the view was left, this reopens it after the
		/// entry animation, once the selected player's card and emblem icons are loaded.
		/// </summary>
		public override void OnEndInAnimation()
		{
			if( SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen )
			{
				TempData.FriendTempData tempData	= SingletonMonoBehaviour<TempData>.instance.selectFriendTemp;
				AssetBundleDownloadSingle( ( int )tempData.cardData.GetCardId(), ( int )tempData.emblemId, delegate{
					OpenSelectFriendSearchResultPopup();
				} );
			}
		}

		/// <summary>
		/// Polls every frame, so a popup closed by any path unlocks input. Exe is not covered, so a
		/// list refresh keeps input locked until its callback runs.
		/// </summary>
		private void Update()
		{
			if( 
				_step == Step.ApplyPopup ||
				_step == Step.CommentPopup ||
				_step == Step.SearchPopup
			)
			{
				if( !_popupManager.IsPopupOpen() )
					{ SetStep( Step.Wait ); }
			}
		}

		private IEnumerator StartFriendSearchApi()
		{
			FriendSearchTask task = new FriendSearchTask();
			yield return StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(
					task,
					CallbackSuccessFriendSearchApi,
					CallbackFailureFriendSearchApi,
					CallbackResultFriendSearchApi
				)
			);
		}

		/// <summary>
		/// _isReload, set by the update button, an approval, or an apply that emptied the list,
		/// selects Reload over the first-time InitFriend.
		/// </summary>
		private void CallbackSuccessFriendSearchApi( Cute.NetworkTask.ResultCode result )
		{
			SetStep( Step.Wait );
			if( _isReload )
			{
				_isReload		= false;
				Reload();
			}
			else
			{
				InitFriend();
			}
		}

		private void CallbackFailureFriendSearchApi( Cute.NetworkTask.ResultCode error )
		{
			SetStep( Step.Wait );
		}

		/// <summary>
		/// A server result code shows an error popup, and dismissing it moves the scene back to the
		/// friend top view.
		/// </summary>
		private void CallbackResultFriendSearchApi( int code )
		{
			_popupManager.OpenErrorResultPopup( code, delegate{
				SetStep( Step.Wait );
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Friend_Top, false );
			} );
		}

		/// <summary>
		/// The input popup is kept in _closePopupTemp so the callbacks below can close it once the
		/// request ends.
		/// </summary>
		private IEnumerator StartFriendSearchByIdApi( int searchId, Popup popup )
		{
			_closePopupTemp			= popup;
			FriendSearchByIdTask task = new FriendSearchByIdTask();
			task.SetParameter( searchId );
			yield return StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(
					task,
					CallbackSuccessFriendSearchByIdApi,
					CallbackFailureFriendSearchByIdApi,
					CallbackResultFriendSearchByIdApi
				)
			);
		}

		private void CallbackSuccessFriendSearchByIdApi( Cute.NetworkTask.ResultCode result )
		{
			SearchByIdApiComplate( _closePopupTemp );
		}

		private void CallbackFailureFriendSearchByIdApi( Cute.NetworkTask.ResultCode error )
		{
		}

		/// <summary>
		/// The search popup closes first and the error appears after it. For the checked code the
		/// step is set to Wait beforehand, because OnPushSearchButton, run when that error popup is
		/// dismissed, returns early unless the step is Wait; while a popup stays open Update would
		/// not reset it.
		/// </summary>
		private void CallbackResultFriendSearchByIdApi( int code )
		{
			_closePopupTemp.SetCallbackFuncAfterClosingPopup( delegate {
				if( code == 1457 ) // 自分検索結果
				{
					SetStep( Step.Wait );
					_popupManager.OpenErrorResultPopup( code, delegate{
						OnPushSearchButton();
					} );
				}
				else
				{
					_popupManager.OpenErrorResultPopup( code, null );
				}
			} );
			_closePopupTemp.Close();
		}

		/// <summary>
		/// Sends a friend request for requestId; popup is the apply confirmation that the callbacks
		/// close.
		/// </summary>
		private IEnumerator StartFriendRequestApi( int requestId, Popup popup )
		{
			// _isActive blocks a second request while one is in flight; it is set back to true
			// in the success close callback, the result-code close callback or on a network failure.
			if( _isActive )
			{
				_isActive			= false;
				_closePopupTemp			= popup;
				FriendRequestTask task = new FriendRequestTask();
				task.SetParameter( requestId );
				yield return StartCoroutine(
					Cute.Toolbox.NetworkManager.Connect(
						task,
						CallbackSuccessFriendRequestApi,
						CallbackFailureFriendRequestApi,
						CallbackResultFriendRequestApi
					)
				);
			}
		}

		private void CallbackSuccessFriendRequestApi( Cute.NetworkTask.ResultCode result )
		{
			FriendRequestApiComplate( _closePopupTemp );
		}

		/// <summary>
		/// Releases the _isActive lock so the apply confirmation can send again.
		/// </summary>
		private void CallbackFailureFriendRequestApi( Cute.NetworkTask.ResultCode error )
		{
			_isActive		= true;
		}

		/// <summary>
		/// The error popup opens only after the confirmation has closed, and _isActive is released
		/// at the same point.
		/// </summary>
		private void CallbackResultFriendRequestApi( int code )
		{
			_closePopupTemp.SetCallbackFuncAfterClosingPopup( delegate {
				_popupManager.OpenErrorResultPopup( code, null );
				_isActive		= true;
			} );
			_closePopupTemp.Close();
		}

		/// <summary>
		/// Approves the player held in selectFriendTemp, which the result popup's approve button
		/// stores before the confirmation opens.
		/// </summary>
		private IEnumerator StartFriendApprovalApi( Popup popup )
		{
			_closePopupTemp			= popup;
			FriendApprovalTask task		= new FriendApprovalTask();
			var friend_id				= (int)SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id;
			task.SetParameter( friend_id );
			yield return StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(
					task,
					CallbackSuccessFriendApprovalApi,
					CallbackFailureFriendApprovalApi,
					CallbackResultFriendApprovalApi
				)
			);
		}

		private void CallbackSuccessFriendApprovalApi( Cute.NetworkTask.ResultCode result )
		{
			FriendApprovalApiComplate( _closePopupTemp );
		}

		private void CallbackFailureFriendApprovalApi( Cute.NetworkTask.ResultCode error )
		{
		}

		private void CallbackResultFriendApprovalApi( int code )
		{
			_closePopupTemp.SetCallbackFuncAfterClosingPopup( delegate {
				_popupManager.OpenErrorResultPopup( code, null);
			} );
			_closePopupTemp.Close();
		}

		protected override void SetTitleBar()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( TITLE_BAR_TITLE )
			);
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( TITLE_BAR_EXPLAIN )
			);
		}

		/// <summary>
		/// Empty override, so the search results keep the order they already have.
		/// </summary>
		protected override void SortFriendList( eSortType sortType = eSortType.NONE )
		{
		}

		/// <summary>
		/// Every plate is filled with LAST_LOGIN as its sort type.
		/// </summary>
		protected override void PlateSetData(GameObject plateObj, int dataIndex)
		{
			_plate[plateObj].SetData(
				_tempFriendDataList[dataIndex],
				eSortType.LAST_LOGIN,
				dataIndex
			);
		}

		/// <summary>
		/// Adds the search-specific popups after the base ones. Each is built once here, and later
		/// flows only open them by type.
		/// </summary>
		protected override void CreatePopup()
		{
			base.CreatePopup();
			CreateApplyPopup();
			CreateApprovalPopup();
			CreateSearchPopup();
			CreateSearchResultPopup();
			CreateSearchResultPopupComment();
			CreateSearchResultPopupApproval();
		}

		/// <summary>
		/// Binds each plate's right-hand button to OnPushFriendApplyButton, passing the plate
		/// itself as the single parameter.
		/// </summary>
		protected override void SetCallBackFriendPlate( FriendPlate friendPlate )
		{
			base.SetCallBackFriendPlate( friendPlate );
			EventDelegate button		= new EventDelegate(
				this, "OnPushFriendApplyButton"
			);
			button.parameters[0].value	= friendPlate;
			friendPlate.SetCallBackFuncForRightButton( button );
		}

		private void CreateApplyPopup()
		{
			EventDelegate[] buttons		= new EventDelegate[2];
			buttons[0]					= new EventDelegate(this, "OnPushCancelButton");
			buttons[1]					= new EventDelegate(this, "OnPushApplyPopupYesButton");
			_popupManager.CreatePopupApply( buttons );
		}

		/// <summary>
		/// The plate's data becomes selectFriendTemp, which OnPushApplyPopupYesButton later reads
		/// for the viewer id.
		/// </summary>
		private void OnPushFriendApplyButton( FriendPlate friendPlate )
		{
			if( _step != Step.Wait )
				{ return; }
			SetStep( Step.ApplyPopup );
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp	= friendPlate.tempFriendData;
			_popupManager.Open( FriendListPopupManager.ePopupType.APPLY );
		}

		private void OnPushApplyPopupYesButton( Popup popup )
		{
			StartCoroutine( StartFriendRequestApi(
				( int )SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id,
				popup
			) );
		}

		/// <summary>
		/// The close callback is set before the list is edited, so the success popup opens and
		/// input unlocks only after the 0.15 second timer closes the popup.
		/// </summary>
		private void FriendRequestApiComplate( Popup popup )
		{
			popup.SetCallbackFuncAfterClosingPopup( delegate {
				_popupManager.Open( FriendListPopupManager.ePopupType.APPLY_SUCCESS );
				popup.RemoveCallbackFuncAfterClosingPopup();
				SetStep( Step.Wait );
				_isActive		= true;
			} );

			// Finds the applied-to player by viewer id. For ids [10, 20, 30] with 20 selected,
			// index becomes 1; if no id matches it stays -1 and nothing is removed.
			int index			= -1;
			for( var i = 0; i < SingletonMonoBehaviour<TempData>.instance.friendTempList.Count; i++ )
			{
				if(
					( ( int )SingletonMonoBehaviour<TempData>.instance.friendTempList[i].viewer_id )
					==
						( ( int )SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id )
				)
				{
					index		= i;
					break;
				}
			}
			if( index >= 0 && index < SingletonMonoBehaviour<TempData>.instance.friendTempList.Count )
			{
				SingletonMonoBehaviour<TempData>.instance.friendTempList.RemoveAt( index );
			}

			// With players left the scroll view is rebuilt at once. An empty list instead sets
			// _isReload, which makes the next cancel or search success fetch a fresh list.
			if( SingletonMonoBehaviour<TempData>.instance.friendTempList.Count > 0 )
			{
				_scrollManager.RecreateScrollView( _tempFriendDataList.Count );
			}
			else
			{
				_isReload			= true;
			}
			// Cleared so re-entering the view does not reopen a result popup for a player already
			// applied to.
			SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen	= false;
			NGUISurpport.Timer( this, 0.15f, popup.Close );
		}

		/// <summary>
		/// Same Wait check as the other handlers, and the step is recorded before the base opens
		/// the comment popup.
		/// </summary>
		protected override void OnPushCommentButton( FriendPlate friendPlate )
		{
			if( _step != Step.Wait )
				{ return; }
			SetStep( Step.CommentPopup );
			base.OnPushCommentButton( friendPlate );
		}

		/// <summary>
		/// Public, and also run after the self-search error popups close. The previous ID is
		/// cleared so the input starts empty.
		/// </summary>
		public void OnPushSearchButton()
		{
			if( _step != Step.Wait )
				{ return; }
			SetStep( Step.SearchPopup );
			_popupManager.friendSearchPopup.ClearFriendId();
			_popupManager.Open( FriendListPopupManager.ePopupType.SEARCH );
		}

		/// <summary>
		/// Locks input in Exe and sets _isReload, so the success callback calls Reload instead of
		/// InitFriend.
		/// </summary>
		public void OnPushUpdateButton()
		{
			if( _step != Step.Wait )
				{ return; }
			SetStep( Step.Exe );
			_isReload		= true;
			StartCoroutine( StartFriendSearchApi() );
		}

		private void CreateSearchPopup()
		{
			EventDelegate[] buttons		= new EventDelegate[2];
			buttons[0]					= new EventDelegate( this, "OnPushCancelButton" );
			buttons[1]					= new EventDelegate( this, "OnPushSearchPopupExecuteButton" );
			_popupManager.CreatePopupSearch( buttons );
		}

		/// <summary>
		/// The three result variants share back, message and profile-tap handlers; only this one
		/// adds apply, and the approval variant adds approve. OpenSelectFriendSearchResultPopup
		/// chooses among them.
		/// </summary>
		private void CreateSearchResultPopup()
		{
			EventDelegate[] buttons		= new EventDelegate[4];
			buttons[0]					= new EventDelegate( this, "OnPushSearchResultBackButton" );
			buttons[1]					= new EventDelegate( this, "OnPushSearchResultSendMessageButton" );
			buttons[2]					= new EventDelegate( this, "OnPushSearchResultApplyButton" );
			buttons[3]					= new EventDelegate( this, "OnTapSearchResultPlate" );
			_popupManager.CreatePopupSearchResult( buttons );
		}

		private void CreateSearchResultPopupComment()
		{
			EventDelegate[] buttons		= new EventDelegate[3];
			buttons[0]					= new EventDelegate( this, "OnPushSearchResultBackButton" );
			buttons[1]					= new EventDelegate( this, "OnPushSearchResultSendMessageButton" );
			buttons[2]					= new EventDelegate( this, "OnTapSearchResultPlate" );
			_popupManager.CreatePopupSearchResultComment( buttons );
		}

		private void CreateSearchResultPopupApproval()
		{
			EventDelegate[] buttons		= new EventDelegate[4];
			buttons[0]					= new EventDelegate( this, "OnPushSearchResultBackButton" );
			buttons[1]					= new EventDelegate( this, "OnPushSearchResultSendMessageButton" );
			buttons[2]					= new EventDelegate( this, "OnPushSearchResultApprovalButton" );
			buttons[3]					= new EventDelegate( this, "OnTapSearchResultPlate" );
			_popupManager.CreatePopupSearchResultApproval( buttons );
		}

		private void CreateApprovalPopup()
		{
			EventDelegate[] buttons		= new EventDelegate[2];
			buttons[0]					= new EventDelegate( this, "OnPushCancelButton" );
			buttons[1]					= new EventDelegate( this, "OnPushApprovalPopupYesButton" );
			_popupManager.CreatePopupApproval( buttons );
		}

		private void OnPushApprovalPopupYesButton( Popup popup )
		{
			StartCoroutine( StartFriendApprovalApi( popup ) );
		}

		/// <summary>
		/// Sets _isReload so the list is fetched again when the flow next ends through a cancel.
		/// The approval success popup opens only after the timed close.
		/// </summary>
		private void FriendApprovalApiComplate( Popup popup )
		{
			_isReload		= true;
			popup.SetCallbackFuncAfterClosingPopup( () => {
				_popupManager.Open( FriendListPopupManager.ePopupType.APPROVAL_SUCCESS );
			} );
			SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen	= false;
			NGUISurpport.Timer( this, 0.15f, popup.Close );
		}

		/// <summary>
		/// Clears the result-open flag after a message is sent, so the result popup is not reopened
		/// on return.
		/// </summary>
		protected override void FriendCommentSendApiComplate( Popup popup )
		{
			base.FriendCommentSendApiComplate( popup );
			SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen	= false;
		}

		/// <summary>
		/// The input text is normalized and written back to the field. An empty result sends
		/// nothing and leaves the popup open; otherwise the text is parsed as the numeric search
		/// ID.
		/// </summary>
		private void OnPushSearchPopupExecuteButton( UIInput inputText, Popup popup )
		{
			inputText.value		= Cute.Utility.ConvertInputText( inputText.value );
			if( inputText.value != string.Empty )
			{
				int searchId			= int.Parse( inputText.value );
				StartCoroutine( StartFriendSearchByIdApi( searchId, popup ) );
			}
		}

		/// <summary>
		/// Two steps chain here: the icon download callback closes the input popup, and only that
		/// close callback opens the result popup and unlocks input.
		/// </summary>
		private void SearchByIdApiComplate( Popup popup )
		{
			popup.SetCallbackFuncAfterClosingPopup( () => {
				OpenSelectFriendSearchResultPopup();
				SetStep( Step.Wait );
			} );
			TempData.FriendTempData tempData	= SingletonMonoBehaviour<TempData>.instance.selectFriendTemp;
			AssetBundleDownloadSingle( ( int )tempData.cardData.GetCardId(), ( int )tempData.emblemId, delegate{
				popup.Close();
			} );
		}

		/// <summary>
		/// Builds the small card icon name from a six-digit id, for example 123 gives
		/// "card_000123_s.unity3d". The name is recorded in cardList before downloading, so a later
		/// call for the same id runs callback at once.
		/// </summary>
		private void CardIconAssetBundleDownloadSingle( int id, System.Action callback )
		{
			string cardFileName			= string.Format( "card_{0:000000}_s.unity3d", id );
			if( !cardList.Contains( cardFileName ) )
			{
				cardList.Add( cardFileName );
				var fileGroup			= new System.Collections.Generic.List<string>() { cardFileName };
				StartCoroutine(
					SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(
						fileGroup,
						() => {
							if( callback != null )
							{ callback(); }
						}
					)
				);
			}
			else
			{
				if( callback != null )
					{ callback(); }
			}
		}

		/// <summary>
		/// Collects the card icon missing from cardList and the small emblem not yet loaded into
		/// one download group. For card 42 with its emblem loaded, files holds only
		/// "card_000042_s.unity3d". With nothing to fetch, callback runs synchronously.
		/// </summary>
		private void AssetBundleDownloadSingle( int cardId, int emblemId, System.Action callback )
		{
			var files					= new System.Collections.Generic.List<string>();
			string cardFileName			= string.Format( "card_{0:000000}_s.unity3d", cardId );
			if( !cardList.Contains( cardFileName ) )
			{
				cardList.Add( cardFileName );
				files.Add( cardFileName );
			}
			if( !SingletonMonoBehaviour<EmblemDownloadManager>.instance.isLoadedAsset(emblemId, EmblemDefine.IconSize.Size_S) )
			{
				string emblemFileName			= EmblemDownloadManager.GetEmblemAssetName(
					emblemId, EmblemDefine.IconSize.Size_S
				);
				files.Add( emblemFileName );
			}
			if( files.Count > 0 )
			{
				StartCoroutine(
					SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(
						files,
						callback
					)
				);
			}
			else
			{
				if( callback != null )
					{ callback(); }
			}
		}

		/// <summary>
		/// The flag is set first so it survives a trip to the profile view. Friend and Applying
		/// share the comment-only variant.
		/// </summary>
		private void OpenSelectFriendSearchResultPopup()
		{
			SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen		= true;
			switch( SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType )
			{
				case TempData.FriendTempData.eFriendType.Unconnected:
					_popupManager.Open( FriendListPopupManager.ePopupType.SEARCH_RESULT );
					break;
				case TempData.FriendTempData.eFriendType.Friend:
					_popupManager.Open( FriendListPopupManager.ePopupType.SEARCH_RESULT_COMMENT );
					break;
				case TempData.FriendTempData.eFriendType.Applying:
					_popupManager.Open( FriendListPopupManager.ePopupType.SEARCH_RESULT_COMMENT );
					break;
				case TempData.FriendTempData.eFriendType.ApprovalPending:
					_popupManager.Open( FriendListPopupManager.ePopupType.SEARCH_RESULT_APPROVAL );
					break;
				// No result popup opens for the player's own account. A simple error popup appears
				// instead, its callback returns to the search input, and the flag is cleared
				// again.
				case TempData.FriendTempData.eFriendType.Myself:
					string errMsg		= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(
						ERR_POPUP_TITLE
					);
					string errExplain	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(
						ERR_POPUP_EXPLAIN_MYSELF
					);
					SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
						errMsg, errExplain, Popup.eButtonType.CLOSE,
						2500, 10500, null, () => {
							OnPushSearchButton();
						}, true
					);
					SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen		= false;
					break;
			}
		}

		/// <summary>
		/// While a result popup is shown, _step is already Wait, so the apply path passes its check
		/// after this popup closes.
		/// </summary>
		protected virtual void OnPushSearchResultApplyButton( FriendPlate friendPlate, Popup popup )
		{
			popup.SetCallbackFuncAfterClosingPopup( () => {
				OnPushFriendApplyButton( friendPlate );
			} );
			popup.Close();
		}

		/// <summary>
		/// selectFriendTemp is set because StartFriendApprovalApi reads the viewer id from it.
		/// </summary>
		protected virtual void OnPushSearchResultApprovalButton( FriendPlate friendPlate, Popup popup )
		{
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp		= friendPlate.tempFriendData;
			popup.SetCallbackFuncAfterClosingPopup( () => {
				_popupManager.Open( FriendListPopupManager.ePopupType.APPROVAL );
			} );
			popup.Close();
		}

		/// <summary>
		/// Runs the comment handler only after the result popup closes, so the comment popup does
		/// not open over it.
		/// </summary>
		protected virtual void OnPushSearchResultSendMessageButton( FriendPlate friendPlate, Popup popup )
		{
			popup.SetCallbackFuncAfterClosingPopup( () => {
				OnPushCommentButton( friendPlate );
			} );
			popup.Close();
		}

		/// <summary>
		/// Stores the current view and the viewer id for the profile view. selectFriendTemp and the
		/// still-set result flag let OnEndInAnimation reopen this popup on return.
		/// </summary>
		protected virtual void OnTapSearchResultPlate( FriendPlate friendPlate, Popup popup )
		{
			SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile(
				SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId(),
				( int )friendPlate.tempFriendData.viewer_id
			);
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp			= friendPlate.tempFriendData;
			popup.SetCallbackFuncAfterClosingPopup( () => {
				SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Profile_Top, false );
			} );
			popup.Close();
		}

		/// <summary>
		/// Shared by the apply, search and approval popups. It starts a fetch when an earlier
		/// action set _isReload and clears the result-open flag.
		/// </summary>
		public override void OnPushCancelButton( Popup popup )
		{
			SingletonMonoBehaviour<TempData>.instance.friendSearchTempData.isSearchResultPoupOpen		= false;
			if( _isReload )
			{
				StartCoroutine( StartFriendSearchApi() );
			}
			SetStep( Step.Wait );
			base.OnPushCancelButton( popup );
		}

		/// <summary>
		/// Returns from a result popup to the search input, unlocking input once the result popup
		/// has closed.
		/// </summary>
		private void OnPushSearchResultBackButton( Popup popup )
		{
			popup.SetCallbackFuncAfterClosingPopup( () => {
				_popupManager.Open( FriendListPopupManager.ePopupType.SEARCH );
				SetStep( Step.Wait );
			} );
			popup.Close();
		}

		/// <summary>
		/// Single place where _step changes; Update and the Wait checks in the push handlers depend
		/// on it.
		/// </summary>
		private void SetStep( Step step )
		{
			_step		= step;
		}
	}
}
