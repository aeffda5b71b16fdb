/*
 * Runs the member list screen: reserves and loads asset bundles and atlases, builds the long card
 * list, and handles sorting, order toggling, detail popups and back navigation. Start queues the
 * bundles and begins loading; FinishLoad loads the atlases, then creates the sort popup and the
 * list in InitViewing and starts the fade. Sort attribute, parameter and order come from
 * LocalData.memberSortOrderLocalUserData, are updated by the sort and order buttons, and are saved
 * in PrepareEndView. Most button handlers are gated by the inherited _tapOnFlag, which they clear
 * and which a timer restores after ORDER_TAP_WAIT, so repeated taps within that wait are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	/// <summary>
	/// メンバー一覧 アクセスポイント描画クラス.
	/// </summary>
	public class MemberList : MemberBase
	{
		/// <summary>リスト.</summary>
		public GameObject CardList;
		/// <summary>X Num (Test用変数).</summary>
		[SerializeField] private int _xNum;
		/// <summary>オブジェクト移行用オブジェクト.</summary>
		[SerializeField] private GameObject _viewInOutObject = null;
		/// <summary>View In Out .</summary>
		[SerializeField] private ViewInOutAnime _viewInOutAnime = null;

		#region 非公開メンバ変数
		/// <summary>メンバーカードリスト.</summary>
		private MemberCardListLong _memberCardList;
		/// <summary>カードリスト.</summary>
		private GameObject _cardList;
		/// <summary>ソートポップアップ.</summary>
		private Popup _sortPopup;
		/// <summary>アイドルソート基本のポップアップスクリプト.</summary>
		private MemberPopupSort _baseMemberSortScript;
		/// <summary>属性ラジオボタン.</summary>
		private RadioButton _baseAttributeRadioButton;
		/// <summary>表示順ラジオボタン.</summary>
		private RadioButton _baseParameterRadioButton;
		/// <summary>使用するアトラスリスト.</summary>
		private List<string> _atlasList = new List<string>();
		#endregion 非公開メンバ変数

		#region 非公開メソッド
		/// <summary>
		/// 初期化.
		/// </summary>
		void Start()
		{
			// The in/out animation is initialised before loading starts so that StartViewProcess
			// can play it later.
			this._viewInOutAnime.Init(false, true);
			this._protectFlag = true;
			this.CheckEventUnitOpen();

			// アセット予約
			var res = MemberResourceController.Instance;
			// Each bundle is added to the load list and the list is registered before
			// SceneManager.StartLoad, so the loader knows every bundle this screen needs.
			res.AddLoadResourceList("room_spine_common.unity3d", false);
			res.AddLoadResourceList("atlas_detail.unity3d", false);
			res.AddLoadResourceList("atlas_cardiconcommon.unity3d", false);
			res.AddLoadResourceList("atlas_member.unity3d", false);
			res.RegistLoadResourceList();
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}
		#endregion 非公開メソッド

		#region メソッド
		/// <summary>
		/// Atlases are loaded asynchronously, and everything that needs them (the sort popup, the
		/// card list and the title bar) is built inside the completion callback.
		/// </summary>
		public override void FinishLoad()
		{
			// アトラスの追加.
			this._atlasList.Add("Atlas/Member/Member");
			this._atlasList.Add("Atlas/Detail/Detail");
			this._atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			// アトラスの読み込み.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(this._atlasList, () => {
				this.SetMemberSortPopup(this._viewInOutObject);
				// Turning the object off and on again makes Unity run OnDisable and OnEnable on it
				// and its children after the popup has been added.
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);

				this.InitViewing(() => {
					// After InitViewing finishes, the loading fade-out starts only after a 0.5
					// second delay.
					NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
				});
			});
		}

		/// <summary>
		/// ビュー開始.
		/// </summary>
		public override void StartViewProcess()
		{
			// This reads the parameter radio button created in CreateSortPopup, so it requires
			// InitViewing to have run first.
			MemberSingleton<MemberListManager>.instance.SetSortLabel(
				this._baseSortLabel, 
				this._baseParameterRadioButton.selectIndex
			);

			this._viewInOutAnime.PlayInAnimation(true);
			// タイトルバー : インアニメ
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();

			LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			this.SetBaseOrderLabel(data.memberListOrder);
			this._memberCardList.wrapScrollManager.ResetPlatePosition();
		}

		/// <summary>
		/// 初期化メソッド.
		/// </summary>
		public void InitViewing(Action callback)
		{
			// InitViewing assumes FinishLoad has loaded the atlases; the sort and order buttons
			// are enabled here alongside the list they control.
			this._sortButton.SetActive(true);
			this._orderButton.SetActive(true);
			// カードリスト生成
			this._cardList = Instantiate(this.CardList);
			this._cardList.transform.parent = this._viewInOutObject.transform;
			this._cardList.transform.localPosition = UnityEngine.Vector3.zero;
			this._cardList.transform.localScale = UnityEngine.Vector3.one;

			// ソートマネージャー初期化
			MemberSingleton<MemberListManager>.instance.listType = 8;
			MemberSingleton<MemberListManager>.instance.SetResetSetting();

			// カードリスト生成
			this._memberCardList = this._cardList.GetComponent<MemberCardListLong>();
			// Both the press and the serial callbacks of the list end in CallbackOnClickPress, so
			// either kind of card tap opens the same detail popup.
			this._memberCardList.CallbackOnPress = this.CallbackOnClickPress;
			this._memberCardList.CallbackSerial = this.CallbackOnClick;

			// カードリストスクリプト初期設定
			this._memberCardList.SetCardDownLoadManager(this._downloadManager);
			// The list is given the download manager before its data is built, so its cards can
			// request textures.
			this._memberCardList.CreateCardDataList(this._xNum, 0);


			// タイトルバー
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0007)); // アイドル一覧
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0023)); // 所持しているアイドル一覧を見ることができます

			// ポップアップ設定
			this.CreatePopup();
			// A change to a card's protect state in the idol popup comes back through
			// CallbackProtect and updates that card's icon in the list.
			this._memberPopupIdolScript.CallbackProtect = this.CallbackProtect;

			// 並べ替え設定
			this.CreateSortPopup();

			// ソートマネージャー初期化
			MemberSingleton<MemberListManager>.instance.listType = 8;
			MemberSingleton<MemberListManager>.instance.SetResetSetting();
			// ソート並べ替え
			LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			// The first sort uses the saved attribute, parameter and order, so the list opens in
			// the arrangement the user last chose.
			MemberSingleton<MemberListManager>.instance.SetSortLabel(this._baseSortLabel, data.sortMemberListParameter);
			this._memberCardList.SortList(data.sortMemberListAttribute, data.sortMemberListParameter, data.memberListOrder, 0);
			// シーンアウトアニメーション終了時に呼び出されるデリゲートを設定.
			EventDelegate ed = new EventDelegate(this, "FinishSceneOutAnime");
			// NGUI's EventDelegate finds FinishSceneOutAnime by its name string, so renaming that
			// private method would silently stop the asset release after the out animation.
			this._viewInOutAnime.SetOutCallBack(ed);

			// テキスト設定
			this._baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040); // 降順

			// コールバック.
			if(callback != null) { callback(); }
		}

		/// <summary>
		/// 詳細確認コールバック.
		/// </summary>
		private void CallbackOnClick(int cardIndex, int serialId)
		{
			// コールバックへ直行.
			this.CallbackOnClickPress(cardIndex, serialId);
		}

		/// <summary>
		/// ソートボタンクリック.
		/// </summary>
		public void OnClickBaseSortButton()
		{
			// The popup is rebuilt on every open, so its radio buttons are reset from the saved
			// sort data; selections made before a cancel are therefore dropped.
			if(this._tapOnFlag == true) {
				this._tapOnFlag = false;
				// 再生成.
				this.CreateSortPopup();
				// 完成したポップアップを開く.
				this._sortPopup.Open();
				this._popup = this._sortPopup;
				// 絞込みボタンのタップ制御時間 設定.
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}

		/// <summary>
		/// 表示順ボタンクリック.
		/// </summary>
		public void OnClickBaseOrderButton()
		{
			LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

			// オーダーをセットする.
			if(this._tapOnFlag == true) {
				this._tapOnFlag = false;

				// Order 1 becomes 2 and any other value becomes 1. For example, 2 becomes 1, the
				// label then reads descending, and the list is re-sorted with the saved attribute
				// and parameter.
				if(data.memberListOrder == 1) {
					data.memberListOrder = 2;
				} else {
					data.memberListOrder = 1;
				}
				this.SetBaseOrderLabel(data.memberListOrder);
				this._memberCardList.SortList(data.sortMemberListAttribute, data.sortMemberListParameter, data.memberListOrder, 0);

				// 絞込みボタンのタップ制御時間 設定.
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
			}
		}

		/// <summary>
		/// オーダー表示文字設定.
		/// </summary>
		/// <param name="order">順序名.</param>
		private void SetBaseOrderLabel(int order)
		{
			// Only 1 maps to the descending text; every other value, including unset ones, shows
			// ascending.
			if(order == 1) {
				// 降順
				this._baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040);
			} else {
				// 昇順
				this._baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0039);
			}
		}

		/// <summary>
		/// ポップアップへ中身を挿入.
		/// </summary>
		/// <returns>生産されたゲームオブジェクト.</returns>
		/// <param name="popup">Popup.</param>
		/// <param name="basePopup">Base popup.</param>
		/// <param name="posX">Position x.</param>
		/// <param name="posY">Position y.</param>
		/// <param name="sortFlag">If set to <c>true</c> sort flag.</param>
		private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY, bool sortFlag)
		{
			// The previous content is removed first, so building the popup again does not stack a
			// second copy inside it.
			popup.RemoveChild();
			GameObject popupObject = Instantiate(basePopup);
			popupObject.SetActive(true);
			Vector3 pos = popupObject.transform.localPosition;
			pos.x = posX;
			pos.y = posY;
			popupObject.transform.localPosition = pos;

			// Only the sort variant sets up columns and keeps the two radio buttons, which the
			// decide handler and StartViewProcess later read.
			if(sortFlag == true) {
				this._baseMemberSortScript = popupObject.GetComponent<MemberPopupSort>();
				this._baseMemberSortScript.sortType = 6;
				this._baseMemberSortScript.CreatePopupColumn();
				this._baseParameterRadioButton = this._baseMemberSortScript.GetParameterRadioButton();
				this._baseAttributeRadioButton = this._baseMemberSortScript.GetAttributeRadioButton();

				// ボタン初期化
				LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
				// The radio buttons start from the saved indices, matching the current sort of the
				// list.
				this._baseAttributeRadioButton.Init(data.sortMemberListAttribute);
				this._baseParameterRadioButton.Init(data.sortMemberListParameter);
			}

			popup.AddChild(popupObject, 0f, 0f);
			return popupObject;
		}

		/// <summary>
		/// ソートポップアップ生成.
		/// </summary>
		public void CreateSortPopup()
		{
			// The popup component is taken from _popupTitleL and reconfigured, with a fixed height
			// and decide and cancel buttons, each time the method runs.
			this._sortPopup = this._popupTitleL.GetComponent<Popup>();
			this._sortPopup.height = 600;
			this._sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			this.setInnerDataOfPopup(this._sortPopup, this._baseMemberSortPopup, 0, 0, true);
			EventDelegate firstCallbackFunc = new EventDelegate(this, "OnClickCancelButton");
			// The named-method delegates get the popup as their first argument, which is how
			// OnClickCancelButton and OnClickSortDecideButton receive the popup they must close.
			firstCallbackFunc.parameters[0].value = this._sortPopup;
			this._sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, firstCallbackFunc);
			EventDelegate secondCallbackFunc = new EventDelegate(this, "OnClickSortDecideButton");
			secondCallbackFunc.parameters[0].value = this._sortPopup;
			this._sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, secondCallbackFunc);

			// ソートラベル設定.
			LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			MemberSingleton<MemberListManager>.instance.SetSortLabel(this._baseSortLabel, data.sortMemberListParameter);

			StageButton2D sortTypeButton = this._sortButton.GetComponent<StageButton2D>();
			EventDelegate.Add(sortTypeButton.onClick, new EventDelegate.Callback(this.OnClickBaseSortButton));
			StageButton2D orderTypeButton = this._orderButton.GetComponent<StageButton2D>();
			EventDelegate.Add(orderTypeButton.onClick, new EventDelegate.Callback(this.OnClickBaseOrderButton));
		}

		/// <summary>
		/// 並べ替え決定ボタン.
		/// </summary>
		/// <param name="popup">Popup.</param>
		public void OnClickSortDecideButton(Popup popup)
		{
			popup.Close();
			this._popup = null;
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);

			// ラベル表示.
			MemberSingleton<MemberListManager>.instance.SetSortLabel(this._baseSortLabel, this._baseParameterRadioButton.selectIndex);

			// ラベルによる並び替え
			LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			// The list is sorted directly from the radio selections with the saved order; the
			// selections are then copied into the local sort data, which PrepareEndView saves.
			this._memberCardList.SortList(this._baseAttributeRadioButton.selectIndex, this._baseParameterRadioButton.selectIndex, data.memberListOrder, 0);

			// 選択した値をローカルに保持する.
			data.sortMemberListAttribute = this._baseAttributeRadioButton.selectIndex;
			data.sortMemberListParameter = this._baseParameterRadioButton.selectIndex;
		}

		/// <summary>
		/// キャンセルボタン: ポップアップを閉じる.
		/// </summary>
		/// <param name="popup">Popup.</param>
		public void OnClickCancelButton(Popup popup)
		{
			this._popup = null;
			popup.Close();
		}

		/// <summary>
		/// 戻るボタンコールバック.
		/// </summary>
		public override void OnClickBackButton()
		{
			if(this._tapOnFlag == true) {
				this.ChangeViewMemberTop();
			}
		}

		/// <summary>
		/// 終了開始処理.
		/// </summary>
		public override void PrepareEndView()
		{
			// ソートしたらセーブ
			LocalData.MemberSortOrderData data = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			// The sort choices made on this screen are written to storage once, when the view
			// ends.
			data.Save();

			// ビューアウトアニメーション
			this._viewInOutAnime.PlayOutAnimation(true);
			// タイトルバー :アウトアニメ
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		/// <summary>
		/// ローディング終了.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// アトラスの破棄.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(this._atlasList);

			// 親の呼び出し.
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// シーンアウトアニメ終了時
		/// </summary>
		private void FinishSceneOutAnime()
		{
			// アセット開放.
			this.ReleaseUnloadResourceList();
		}

		public override void OnPushOsBackKey()
		{
			// When a popup is open, the back key closes it: the detail popup goes through the base
			// close handler, and any other popup is closed here and cleared; with no popup open,
			// it behaves like the back button.
			if(this._tapOnFlag == true) {
				base.OnPushOsBackKey();

				if(this._popup != null) {
					// ポップアップを開いていたらポップアップを閉じる
					if(this._detailPopupOnFlag == true) {
						base.OnClickCloseButton(this._popup);
					} else {
						this._popup.Close();
						this._popup = null;
					}
				} else {
					// 戻る
					OnClickBackButton();
				}
				
			}
		}
		/// <summary>
		/// 編成状態が解除された場合.
		/// </summary>
		/// <param name="serialId">serialId.</param>
		/// <param name="flag">true: 編成中, false: 非編成中.</param>
		public void CallbackProtect(int serialId, bool flag)
		{
			this._memberCardList.SetProtectIcon(serialId, flag, false);
		}

		/// <summary>
		/// 詳細確認コールバック.
		/// </summary>
		/// <param name="cardIndex">カードインデックス.</param>
		/// <param name="serialId">シリアルNo.</param>
		public override void CallbackOnClickPress(int cardIndex, int serialId)
		{
			// A tap opens details only when popups are allowed and no other tap is being handled,
			// and it clears _tapOnFlag so that a second tap during the animation is ignored.
			if(this._popupOnOffFlag == true && this._tapOnFlag == true) {
				this._tapOnFlag = false;
				// 個別タップによるアニメーションが起きるため, false(OFF).
				if(this.CallbackSetFlag != null) { this.CallbackSetFlag(false); }
				this.SetDetailPopup(cardIndex, serialId);
			}
		}

		/// <summary>
		/// 詳細確認ポップアップの設定.
		/// </summary>
		/// <param name="cardIndex">カードインデックス.</param>
		/// <param name="serialId">シリアルNo.</param>
		public override void SetDetailPopup(int cardIndex, int serialId)
		{
			// ポップアップが閉じた時にスクロールビューを有効に戻す.
			this._detailPopup.SetCallbackFuncAfterClosingPopup(delegate() {
				this.SetEnabledScrollView(this._memberCardList, true);
			});	
			// The scroll view's enabled state is recorded before it is disabled; reversing these
			// two steps would record false.
			this._memberCardList.defaultEnabledScrollView = this._memberCardList.scrollView.enabled;
			this.SetEnabledScrollView(this._memberCardList, false);
			// 親呼び出し.
			base.SetDetailPopup(cardIndex, serialId);
		}
		#endregion メソッド
	}
}
