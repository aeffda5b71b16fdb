/*
 * Builds and opens the profile scene's popups on top of the friend list popup handling it
 * inherits. Each Create method instantiates a popup under _profile, fills its texts, writes the
 * popup or its input field into the given EventDelegate parameters, binds them to the buttons and
 * closes it. The instantiation goes through the overridden factory methods. Open then picks a
 * popup by type, prepares it, opens it and records it in _activePopup. A popup must be created
 * before Open is called with its type, since Open uses the stored fields directly. The rename and
 * comment popups hand CallbackOnOffButton to their content so text checks can switch the second
 * button on and off.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// プロフィールシーンポップアップマネージャー
	/// </summary>
	public class ProfilePopupManager : FriendListPopupManager
	{
		// ポップアップの文言指定
		private const StaticText.TextId EXPLAIN_RENAME						= StaticText.TextId.Profile0019;	// 説明：名前を変える
		private const StaticText.TextId TITLE_RENAME						= StaticText.TextId.Profile0005;	// タイトル：名前を変える
		private const StaticText.TextId EXPLAIN_EDIT_COMMENT				= StaticText.TextId.Profile0018;	// 説明：コメントを編集
		private const StaticText.TextId TITLE_EDIT_COMMENT					= StaticText.TextId.Profile0006;	// タイトル：コメントを編集
		private const StaticText.TextId MESSAGE_RENAME_SUCCESS				= StaticText.TextId.Profile0020;	// メッセージ：名前変更成功
		private const StaticText.TextId MESSAGE_EDIT_COMMENT_SUCCESS		= StaticText.TextId.Profile0021;	// メッセージ：コメント変更成功
		private const StaticText.TextId EXPLAIN_APPROVAL_WAIL				= StaticText.TextId.Profile0022;	// 説明：申請中
		private const StaticText.TextId TITLE_APPROVAL_WAIT					= StaticText.TextId.Profile0023;	// タイトル：申請中
		private const StaticText.TextId MESSAGE_COPY_ID_SUCCESS				= StaticText.TextId.Profile0031;	// 説明：IDコピー成功
		private const StaticText.TextId TITLE_FAN_NUM_DETAIL				= StaticText.TextId.Profile0032;	// タイトル：ファン数の詳細

		// ポップアップの縦幅指定
		private const int POPUP_HEIGHT_RENAME					= 360;
		/// <summary>
		/// Heights handed to the builders below; the approval wait, fan detail and idle detail
		/// builders pass their heights as literals instead.
		/// </summary>
		private const int POPUP_HEIGHT_EDIT_COMMENT				= 450;
		private const int POPUP_HEIGHT_MEMBER_SORT				= 600;	// メンバー編集画面ソートポップアップ縦
		private const int POPUP_HEIGHT_MEMBER_EDIT				= 580;	// メンバー編集画面カード取り外し確認縦

		// オブジェクト参照--------------------------------
		private Popup _popupRename;					// ポップアップ：名前を変える
		/// <summary>
		/// Each popup field stays null until its Create method runs; Open and the getters use or
		/// return them as they are.
		/// </summary>
		private Popup _popupEditComment;			// ポップアップ：コメントを編集
		private Popup _popupApprovalWait;			// ポップアップ：申請中
		private Popup _popupFanNumDetail;			// ポップアップ：ファン数の詳細
		private Popup _popupMemberSort;				// ポップアップ：ソート選択
		private Popup _popupMemberEditSelectConfirm;// ポップアップ：カード外す確認

		/// <summary>
		/// Filled through the out parameter of CreateInnerPopupTitleS in CreatePopupApprovalWait.
		/// </summary>
		private FriendDataDisplay _friendDisplayApprovalWait;	// ポップアップ表示：申請中

		private ProfileRenamePopup _profileRenamePopup;				// プロフィールポップアップ：名前を変える
		private ProfileEditCommentPopup _profileEditCommentPopup;	// プロフィールポップアップ：コメントを編集

		private FanNumDetailPopup _fanNumDetailPopup;					// プロフィールポップアップ：ファン数詳細

		private MemberPopupSort _memberSortPopup;						// ソートポップアップ
		private MemberPopupEditSelectConfirm _memberEditSelectConfirmPopup;	// カード外す確認ポップアップ

		// プロパティ--------------------------------
		public Popup popupMemberSort
		{
			get { return _popupMemberSort; }
		}

		public Popup popupMemberEditSelectConfirm
		{
			get { return _popupMemberEditSelectConfirm; }
		}

		public MemberPopupSort memberSortPopup
		{
			get { return _memberSortPopup; }
		}

		/// <summary>
		/// These getters expose friend display and popup fields inherited from
		/// FriendListPopupManager.
		/// </summary>
		public FriendDataDisplay friendDisplayRemove
		{
			get { return _friendDisplayRemove; }
		}

		public FriendDataDisplay friendDisplayApplyingCancel
		{
			get { return _friendDisplayApplyingCancel; }
		}
		
		public FriendDataDisplay friendDisplayApprovalWait
		{
			get { return _friendDisplayApprovalWait; }
		}

		public FriendDataDisplay friendDisplayApproval
		{
			get { return _friendDisplayApproval; }
		}

		public FriendDataDisplay friendDisplayApprovalCancel
		{
			get { return _friendDisplayApprovalCancel; }
		}

		public FriendDataDisplay friendDisplayApply
		{
			get { return _friendDisplayApply; }
		}

		public ProfileRenamePopup profileRenamePopup
		{
			get { return _profileRenamePopup; }
		}

		public ProfileEditCommentPopup profileEditCommentPopup
		{
			get { return _profileEditCommentPopup; }
		}

		public Popup popupIdolDetail
		{
			get { return _popupIdleDetail; }
		}

		public Popup popupCommentError
		{
			get { return _popupCommentError; }
		}

		/// <summary>
		/// ポップアップを開く
		/// </summary>
		/// <param name="type">開くポップアップの種類</param>
		public override void Open(FriendListPopupManager.ePopupType type)
		{
			// 基本クラスからそのまま呼ぶ
			base.Open(type);

			// base.Open runs first for every type; the cases below handle only the profile types,
			// and a type none of them match keeps whatever base.Open did.
			switch(type)
			{
				// 申請中
				case FriendListPopupManager.ePopupType.APPROVAL_WAIT:
					// _activePopup is set at once, while the popup itself opens in the callback
					// given to SetCardData, after the selected friend's data is applied to the
					// display.
					_activePopup = _popupApprovalWait;
					SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp,_friendDisplayApprovalWait,null,
						() => {
							// ポップアップ表示
							_popupApprovalWait.Open();
						});
					break;

				// 名前を変える
				case FriendListPopupManager.ePopupType.RENAME:
					// Prefills the current user name; the before-open callback then disables the
					// second button, which stays off until ProfileRenamePopup.CheckText reports an
					// acceptable new name through CallbackOnOffButton.
					_profileRenamePopup.DefaultInput(SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.userName);
					_buttonIndex = Popup.eButtonIndex.SECOND;
					_popupRename.SetCallbackFuncBeforeOpningPopup(()=> {
						_popupRename.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
					});
					_popupRename.Open();
					_activePopup = _popupRename;
					break;
				
				// 名前変更完了
				case FriendListPopupManager.ePopupType.RENAME_SUCCESS:
					// The same small label-only popup is reused for the rename, comment and ID
					// copy messages; only the text differs (Profile0020, Profile0021,
					// Profile0031).
					_popupLabelOnlyS.Open();
					_activePopup = _popupLabelOnlyS;
					_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0020));
					break;


				// コメントを編集
				case FriendListPopupManager.ePopupType.EDIT_COMMENT:
					// Same steps as RENAME, with the current comment and the comment popup.
					profileEditCommentPopup.DefaultInput(SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.comment);
					_buttonIndex					= Popup.eButtonIndex.SECOND;
					_popupEditComment.SetCallbackFuncBeforeOpningPopup(()=> {
						_popupEditComment.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
					});
					_popupEditComment.Open();
					_activePopup					= _popupEditComment;
					break;

				// コメント編集完了
				case FriendListPopupManager.ePopupType.EDIT_COMMENT_SUCCESS:
					_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0021));
					_popupLabelOnlyS.Open();
					_activePopup					= _popupLabelOnlyS;
					break;

				// IDコピー完了
				case FriendListPopupManager.ePopupType.COPY_ID_SUCCESS:
					_popupLabelOnlyS.Open();
					_activePopup					= _popupLabelOnlyS;
					_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0031));
					break;

				// ファン数の詳細
				case FriendListPopupManager.ePopupType.FAN_NUM_DETAIL:
					_popupFanNumDetail.Open();
					_activePopup = _popupFanNumDetail;
					break;

				// 簡易アイドル詳細（他人）
				case FriendListPopupManager.ePopupType.IDLE_DETAIL_PROFILE:
					// The right panel of the shared idle detail content is hidden for this profile
					// case before opening.
					_idleDetailPopup.VisibleRightPanel(false);
					_popupIdleDetail.Open();
					_activePopup = _popupIdleDetail;
					break;

				// 手持ちメンバー編集：ソート選択
				case FriendListPopupManager.ePopupType.GUEST_SETTING_EDIT_SORT:
					_popupMemberSort.Open();
					_activePopup = _popupMemberSort;
					break;

				// 手持ちメンバー編集：カード外す確認
				case FriendListPopupManager.ePopupType.GUEST_SETTING_EDIT_CONFIRM:
					// Reached through OpenPopupMemberEditConfirm, which creates the popup and
					// binds its callbacks and card data first.
					_popupMemberEditSelectConfirm.Open();
					_activePopup = _popupMemberEditSelectConfirm;
					break;
			}
		}

		/// <summary>
		/// ポップアップ生成：申請中
		/// </summary>
		/// <param name="delgateButton">ボタンのコールバック</param>
		public void CreatePopupApprovalWait(params EventDelegate[] delgateButton)
		{
			// Height 400 with APPROVAL_DENIAL buttons; the display content comes back through the
			// out parameter.
			_popupApprovalWait = CreateInnerPopupTitleS<FriendDataDisplay>(out _friendDisplayApprovalWait,_prefabPopupFriendDataDisplay,400,Popup.eButtonType.APPROVAL_DENIAL);
			_friendDisplayApprovalWait.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0022));
			_friendDisplayApprovalWait.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0023));
			
			// delgateButton needs at least two entries, each with a first parameter; both receive
			// this popup as parameter 0 before binding, and fewer entries or parameters throw.
			delgateButton[0].parameters[0].value = _popupApprovalWait;
			_popupApprovalWait.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delgateButton[0]);
			delgateButton[1].parameters[0].value = _popupApprovalWait;
			_popupApprovalWait.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND,delgateButton[1]);
			
			// Closed right after building so it stays hidden until Open(APPROVAL_WAIT).
			_popupApprovalWait.Close();
		}

		/// <summary>
		/// ポップアップ生成：名前を変える
		/// </summary>
		/// <param name="delgateButton">ボタンのコールバック</param>
		public void CreatePopupRename(params EventDelegate[] delgateButton)
		{
			_popupRename = CreateInnerPopupTitleS<ProfileRenamePopup>(out _profileRenamePopup,_prefabPopupRename,POPUP_HEIGHT_RENAME,Popup.eButtonType.DISABLECHANGE_CANCEL);
			_profileRenamePopup.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0019));
			_profileRenamePopup.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0005));
			_profileRenamePopup.rootPopup = _popupRename;
			// Lets the content enable or disable this popup's buttons from its own text checks.
			_profileRenamePopup.CallbackOnOffButton = CallbackOnOffButton;

			// The first button gets the popup; the second gets the name UIInput as parameter 0 and
			// the popup as parameter 1, so delgateButton[1] needs at least two parameters.
			delgateButton[0].parameters[0].value = _popupRename;
			_popupRename.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delgateButton[0]);
			delgateButton[1].parameters[0].value = _profileRenamePopup._renameInput;
			delgateButton[1].parameters[1].value = _popupRename;
			_popupRename.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND,delgateButton[1]);

			_popupRename.Close();
		}

		/// <summary>
		/// ポップアップ生成：コメントを編集
		/// </summary>
		/// <param name="delgateButton">ボタンのコールバック</param>
		public void CreatePopupEditComment(params EventDelegate[] delgateButton)
		{
			_popupEditComment = CreateInnerPopupTitleS<ProfileEditCommentPopup>(out _profileEditCommentPopup,_prefabPopupEditComment,POPUP_HEIGHT_EDIT_COMMENT,Popup.eButtonType.DISABLECHANGE_CANCEL);
			_profileEditCommentPopup.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0018));
			_profileEditCommentPopup.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Profile0006));
			_profileEditCommentPopup.rootPopup = _popupEditComment;
			_profileEditCommentPopup.CallbackOnOffButton = CallbackOnOffButton;
			
			delgateButton[0].parameters[0].value = _popupEditComment;
			_popupEditComment.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delgateButton[0]);
			// Same layout as rename: the comment UIInput goes in parameter 0 and the popup in
			// parameter 1.
			delgateButton[1].parameters[0].value = _profileEditCommentPopup._commentInput;
			delgateButton[1].parameters[1].value = _popupEditComment;
			_popupEditComment.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND,delgateButton[1]);
			_popupEditComment.Close();
		}

		/// <summary>
		/// ファン数の詳細
		/// </summary>
		/// <param name="delegateButton">ボタンのコールバック</param>
		public void CreateFanNumDetail(params EventDelegate[] delegateButton)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// ポップアップ生成
			_popupFanNumDetail = CreateInnerPopupNoTitleS<FanNumDetailPopup>(
				out _fanNumDetailPopup, _prefabPopupFanNumDetail, 360, Popup.eButtonType.OK);
			// This popup has no title, so Profile0032 is shown as body text; its single OK button
			// takes delegateButton[0] with the popup as parameter 0.
			_fanNumDetailPopup.SetText(masterDataManager.GetStaticText(StaticText.TextId.Profile0032));

			delegateButton[0].parameters[0].value = _popupFanNumDetail;
			_popupFanNumDetail.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delegateButton[0]);

			// ポップアップをたたむ
			_popupFanNumDetail.Close();
		}

		/// <summary>
		/// 簡易アイドル詳細ポップアップ生成
		/// </summary>
		/// <param name="delegateButton">ボタンのコールバック</param>
		public virtual void CreatePopupIdleDetail(EventDelegate delegateButton,MemberCardDownloadManager manager)
		{
			// Builds the large no-title idle detail popup at height 600 and has its content build
			// its detail frame from the download manager; the delegate is bound as given, with no
			// parameter filled in.
			_popupIdleDetail = CreateInnerPopupNoTitleL<MemberPopupIdolDetail>(out _idleDetailPopup,_prefabPopupIdleDetail,600,Popup.eButtonType.CLOSE);
			_idleDetailPopup.CreateDetailFrame(manager,GameDefine.eLeaderSkillDisplay.Normal);
			
			_popupIdleDetail.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delegateButton);
		}

		/// <summary>
		/// 手持ちメンバー編集のソート順選択ポップアップを生成
		/// </summary>
		/// <param name="delegateButton"></param>
		/// <param name="memberSortPopup"></param>
		public void CreatePopupMemberSort(EventDelegate[] delegateButton,MemberPopupSort memberSortPopup)
		{
			// ポップアップ生成
			_popupMemberSort = CreatePopupTitleL().GetComponent<Popup>();
			// Unlike the other builders, the sort content is supplied by the caller and reparented
			// under a generic large title popup.
			_memberSortPopup = memberSortPopup;

			// ポップアップの設定と開く、閉じる
			_popupMemberSort.height 					= POPUP_HEIGHT_MEMBER_SORT;
			_popupMemberSort.buttonType 				= Popup.eButtonType.DECIDE_CANCEL;
			memberSortPopup.gameObject.SetActive(true);

			Vector3 pos = memberSortPopup.gameObject.transform.localPosition;
			// x and y are zeroed and z is kept before AddChild places the content at 0,0.
			pos.x = 0;
			pos.y = 0;
			memberSortPopup.gameObject.transform.localPosition = pos;

			_popupMemberSort.AddChild(memberSortPopup.gameObject,0,0);

			//ソート選択Popup
			_memberSortPopup.sortType = (int)UIDefine.MEMBER_EDIT_SORT.SORT_ALL_ORDER;
			_memberSortPopup.CreatePopupColumn();

			// Both delegates are bound as passed; no parameters are filled in here.
			_popupMemberSort.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delegateButton[0]);
			_popupMemberSort.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND,delegateButton[1]);

			_popupMemberSort.Close();
		}

		/// <summary>
		/// 手持ちメンバー編集から解除ポップアップを生成
		/// </summary>
		/// <param name="delegateButton"></param>
		/// <param name="baseCardData"></param>
		/// <param name="selectedCardData"></param>
		public void OpenPopupMemberEditConfirm(EventDelegate[] delegateButton,MemberCardDownloadManager manager,WorkCardData.CardData baseCardData,WorkCardData.CardData selectedCardData)
		{
			// Created on the first call and reused afterwards; callbacks and card data are bound
			// again on every call, so each call replaces the previous handlers.
			if (_popupMemberEditSelectConfirm == null)
			{
				_popupMemberEditSelectConfirm = CreateInnerPopupTitleL<MemberPopupEditSelectConfirm>(
					out _memberEditSelectConfirmPopup,_prefabPopupMemberEditSelectConfirm, POPUP_HEIGHT_MEMBER_EDIT, Popup.eButtonType.OK_CANCEL);
				_memberEditSelectConfirmPopup.CreateEditConfirmPopup(manager);
			}
			_popupMemberEditSelectConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,delegateButton[0]);
			_popupMemberEditSelectConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND,delegateButton[1]);
			_memberEditSelectConfirmPopup.SetGuestEditConfirmPopup(baseCardData,selectedCardData);
			// Opens through Open so base.Open and the _activePopup bookkeeping also apply.
			Open(FriendListPopupManager.ePopupType.GUEST_SETTING_EDIT_CONFIRM);
		}

		//----------------------------------------------------------------------------------------
		// プライベート関数
		//----------------------------------------------------------------------------------------
		protected override GameObject CreatePopupTitleS()
		{
			// Every factory override adds its prefab as a child of _profile and deactivates the
			// new object, so a freshly built popup stays hidden until opened.
			GameObject gameObject = NGUITools.AddChild(_profile.gameObject,_prefabPopupTitleS);
			gameObject.SetActive(false);
			return gameObject;
		}
		protected override GameObject CreatePopupNoTitleS()
		{
			GameObject gameObject = NGUITools.AddChild(_profile.gameObject,_prefabPopupNoTitleS);
			gameObject.SetActive(false);
			return gameObject;
		}
		protected override GameObject CreatePopupTitleL()
		{
			GameObject gameObject = NGUITools.AddChild(_profile.gameObject,_prefabPopupTitleL);
			gameObject.SetActive(false);
			return gameObject;
		}
		protected override GameObject CreatePopupNoTitleL()
		{
			GameObject gameObject = NGUITools.AddChild(_profile.gameObject,_prefabPopupNoTitleL);
			gameObject.SetActive(false);
			return gameObject;
		}

		// シリアライズ------------------------------------
		[SerializeField] private Profile						_profile;

		/// <summary>
		/// Inner content prefabs passed to the CreateInnerPopup builders above.
		/// </summary>
		[SerializeField] private GameObject						_prefabPopupRename;						// 名前を変える
		[SerializeField] private GameObject						_prefabPopupEditComment;				// コメントを編集
		[SerializeField] private GameObject						_prefabPopupFanNumDetail;				// ファン数の詳細
		[SerializeField] private GameObject						_prefabPopupMemberEditSelectConfirm;	// 解除確認
	}
}
