/*
 * @file liveリザルト シーンにおけるツアー関連ページ全部管理
 * @brief 報酬表示関連集まったので
 * 請負ツアー専用ポップアップのみ
 * LiveResultConsignTour
 */

using UnityEngine;
using System.Collections;

namespace Stage
{
	/**
	 *@brief リザルト画面の複数ページ管理
	 */
	public class LiveResultTourPopupManager : MonoBehaviour {
		/*****************************************
		 * define
		 *****************************************/
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200; //!< ポップアップの報酬がないときの高さ
		/// <summary>
		/// The release popup height is RELEASE_REWARD_POPUP_BASE_HEIGHT + visible ×
		/// REWARD_ITEM_HEIGHT. For example, 3 visible rows give 200 + 279 = 479.
		/// </summary>
		private const int EVENT_ATAPON_POPUP_HEIGHT = 330; //!< 専用画面の報酬がないときの高さ
		/// <summary>
		/// Used as the per-row upward shift of the release content, not as a height. For example, 3
		/// rows shift it up by 150.
		/// </summary>
		private const int REWARD_ITEM_POS_HEIGHT = 50; //!< 一つあたり開放報酬ポップアップの高さ
		private const int REWARD_ITEM_HEIGHT = 93; //!< 一つあたり開放報酬ポップアップの高さ
		//StringIndex
		private const int INDEX_STR_AREA_DETAIL_TITLE = 105; //!< エリア解放画面タイトルのindex
		private const int INDEX_STR_AREA_TITLE = 107; //!< エリア画面タイトルのindex
		private const int INDEX_STR_SPECIAL_POINT_REWARD = 125; //!< 観客pt報酬のindex

		/*****************************************
		 * local
		 *****************************************/
		private ePopupType _openPopupType; //!< 何を開いているかの識別
		/// <summary>
		/// Created once in Init. Both content types are added as children of this one Popup, so
		/// Init must run before any Open or Create method.
		/// </summary>
		private Popup _popupClass; //!< 共通ポップアップへのアクセス
		/// <summary>
		/// Captured when the release content is created. FinishLoadReleaseRewardPopup always
		/// offsets from this value, so repeated loads do not add up.
		/// </summary>
		private Vector3 _releaseRewardPopupPosition; //!< 位置調整用に保持しているポップアップの位置

		/// <summary>
		/// The first two flags record that each content object has been created. Active is set by
		/// every Open method and cleared only in OnFinishClose.
		/// </summary>
		private enum eBitFlg{
			ExistEventAtaponRewardPopup,
			ExistReleaseRewardPopup,
			Active,
			Max,
		}
		private BitArray _bitFlags = new BitArray( (int)eBitFlg.Max ); //!< フラグたて用

		/*****************************************
		 * parameter
		 *****************************************/
		public enum ePopupType{
			EventPointReward,					//!< Event pt 報酬
			SpecialPointReward,					//!< 観客pt 報酬
			AreaDetailReward,					//!< エリア詳細解放
			AreaOpen,							//!< エリア解放
		}

		/// <summary>
		/// Holds the same value as GetOpenPopupType.
		/// </summary>
		public ePopupType openPopupType{ get{ return _openPopupType; } }

		public enum eRewardPopupType{
			EventPointReward,					//!< pt報酬
			SpecialPointReward,					//!< 観客pt報酬
		}
	
		[SerializeField] private GameObject _popup;			//!< ポップアップ
		[SerializeField] private GameObject _releaseRewardPopup;//!< エリア解放ポップアップ
		[SerializeField] private GameObject _eventAtaponPopup; 	//!< Event専用ポップアップ
		/// <summary>
		/// Stays null until CreateReleaseRewardPopup runs.
		/// </summary>
		private LiveResultReleasePopup _releaseRewardPopupClass; //!< エリア解放ポップアップアクセス
		/// <summary>
		/// Stays null until CreateEventAtaponPopup runs.
		/// </summary>
		private LiveResultAtaponEventPopup _eventAtaponPopupClass; //!< Event専用ポップアップアクセス

		public delegate void OnEventCallback();
		/// <summary>
		/// Called from OnFinishClose. That includes opens that are dropped because data is missing
		/// or the list is empty.
		/// </summary>
		public OnEventCallback _finishClosePopup;	//!< @brief 終了時通知
		/*****************************************
		 * method
		 *****************************************/
		/*!
		 * @brief 汎用 ポップアップを生成する
		 */
		public void Init(){
			//----- ポップアップ作成 -----
			GameObject popupObj = GameObject.Instantiate( _popup );
			popupObj.transform.SetParent( this.gameObject.transform );
			popupObj.transform.localScale = Vector3.one;
			_popupClass = popupObj.GetComponent<Popup>();
			// After closing, OnFinishClose clears Active. After opening, OnFinishOpen toggles the
			// shown content.
			_popupClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
			_popupClass.SetCallbackFuncAfterOpningPopup( OnFinishOpen );
			// The EventDelegate finds the handler by its method name string, so renaming
			// OnPushCloseButton would unlink the close button.
			EventDelegate ok = new EventDelegate( this, "OnPushCloseButton" );//!< 閉じるボタンのみ一緒
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, ok );
		}
		/*!
		 * @brief 開いているかを返す
		 */
		public bool IsOpen(){
			return IsBitFlg( eBitFlg.Active );
		}
		/*!
		 * @brief 開いているタイプを返す
		 */
		public ePopupType GetOpenPopupType(){
			return _openPopupType;
		}
		/*!
		 * @brief エリア解放ポップアップ生成
		 */
		public void CreateReleaseRewardPopup(){
			// The flag makes creation happen only once; later opens reuse the same instance.
			if( IsBitFlg( eBitFlg.ExistReleaseRewardPopup ) ){
				return;
			}
			SetBitFlag( eBitFlg.ExistReleaseRewardPopup, true );

			GameObject obj = Instantiate( _releaseRewardPopup );
			_releaseRewardPopupClass = obj.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
			_releaseRewardPopupClass.loadFlag = false;
			_releaseRewardPopupClass.SetBaseHeight( REWARD_ITEM_POS_HEIGHT );
			_releaseRewardPopupPosition = obj.transform.localPosition;
			// The popup does not open until loading finishes. The load callback sizes the popup
			// and then opens it.
			_releaseRewardPopupClass._finishLoad = () => {
				FinishLoadReleaseRewardPopup();
			};
			// The release content lives in child slot 3, which OpenAreaOpenPopup and
			// OpenAreaDetailRewardPopup show.
			_popupClass.AddChild( 3, obj, 0.0f, 0.0f );
		}
		/*!
		 * @brief Event専用ポップアップ生成
		 */
		public void CreateEventAtaponPopup(){
			if( IsBitFlg( eBitFlg.ExistEventAtaponRewardPopup ) ){
				return;
			}
			SetBitFlag( eBitFlg.ExistEventAtaponRewardPopup, true );
			
			GameObject obj = Instantiate( _eventAtaponPopup );
			_eventAtaponPopupClass = obj.GetComponent<LiveResultAtaponEventPopup>();
			_eventAtaponPopupClass.Init();
			// The event content lives in child slot 0, which OpenEventPointPopup shows.
			_popupClass.AddChild( 0, obj, 0.0f, 0.0f );
		}
		/*!
		 * @brief EventPointポップアップ表示
		 */
		public void OpenEventPointPopup( int id, eRewardPopupType rewardType ){
			CreateEventAtaponPopup();
			SetBitFlag( eBitFlg.Active, true );

			// Hides every child, then shows only slot 0.
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 0, true );

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup, false);
			_popupClass.buttonType = Popup.eButtonType.OK;
			_popupClass.height = EVENT_ATAPON_POPUP_HEIGHT;

			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			switch( rewardType ){
			case eRewardPopupType.EventPointReward:
				_openPopupType = ePopupType.EventPointReward;
				MasterTourPointReward.TourPointReward rewardData = masterDataManager.masterTourPointReward.Get( id );
				// If the master data is missing, OnFinishClose runs without opening, so Active is
				// cleared and the caller is told it closed.
				if( rewardData != null ){
					_eventAtaponPopupClass.SetTitleText( string.Empty );
					_eventAtaponPopupClass.SetData( (int)rewardData.rewardType, (int)rewardData.rewardValue,(int)rewardData.rewardId, (int)rewardData.needPoint, LiveResultAtaponEventPopup.eRewardPopupType.TourEventPoint );
				} else { //!< データが不正なら何もしない
					OnFinishClose();
					return;
				}
				break;
			case eRewardPopupType.SpecialPointReward:
				_openPopupType = ePopupType.SpecialPointReward;
				MasterTourAudienceReward.TourAudienceReward audienceRewardData = masterDataManager.masterTourAudienceReward.Get( id );
				if( audienceRewardData != null ){
					string title = masterDataManager.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_SPECIAL_POINT_REWARD );
					_eventAtaponPopupClass.SetTitleText( title );
					_eventAtaponPopupClass.SetData( (int)audienceRewardData.rewardType, (int)audienceRewardData.rewardValue, (int)audienceRewardData.rewardId, (int)audienceRewardData.needAudience, LiveResultAtaponEventPopup.eRewardPopupType.TourAudiencePoint );
				} else { //!< データが不正なら何もしない
					OnFinishClose();
					return;
				}
				break;
			// Any other value sets no content but still opens the popup.
			default:
				break;
			}

			_popupClass.Open();
		}
		/*!
		 * @brief エリア解放ポップアップ
		 */
		public void OpenAreaOpenPopup(){
			// Set before anything else, because OnFinishOpen uses this type to choose which child
			// to toggle.
			_openPopupType = ePopupType.AreaOpen;

			CreateReleaseRewardPopup();
			SetBitFlag( eBitFlg.Active, true );
			// Clears entries left from an earlier opening before new ones are added.
			_releaseRewardPopupClass.ResetData();

			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_releaseRewardPopupClass.SetTitleText( masterDataManager.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_AREA_TITLE ) );
			TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			for( int i=0; i<tempData._tourAreaOpenIdList.Count; ++i ){
				MasterTourArea.TourArea openAreaData   = masterDataManager.masterTourArea.Get( tempData._tourAreaOpenIdList[i] );
				// The area icon name uses the baseId padded to two digits; for example, baseId 7
				// gives "Icon/icon_map_07".
				Texture2D tex = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName( string.Format( "Icon/icon_map_{0:D2}", openAreaData.baseId ) );
				_releaseRewardPopupClass.AddSpecialData( LiveResultReleasePopup.eReleaseRewardType.TourArea, 0, (int)openAreaData.id, tex );
			}

			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 3, true );
			// If there are no entries, the caller gets the close notification and the popup never
			// opens.
			if( _releaseRewardPopupClass.GetVisibleItemNum() == 0 ){
				OnFinishClose();
				return;
			}
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			// Opening continues in FinishLoadReleaseRewardPopup through the _finishLoad callback
			// set at creation.
			_releaseRewardPopupClass.LoadData();
		}
		/*!
		 * @brief エリア詳細解放ポップアップ
		 */
		public void OpenAreaDetailRewardPopup(){
			_openPopupType = ePopupType.AreaDetailReward;

			CreateReleaseRewardPopup();
			SetBitFlag( eBitFlg.Active, true );

			_releaseRewardPopupClass.ResetData();
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_releaseRewardPopupClass.SetTitleText( masterDataManager.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_AREA_DETAIL_TITLE ) );
			TempData.LiveTempData tempData			= SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData resultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			MasterTourLiveDetail.TourLiveDetail musicRewardData	= masterDataManager.masterTourLiveDetail.Get( ( int )tempData._tourDetailId );

			Texture2D tex = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName( StageUtil.GetRewardIconTexturePath( (int)musicRewardData.rewardType, (int)musicRewardData.rewardId ) );
			// The first entry is the reward of the current tour live detail. One entry per newly
			// opened area detail follows.
			_releaseRewardPopupClass.AddData( (int)musicRewardData.rewardType, (int)musicRewardData.rewardValue, (int)musicRewardData.rewardId, tex );

			for( int i=0; i<resultTempData._tourAreaDetailOpenIdList.Count; ++i ){
				MasterTourLiveDetail.TourLiveDetail openLiveDetailData = masterDataManager.masterTourLiveDetail.Get( resultTempData._tourAreaDetailOpenIdList[i] );
				MasterTourArea.TourArea openAreaData   = masterDataManager.masterTourArea.Get( (int)openLiveDetailData.areaId );
				Texture2D areaIconTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName( string.Format( "Icon/icon_map_{0:D2}", openAreaData.baseId ) );
				_releaseRewardPopupClass.AddSpecialData( LiveResultReleasePopup.eReleaseRewardType.TourAreaWithDetail, 0, (int)openLiveDetailData.id, areaIconTexture );
			}

			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 3, true );
			if( _releaseRewardPopupClass.GetVisibleItemNum() == 0 ){
				OnFinishClose();
				return;
			}
			_popupClass.buttonType = Popup.eButtonType.CLOSE;//閉じるボタンだけで良い
			_releaseRewardPopupClass.LoadData();
		}
		/*******************************************************
		 * private method
		 *******************************************************/
		/*!
		 * @brief エリア開放系ポップアップ用ロード終了通知
		 */
		private void FinishLoadReleaseRewardPopup(){
			// The popup grows with the visible rows, and the content moves up by 50 per row so it
			// stays centred.
			_popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;
			Vector3 popPos = _releaseRewardPopupPosition;
			float posY = _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
			popPos.y += posY;
			_releaseRewardPopupClass.transform.localPosition = popPos;//高さ～に合わせて中央配置調整
			// The content is switched off and on again, so its layout runs again at the new
			// position.
			_releaseRewardPopupClass.gameObject.SetActive( false );		//デフォルトオブジェクトのOn/Offになるので展開され場所がずれるので、再度OnOffして場所を調整する。
			_releaseRewardPopupClass.gameObject.SetActive( true );
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup, false);

			_popupClass.Open();

			// The coroutine is started by its name string. It waits one frame after Open before
			// resetting the scroll.
			StartCoroutine("ResetScrollView");
		}
		private IEnumerator ResetScrollView() {
			yield return null;
			_releaseRewardPopupClass.ResetScrollPosition();
		}
		/*!
		 * @brief ポップアップクローズ処理
		 */
		public void Close(){
			// OnFinishClose runs through the callback set in Init once closing ends.
			_popupClass.Close();
		}
		/*!
		 * @brief 通知 閉じるボタン通知
		 */
		private void OnPushCloseButton() {
			Close();
		}
		/*!
		 * @brief 通知 閉まり終了
		 */
		private void OnFinishClose(){
			// Active is cleared before the callback is called, so a handler that calls IsOpen sees
			// false and can open the next popup.
			SetBitFlag( eBitFlg.Active, false );
			if( _finishClosePopup != null ){
				_finishClosePopup();
			}
		}
		/*!
		 * @brief 通知 開き終了
		 */
		private void OnFinishOpen(){
			// Only the child for the current type is toggled. The existing comments say this
			// re-runs the scroll check, which moves the content.
			if( _openPopupType == ePopupType.AreaOpen || _openPopupType == ePopupType.AreaDetailReward ){
				_releaseRewardPopupClass.gameObject.SetActive( false );
				_releaseRewardPopupClass.gameObject.SetActive( true );//SetActiveをfalse-> trueするとチェック走らせ直してくれる。(checkScrollNeedが走りSetDraggableがもう一度走り展開され、ポジションが変わってしまう為)
			} else if( _openPopupType == ePopupType.EventPointReward || _openPopupType == ePopupType.SpecialPointReward ){
				_eventAtaponPopupClass.gameObject.SetActive( false );
				_eventAtaponPopupClass.gameObject.SetActive( true );//SetActiveをfalse-> trueするとチェック走らせ直してくれる。(checkScrollNeedが走りSetDraggableがもう一度走り展開され、ポジションが変わってしまう為)
			}
		}
		/*!
		 * @brief フラグのセット
		 */
		private void SetBitFlag( eBitFlg flag, bool value ){
			// The index is the enum value cast to int, and it must stay below eBitFlg.Max.
			_bitFlags.Set( (int)flag, value );
		}
		/*!
		 * @brief フラグのチェック
		 */
		private bool IsBitFlg( eBitFlg flag ){
			return _bitFlags[(int)flag];
		}
	}
}
