/*
 * Builds two detail popups, one for room items and one for idols, and opens, closes and reports on
 * whichever was opened last. Each Create method must run once before Open, since Open uses the
 * popup and inner component that it stores. Each popup is a no-title shell with the inner prefab
 * placed inside it, and its close button is wired by name to OnPushCloseButton. When the idol
 * popup closes, a callback stops any voice that is playing and turns the scroll view in
 * scrollViewEnableData back on.
 */
using UnityEngine;

namespace Stage{
	/// <summary>
	/// あたぽんイベントトップのポップアップマネージャー
	/// </summary>
	public class AtaponRewardPopupManager : MonoBehaviour{
		private const int IDLE_DETAIL_POPUP_HEIGHT = 600;						//アイドル情報ポップアップの高さ

		public struct ScrollViewEnableData
		{
			public bool defaultEnable;
			public UIScrollView scrollView;
			
			public ScrollViewEnableData (UIScrollView s = null, bool de = true)
			{
				defaultEnable = de;
				scrollView = s;
			}
		}
		/// <summary>
		/// For a struct, new with no arguments gives default values, so defaultEnable starts false
		/// and scrollView null, not the constructor's defaults; callers must assign a filled value
		/// for the close callback to re-enable a scroll view.
		/// </summary>
		public ScrollViewEnableData scrollViewEnableData = new ScrollViewEnableData();

		[SerializeField] private GameObject _popupsParent;						//各ポップアップのペアレント
		[SerializeField] private GameObject _prefabNoTitlePopup;				//タイトルなし
		[SerializeField] private GameObject _prefabPopupRoomItemInfo;			//ルームアイテムの情報
		[SerializeField] private GameObject _prefabPopupIdleInfo;				//アイドル情報

		//ルームアイテム情報のポップアップ
		private Popup _popupRoomItemInfo;
		private RoomPopupInfo _roomItemInfo;
		public RoomPopupInfo roomItemInfo{
			get{ return _roomItemInfo; }
		}

		//アイドル情報のポップアップ
		private Popup _popupIdleInfo;
		private MemberPopupIdolDetail _idleInfo;
		public MemberPopupIdolDetail idleInfo{
			get{ return _idleInfo; }
		}

		//現在開いているポップアップ
		private Popup _activePopup;

		public enum ePopupType{
			RoomItemInfo,
			IdleInfo,
		}

		/// <summary>
		/// ポップアップを開く
		/// </summary>
		public void Open( ePopupType popupType ){
			switch( popupType ){
				case ePopupType.RoomItemInfo:
					// The height is copied from the inner content on every open, so it follows
					// whatever the content last set.
					_popupRoomItemInfo.height = _roomItemInfo.popupHeight;
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId (SoundDefine.eSeId.Tap_Long, false);
					_popupRoomItemInfo.Open();
					_activePopup = _popupRoomItemInfo;
					break;
				case ePopupType.IdleInfo:
					//アイドル情報を開いた場合、開いた直後に右側のパネルを開く	
					_popupIdleInfo.SetCallbackFuncAfterOpningPopup(()=>
					                                               {
						            _idleInfo.VisibleRightPanel(true);
					});

					//アイドル情報を閉じた場合、ボイスを再生していたら停止する	
					_popupIdleInfo.SetCallbackFuncAfterClosingPopup(()=>
					                                                {
						if( _idleInfo.playVoiceFlag ){												//再生フラグ	
							SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
						}
						
						//スクロールビューを押して直接開いた場合
						if( scrollViewEnableData.scrollView != null && scrollViewEnableData.defaultEnable ){
							scrollViewEnableData.scrollView.enabled = true;
							StageUtil.RestrictWithinBounds(scrollViewEnableData.scrollView);
						}
					});
					_idleInfo.VisibleRightPanel(false);//右側のパネルを隠す
					_popupIdleInfo.Open();
					_activePopup = _popupIdleInfo;
					break;
			}
		}

		/// <summary>
		/// ルームアイテム情報のポップアップを作る
		/// </summary>
		public void CreatePopupRoomItemInfo(){
			_popupRoomItemInfo = CreateInnerPopupNoTitleL< RoomPopupInfo >( out _roomItemInfo, _prefabPopupRoomItemInfo , Popup.eButtonType.CLOSE );
			_roomItemInfo.Init();
			// NGUI's EventDelegate finds the method by its name string, so renaming
			// OnPushCloseButton stops the button from closing, and parameters[0] passes this popup
			// in as the argument.
			EventDelegate eventDelegate = new EventDelegate(this, "OnPushCloseButton");
	        eventDelegate.parameters[0].value = _popupRoomItemInfo;
			_popupRoomItemInfo.SetCallbackFuncForButton(  Popup.eButtonIndex.FIRST, eventDelegate );	
		}

		/// <summary>
		/// アイドル情報のポップアップを作る
		/// </summary>
		public void CreatePopupIdleInfo(){
			_popupIdleInfo = CreateInnerPopupNoTitleL< MemberPopupIdolDetail >( out _idleInfo, _prefabPopupIdleInfo , Popup.eButtonType.CLOSE );
			// The idol popup uses a fixed height instead of one taken from its content.
			_popupIdleInfo.height = IDLE_DETAIL_POPUP_HEIGHT;
			_idleInfo.CreateDetailFrame(null, GameDefine.eLeaderSkillDisplay.Normal);
			EventDelegate eventDelegate = new EventDelegate(this, "OnPushCloseButton");
	        eventDelegate.parameters[0].value = _popupIdleInfo;
			_popupIdleInfo.SetCallbackFuncForButton(  Popup.eButtonIndex.FIRST, eventDelegate );	
		}

		/// <summary>
		/// 閉じるボタンを押した時
		/// </summary>
		private void OnPushCloseButton( Popup popup ){
			popup.Close();
		}

		/// <summary>
		/// インナーポップアップを作る
		/// </summary>
		private Popup CreateInnerPopupNoTitleL<T> (out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType) {
			// The shell comes from the shared no-title prefab and the inner content is a separate
			// instance placed at its origin, and T must be a component on the inner prefab or the
			// out value has nothing to hold.
			GameObject popupObject = NGUITools.AddChild(_popupsParent.gameObject, _prefabNoTitlePopup);
			Popup popup = popupObject.GetComponent<Popup>();
			popup.buttonType = buttonType;
			
			GameObject innerPopup = Object.Instantiate( prefabPopup );
			innerPopup.SetActive( true );
			innerPopup.transform.localPosition = Vector3.zero;
			popup.AddChild( innerPopup, 0f, 0f);
			innnerPopup = innerPopup.GetComponent<T>();			
			return popup;
		}

		/// <summary>
		/// ポップアップを閉じる
		/// </summary>
		public void ClosePopup(){
			// Before any Open there is no active popup, so closing does nothing and IsPopupOpen
			// reports false.
			if( _activePopup == null ){ return; }

			if( _activePopup.IsActive() ){
				_activePopup.Close();
			}
		}

		/// <summary>
		/// ポップアップが開いているかどうか
		/// </summary>
		public bool IsPopupOpen(){
			if(_activePopup == null ){ return false; }
			
			return _activePopup.IsActive();
		}
	}
}
