/*
 * Builds and drives the live-result popups. One container from Init holds the heart-max child at
 * slot 0 and the release-reward child at slot 1. A second titled container holds the two story
 * children at slots 2 and 3. _bitFlags records which children exist, whether a popup is active and
 * whether a view change has begun. Init must run before any Open or Close call, because it creates
 * the main container. The release-reward popup opens in two steps: OpenReleaseRewardPopup fills
 * and loads the child, then the child's _finishLoad callback sizes the container and opens it.
 * When either container finishes closing, the next step of the result flow continues through
 * _pushOKButton.
 */
using System.Collections;
using UnityEngine;

namespace Stage
{
	/*
	 * ライブ結果のハートレベルアップ-ポップアップ マネージャークラス
	 */
	public class LiveResultHeartPopupManager : MonoBehaviour
	{
		/** ハートアップのポップアップ高さ */
		public const int HEART_MAX_POPUP_HEIGHT = 455;

		/// <summary>
		/// Release-reward sizing: the container height is the 200 base plus 93 per visible item,
		/// and the child moves up 50 per visible item; FinishLoadReleaseRewardPopup does the
		/// arithmetic.
		/// </summary>
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;
		private const int REWARD_ITEM_POS_HEIGHT = 50;
		private const int REWARD_ITEM_HEIGHT = 93;
		/// <summary>
		/// Fixed heights set on the titled container just before it opens for each story type.
		/// </summary>
		private const int ATAPON_STORY_HEIGHT = 360;
		private const int ADD_ROOM_STORY_HEIGHT = 360;

		/** ハートアップのポップアップ-プレハブ */
		[SerializeField]
		private GameObject _popup = null;
		/** アタポンのポップアップ-プレハブ */
		[SerializeField]
		private GameObject _popupTitleS = null;
		/** ハート最大時のポップアッププレハブ */
		[SerializeField]
		private GameObject _heartMaxPopup = null;
		/** リリース報酬のポップアッププレハブ */
		[SerializeField]
		private GameObject _releaseRewardPopup = null;
		/** アタポンストリーのポップアッププレハブ */
		[SerializeField]
		private GameObject _ataponStoryPopup = null;
		/** 新しい部屋の追加のストーリーのポップアッププレハブ */
		[SerializeField]
		private GameObject _addRoomStoryPopup = null;

		/// <summary>
		/// Main container built in Init, holding the heart-max child at slot 0 and the
		/// release-reward child at slot 1; every Open and Close path uses it, so Init must run
		/// first.
		/// </summary>
		private Popup _popupClass = null;
		/// <summary>
		/// Titled container for the story children at slots 2 and 3; it stays null until a story
		/// popup is created, which is why Close checks it.
		/// </summary>
		private Popup _popupTitleSClass = null;
		/// <summary>
		/// Local position of the release-reward child, captured when it is created and used as the
		/// base on every finished load, so the offsets do not add up over repeated openings.
		/// </summary>
		private Vector3 _releaseRewardPopupPosition;

		// タイトルのテキスト
		private const StaticText.TextId STATIC_TEXT_BONUS_TITLE = StaticText.TextId.LiveResult0023;

		// オープンポップアップのタイプ
		public enum ePopupType {
			Heart_Max = 0,	// ハート最大
			Release_Reward,	// リワードリリース
			Atapon_Story,	// アタポンストリー
			Add_Room_Story,	// 新しい部屋の追加のストーリー
		}
		/// <summary>
		/// Set by each Open method; the OK handler reads it to choose the destination view, and
		/// OnFinishOpen reads it too.
		/// </summary>
		private ePopupType _openPopupType;

		// ハートアップのポップアップ
		private LiveResultHeartMaxPopup _heartMaxPopupClass;
		// リリースポップアップ
		private LiveResultReleasePopup _releaseRewardPopupClass;
		// ストーリークラスのポップアップ
		private LiveResultAtaponStoryPopup _ataponStoryPopupClass;
		// 新しい部屋の追加のストーリークラスのポップアップ
		private LiveResultAtaponStoryPopup _addRoomStoryPopupClass;

		// プッシュOKボタンで呼び出される.
		public delegate void OnEventCallback();
		/// <summary>
		/// Invoked from OnFinishClose after a popup closes, unless the OK button has started a view
		/// change.
		/// </summary>
		public OnEventCallback _pushOKButton = null;

		/*
		 * 状態管理のフラグビット定義
		 */
		private enum eBitFlg {
			ExistReleaseRewardPopup = 0,		// リワードリリースポップアップ
			ExistHeartMaxPopup,					// ハート最大時のポップアップ
			ExistAtaponStoryPopup,				// アタポンストーリーポップアップ
			ExistAddRoomPopup,					// 新しい部屋の追加のストーリーポップアップ
			Active,								// ポップアップが開いている
			ChangeScene,						// シーン変更中
			Max,
		}
		/// <summary>
		/// Indexed by the eBitFlg values, with Max giving the size; Init clears every bit, and
		/// nothing else clears ChangeScene.
		/// </summary>
		private System.Collections.BitArray _bitFlags = new System.Collections.BitArray( (int)eBitFlg.Max );

		/*
		 * 初期化処理
		 */
		public void Init( bool isCreateHeartPopup = true )
		{
			// Instantiates the main container under this object at unit scale; the button and
			// completion handlers below are bound by method-name strings, so renaming
			// OnPushCloseButton or OnPushOkButton breaks the binding.
			GameObject objectPopup = GameObject.Instantiate( _popup );
			objectPopup.transform.parent = gameObject.transform;

			objectPopup.transform.localScale = Vector3.one;
			_popupClass = objectPopup.GetComponent<Popup>();
			_popupClass.height = HEART_MAX_POPUP_HEIGHT;
			EventDelegate closeDelegate = new EventDelegate( this, "OnPushCloseButton" );
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, closeDelegate );

			EventDelegate okDelegate = new EventDelegate( this, "OnPushOkButton" );
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, okDelegate );

			_popupClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
			_popupClass.SetCallbackFuncAfterOpningPopup( OnFinishOpen );

			// Clearing the bits also clears the Exist flags, so the Create methods below build
			// their children afresh after this Init.
			_bitFlags.SetAll( false );

			// ハートアップのポップアップを作成
			if( isCreateHeartPopup == true ){
				CreateHeartMaxPopup();
			}

			// リワードリリースのポップアッププレハブを作成
			if( SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count == 0 ){
				CreateReleaseRewardPopup();
			}
		}

		/*
		 * ハートアップのポップアップを作成
		 */
		public void CreateHeartMaxPopup()
		{
			// The Exist flag makes repeated calls return without instantiating a second child.
			if( IsBitFlg( eBitFlg.ExistHeartMaxPopup ) == true ){
				return;
			}
			SetBitFlg( eBitFlg.ExistHeartMaxPopup, true );

			GameObject objectHeartMax = GameObject.Instantiate( _heartMaxPopup );
			_heartMaxPopupClass = objectHeartMax.GetComponent<LiveResultHeartMaxPopup>();
			_heartMaxPopupClass.Init( 12000 );
			// Slot 0 must match the index that OpenHeartMaxPopup activates.
			_popupClass.AddChild( 0, objectHeartMax, 0.0f, 0.0f );
		}
			
		/*
		 * リワードリリースのポップアップを作成
		 */
		public void CreateReleaseRewardPopup()
		{
			if( IsBitFlg( eBitFlg.ExistReleaseRewardPopup ) == true ){
				return;
			}
			SetBitFlg( eBitFlg.ExistReleaseRewardPopup, true );

			GameObject objectReleaseReward = GameObject.Instantiate( _releaseRewardPopup );
			_releaseRewardPopupClass = objectReleaseReward.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
			// Nothing opens here; the child signals through _finishLoad once loading ends, and
			// that handler sizes and opens the container.
			_releaseRewardPopupClass.loadFlag = false;
			_releaseRewardPopupClass.SetBaseHeight( REWARD_ITEM_POS_HEIGHT );
			// Captured before AddChild, so this is the prefab's own local position.
			_releaseRewardPopupPosition = objectReleaseReward.transform.localPosition;
			_releaseRewardPopupClass._finishLoad = () => FinishLoadReleaseRewardPopup();
			// Slot 1 is the index that OpenReleaseRewardPopup activates.
			_popupClass.AddChild( 1, objectReleaseReward, 0.0f, 0.0f );
		}

		/*
		 * アタポンストリーのポップアップを作成
		 */
		public void CreateAtaponStoryPopup()
		{
			if( IsBitFlg( eBitFlg.ExistAtaponStoryPopup ) == true ){
				return;
			}
			SetBitFlg( eBitFlg.ExistAtaponStoryPopup, true );
			// Builds its own titled container with the same button and completion wiring as Init,
			// then adds the story child at slot 2.
			GameObject objectPopupTitleS = GameObject.Instantiate( _popupTitleS );
			objectPopupTitleS.transform.parent = gameObject.transform;
			objectPopupTitleS.transform.localScale = Vector3.one;
			_popupTitleSClass = objectPopupTitleS.GetComponent<Popup>();
			EventDelegate closeDelegate = new EventDelegate( this, "OnPushCloseButton" );
			_popupTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, closeDelegate );

			EventDelegate okDelegate = new EventDelegate( this, "OnPushOkButton" );
			_popupTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, okDelegate );

			_popupTitleSClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
			_popupTitleSClass.SetCallbackFuncAfterOpningPopup( OnFinishOpen );

			GameObject objectAtaponStory = GameObject.Instantiate( _ataponStoryPopup );
			_ataponStoryPopupClass = objectAtaponStory.GetComponent<LiveResultAtaponStoryPopup>();
			_ataponStoryPopupClass.Init( false );
			_popupTitleSClass.AddChild( 2, objectAtaponStory, 0.0f, 0.0f );
		}

		/*
		 * 新しい部屋の追加のストーリーのポップアップを作作
		 */
		public void CreateAddRoomStoryPopup()
		{
			if( IsBitFlg( eBitFlg.ExistAddRoomPopup ) == true ){
				return;
			}
			SetBitFlg( eBitFlg.ExistAddRoomPopup, true );
			// Reuses a titled container that already exists, so both story children can share it
			// at slots 2 and 3.
			if( _popupTitleSClass == null ){
				GameObject objectAddRoomPopupTitle = GameObject.Instantiate( _popupTitleS );
				objectAddRoomPopupTitle.transform.parent = gameObject.transform;
				objectAddRoomPopupTitle.transform.localScale = Vector3.one;
				_popupTitleSClass = objectAddRoomPopupTitle.GetComponent<Popup>();
				EventDelegate closeDelegate = new EventDelegate( this, "OnPushCloseButton" );
				_popupTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, closeDelegate );

				EventDelegate okDelegate = new EventDelegate( this, "OnPushOkButton" );
				_popupTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, okDelegate );

				_popupTitleSClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
				_popupTitleSClass.SetCallbackFuncAfterOpningPopup( OnFinishOpen );
			}

			GameObject objectAddRoomStory = GameObject.Instantiate( _addRoomStoryPopup );
			_addRoomStoryPopupClass = objectAddRoomStory.GetComponent<LiveResultAtaponStoryPopup>();
			// The same component type serves both story kinds; this child is initialised with true
			// and the atapon one with false.
			_addRoomStoryPopupClass.Init( true );
			_popupTitleSClass.AddChild( 3, objectAddRoomStory, 0.0f, 0.0f );
		}

		/**
		 * ポップアップがオープン中かどうか.
		 */
		public bool IsOpen()
		{
			return IsBitFlg( eBitFlg.Active );
		}

		/**
		 * 開いているポップアップのタイプを渡す.
		 */
		public ePopupType OpenType()
		{
			return _openPopupType;
		}

		/*
		 * ポップアップを閉じる.
		 */
		public void Close( bool isBackKey = false )
		{
			//サウンド.
			if( isBackKey == true ){
				// The cancel sound plays only on the back-key path; both containers are then
				// closed, and Active stays set until OnFinishClose runs.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );
			}

			// ポップアップを閉じる.
			_popupClass.Close();

			// タイトルポップアップを閉じる
			if( _popupTitleSClass != null ){
				_popupTitleSClass.Close();
			}
		}

		/**
		 * ハート-MAXポップアップオープン
		 */
		public void OpenHeartMaxPopup( WorkCardData.CardData cardData )
		{
			// The heart-max child must already exist, through Init(true) or CreateHeartMaxPopup,
			// because this method does not create it.
			SetBitFlg( eBitFlg.Active, true );

			_popupClass.buttonType = Popup.eButtonType.OK;
			_heartMaxPopupClass.SetData( cardData );
			_heartMaxPopupClass.StartAnimation();

			_openPopupType = ePopupType.Heart_Max;
			// Hiding every child before enabling slot 0 leaves only the heart-max content visible
			// in the shared container.
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 0, true );

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Lovemax_4 );

			// ポップアップを開く.
			_popupClass.Open();
		}

		/**
		 * リワードリリースポップアップ
		 */
		public void OpenReleaseRewardPopup()
		{
			SetBitFlg( eBitFlg.Active, true );

			_openPopupType = ePopupType.Release_Reward;
			// Unlike the heart-max path, this creates the child if Init skipped it; the Exist flag
			// makes the call do nothing otherwise.
			CreateReleaseRewardPopup();
			// Entries are cleared and rebuilt from the open list on each call, so no entries carry
			// over from an earlier opening.
			_releaseRewardPopupClass.ResetData();

			_releaseRewardPopupClass.SetTitleText( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_BONUS_TITLE ) );

			// 解放リワードの数を取得.
			for(int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count; i++ ){
				// 種類と番号からアイコン取得.
				string path = StageUtil.GetRewardIconTexturePath( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].category,
																  (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].value );
				_releaseRewardPopupClass.AddData
				(
					( int )SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].category,
					//popupが重ならないする為に、別処理にする。必ずIndex:0のポップアップに渡す
					0,
					( int )SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].value,
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName( path )
				);
			}

			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 1, true );

			//リワードが無い場合は、閉じる
			if( _releaseRewardPopupClass.GetVisibleItemNum() == 0 ){
				// With no visible items, the close completion runs directly: Active is cleared and
				// _pushOKButton fires, so the flow moves on without the popup ever opening.
				OnFinishClose();
				return;
			}

			// Opening continues in FinishLoadReleaseRewardPopup once the child reports that
			// loading is done.
			_releaseRewardPopupClass.LoadData();
		}

		/**
		 * アタポンストーリーのポップアップを開いています
		 */
		public void OpenAtaponStoryPopup( int csvIndex )
		{
			SetBitFlg( eBitFlg.Active, true );

			CreateAtaponStoryPopup();

			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 2, true );

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup );

			_openPopupType = ePopupType.Atapon_Story;
			// csvIndex selects an entry in the stored step-story id list, and the id found there
			// is what the child receives.
			int csvId = ( int ) SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId[csvIndex];
			_ataponStoryPopupClass.SetData( csvId );

			//ボタン有効
			_popupTitleSClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
			_popupTitleSClass.height = ATAPON_STORY_HEIGHT;
			_popupTitleSClass.Open();
		}

		/**
		 * 新しい部屋の追加のストーリーのポップアップを開く.
		 */
		public void OpenAddRoomStoryPopup( int addRoomIndex )
		{
			SetBitFlg( eBitFlg.Active, true );

			CreateAddRoomStoryPopup();
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 3, true );
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup );
			_openPopupType = ePopupType.Add_Room_Story;

			// addRoomIndex selects the stored add-room story id passed to the child.
			int addRoomStoryCsvId = ( int ) SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId[addRoomIndex];
			_addRoomStoryPopupClass.SetData( addRoomStoryCsvId );

			//ボタン有効.
			_popupTitleSClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
			_popupTitleSClass.height = ADD_ROOM_STORY_HEIGHT;
			_popupTitleSClass.Open();
		}

		/**
		 * ポップアップ-リリース-が開いているかどうか
		 */
		public bool IsReleasePopupVisible()
		{
			// Requires the release-reward child to exist; the result depends only on its visible
			// item count, not on whether the container is open.
			if( _releaseRewardPopupClass.GetVisibleItemNum() > 0 ){
				return true;
			}
			
			return false;
		}

		/*
		 * リワードリリースのポップアップのロードを終えた
		 */
		private void FinishLoadReleaseRewardPopup()
		{
			// レシピ解放のデータ取得
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			bool isClosePopup = false;
			// リリースがある場合は戻るジャンプを不可能
			for(int i = 0; i < liveResultTemp._openList.Count; i++ ){
				// The first entry whose category casts to 9 ends the loop and selects COMMU_CLOSE
				// buttons; without a match, CLOSE is used.
				if( (int)liveResultTemp._openList[i].category == 9 )
				{
					isClosePopup = true;
					break;
				}
			}

			if(isClosePopup)
			{
				_popupClass.buttonType = Popup.eButtonType.COMMU_CLOSE;	
			}
			else
			{
				_popupClass.buttonType = Popup.eButtonType.CLOSE;
			}

			//表示情報に合わせて高さ更新
			_popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;
			//ポップアップ位置
			Vector3 popupPosition = _releaseRewardPopupPosition;
			float posAdjust = _releaseRewardPopupClass.GetVisibleItemNum()
							* REWARD_ITEM_POS_HEIGHT;
			popupPosition.y += posAdjust;
			_releaseRewardPopupClass.transform.localPosition = popupPosition;

			//	表示時の不具合を修正
			_releaseRewardPopupClass.gameObject.SetActive( false );
			_releaseRewardPopupClass.gameObject.SetActive( true );

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup );
			_popupClass.Open();

			// Started by name, so the coroutine must keep the name ResetScrollView.
			StartCoroutine( "ResetScrollView" );
		}

		/*
		 * スクロールを最上部に移動
		 */
		IEnumerator ResetScrollView()
		{
			//１フレーム待ち
			yield return null;

			// The reset runs one frame after Open was called above.
			_releaseRewardPopupClass.ResetScrollPosition();

			yield break;
		}

		/*
		 * Closeボタンを押した.
		 */
		private void OnPushCloseButton()
		{
			Close();
		}

		/*
		 * OKボタンを押した.
		 */
		private void OnPushOkButton()
		{
			// 遷移するのでオープンコールバックを実行させないようにする
			SetBitFlg( eBitFlg.ChangeScene, true );
			// ChangeScene is set before Close so that OnFinishClose skips _pushOKButton; the flag
			// stays set until Init runs again.
			Close();

			// アタポンのステップアップストーリーの場合は
			//ストーリー情報を該当イベントにセットする
			if( _openPopupType == ePopupType.Atapon_Story ){
				// A result type other than 1, 3 or 6 leaves selectEventId unchanged before the
				// special story view opens.
				switch( ( int )SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType ){
				case 1:
					//ソロライブ
					WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
					SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = ataponUserData.eventId;
					break;

				case 3:
					//メドレーライブ
					WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
					SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = medleyUserData.eventId;
					break;

				case 6:
					//ツアー
					WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
					SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = tourUserData.eventId;
					break;
				}
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Story_Select_Special, false );
			}
			else{
				// Every other popup type goes to the main commu story select view in the Ones
				// state.
				SingletonMonoBehaviour<TempData>.instance.storyTemp.mainStoryViewState = MainStoryConsts.ViewState.Ones;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Story_Select_MainCommu, false );
			}
		}

		/*
		 * ポップアップを閉じるアニメーションが終了した.
		 */
		private void OnFinishClose()
		{
			// Shared by both containers and by the empty-reward shortcut in
			// OpenReleaseRewardPopup.
			SetBitFlg( eBitFlg.Active, false );

			// 閉じた後のボタン押下時の処理を実行する.
			if( _pushOKButton != null ){
				if( IsBitFlg( eBitFlg.ChangeScene ) == false ){
					_pushOKButton();
				}
			}
		}

		/*
		* ポップアップを開くアニメーションが終了した.
		*/
		private void OnFinishOpen()
		{
			// 開いたときにアニメーションが固まる.
			if( _openPopupType == ePopupType.Heart_Max ){
				// Toggling the heart-max child off and on after the open animation re-runs its
				// enable handling; other popup types are left alone.
				_heartMaxPopupClass.gameObject.SetActive( false );
				_heartMaxPopupClass.gameObject.SetActive( true );
			}
		}

		/*
		 * 状態管理のフラグビット操作
		 */
		private void SetBitFlg( eBitFlg flg, bool value )
		{
			// SetBitFlg and IsBitFlg map each enum value to its integer index in _bitFlags.
			_bitFlags.Set( (int)flg, value );
		}
		private bool IsBitFlg( eBitFlg flg )
		{
			return _bitFlags.Get( (int)flg );
		}
	}
}
