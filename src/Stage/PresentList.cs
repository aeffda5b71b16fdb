/*
 * Drives a present box screen that shows either claimable presents or the received-present
 * history, picked by _presentListType before Init runs. Init binds the list to a dictionary held
 * by WorkPresentData, builds an empty wrap-scroll list and starts a page-1 network load. Each load
 * success starts a preload of icon textures for the last received page and rebuilds the list from
 * that dictionary's Count; SetPlateData asks for the next page when the last row is bound. Single
 * and filtered batch claims run as network tasks, show result popups and then rebuild or reload
 * the list. Three flags keep calls from overlapping: _isLoading for page loads, _isActive for
 * claims and _isIdolActive while the idol detail popup is open.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Stage
{
	/// <summary>
	/// Several handlers are reached through EventDelegate objects built from method-name strings:
	/// CloseGetResultPopup, CloseGetAllResultPopup, CloseGetAllPopup, OkGetAllPopup,
	/// CloseSortPopup, DecideSortPopup and PopupCancelCallback. The delay coroutine is started by
	/// its name string. Renaming any of these, or changing their parameter lists, silently breaks
	/// the popup buttons that call them.
	/// </summary>
	public class PresentList : MonoBehaviour
	{
		//アイテムの最大枚数
		public const int MAX_PRESENT = 20;
		//プレゼントを一括で受け取れる件数
		public const int MAX_GET_ALL_PRESENT_NUM = 100;
		//取得履歴の最大数
		public const int MAX_LOG_PRESENT_NUM = 500;

		//アイコンのID
		private const int MONEY_ICON_ID = 90001;
		private const int FRIENDPOINT_ICON_ID = 99999;
		/// <summary>
		/// Free and charge jewels both hold 90021, so both reward types load and show the same item
		/// texture, and the preload list holds that id once.
		/// </summary>
		private const int FREEJEWEL_ICON_ID = 90021;
		private const int CHARGEJEWEL_ICON_ID = 90021;
		private const int ROOMITEM_ICON_ID = 40001;

		//ポップアップなどでエラー扱いにしてしまうエラー
		public const int ERR_PRESENT_NOT_FOUND = 2001;

		//スクロール位置の調整用
		private const float MIN_MOVE = 300f;
		private const int SCROLL_VIEW_CENTER = 160;

		//アセット名とパス
		private const string CARD_ASSET_S_NAME = "card_{0:00000}_s.unity3d";
		/// <summary>
		/// The {0:00000} format pads to five digits and never truncates. For example, item 123
		/// gives "item_00123_s.unity3d" and the pool path "Item/item_00123_s". A card id with six
		/// digits, such as 100001, gives "Card/100001/card/card_100001_s".
		/// </summary>
		private const string ITEM_ASSET_NAME = "item_{0:00000}_s.unity3d";
		private const string CARD_ASSET_S_PATH = "Card/{0:00000}/card/card_{0:00000}_s";
		private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
		/// <summary>
		/// D6 pads to six digits, so room item 5 gives "room_icon_000005.unity3d" and the path
		/// "Room/Icon/000005/room_item_000005_s". The same argument fills both placeholders in the
		/// path.
		/// </summary>
		private const string ROOMITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

		private const int POPUP_L_HEIGHT = 603;
		private const int DENIED_POPUP_DEPTH = 1200;
		private const int DENIED_POPUP_SORT_ORDER = 12000;
		private const float WAIT_TIME_FOR_BARRAGE = 0.7f;

		//テクスチャプール
		[SerializeField]
		private TexturePool _texturePool;
		[SerializeField]
		private GameObject _prefabPopup;
		private bool _isIdolActive;

		/// <summary>
		/// Set in the inspector. It must hold its final value before Init, because Init,
		/// LoadPresentListData, ResetScrollView and SetPlateData all branch on it. InitPlate also
		/// passes it to every plate.
		/// </summary>
		public PresentList.PresentListType _presentListType = PresentList.PresentListType.GetPresent;
		public enum PresentListType
		{
			GetPresent = 0,
			LogPresent = 1,
			/// <summary>
			/// PRESENT_BOX is an alias with the same value as GetPresent, so a switch over this
			/// enum can't list both as separate cases.
			/// </summary>
			PRESENT_BOX = GetPresent,
		}
		
		private WorkPresentData _workPresentData;	//プレゼントデータ
		/// <summary>
		/// Not owned here. Init points it at WorkPresentData.dictionary or logDictionrary, so its
		/// Count at the time of ResetScrollView decides the row count. OpenIdolDetail looks entries
		/// up by wrap-list row index.
		/// </summary>
		private Dictionary<long,WorkPresentData.PresentData> _presentDataDictionary;	//表示データ
		/// <summary>
		/// Toggled by OrderButton. It is sent as desc_flag in both the page load and the claim-all
		/// request, and it picks which confirmation text the claim-all popup shows.
		/// </summary>
		private bool _sortNewOrder = true;			//新しい順に並び変え

		[SerializeField]
		private UILabel _noPresentText;				//プレゼントがない場合の空のテキスト
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;//アイドルはWrapListを使っている
		bool _isActive = true;

		[SerializeField]
		private GameObject _instancePresentFilterPopupDialog;	//ソート用ポップアップ
		[SerializeField]
		private UILabel _labelSortOrder;	//現在のソート順を表示するテキスト
		[SerializeField]
		private UILabel _labelFilterButton;	//フィルターボタンのテキスト

		/// <summary>
		/// Set by both load coroutines and cleared by the success callbacks or by a no-retry error.
		/// While it is true, SetPlateData starts no further page loads.
		/// </summary>
		private bool _isLoading;	//通信中フラグ
		private bool _isEndPage;	//WebAPIでデータがない場合
		/// <summary>
		/// Post-incremented as each request is built, so it always names the page the next request
		/// will ask for. LoadPresentListData and CoroutineSuccessReceiveAll set it back to 1.
		/// </summary>
		private int _nowPage = 1;	//ページ番号
		private int _nowPageHistory = 1;	//ページ番号
		private bool _isEndPageHistory;	//WebAPIでデータがない場合
		/// <summary>
		/// Redrawn from UnityEngine.Random on every reset load and after a claim-all, so a stored
		/// value differs once the list has been rebuilt from page 1.
		/// </summary>
		private int _showPageID;	//プレゼントが表示された判定用ユニークID


		[SerializeField]
		private GameObject _objectsPresentList;
		[SerializeField]
		private GameObject _objectsPresentLog;
		[SerializeField]
		private UILabel _labelDescription;		//プレゼントの説明

		//プレゼントを一括受け取りポップアップ
		[SerializeField]
		private GameObject _instanceGetAllItemPopupDialog;
		[SerializeField]
		private GameObject _instanceGetResultItemPopupDialog;	//1件だけの場合の結果ポップアップ
		[SerializeField]
		private GameObject _instanceGetResultAllItemPopupDialog;//複数件の場合の結果ポップアップ

		[SerializeField]
		private UIButton _buttonGetAllPresent;	//2016/05/28 リーク対応 全て受け取るボタンのグレー処理
		[SerializeField]
		private UILabel _buttonLabelHistory;
		[SerializeField]
		private UILabel _buttonLabelAllPresent;
		[SerializeField]
		private UILabel _buttonLabelPresentList;

		[SerializeField]
		private MemberCardDownloadManager _memberCardDownloadManager;
		[SerializeField]
		private GameObject _popupIdolDetailOrigin;
		[SerializeField]
		private GameObject _popupTitleLOrigin;

		
		/// <summary>
		/// Once true, SetPlateData stops asking for more claimable pages. A reset load
		/// (LoadPresentData with true) clears it again.
		/// </summary>
		public void SetIsEndPage(bool isEndPage){
			_isEndPage = isEndPage;
		}
		/// <summary>
		/// The history counterpart of SetIsEndPage. LoadPresentLog with a reset sets it back to
		/// false.
		/// </summary>
		public void SetIsEndPageHistory(bool isEndPage){
			_isEndPageHistory = isEndPage;
		}

		/// <summary>
		/// プレゼントが有効かを判定する固有のID取得
		/// </summary>
		public int GetShowPageID(){
			// Compare with an earlier value to tell whether the list has been reloaded since then.
			return _showPageID;
		}
		
		public TexturePool TexturePool {
			get {
				// Falls back to a TexturePool on the same GameObject when the inspector reference
				// is empty, and caches that result in the field.
				return this._texturePool ?? (this._texturePool = GetComponent<TexturePool>());
			}
		}

		public bool isActive{
			// False while a single claim, claim-all or denial popup is pending. ResetScrollView
			// and the denial popup's close handler set it back to true.
			get{ return _isActive; }
		}

		public MemberPopupIdolDetail popupIdolDetail{
			get{ return _popupIdolDetail; }
		}

		//プレートの位置をリセット
		public void ResetPlateScrollView(){
			// Moves the plates back to their start positions through the wrap manager without
			// touching data or paging state.
			_wrapScrollManager.ResetPlatePosition();
		}
		
		//初期化
		public void Init (BootPresentList parent)
		{
			//プレゼントリストの初期化処理の終了を呼び出し元に通知するデリゲートを登録
			_callbackPresentListInit = new CallbackPresentListInit(parent.CallbackPresentListInit);
			// Stays true until the first reset-page success calls _callbackPresentListInit, so the
			// parent hears about the end of initialisation exactly once, after data has arrived
			// rather than when Init returns.
			_initializing = true;

			//プレゼントを1事受け取った場合のポップアップ初期化
			_instanceGetResultItemPopupDialog.GetComponent<GetResultItemPopupDialog>().Init ();
			
			//前回終了時から変更されているかもしれないのでここでUserDataからポイント情報を再取得しておく
			this._workPresentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;			

			// _filterPopup must be assigned before UpdateFilterButtonText and before any
			// LoadPresentData, because both read its isNormalFilter.
			_filterPopup = _instancePresentFilterPopupDialog.GetComponent<PresentFilterPopupDialog>();
			_filterPopup.Init();
			UpdateFilterButtonText();

			//プレゼントの取得か履歴表示かを判定
			switch (_presentListType) {
			case PresentList.PresentListType.GetPresent:
				// Binds to the shared claimable dictionary. Later rebuilds read its current Count,
				// not a copy taken here.
				this._presentDataDictionary = this._workPresentData.dictionary;

				//タイトルとサブタイトルを設定
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle (SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0001));
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain (SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0002));//200文字制限があるので注意
				
				// Present0003 receives the claim-all limit as text, so its {0} shows "100".
				this._labelDescription.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0003),MAX_GET_ALL_PRESENT_NUM.ToString());

				this._objectsPresentList.SetActive(true);
				this._objectsPresentLog.SetActive(false);
				break;

			case PresentList.PresentListType.LogPresent:
				// The history view binds to the log dictionary instead, so paging, rebuilds and
				// idol detail lookups all work on history entries.
				this._presentDataDictionary = this._workPresentData.logDictionrary;

				//タイトルとサブタイトルを設定
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle (SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0007));
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain (SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0002));

				// Present0052 receives the history cap, so its {0} shows "500".
				this._labelDescription.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0052),MAX_LOG_PRESENT_NUM.ToString());
				
				this._objectsPresentList.SetActive(false);
				this._objectsPresentLog.SetActive(true);
				break;
			}

			//2016/02/08 リーク対応
			//	"全て受け取る"ボタンはプレゼント0件ならグレー表示させる
			this._buttonGetAllPresent.isEnabled = false;

			//ラップスクロール初期化
			this._wrapScrollManager.CreateList(0, this.InitPlate, this.SetPlateData);
			
			this._noPresentText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0017);
			// The empty-list text stays visible until the first load result reaches
			// ResetScrollView, which hides it when rows exist.
			this._noPresentText.gameObject.SetActive(true);

			this._buttonLabelHistory.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0018);
			this._buttonLabelAllPresent.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0019);
			this._buttonLabelPresentList.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0029);
			// The grandparent object hosts the idol popup and carries the BootPresentList
			// component that OpenIdolDetail and PopupCancelCallback register with.
			this._parentObject = transform.parent.parent.gameObject;
			// The detail view is instantiated once and placed inside the title popup. It is then
			// reused for every idol shown, with only its card data replaced in OpenIdolDetail.
			this._popupIdolDetail = GameObject.Instantiate(_popupIdolDetailOrigin).GetComponent<MemberPopupIdolDetail>();
			this._idolPopup = NGUITools.AddChild(_parentObject, this._popupTitleLOrigin).GetComponent<Popup>();
			this._idolPopup.height = 603f;
			this._idolPopup.AddChild(this._popupIdolDetail.gameObject);
			this._idolPopup.buttonType = Popup.eButtonType.CLOSE;
			_nowPageHistory = 1;
			
			// Must come last, because the load callbacks use the scroll list, labels and popups
			// set up above.
			LoadPresentListData();
		}

		//Requestしてプレゼントデータを読み直して表示更新
		void LoadPresentListData(){
			// Both counters restart at 1, so whichever list type loads next asks for page 1 in
			// reset mode.
			_nowPage = 1;
			_nowPageHistory = 1;

			//表示されたプレゼントかを判定するフラグ
			_showPageID = UnityEngine.Random.Range(0, 100000000);

			// Reset mode routes success to CallbackSuccessPresentLoadResetPos, which rebuilds the
			// list at the top and may complete initialisation.
			if ((int)this._presentListType == (int)PresentList.PresentListType.GetPresent) {
				StartCoroutine (LoadPresentData(true));
			} else {
				StartCoroutine (LoadPresentLog(true));
			}
		}



		
		//使用予定データの取得と、テクスチャロードの開始
		public IEnumerator AddPreLoadResources()
		{
			// Only lastApiPresentList, the most recent page's result, is scanned. Textures for
			// earlier pages stay whatever the pool already holds.
			var i = 0;

			//リクエストするテクスチャパスを作成
			var requestCardList = new List<int>();
			var requestItemList = new List<int>();
			var requestRoomItemList = new List<int>();
			List<WorkPresentData.PresentData> list = SingletonMonoBehaviour<WorkDataManager> .instance.presentData.lastApiPresentList;
			// Ids are de-duplicated per list. For example, a page with two Zeny presents and card
			// 100001 twice yields requestItemList [90001] and requestCardList [100001]. Reward
			// types not handled below request no texture.
			foreach (WorkPresentData.PresentData data in list) {
				if ((int)data.rewardType == (int)PresentDefine.eRewardType.Zeny) {
					int iconId = MONEY_ICON_ID;
					if (!requestItemList.Contains(iconId)){
						requestItemList.Add (iconId);
					}
				} else if ((int)data.rewardType == (int)PresentDefine.eRewardType.FriendPoint) {
					int iconId = FRIENDPOINT_ICON_ID;
					if (!requestItemList.Contains(iconId)){
						requestItemList.Add (iconId);
					}
				} else if ((int)data.rewardType == (int)PresentDefine.eRewardType.FreeJewel) {
					int iconId = FREEJEWEL_ICON_ID;
					if (!requestItemList.Contains(iconId)){
						requestItemList.Add (iconId);
					}
				}else if ((int)data.rewardType == (int)PresentDefine.eRewardType.ChargeJewel) {
					int iconId = CHARGEJEWEL_ICON_ID;
					if (!requestItemList.Contains(iconId)){
						requestItemList.Add (iconId);
					}
				}else if ((int)data.rewardType == (int)PresentDefine.eRewardType.ItemModeless) {
					int itemid = (int)data.rewardId;
					if (!requestItemList.Contains(itemid)){
						requestItemList.Add (itemid);
					}
				} else if ((int)data.rewardType == (int)PresentDefine.eRewardType.Card) {
					int cardid = (int)data.rewardId;
					if (!requestCardList.Contains(cardid)){
						requestCardList.Add (cardid);
					}
				}else if ((int)data.rewardType == (int)PresentDefine.eRewardType.RoomItemModeless) {
					int roomitemid = (int)data.rewardId;
					if (!requestRoomItemList.Contains(roomitemid)){
						requestRoomItemList.Add (roomitemid);
					}
				}else if ((int)data.rewardType == (int)PresentDefine.eRewardType.Emblem) {
					// Every emblem requests the one item icon id 7, the same id
					// CallbackSuccessReceive attaches for an emblem.
					int iconId = 7;
					if (!requestItemList.Contains(iconId)){
						requestItemList.Add (iconId);
					}
				}
			}
			
			//ファイル名を表示名、階層パスをプールキーに
			var requestNameList = new List<string>();
			var requestPathList = new List<string>();
			// Names and paths are appended in lockstep (cards, then items, then room items), so
			// index i of both lists always refers to the same texture.
			for(i = 0; i < requestCardList.Count; i++){
				requestNameList.Add(string.Format(CARD_ASSET_S_NAME,requestCardList[i]));
				requestPathList.Add(string.Format(CARD_ASSET_S_PATH,requestCardList[i]));
			}
			for(i = 0; i < requestItemList.Count; i++){
				requestNameList.Add(string.Format(ITEM_ASSET_NAME,requestItemList[i]));
				requestPathList.Add(string.Format(ITEM_ASSET_PATH,requestItemList[i]));
			}
			for(i = 0; i < requestRoomItemList.Count; i++){
				requestNameList.Add(string.Format(ROOMITEM_ASSET_NAME,requestRoomItemList[i]));
				requestPathList.Add(string.Format(ROOMITEM_ASSET_PATH,requestRoomItemList[i]));
			}

			//テクスチャのリクエスト
			yield return StartCoroutine (this.TexturePool.CoroutineLoadTextureListToPool(requestNameList,requestPathList));

			// After the pool has loaded, every PresentListPlate in the scene has its data reset.
			// Plates bound before their texture arrived can then pick it up.
			PresentListPlate[] plates = FindObjectsOfType<PresentListPlate>();
			for(i = 0; i < plates.Length; i++){
				plates[i].ResetPresentData();
			}

		}



		// ポップアップ閉じたら再読み込み
		public void ResetPresentData(){
			// Called from OrderButton and DecideSortPopup. It restarts from page 1 with a new
			// _showPageID rather than keeping the current pages.
			LoadPresentListData();
		}
		
		/// <summary>
		/// 取得履歴を読み込む
		/// </summary>
		/// <returns>The at once.</returns>
		IEnumerator LoadPresentLog(bool resetDictionary = false){
			// Set before the task starts, so a plate bound during the request can't start a second
			// load.
			this._isLoading = true;
			PresentHistoryTask task = new PresentHistoryTask(this);
			// Sends the current history page, then advances the counter. For example, page 1 is
			// sent and _nowPageHistory becomes 2.
			task.SetParameter(this._nowPageHistory++,resetDictionary);

			if (resetDictionary) {
				// A reset load may find more pages again, so the end flag is cleared before the
				// request rather than after it.
				_isEndPageHistory = false;
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessPresentLoadResetPos,CallbackFail,CallbackError));
			} else {
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessPresentLoad,CallbackFail,CallbackError));
			}
		}

		//プレゼントが見つからない場合はエラーポップアップを表示
		private void CallbackError(int errorCode){
			// Only this code gets a popup. The other codes of the skip list get neither a popup nor
			// a retry, so they clear _isLoading and restore _isActive so paging and claims can
			// continue. A transport failure or any other code waits for the retry that
			// NetworkManager offers.
			if (errorCode == ERR_PRESENT_NOT_FOUND) {
				// The popup becomes a child of this GameObject and receives this component in
				// SetUp.
				GameObject errorPopupObject = NGUITools.AddChild(gameObject, _prefabPopup);
				errorPopupObject.GetComponent<PresentErrorPopup>().SetUp(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0044), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError2001), this);
			} else if (SkipCuteServerCheckResultCode.IsHaving(errorCode)) {
				_isLoading = false;
				_isActive = true;
			}
		}

		private void CallbackFail(NetworkTask.ResultCode error){
		}


		/// <summary>
		/// プレゼントの内容を表示
		/// </summary>
		/// <returns>The at once.</returns>
		IEnumerator LoadPresentData(bool resetDictionary = false){
			// Set before the task is built, for the same overlap reason as in LoadPresentLog.
			this._isLoading = true;
			PresentLoadTask task = new PresentLoadTask(this);

			LocalData.PresentFilterData filterData = SingletonMonoBehaviour<LocalData>.instance.presentFilterData;
			//				limit_filter	1：期限有り 　2：期限無し 　未設定:全て
			int time_filter = GetLimitFilterFromLimitType((PresentDefine.eLimitType)(int)filterData.limitType);
			//				type_filter	未設定：全て	1:ゼニー　5:アイテム　6:アイドル　99:その他
			int type_filter = GetFilterCategoryFromCategory((PresentDefine.eFilterCategory)(int)filterData.filterCategory);
			int attr_info = 0;
			int rare_info = 0;
			int add_value = 1;
			// In idol filter mode the category is forced to 6, and the attribute and rarity
			// choices are packed as bit masks. This relies on the three attribute values following
			// ATTR_CUTE and the four rarity values following RARELITY_N in enum order. In normal
			// mode both masks stay 0.
			if (!_filterPopup.isNormalFilter) {
				type_filter = 6;
				for (int i = 0; i < 3; i++) {
					PresentDefine.eIdolFilterType type = (PresentDefine.eIdolFilterType)(PresentDefine.eIdolFilterType.ATTR_CUTE + i);
					if (_filterPopup.IsFilterOn(type)) {
						// Bit i is set for the i-th attribute. With the first and third attributes
						// on, attr_info = 1 + 4 = 5.
						attr_info += add_value;
					}
					add_value *= 2;
				}
				add_value = 1;
				for (int i = 0; i < 4; i++) {
					PresentDefine.eIdolFilterType type = (PresentDefine.eIdolFilterType)(PresentDefine.eIdolFilterType.RARELITY_N + i);
					if (_filterPopup.IsFilterOn(type)) {
						// With the first two rarities on, rare_info = 1 + 2 = 3. With all four on,
						// it is 15.
						rare_info += add_value;
					}
					add_value *= 2;
				}
			}
			//desc_flagは新しい順でソートしていたら1
			int desc_flag = 0;
			if (this._sortNewOrder) {
				desc_flag = (int)NetworkDefine.PresentSortFlag.NewOrder;
			} else {
				desc_flag = (int)NetworkDefine.PresentSortFlag.OldOrder;
			}

			// Page is post-incremented like the history counter. The reset flag is passed on to
			// the task as well as deciding the callback below.
			task.SetParameter(time_filter, type_filter, attr_info, rare_info, desc_flag, this._nowPage++,resetDictionary);

			if (resetDictionary) {
				_isEndPage = false;
				// Clearing _isEndPage before a reset request lets paging resume after filters or
				// sort order change.
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessPresentLoadResetPos,CallbackFail,CallbackError));
			} else {
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessPresentLoad,CallbackFail,CallbackError));
			}

		}

		//プレゼント情報を読み込んで、ラップスクロールリストを再構成。スクロールバー位置はリセットする
		private void CallbackSuccessPresentLoadResetPos(NetworkTask.ResultCode result){
			// The texture preload is started but not awaited, so rows may appear before their
			// icons. The plate reset at the end of AddPreLoadResources fills them in.
			StartCoroutine (AddPreLoadResources());
			ResetScrollView(true);
			_isLoading = false;

			if (_initializing) {
				// Runs only on the first reset success after Init. Later reloads leave the
				// parent's callback alone.
				_callbackPresentListInit();
				_initializing = false;
			}
		}
		
		//プレゼント情報を読み込んで、ラップスクロールリストを再構成。スクロールバー位置は前のまま
		private void CallbackSuccessPresentLoad(NetworkTask.ResultCode result){
			// Used for appended pages. Keeping the scroll position leaves the user where they were
			// while rows are added below.
			StartCoroutine (AddPreLoadResources());
			ResetScrollView(false);
			// _isLoading is cleared here, and also after an error that gets no retry, so
			// SetPlateData can start further page loads.
			_isLoading = false;

		}
		
		
		
		
		/// <summary>
		/// プレゼントのアイテム受取
		/// </summary>
		/// <param name="presentId">Present identifier.</param>
		/// <param name="presentName">Present name.</param>
		IEnumerator GetPresent (long presentId,string presentName)
		{
			// The task receives CallbackDeniedType and the present's name, so a refused claim can
			// open the delayed denial popup.
			PresentReceiveTask task = new PresentReceiveTask(CallbackDeniedType,presentName );
			task.SetParameter(presentId);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessReceive,CallbackFail,CallbackError));
		}

		/// <summary>
		/// プレゼント受取読み込み成功でポップアップで受取りを表示
		/// </summary>
		/// <param name="result">Result.</param>
		private void CallbackSuccessReceive(NetworkTask.ResultCode result){
			//プレゼントを受け取ったポップアップの表示
			if(SingletonMonoBehaviour<WorkDataManager>.instance.presentData.getPresentList.Count == 0){
				// With no received entries, no popup opens and the list is not rebuilt.
				return;
			}

			Popup popup = this._instanceGetResultItemPopupDialog.GetComponent<Popup>();
			popup.height = 361f;
			popup.buttonType = Popup.eButtonType.OK;
			// The OK button calls CloseGetResultPopup by name, with the dialog object as its
			// single GameObject parameter.
			EventDelegate edOk = new EventDelegate(this,"CloseGetResultPopup");
			edOk.parameters[0].value = _instanceGetResultItemPopupDialog;
			popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, edOk);

			//受けとったアイテム情報を表示
			GetResultItemPopupDialog getResultItemPopupDiaog = this._instanceGetResultItemPopupDialog.GetComponent<GetResultItemPopupDialog>();
			getResultItemPopupDiaog._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0008);
			getResultItemPopupDiaog._labelComment.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0009);
			//1件しかないはずなので、[0]のみ
			WorkPresentData.PresentData getPresentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData.getPresentList[0];
			
			// The attribute/rarity table is hidden first and only the Card branch shows it again,
			// so it can't carry over from an earlier card result.
			getResultItemPopupDiaog._table.gameObject.SetActive(false);
			if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.Zeny){
				//プレゼントがゼニーだった場合
				string moneyStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
				// Present0036 receives the count as {0}. Present0037 and Present0038 are used the
				// same way in the next branches.
				getResultItemPopupDiaog._presentName.text = string.Format(moneyStr, getPresentData.rewardCount);
				int iconId = MONEY_ICON_ID;
				// The id check in the callback keeps a texture that arrives late from being
				// applied when it no longer matches the icon requested here.
				this.TexturePool.AttachPoolTextureForPresent(iconId,string.Format(ITEM_ASSET_PATH,iconId),(texture, id) => {
					if(iconId == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.FriendPoint){
				//プレゼントがフレポだった場合
				string friendPointStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
				getResultItemPopupDiaog._presentName.text = string.Format(friendPointStr, getPresentData.rewardCount);
				int iconId = FRIENDPOINT_ICON_ID;
				this.TexturePool.AttachPoolTextureForPresent(iconId,string.Format(ITEM_ASSET_PATH,iconId),(texture, id) => {
					if(iconId == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.FreeJewel){
				//プレゼントがフリージュエルだった場合
				string freeJewelStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
				getResultItemPopupDiaog._presentName.text = string.Format(freeJewelStr, getPresentData.rewardCount);
				int iconId = FREEJEWEL_ICON_ID;
				this.TexturePool.AttachPoolTextureForPresent(iconId,string.Format(ITEM_ASSET_PATH,iconId),(texture, id) => {
					if(iconId == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.ChargeJewel){
				//プレゼントがチャージジュエルだった場合
				string chargeJewelStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
				getResultItemPopupDiaog._presentName.text = string.Format(chargeJewelStr, getPresentData.rewardCount);
				int iconId = CHARGEJEWEL_ICON_ID;
				this.TexturePool.AttachPoolTextureForPresent(iconId,string.Format(ITEM_ASSET_PATH,iconId),(texture, id) => {
					if(iconId == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.ItemModeless){
				//プレゼントがモブアイテムだった場合
				MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[(int)getPresentData.rewardId];
				// The combined template takes the item name as {0} and the count as {1}.
				string itemStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0039) + SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)getPresentData.rewardId);
				getResultItemPopupDiaog._presentName.text = string.Format(itemStr, itemData.name,getPresentData.rewardCount);
				this.TexturePool.AttachPoolTextureForPresent((int)itemData.id,string.Format(ITEM_ASSET_PATH,itemData.id),(texture, id) => {
					if((int)itemData.id == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.Card){
				//プレゼントがアイドルカードだった場合
				MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager> .instance.masterCardData.GetData((int)getPresentData.rewardId);
				getResultItemPopupDiaog._presentName.text = (string)cardData.name;
				this.TexturePool.AttachPoolTextureForPresent((int)cardData.id,string.Format(CARD_ASSET_S_PATH,cardData.id),(texture, id) => {
					if((int)cardData.id == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._table.gameObject.SetActive(true);
				// Both sprite names use two digits, so attribute 3 gives "icon_type_03" and rarity
				// 5 gives "icon_rarity_05".
				getResultItemPopupDiaog._typeIcon.spriteName		 = "icon_type_"		+ cardData.attribute.ToString("00");
				getResultItemPopupDiaog._rarelityIcon.spriteName	 = "icon_rarity_"	+ cardData.rarity.ToString("00");
				getResultItemPopupDiaog._cardIcon.cardId = (int)getPresentData.rewardId;
				// The star rank comes from rewardStep and uses the extra-small frame size. Every
				// other branch hides the rank instead.
				getResultItemPopupDiaog._cardIcon.SetStarRank((int)getPresentData.rewardStep, CardIcon.eCardFrameSize.SIZE_XS);
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.RoomItemModeless){
				//プレゼントがモブルームアイテムだった場合
				MasterRoomItem.RoomItem roomItemData = SingletonMonoBehaviour<MasterDataManager> .instance.masterRoomItem.GetDataFromId((int)getPresentData.rewardId);
				getResultItemPopupDiaog._presentName.text = (string)roomItemData.name;
				int iconId = (int)roomItemData.id;
				this.TexturePool.AttachPoolTextureForPresent(iconId,string.Format(ROOMITEM_ASSET_PATH,iconId),(texture, id) => {
					if(iconId == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}else if ((int)getPresentData.rewardType == (int)PresentDefine.eRewardType.Emblem){
				//プレゼントがエンブレムだった場合
				MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
				MasterEmblem.Emblem emblem = masterEmblem.Get((int)getPresentData.rewardId);
				if (emblem == null) {
					// When the master has no emblem for the reward id, the id is overwritten on
					// the present data itself with 1000001, and that emblem is shown instead.
					getPresentData.rewardId = 1000001;
					emblem = masterEmblem.Get((int)getPresentData.rewardId);
				}
				getResultItemPopupDiaog._presentName.text = (string)emblem.name;
				int _wantId = 7;
				this.TexturePool.AttachPoolTextureForPresent(_wantId,string.Format(ITEM_ASSET_PATH,_wantId),(texture, id) => {
					if(_wantId == id) {
						//今も同じアイコン画像表示してるなら
						getResultItemPopupDiaog._thumbIcon.mainTexture = texture;
					}
				});
				getResultItemPopupDiaog._cardIcon.HideStarRankIcon();
			}
			
			getResultItemPopupDiaog._grid.enabled = true;
			// The grid is enabled and repositioned after the branch so the name and icon layout
			// matches whichever branch ran.
			getResultItemPopupDiaog._grid.Reposition ();
			
			//ヘッダーの受取り量 更新
			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderUserDataUpdate();
			// Both header refreshes run before the popup opens, so the new balances are visible
			// behind it.
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
			popup.Open();
			
			//スクロールビューを受取後の順番で更新
			
			if(_presentDataDictionary.Count <= _wrapScrollManager._noScrollNumber){
				//プレゼントが少ない場合は再構成
				ResetScrollView(true);
			}else{
				//一瞬先に、同じ場所を表示しておいて、スクロールビューの位置を変更
				StartCoroutine("delay");
			}

		}
		
		/// <summary>
		/// 未表示領域が見えている場合にスクロールビューをリセットする
		/// </summary>
		/// <returns>The delay.</returns>
		IEnumerator delay(){
			// Position and clip offset are captured before ResetScrollView moves the view to the
			// top, and written back one frame later.
			Vector3 _posScrollView = _wrapScrollManager.GetScrollView().transform.localPosition;
			Vector2 _offsetPanel = _wrapScrollManager.GetScrollView().GetComponent<UIPanel>().clipOffset;

			ResetScrollView(true);
			yield return null;
			_wrapScrollManager.GetScrollView().transform.localPosition = _posScrollView;
			_wrapScrollManager.GetScrollView().GetComponent<UIPanel>().clipOffset = _offsetPanel;
			//前回表示されていた下に1段追加してともと1段下の場所に表示する
			Vector3 targetPos = _wrapScrollManager.GetScrollView().transform.localPosition;
		
			// When y is above 300 the target moves down by one row pitch. For example, with a
			// plate height of 200 and spacing of 10, y 500 becomes 290.
			if(targetPos.y > 300f){
				//未表示領域が見えている（画面上部が上の列が）場合
				targetPos.y -= (_wrapScrollManager._plateSizeHight + _wrapScrollManager._plateSpace);
			}
			
			SpringPanel springPanel = _wrapScrollManager.GetScrollView().GetComponent<SpringPanel>();
			if(!springPanel) {
				// Begin creates the spring with strength 13, and the next assignment replaces it
				// with 8. An existing spring is retargeted instead.
				SpringPanel.Begin(_wrapScrollManager.GetScrollView().gameObject, targetPos, 13f).strength = 8f;
			}
			else {
				springPanel.target = targetPos;
				springPanel.enabled = true;
			}

			//次の行まで移動した場合、末尾の要素が表示されない事があるので再描画を促す
			//スクロールさせられた距離から更新回数を計算して再描画させる
			int updateTimes = ((int)Mathf.Abs((float)_posScrollView.y) - 160) / ((_wrapScrollManager._plateSizeHight + _wrapScrollManager._plateSpace) * _wrapScrollManager._plateNumber);
			
			for(var i = 0; i < updateTimes; i++){
				_wrapScrollManager.UpdateWrapContent();
			}
			
		}

		//取得不能エラー発生時のポップアップ表示
		private void CallbackDeniedType(string titleString, string cantGetString){
			// Handed to both receive tasks, so single and batch claims share the same delayed
			// denial popup.
			StartCoroutine(CoroutineDelayOpenDeniedPopup(titleString, cantGetString));
		}
		
		//取得不能エラー発生時のポップアップ表示
		private IEnumerator CoroutineDelayOpenDeniedPopup(string titleString, string cantGetString){
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
			// The mask blocks input for 0.7 seconds before the popup appears.
			yield return new WaitForSeconds(0.7f);
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
			//リーク対応 2016/02/21
			//	10個-> maxmaxを受け取って、-> 戻る*2 で 許可しないポップアップが表示されない。ようにsortingOrderを10000に変更
			//リーク対応 2016/02/21
			//	"1200"-> "12000"
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(titleString, cantGetString, Popup.eButtonType.OK, 1200, 12000, null, () => { this._isActive = true; }, true);
		}
		
		
		
		/// <summary>
		/// プレゼントのアイテム受取(ALL)
		/// </summary>
		IEnumerator GetPresentAll (){
			//現在絞り込んでいるプレゼントを受け取る
			LocalData.PresentFilterData filterData = SingletonMonoBehaviour<LocalData>.instance.presentFilterData;
			// This filter computation matches LoadPresentData line for line. The two must stay in
			// step so that claim-all takes exactly the filtered, sorted set the list shows.
			int time_filter = GetLimitFilterFromLimitType((PresentDefine.eLimitType)(int)filterData.limitType);
			int type_filter = GetFilterCategoryFromCategory((PresentDefine.eFilterCategory)(int)filterData.filterCategory);
			int attr_info = 0;
			int rare_info = 0;
			int add_value = 1;
			if (!_filterPopup.isNormalFilter) {
				type_filter = 6;
				for (int i = 0; i < 3; i++) {
					PresentDefine.eIdolFilterType type = (PresentDefine.eIdolFilterType)(PresentDefine.eIdolFilterType.ATTR_CUTE + i);
					if (_filterPopup.IsFilterOn(type)) {
						attr_info += add_value;
					}
					add_value *= 2;
				}
				add_value = 1;
				for (int i = 0; i < 4; i++) {
					PresentDefine.eIdolFilterType type = (PresentDefine.eIdolFilterType)(PresentDefine.eIdolFilterType.RARELITY_N + i);
					if (_filterPopup.IsFilterOn(type)) {
						rare_info += add_value;
					}
					add_value *= 2;
				}
			}
			int desc_flag = 0;
			if (this._sortNewOrder) {
				desc_flag = (int)NetworkDefine.PresentSortFlag.NewOrder;
			} else {
				desc_flag = (int)NetworkDefine.PresentSortFlag.OldOrder;
			}

			PresentReceiveAllTask task = new PresentReceiveAllTask(CallbackDeniedType);
			// No page number is sent, unlike the list request. The filters and sort order alone
			// choose what is claimed.
			task.SetParameter(time_filter, type_filter, attr_info, rare_info, desc_flag);
			// ローカルのリストを更新するため呼んでるだけでリセットしない
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessReceiveAll,CallbackFail,CallbackError));
		}

		//プレゼント受取読み込み成功
		private void CallbackSuccessReceiveAll(NetworkTask.ResultCode result){
				// Runs the rest as a coroutine so it can wait for the list reload before building
				// the result popup.
				StartCoroutine(CoroutineSuccessReceiveAll());
		}

		/// <summary>
		/// プレゼント受取コルーチン
		/// </summary>
		/// <returns>The success receive all.</returns>
		private IEnumerator  CoroutineSuccessReceiveAll(){
			// Resetting the page and page id before the reload makes the following request ask for
			// page 1. The history page counter is not touched.
			this._nowPage = 1;
			this._showPageID = UnityEngine.Random.Range(0, 100000000);

			//全て受け取ったのでリストを更新
			yield return StartCoroutine (LoadPresentData (true));//再表示


			if(SingletonMonoBehaviour<WorkDataManager>.instance.presentData.getPresentList.Count > 0){
				//プレゼントを受け取ったポップアップの表示
				Popup popup = this._instanceGetResultAllItemPopupDialog.GetComponent<Popup>();
				popup.height = 393f;
				popup.buttonType = Popup.eButtonType.OK;
				EventDelegate edOk = new EventDelegate(this,"CloseGetAllResultPopup");
				edOk.parameters[0].value = _instanceGetResultAllItemPopupDialog;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, edOk);
				
				//受けとったアイテム情報を表示
				GetResultAllItemPopupDialog getResultAllItemPopupDialog = this._instanceGetResultAllItemPopupDialog.GetComponent<GetResultAllItemPopupDialog>();
				getResultAllItemPopupDialog._titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0008);
				getResultAllItemPopupDialog._infoLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0009);

				int numMoney 		= 0; // ゼニー
				int numFriendPoint	= 0; // フリーポイント
				int numJewel 		= 0; // ジュエル
				int numItem 		= 0; // アイテム
				int numCard 		= 0; // アイドルカード
				int numRoomItem 	= 0; // ルームアイテム
				int numEmblem		= 0; // エンブレム

				List<WorkPresentData.PresentData> getPresentList = SingletonMonoBehaviour<WorkDataManager> .instance.presentData.getPresentList;
				// Counts are summed per category, with free and charge jewels in one total. For
				// example, Zeny 500, FreeJewel 10, ChargeJewel 5 and one card give numMoney 500,
				// numJewel 15 and numCard 1.
				for(int i = 0; i < getPresentList.Count; i++){
					if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.Zeny){
						numMoney += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.FriendPoint){
						numFriendPoint += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.FreeJewel){
						numJewel += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.ChargeJewel){
						numJewel += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.ItemModeless){
						numItem += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.Card){
						numCard += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.RoomItemModeless){
						numRoomItem += (int)getPresentList[i].rewardCount;
					}
					else if ((int)getPresentList[i].rewardType == (int)PresentDefine.eRewardType.Emblem){
						numEmblem += (int)getPresentList[i].rewardCount;
					}
				}
				
				// Lines are added in a fixed order, and categories with a zero total are left out.
				// Each line ends with "\n", so the text has a trailing newline.
				string strText = string.Empty;
				if(numMoney > 0){
					string moneyStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
					strText += string.Format(moneyStr, numMoney);
					strText += "\n";
				}
				if(numFriendPoint > 0){
					string friendStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
					strText += string.Format(friendStr, numFriendPoint);
					strText += "\n";
				}
				if(numJewel > 0){
					string jewelStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
					strText += string.Format(jewelStr, numJewel);
					strText += "\n";
				}
				if(numItem > 0){
					string jewelStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0040);
					strText += string.Format(jewelStr, numItem);
					strText += "\n";
				}
				if(numCard > 0){
					string cardStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0041);
					strText += string.Format(cardStr, numCard);
					strText += "\n";
				}
				if(numRoomItem > 0){
					string roomItemStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0042);
					strText += string.Format(roomItemStr, numRoomItem);
					strText += "\n";
				}
				if(numEmblem > 0){
					string emeblemStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0053);
					strText += string.Format(emeblemStr, numEmblem);
					strText += "\n";
				}
				getResultAllItemPopupDialog._presntLabel.text = strText;
				
				//各アイテムの加算処理は-ApiWebRequest内で行われている-
				
				//ヘッダーの受取り量 更新
				SingletonMonoBehaviour<SceneManager>.instance.SetHeaderUserDataUpdate();
				SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
				popup.Open();
			}
		}
		

		
		/// <summary>
		/// ラップスクロールリストの高さを再構成
		/// </summary>
		/// <param name="isResetPos">If set to <c>true</c> is reset position.</param>
		public void ResetScrollView(bool isResetPos = true){
			// The row count comes from the bound dictionary. isResetPos chooses between jumping to
			// the top and keeping the current scroll position.
			this._wrapScrollManager.RecreateScrollView(this._presentDataDictionary.Count, isResetPos);

			if (_presentDataDictionary.Count == 0) {
				//_presentDataDictionaryの中がなければプレゼント無しを表示
				_noPresentText.gameObject.SetActive (true);
				// The empty text depends on the view: Present0017 for claimable presents and
				// Present0045 for history.
				if ((int)this._presentListType == (int)PresentList.PresentListType.GetPresent) {
					this._noPresentText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0017);
				} else {
					this._noPresentText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0045);
				}
				//2016/02/08 e リーク対応
				//	"全て受け取る"ボタンはプレゼント0件ならグレー表示させる
				this._buttonGetAllPresent.isEnabled = false;
			} else {
				this._noPresentText.gameObject.SetActive(false);
				//2016/02/08 e リーク対応
				//	"全て受け取る"ボタンはプレゼント0件ならグレー表示させる
				this._buttonGetAllPresent.isEnabled = true;
			}

			// Every rebuild re-enables claims. This is how a single claim or claim-all becomes
			// possible again after its reload.
			_isActive = true;
		}
		
		
		/// <summary>
		/// ラップスクロールリストの個別に初期化する情報
		/// </summary>
		/// <param name="plate">Plate.</param>
		private void InitPlate(GameObject plate){
			PresentListPlate present = plate.GetComponent<PresentListPlate>();
			// Each plate gets SetOpenIdolDetall as its detail callback and a reference back to
			// this list through Init.
			present.PresentDetailCallback = SetOpenIdolDetall;
			present.Init(this._presentListType,this);
		}
		/// <summary>
		/// ラップスクロールリストの各要素の個別データ
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="index">Index.</param>
		private void SetPlateData(GameObject obj, int index){
			if ((int)this._presentListType == (int)PresentList.PresentListType.GetPresent) {
				//表示する一番下のアイテムならここでWebAquestして、次ページのデータをリストに追加
				if (!_isEndPage && index >= _presentDataDictionary.Count - 1) {
					if(!_isLoading){
						StartCoroutine (LoadPresentData(false));
					}
				}
			} else {
				//表示する一番下のアイテムならここでWebAquestして、次ページのデータをリストに追加
				if (!_isEndPageHistory && index >= _presentDataDictionary.Count - 1) {
					if(!_isLoading){
						StartCoroutine (LoadPresentLog(false));
					}
				}
			}
			
			// Row data is bound after any load is started, so the plate shows the current entry
			// while the next page is still in flight.
			PresentListPlate present = obj.GetComponent<PresentListPlate>();
			present.SetPresentData(index);
		}
		
		
		
		//ボタンが押された場合の処理
		public void OnButtonPressed (GameObject button)
		{
			// Routing uses the button GameObject's name, so renaming a button in the scene stops
			// its case from matching.
			switch (button.name) {
			case "GetPresentButton":
				//プレゼントのアイテムを一つ受け取る
				if(_isActive  && !_isIdolActive) {
					// Cleared before the coroutine starts, so a second tap is ignored until
					// ResetScrollView or the denial popup's close sets it back to true.
					_isActive = false;
					// The present id and name come from the plate that contains the pressed
					// button.
					PresentListPlate presentListPlate = button.transform.GetComponentInParent<PresentListPlate>();
					StartCoroutine(GetPresent(presentListPlate._presentId, presentListPlate._presentNameStr));
				}
				break;
			case "GetAllPresentButton":
				//プレゼントのアイテムを全て受け取る
				Popup popup = this._instanceGetAllItemPopupDialog.GetComponent<Popup>();
				popup.height = 319f;
				popup.buttonType = Popup.eButtonType.OK_CANCEL;
				EventDelegate edClose = new EventDelegate(this,"CloseGetAllPopup");
				edClose.parameters[0].value = _instanceGetAllItemPopupDialog;
				// FIRST closes the confirmation and SECOND confirms through OkGetAllPopup. Both
				// receive the dialog object.
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, edClose);
				EventDelegate edOk = new EventDelegate(this,"OkGetAllPopup");
				edOk.parameters[0].value = _instanceGetAllItemPopupDialog;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, edOk);
				this._instanceGetAllItemPopupDialog.GetComponent<GetAllItemPopupDialog>()._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0008);
				UILabel labelComment = this._instanceGetAllItemPopupDialog.GetComponent<GetAllItemPopupDialog>()._labelComment;
				// The confirmation text follows the current sort: Present0028 for newest-first and
				// Present0027 otherwise. Both receive "100".
				if (this._sortNewOrder) {
					labelComment.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0028),MAX_GET_ALL_PRESENT_NUM.ToString());
				} else {
					labelComment.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0027),MAX_GET_ALL_PRESENT_NUM.ToString());
				}
				popup.Open();
				break;
			case "PresentLogButton":
				//プレゼントの取得履歴画面に遷移
				transform.GetComponentInParent<ViewBaseWithInOut>().ChangeView(StageSceneDefine.eViewId.Present_Log);
				break;
			case "PresentListButton":
				//プレゼントの送られてきたもの一覧に遷移
				transform.GetComponentInParent<ViewBaseWithInOut>().ChangeView(StageSceneDefine.eViewId.Present_Get);
				break;
			case "SortButton":
				//プレゼントフィルター画面を表示
				Popup popupFilter = this._instancePresentFilterPopupDialog.GetComponent<Popup>();
				popupFilter.height = 593f;
				popupFilter.buttonType = Popup.eButtonType.DECIDE_CANCEL;
				EventDelegate edCloseFilterPopup = new EventDelegate(this,"CloseSortPopup");
				edCloseFilterPopup.parameters[0].value = _instancePresentFilterPopupDialog;
				popupFilter.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, edCloseFilterPopup);
				EventDelegate edOkFilterPopup = new EventDelegate(this,"DecideSortPopup");
				edOkFilterPopup.parameters[0].value = _instancePresentFilterPopupDialog;
				popupFilter.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, edOkFilterPopup);
				// The filter dialog is re-initialised on every open before it is shown.
				_instancePresentFilterPopupDialog.GetComponent<PresentFilterPopupDialog>().Init ();
				popupFilter.Open();
				break;
			case "OrderButton":
				//ソート パターンを変更
				this._sortNewOrder = !(this._sortNewOrder);
				if (_sortNewOrder) {
					this._labelSortOrder.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0081);
				} else {
					this._labelSortOrder.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0082);
				}
				ResetPresentData();
				break;
			case "DebugModeButton":
				// Uses Application.LoadLevel to switch to the scene named "PresentTest".
				Application.LoadLevel("PresentTest");
				break;
			}
		}


		//フィルター用メソッド
		public void CloseSortPopup(GameObject dialogObj){
			dialogObj.GetComponent<Popup>().Close();
		}

		//フィルター決定
		public void DecideSortPopup(GameObject dialogObj){
			// The dialog is closed first, and its choices are read afterwards from the same
			// component.
			dialogObj.GetComponent<Popup>().Close();

			PresentFilterPopupDialog popup = dialogObj.GetComponent<PresentFilterPopupDialog>();

			popup.UpdateBaseInfo();
			// The choices are written into the LocalData filter object that LoadPresentData and
			// GetPresentAll read when they build each request. They must be written before
			// ResetPresentData runs.
			LocalData.PresentFilterData filterData = SingletonMonoBehaviour<LocalData>.instance.presentFilterData;
			filterData.limitType = (int)popup.GetLimitType();
			filterData.filterCategory = (int)popup.GetSetFilterCategory();

			if (popup.isNormalFilter) {
				filterData.filterType = (int)LocalData.PresentFilterData.FilterType.NORMAL;
			} else {
				filterData.filterType = (int)LocalData.PresentFilterData.FilterType.IDOL;
			}
			// Copies nine flags indexed by enum values 0 to 8, so isFilterEnable must hold at
			// least nine entries.
			for (int i = 0; i < 9; i++) {
				if (popup.IsFilterOn((PresentDefine.eIdolFilterType)i)){
					filterData.isFilterEnable[i] = true;
				} else {
					filterData.isFilterEnable[i] = false;
				}
			}
			
			filterData.Save();
			ResetPresentData();
			UpdateFilterButtonText();
		}
		
		//プレゼント全て受け取りポップアップの関係
		public void CloseGetAllPopup(GameObject dialogObj){
			dialogObj.GetComponent<Popup>().Close();
		}
		//プレゼント全て受け取り確定で受け取り内容に変更
		public void OkGetAllPopup(GameObject dialogObj){
			// When _isActive is false the confirmation stays open and nothing is sent. Otherwise
			// claims are locked before the batch starts.
			if(_isActive){
				this._isActive = false;
				StartCoroutine(GetPresentAll());
				dialogObj.GetComponent<Popup>().Close();
			}
		}
		
		//プレゼント受取結果
		//1件のみ
		public void CloseGetResultPopup(GameObject dialogObj){
			dialogObj.GetComponent<Popup>().Close();
		}
		//複数件の場合
		public void CloseGetAllResultPopup(GameObject dialogObj){
			dialogObj.GetComponent<Popup>().Close();
		}


		/// <summary>
		/// 指定した絞込み設定に対応した値を返す
		/// </summary>
		/// <returns>The limit filter from limit type.</returns>
		/// <param name="type">Type.</param>
		private int GetLimitFilterFromLimitType(PresentDefine.eLimitType type) {
			// Limited maps to 1, Unlimited to 2, and any other value maps to 0.
			int result;
			switch (type) {
				case PresentDefine.eLimitType.Limited:
					result = 1;
					break;
				case PresentDefine.eLimitType.Unlimited:
					result = 2;
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}

		/// <summary>
		/// 指定した絞込み設定に対応した値を返す
		/// </summary>
		/// <returns>The filter category from category.</returns>
		/// <param name="category">Category.</param>
		private int GetFilterCategoryFromCategory(PresentDefine.eFilterCategory category) {
			// Money maps to 1, Item to 5, Idol to 6 and Other to 99; any other category maps to 0.
			// In idol filter mode the callers replace the result with 6.
			int result;
			switch (category) {
			case PresentDefine.eFilterCategory.Money:
				result = 1;
				break;
			case PresentDefine.eFilterCategory.Item:
				result = 5;
				break;
			case PresentDefine.eFilterCategory.Idol:
				result = 6;
				break;
			case PresentDefine.eFilterCategory.Other:
				result = 99;
				break;
			default:
				result = 0;
				break;
			}
			return result;
		}

		/// <summary>
		/// ソートボタンのテキストを更新
		/// </summary>
		private void UpdateFilterButtonText() {
			// In idol filter mode the label uses the same text as the Idol category. A category
			// outside the five cases leaves the label unchanged.
			if (_filterPopup.isNormalFilter) {
				switch (_filterPopup.GetFilterCategory()) {
				case PresentDefine.eFilterCategory.All:
					_labelFilterButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0012);
					break;
				case PresentDefine.eFilterCategory.Idol:
					_labelFilterButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0034);
					break;
				case PresentDefine.eFilterCategory.Item:
					_labelFilterButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0024);
					break;
				case PresentDefine.eFilterCategory.Money:
					_labelFilterButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0025);
					break;
				case PresentDefine.eFilterCategory.Other:
					_labelFilterButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0026);
					break;
				}
			} else {
				_labelFilterButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (StaticText.TextId.Present0034);
			}
		}

		/// <summary>
		/// 選択したアイドルの詳細表示用データをダウンロードして
		/// 詳細表示処理に移る
		/// </summary>
		public void SetOpenIdolDetall(int cardId,int index){
			
			// Blocked while a claim is pending or a detail popup is open. Setting _isIdolActive
			// also blocks single claims until PopupCancelCallback clears it.
			if (!_isActive || _isIdolActive)
				return;
			
			// ビュー遷移が出来るので以後みんな入らないように
			_isIdolActive = true;
			
			// Two texture requests for the same card, differing only in the last argument, run one
			// after the other. The voice download and OpenIdolDetail follow only after both
			// complete.
			this._memberCardDownloadManager.SetDownloadAndLoadTexture(cardId,()=>{
				this._memberCardDownloadManager.SetDownloadAndLoadTexture(cardId,()=>{
					
					// ボイスダウンロード
					this._memberCardDownloadManager.DownloadVoiceData(cardId,()=>{
						OpenIdolDetail (index);
					});
				},4);
			},2);
		}
		
		/// <summary>
		/// 選択したアイドルの詳細（お渡し会）画面を開く
		/// </summary>
		/// <param name="index">Index.</param>
		public void OpenIdolDetail(int index){
			_popupIdolDetail.CreateDetailFrame(GetComponent<MemberCardDownloadManager>(),GameDefine.eLeaderSkillDisplay.Normal);
			
			_popupIdolDetail.VisibleRightPanel(true);
			
			//ポップアップを表示
			WorkPresentData.PresentData data;
			// The row index is the lookup key, and the result comes back through out.
			this._presentDataDictionary.TryGetValue(index,out data);
			// A temporary card is built from the present's reward fields, so the detail shows the
			// gifted card's exp, skill level, step and love.
			WorkCardData.CardData cardData = new WorkCardData.CardData();
			cardData.SetCardId((int)data.rewardId);
			cardData.exp = data.rewardExp;//Exp;
			cardData.SetLiveSkillLevel((int)data.rewardSkillLevel);//SkillLevel;
			cardData.step = data.rewardStep;//Step;
			cardData.love = data.rewardLove;
			
			_popupIdolDetail.SetCardData(cardData,null,null,true,false,null);
			this._idolPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, new EventDelegate(this, "PopupCancelCallback"));
			// The cancel handler is also registered with BootPresentList, and PopupCancelCallback
			// removes it again with DelDelegate.
			this._parentObject.GetComponent<BootPresentList>().AddDelegate(new EventDelegate(this, "PopupCancelCallback"));
			this._idolPopup.SetCallbackFuncAfterOpningPopup(() => {
				_popupIdolDetail.VisibleRightPanel(true);
			});
			this._idolPopup.SetCallbackFuncAfterClosingPopup(() => {
				
				// ボイス停止
				if(SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice()){
					SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				}
				this._idolPopup.Close();
			});
			
			// The right panel is hidden while the popup opens, and the after-opening callback
			// shows it again.
			_popupIdolDetail.VisibleRightPanel(false);
			this._idolPopup.Open();
		}
		
		//ポップアップの解除
		private void PopupCancelCallback(){
			
			// アイドル型表示の解除
			_isIdolActive = false;
			
			// ポップアップを渡しているのでポップアップが出来たときの
			// ポップアップを離すための通知だよね
			this._parentObject.GetComponent<BootPresentList>().DelDelegate();
			
			// ボイス停止
			if(SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice()){
				// Before this point _isIdolActive has been cleared and the delegate added in
				// OpenIdolDetail has been removed, so claims and detail opens work again once the
				// popup closes.
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			
			this._idolPopup.Close();
		}

		delegate void CallbackPresentListInit();
		/// <summary>
		/// Bound to BootPresentList.CallbackPresentListInit in Init and invoked only from the first
		/// reset-load success.
		/// </summary>
		private CallbackPresentListInit _callbackPresentListInit;
		private bool _initializing;
		/// <summary>
		/// Created once in Init under _parentObject with height 603 and a close button, and reused
		/// for every idol detail.
		/// </summary>
		private Popup _idolPopup;
		private PresentFilterPopupDialog _filterPopup;
		private MemberPopupIdolDetail _popupIdolDetail;
		private GameObject _parentObject;
	}
}
