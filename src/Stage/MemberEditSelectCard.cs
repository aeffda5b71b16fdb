/*
 * Shows the list of cards to choose from when editing a team or favorite slot, and handles sorting
 * and a confirm step. CreateBaseCardList must run first: it instantiates the list under the right
 * view, wires its tap and press callbacks and builds the sort popup. SetCardList then points the
 * shared MemberListManager at the slot being edited and sorts by the saved settings. A tap either
 * opens a confirm popup comparing the current and chosen cards (team lists) or reports the choice
 * at once (other lists). The inherited _tapOnFlag blocks input while a popup or timer is pending.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
	/// <summary>
	/// 編成カード選択クラス.
	/// </summary>
	public class MemberEditSelectCard : MemberBase {

		// 並び順 (localData.memberEditOrder holds the values of MemberListManager.eOrderType)
		private enum OrderType {
			/// <summary>
			/// Compared as ints against localData.memberEditOrder, so these values must stay equal
			/// to the manager's enum values.
			/// </summary>
			ASC = (int)MemberListManager.eOrderType.Asc,
			DESC = (int)MemberListManager.eOrderType.Desc,
		}

		// 並び替えポップアップの種別 (the edit screen's MemberPopupSort.eSortType)
		private enum SortType {
			/// <summary>
			/// Given to MemberPopupSort so the sort popup builds the edit screen's columns.
			/// </summary>
			CARD = (int)MemberPopupSort.eSortType.Edit,
		}

		// 移動完了時のコールバック
		public delegate void DelegateFunc();
		// ポップアップ背景設定用
		public delegate void SetPopupBack( Popup popup );
		// 押し込み時の処理設定用
		public delegate void CallbackPressFunc(int cardIndex, int serialId);
		// スクロールバー設定用
		public delegate void CallbackSetFlagFunc(bool flag);
		// 編成カードフレームの更新用
		public delegate void CallbackConfirmFunc(bool flag, Popup popup);

		/// <summary>
		/// Raised when a choice is final: after the confirm popup's image load for team lists, or
		/// directly on tap for other lists.
		/// </summary>
		public DelegateFunc CallbackSelectCard;
		/// <summary>
		/// Called with the opened popup and with null on close; it is invoked without a null check,
		/// so it must be assigned before any popup opens.
		/// </summary>
		public SetPopupBack PopupBackSetting;
		public CallbackPressFunc CallbackPressFromSelected;
		/// <summary>
		/// Receives every tap-flag change made through SetTapFlag and SetTapFlagOn, but not through
		/// SetTapFlagFromEdit.
		/// </summary>
		public CallbackSetFlagFunc CallbackMemberSetFlag;
		/// <summary>
		/// Called with true once the confirm popup has opened and with false when either popup is
		/// cancelled.
		/// </summary>
		public CallbackConfirmFunc CallbackConfirmSetFlag;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject CardList;

		[UnityEngine.SerializeField]
		private int _xNum;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _memberEditSelectConfirmPopup;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _viewRightObject;

		[UnityEngine.SerializeField]
		private ViewInOutAnime _viewRightIn;

		private MemberCardListLong _memberCardList;

		private UnityEngine.GameObject _cardList;

		private Popup _sortPopup;
		private MemberPopupSort _baseMemberSortScript;
		private RadioButton _baseAttributeRadioButton;
		private RadioButton _baseParameterRadioButton;

		// 編成確認ポップアップ.
		private MemberPopupEditSelectConfirm _memberPopupEditSelect;
		private MemberCardDownloadManager _manager;

		/// <summary>
		/// Serial of the card currently in the edited slot; zero or less leaves the confirm popup
		/// without a first card.
		/// </summary>
		private int _editUserCardId;

		private int _selectedUserCardId;

		/// <summary>
		/// Slot index within the team, compared with CENTER_UNIT_INDEX to mark the center slot.
		/// </summary>
		private int _editIndex;

		/// <summary>
		/// Zero means team list behavior (confirm popup, BASE list type); any other value means the
		/// favorite list.
		/// </summary>
		private int _typeId;

		private UnityEngine.GameObject _baseMemberSortPopupObject;
		private UILabel _sortLabel;
		private UILabel _orderLabel;

		public MemberCardListLong memberCardList {
			get {
				return _memberCardList;
			}
		}

		public int selectedUserCardId {
			get {
				return _selectedUserCardId;
			}
			set {
				_selectedUserCardId = value;
			}
		}


		/// <summary>
		/// ベースのカードリストを作る.
		/// </summary>
		/// <param name="manager">Manager.</param>
		public void CreateBaseCardList(MemberCardDownloadManager manager, UnityEngine.GameObject memberSortPopup, UILabel sortLabel, UILabel orderLabel ) {
			LocalData.MemberSortOrderData localData = LocalData.instance.memberSortOrderLocalUserData;
			_manager = manager;

			// ソートポップアップなどをInit時に渡しておく
			_baseMemberSortPopupObject = memberSortPopup;
			_sortLabel = sortLabel;
			_orderLabel = orderLabel;

			// プレハブを元にした対象配下に生成作成.
			_cardList = UnityEngine.Object.Instantiate( CardList );
			// Assigning the parent keeps the world transform, so position and scale are reset
			// right after to sit at the right view's origin at unit scale.
			_cardList.transform.parent = _viewRightObject.transform;

			_cardList.transform.localPosition = UnityEngine.Vector3.zero;
			_cardList.transform.localScale = UnityEngine.Vector3.one;

			_memberCardList = _cardList.GetComponent<MemberCardListLong>();
			_memberCardList.SetCardDownLoadManager(manager);

			// List type and reset settings on the shared manager are set before the card data list
			// is built.
			MemberSingleton<MemberListManager>.instance.listType = (int)ListType.BASE;
			MemberSingleton<MemberListManager>.instance.SetResetSetting();	// 念のため
			_memberCardList.CreateCardDataList( _xNum, 0 );
			// Taps on a card go to CallbackTouchSelectCard and presses to CallbackOnPress.
			_memberCardList.CallbackSerial = CallbackTouchSelectCard;
			_memberCardList.CallbackOnPress = CallbackOnPress;

			_memberCardList.clickFlag = true;
			_memberCardList.SetNonIdolText( MasterDataManager.instance.GetStaticText( StaticText.TextId.Idle0076 ) );

			//ソートと並び替え順のポップアップ
			CreatePopup();
			// Built once here so _sortPopup and its radio buttons exist before the first sort
			// click; OnClickBaseSortButton rebuilds it each time.
			CreateSortPopup ();
			SetBaseOrderLabel( (int)localData.memberEditOrder );

			// The order label also gets its text id through SystemTextLabelSetting, using the same
			// rule as SetBaseOrderLabel: Common0040 for DESC, Common0039 otherwise.
			SystemTextLabelSetting settingLabel = _orderLabel.gameObject.GetComponent<SystemTextLabelSetting>();
			if( (int)localData.memberEditOrder == (int)OrderType.DESC ) {
				settingLabel.SetText( "Common0040", null);
			} else {
				settingLabel.SetText( "Common0039", null);
			}

			MemberSingleton<MemberListManager>.instance.SetSortLabel( _sortLabel, (int)localData.sortMemberEditParameter );
		}

		/// <summary>
		/// Orderラベルのテキスト設定.
		/// </summary>
		/// <param name="order">Order.</param>
		private void SetBaseOrderLabel( int order ) {
			// Any value other than DESC, including ASC, shows the Common0039 text.
			if( order == (int)OrderType.DESC ) {
				_orderLabel.text = MasterDataManager.instance.GetStaticText( StaticText.TextId.Common0040 );
			} else {
				_orderLabel.text = MasterDataManager.instance.GetStaticText( StaticText.TextId.Common0039 );
			}
		}

		/// <summary>
		/// ソートボタンのボタンハンドラ設定
		/// </summary>
		/// <param name="sortButtonObject">Sort button object.</param>
		/// <param name="orderButtonObject">Order button object.</param>
		public void SetSortPopup( UnityEngine.GameObject sortButtonObject, UnityEngine.GameObject orderButtonObject) {
			
			StageButton2D sortButton = sortButtonObject.GetComponent<StageButton2D>();
			// Needs CreateBaseCardList first, since both handlers use the list and labels stored
			// there.
			EventDelegate.Add(sortButton.onClick, OnClickBaseSortButton );
			StageButton2D orderButton = orderButtonObject.GetComponent<StageButton2D>();
			EventDelegate.Add(orderButton.onClick, OnClickBaseOrderButton );
		}

		/// <summary>
		/// カードリストの作成準備.
		/// </summary>
		/// <param name="userCardId">User card identifier.</param>
		public void SetCardList( int editUserCardId, int unitNum, int favoriteUnitNum, int typeId, int unitIndex ) {
			// タップフラグを戻す.
			SetTapFlagOn();

			// Kept for the confirm popup: the original serial, the slot index and the list kind.
			_editUserCardId = editUserCardId;
			_editIndex = unitIndex;
			_typeId = typeId;

			MemberSingleton<MemberListManager>.instance.selectSerialId = editUserCardId;
			// Team lists store a one-based unit id, so unitNum 2 gives unitId 3 and the same id
			// selects the ribbon. Favorite lists keep favoriteUnitNum as the unit id but shift the
			// ribbon id by FAVORITE_UNIT_NUM_ADJUST plus one.
			if( typeId == 0 ) {
				MemberSingleton<MemberListManager>.instance.unitId = unitNum+1;
				_memberCardList.selectRibbonUnitId = unitNum+1;
				_memberCardList.selectEventRibbonUnitId = -1;
				_memberCardList.isLeaderRibbonEnable = true;
				MemberSingleton<MemberListManager>.instance.listType = (int)ListType.BASE;
			}else {
				MemberSingleton<MemberListManager>.instance.unitId = favoriteUnitNum;
				_memberCardList.selectRibbonUnitId = favoriteUnitNum+WorkDataManager.instance.favoriteData.FAVORITE_UNIT_NUM_ADJUST + 1;
				_memberCardList.isLeaderRibbonEnable = false;
				MemberSingleton<MemberListManager>.instance.listType = (int)ListType.FAVORITE;
			}

			// いきなりタップでの処理が流れないように挙動を抑止する
			_memberCardList.editFlag = false;

			LocalData.MemberSortOrderData localData = LocalData.instance.memberSortOrderLocalUserData;
			MemberSingleton<MemberListManager>.instance.SetSortLabel( _sortLabel, (int)localData.sortMemberEditParameter );

			// Sorts with the saved attribute, parameter and order, as in the other SortList calls
			// of this class.
			_memberCardList.SortList( (int)localData.sortMemberEditAttribute, (int)localData.sortMemberEditParameter, (int)localData.memberEditOrder, 0 );
		}

		/// <summary>
		/// ベースカードリストのタップフィードバック.
		/// </summary>
		/// <param name="cardIndex">Card index.</param>
		public void CallbackTouchSelectCard( int cardIndex, int serialId ) {
			// Stored before branching so the confirm popup and OnClickChangeDecideButton can read
			// it.
			selectedUserCardId = serialId;

			//タブが違っていた場合にはそのままカード選択扱いでokとする
			if( _typeId == 0 ) {
				// OnClickSelectedConfirm checks _tapOnFlag itself, so a tap while input is blocked
				// does nothing.
				OnClickSelectedConfirm();
			}else {
				if( CallbackSelectCard != null && _tapOnFlag ) {
					CallbackSelectCard();
					// Input stays blocked after reporting until something re-enables it.
					SetTapFlag( false );
				}
			}
		}

		/// <summary>
		/// カードフレームを返す.
		/// </summary>
		/// <returns>The frame script.</returns>
		public MemberCardListLong FrameScript() {
			return _memberCardList;
		}

		/// <summary>
		/// ソートポップアップを開く.
		/// </summary>
		public void OnClickBaseSortButton() {
			// The whole block is skipped while input is blocked.
			if( _tapOnFlag ) {
				SetTapFlag( false );
				// Rebuilding replaces the previous popup content, so the radio buttons start from
				// the saved sort data and choices from a cancelled popup are dropped.
				CreateSortPopup();
				_sortPopup.Open();
				PopupBackSetting( _sortPopup );	// ポップアップのための背景を設定.
				// SetTapFlagOn is handed to a timer with ORDER_TAP_WAIT rather than called at
				// once.
				NGUISurpport.Timer( this, ORDER_TAP_WAIT, SetTapFlagOn );
			}

		}

		/// <summary>
		/// 並び替えタップ.
		/// </summary>
		public void OnClickBaseOrderButton() {
			LocalData.MemberSortOrderData localData = LocalData.instance.memberSortOrderLocalUserData;
			if( _tapOnFlag ) {
				SetTapFlag( false );

				// Toggles between the two orders; any stored value other than DESC becomes DESC.
				// The value is written to local data now, and SaveSortData calls Save on it later.
				if( (int)localData.memberEditOrder == (int)OrderType.DESC ) {
					localData.memberEditOrder = (ObscuredInt)((int)OrderType.ASC);
				}else {
					localData.memberEditOrder = (ObscuredInt)((int)OrderType.DESC);
				}
				SetBaseOrderLabel( (int)localData.memberEditOrder );

				// Re-sorts immediately with the saved attribute and parameter and the new order.
				_memberCardList.SortList( (int)localData.sortMemberEditAttribute, (int)localData.sortMemberEditParameter, (int)localData.memberEditOrder, 0 );
				NGUISurpport.Timer( this, ORDER_TAP_WAIT, SetTapFlagOn );
			}
		}


		/// <summary>
		/// 選択確定ボタンクリック.
		/// </summary>
		public void OnClickSelectedConfirm() {
			if( _tapOnFlag ) {
				WorkDataManager workData = WorkDataManager.instance;

				SetTapFlag( false );

				// 編成確認用に処理を挟むようにしたので先に画面を作っておく
				Popup popup = _popupTitleL.GetComponent<Popup>();
				// Shares the Popup component with the sort popup, so size, button type and button
				// callbacks are set again on every open.
				popup.height = 580f;
				popup.buttonType = Popup.eButtonType.OK_CANCEL;
				// Content is built before the callbacks and card data so
				// MemberPopupEditSelectConfirm can prepare its images through the download
				// manager.
				UnityEngine.GameObject child = setInnerDataOfPopup(popup, _memberEditSelectConfirmPopup, 0f, 0f , false );
				_memberPopupEditSelect = child.GetComponent<MemberPopupEditSelectConfirm>();
				_memberPopupEditSelect.CreateEditConfirmPopup( _manager );	// 画像の準備

				// ポップアップオープン中のコールバックを設定
				popup.SetCallbackFuncAfterOpningPopup( delegate(){
					// Runs after the popup finishes opening; OnClickCancelButton later reports
					// false.
					if( CallbackConfirmSetFlag != null ) {
						CallbackConfirmSetFlag( true, popup );
					}
				});

				// キャンセルボタンのコールバック設定
				EventDelegate eventDelegate = new EventDelegate( this, "OnClickCancelButton" );
				// The popup is bound as the handler's single parameter, so the same method closes
				// whichever popup raised it.
				eventDelegate.parameters[0].value = popup;
				popup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, eventDelegate );

				// 編成OKボタンのコールバック設定.
				EventDelegate eventDelegateChangeDecide = new EventDelegate( this, "OnClickChangeDecideButton" );
				eventDelegateChangeDecide.parameters[0].value = popup;
				popup.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, eventDelegateChangeDecide );

				// _memberPopupEditSelect に渡す情報を作成
				bool isCenter = false;
				// isCenter becomes true if the edited slot is the center slot, or, below, if the
				// selected card is already the center of the team held by MemberListManager.
				if( _editIndex == workData.unitData.CENTER_UNIT_INDEX )
				{
					isCenter = true;
				}

				// 編成から来たら元となるカードシリアルIDが入っている
				WorkCardData.CardData first = null;
				// first stays null when _editUserCardId is zero or less.
				if( _editUserCardId > 0 ) {
					first = workData.cardData.GetCardDataWithSerial( _editUserCardId );
				}

				WorkCardData.CardData second = workData.cardData.GetCardDataWithSerial( selectedUserCardId );

				// 編成から来た場合は編成対象のセンターをチェックする
				if( MemberSingleton<MemberListManager>.instance.unitId > 0 ) {
					WorkUnitData.UnitData unitData = workData.unitData.dictionary[MemberSingleton<MemberListManager>.instance.unitId];
					if( (int)unitData.GetUnitSerial( workData.unitData.CENTER_UNIT_INDEX ) == selectedUserCardId) {
						isCenter = true;
					}
				}
					
				// 比較用のカード情報などのセット
				_memberPopupEditSelect.SetEditConfirmPopup( first, second, isCenter );

				// Input stays blocked until one of the popup buttons runs its handler.
				popup.Open();
				PopupBackSetting( popup );	// ポップアップのための背景を設定.
			}
		}

		/// <summary>
		/// 共通で使うポップアップ管理クラスに対象のポップアップを入れる.
		/// </summary>
		/// <returns>The script.</returns>
		private UnityEngine.GameObject setInnerDataOfPopup(Popup popup, UnityEngine.GameObject basePopup, float posX, float posY , bool sortFlag ) {
			// Clears the previous child because the sort and confirm popups share one Popup
			// component.
			popup.RemoveChild();	// 前回生成したのが残っていたらいらないので消す

			// プレハブからゲームオブジェクトを取得
			UnityEngine.GameObject child = UnityEngine.Object.Instantiate( basePopup );
			child.SetActive( true );

			// 座標を指定.
			UnityEngine.Vector3 vect = child.transform.localPosition;
			vect.x = posX;
			vect.y = posY;
			child.transform.localPosition = vect;

			// Sort content also gets the edit sort type and builds its columns, and its radio
			// buttons start from the saved attribute and parameter; they are cached for
			// OnClickSortDecideButton.
			if( sortFlag ) {
				_baseMemberSortScript = child.GetComponent<MemberPopupSort>();
				_baseMemberSortScript.sortType = (int)SortType.CARD;
				_baseMemberSortScript.CreatePopupColumn();

				_baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
				_baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();

				// カードソートデータを取得
				LocalData localData = LocalData.instance;
				LocalData.MemberSortOrderData localMemberSortOrderData = localData.memberSortOrderLocalUserData;
				_baseAttributeRadioButton.Init( (int)localMemberSortOrderData.sortMemberEditAttribute );
				_baseParameterRadioButton.Init( (int)localMemberSortOrderData.sortMemberEditParameter );
			}


			// Popup内の配列に追加
			popup.AddChild( child, 0f, 0f );

			return child;
		}

		/// <summary>
		/// ソートポップアップの作成.
		/// </summary>
		public void CreateSortPopup() {
			_sortPopup = _popupTitleL.GetComponent<Popup>();
			// Height 600 with decide and cancel buttons; cancel goes to OnClickCancelButton and
			// decide to OnClickSortDecideButton, each with this popup as parameter.
			_sortPopup.height = 600f;
			_sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			setInnerDataOfPopup(_sortPopup, _baseMemberSortPopupObject, 0f, 0f , true );

			// キャンセルボタンのコールバック設定
			EventDelegate eventDelegateFirst = new EventDelegate( this, "OnClickCancelButton" );
			eventDelegateFirst.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, eventDelegateFirst );

			// OKボタンのコールバック設定.
			EventDelegate eventDelegateSecond = new EventDelegate( this, "OnClickSortDecideButton" );
			eventDelegateSecond.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, eventDelegateSecond );
		}

		/// <summary>
		/// ソートOK.
		/// </summary>
		public void OnClickSortDecideButton( Popup popup ) {
			popup.Close();
			PopupBackSetting(null);	// ポップアップのための背景解除.
			// Label, list type and sort use the radio selections, while the order keeps its saved
			// value.
			MemberSingleton<MemberListManager>.instance.SetSortLabel( _sortLabel, _baseParameterRadioButton.selectIndex );
			if( _typeId == 0 ) {
				MemberSingleton<MemberListManager>.instance.listType = (int)ListType.BASE;
			} else {
				MemberSingleton<MemberListManager>.instance.listType = (int)ListType.FAVORITE;
			}
			LocalData.MemberSortOrderData localData = LocalData.instance.memberSortOrderLocalUserData;
			_memberCardList.SortList( _baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, (int)localData.memberEditOrder, 0 );

			// 保存用のデータをつめつめして
			localData.sortMemberEditAttribute = (ObscuredInt)_baseAttributeRadioButton.selectIndex;
			localData.sortMemberEditParameter = (ObscuredInt)_baseParameterRadioButton.selectIndex;

			// 最後にタップを有効化する
			SetTapFlag( true );
		}

		/// <summary>
		/// 編成確認ポップアップでOK.
		/// </summary>
		public void OnClickChangeDecideButton( Popup popup ) {
			popup.Close();
			PopupBackSetting(null);	// ポップアップのための背景設定.
			if( CallbackSelectCard != null ) {

				// Input is re-enabled and the image load started only when CallbackSelectCard is
				// set.
				SetTapFlagOn();

				// 外カード差し替えを行う.
				WorkCardData.CardData workCardData = WorkDataManager.instance.cardData.GetCardDataWithSerial( selectedUserCardId );
				// The selected card's SKILL image is loaded first and CallbackSelectCard runs from
				// the completion delegate, so the owner is told only once the image is ready.
				_manager.SetDownloadAndLoadTexture( (int)workCardData.GetCardId(), delegate () {
					// 一枚絵が読み込めたので入れ替えを通知
					CallbackSelectCard();
				}, (int)Idol.ImageType.SKILL );
			}

		}
		/// <summary>
		/// 編成確認ポップアップでキャンセル.
		/// </summary>
		public void OnClickCancelButton( Popup popup ) {
			popup.Close();
			PopupBackSetting(null);	// ポップアップのための背景設定.
			// Shared by the sort and confirm popups; both cases re-enable input and report false
			// through CallbackConfirmSetFlag.
			SetTapFlag( true );

			if( CallbackConfirmSetFlag != null ) {
				CallbackConfirmSetFlag( false, popup );
			}
		}

		/// <summary>
		/// 右アニメを取得.
		/// </summary>
		/// <returns>The view right anime.</returns>
		public ViewInOutAnime GetViewRightAnime() {
			return _viewRightIn;
		}

		/// <summary>
		/// インスペクターで押し込みを設定した時.
		/// </summary>
		public void CallbackOnPress(int cardIndex, int serialId) {
			// A press is forwarded only while input is allowed, then input is blocked.
			if( CallbackPressFromSelected != null && _tapOnFlag ) {
				CallbackPressFromSelected( cardIndex, serialId );
				SetTapFlag( false );	//押し込みのタップでも戻せるようにする

			}
		}

		/// <summary>
		/// 独自に戻せるようにするもの.
		/// 今のところ FRESH もこいつで動いてるので注意.
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetTapFlagFromEdit( bool flag ) {
			// Unlike SetTapFlag, this does not notify CallbackMemberSetFlag.
			_tapOnFlag = flag;
		}

		/// <summary>
		/// Sets the tap flag.
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetTapFlag( bool flag ) {
			_tapOnFlag = flag;

			//引数をそのまま渡す(主に押し込みをオフにしないため)
			if( CallbackMemberSetFlag != null ) {
				// Forwards the same value, so turning taps off here also reports off to the member
				// side.
				CallbackMemberSetFlag( flag );
			}
		}

		/// <summary>
		/// Sets the tap flag on.
		/// </summary>
		public void SetTapFlagOn() {
			_tapOnFlag = true;

			//押し込み対策
			if( CallbackMemberSetFlag != null ) {
				CallbackMemberSetFlag( true );
			}
		}

		public void SaveSortData() {
			LocalData.MemberSortOrderData localData = LocalData.instance.memberSortOrderLocalUserData;
			// Calls Save on the local sort data that OnClickBaseOrderButton and
			// OnClickSortDecideButton update.
			localData.Save();
		}
	}
}
