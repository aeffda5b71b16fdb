/*
 * Runs a friend-list screen. On start it positions the header buttons, takes the shared friend
 * list, builds its popups and queues card-icon, emblem and atlas bundles for the scene loader.
 * When loading ends it swaps in the friend atlas and builds a recycling scroll list whose plates
 * are filled from the sorted list. Plate and popup callbacks drive sorting, the
 * ascending/descending toggle, sending a short comment through a network task, opening a profile
 * and a card detail popup. The shared _isActive flag blocks taps and the OS back key while a send
 * or view change is under way.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cute;

namespace Stage
{
	/// <summary>
	/// Derived screens can override GetList, SetFriendData, SetTitleBar, InitScrollView,
	/// CreatePopup and the plate callbacks. OnPushSortPopupDecisionButton and SetTitleBar do
	/// nothing in this class.
	/// </summary>
	public class FriendListBase : ViewBaseWithInOut
	{
		/// <summary>
		/// NONE is the default argument of SortFriendList and matches no sort case. When there are
		/// friends, that call leaves the order alone but still resets plate positions.
		/// </summary>
		public enum eSortType : int
		{
			NONE = 0,
			USER_LEVEL,
			LAST_LOGIN,
			CREATE_DATE,
			APPRY_DATE,
			PRP,
		}

		private const StaticText.TextId SORT_BUTTON_LEVEL = StaticText.TextId.Friend0047;
		private const StaticText.TextId SORT_BUTTON_LOGIN = StaticText.TextId.Friend0048;
		private const StaticText.TextId SORT_BUTTON_DATE  = StaticText.TextId.Friend0049;
		private const StaticText.TextId SORT_BUTTON_APPLY_DATE = StaticText.TextId.Friend0050;
		private const StaticText.TextId SORT_BUTTON_PRP   = StaticText.TextId.Friend0051;
		private const StaticText.TextId ORDER_BUTTON_ASC  = StaticText.TextId.Friend0052;
		private const StaticText.TextId ORDER_BUTTON_DESC = StaticText.TextId.Friend0053;

		/// <summary>
		/// Pads both numbers to three digits, so 7 friends out of a maximum of 100 shows as
		/// "007/100".
		/// </summary>
		private const string FRIEND_NUMBER_FORMAT = "{0:000}/{1:000}";

		/// <summary>
		/// X position given to _buttonParent when the name-card button is shown on the Friend_List
		/// view; otherwise the group is put back at the origin.
		/// </summary>
		private const float BUTTON_POS_250_X = -198f;
		private const StaticText.TextId TITLE_BUTTON_NAMECARD  = StaticText.TextId.Friend0077;
		
		/// <summary>
		/// SetFriendData in this class assigns TempData.friendTempList itself, which is a
		/// reference, so sorting here also reorders that shared list. OnPressIdleIcon indexes
		/// friendTempList directly and relies on this.
		/// </summary>
		protected List<TempData.FriendTempData> _tempFriendDataList;

		[SerializeField] protected FriendListPopupManager _popupManager = null;

		[SerializeField] protected WrapScrollManager _scrollManager = null;
		[SerializeField] private UILabel _labelSortButton = null;
		[SerializeField] private UILabel _labelOrderButton = null;
		[SerializeField] protected UILabel _labelNoFrien = null;
		
		[SerializeField] protected GameObject _friendNumberNode = null;
		[SerializeField] protected UILabel _labelFriendNumber = null;
		
		/// <summary>
		/// Objects switched off and back on in SetAssetBundleToAtlas so their sprites pick up the
		/// new atlas material.
		/// </summary>
		[SerializeField] protected GameObject[] _UISpritesObject = null;
		
		public UIAtlas _commonAtlas = null;
		public UIAtlas _friendAtlas = null;

		/// <summary>
		/// Maps each recycled scroll clone to its FriendPlate. Each clone is added once in
		/// InitPlate; a second Add for the same clone throws. PlateSetData looks clones up here, so
		/// a clone that never went through InitPlate throws KeyNotFoundException.
		/// </summary>
		protected Dictionary<GameObject, FriendPlate> _plate = new Dictionary<GameObject, FriendPlate>();

		/// <summary>
		/// Comment popup kept across the asynchronous send so that the success and result callbacks
		/// can close it.
		/// </summary>
		protected Popup _closePopupTemp = null;
		
		protected bool _isReload	 = false;
		/// <summary>
		/// Input gate: it is cleared when a comment send starts or a plate opens a profile, and set
		/// again after the comment popup closes.
		/// </summary>
		protected bool _isActive = true;

		/// <summary>
		/// Small card-icon bundle names already queued, with no duplicates. FinishLoadFadeIn
		/// releases all of them.
		/// </summary>
		protected List<string> cardList = new List<string>();

		[SerializeField] protected StageButton2D	_sortButton = null;
		[SerializeField] protected StageButton2D	_orderButton = null;
		[SerializeField] protected GameObject		_buttonParent = null;

		[SerializeField] protected StageButton2D	_nameCardButton = null;
		[SerializeField] protected UILabel			_labelNameCard = null;

		/// <summary>
		/// False means descending, which is the starting order; OnPushOrderButton flips it.
		/// </summary>
		private bool _isAscOrder = false;
		protected eSortType _sortType = eSortType.NONE;

		/// <summary>
		/// Card ids whose large image, petit image and voice assets were downloaded for the detail
		/// popup. Each id is downloaded once, and FinishLoadFadeIn releases the assets for every id
		/// listed.
		/// </summary>
		private List<int> _idleDetailList = new List<int>();
		/// <summary>
		/// Set once the friend list is non-empty and never cleared here; it decides whether
		/// FinishLoadFadeIn also unloads the card icon atlas.
		/// </summary>
		private bool _isCardLoad = false;

		/// <summary>
		/// Comment input field. It is disabled while a send is in flight and re-enabled once the
		/// popup has closed.
		/// </summary>
		private UIInput	_tempUIinput = null;

		public WrapScrollManager scrollManager
		{
			get
			{
				return _scrollManager;
			}
		}

		public eSortType sortType
		{
			get
			{
				return _sortType;
			}
		}

		private void Start()
		{
			// Base initialisation runs before GetList, which starts the resource loading.
			Init();

			GetList();
		}

		/// <summary>
		/// Goes straight to InitFriend here; a derived screen can fetch its list first.
		/// </summary>
		protected virtual void GetList()
		{
			InitFriend();
		}

		/// <summary>
		/// フレンド画面初期化処理
		/// </summary>
		protected virtual void InitFriend()
		{
			// The name-card button layout is only applied on the Friend_List view. CheckEnableV250
			// runs before NameCardDefine.VER_250_ENABLE is read.
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Friend_List)
			{
				SingletonMonoBehaviour<TempData>.instance.nameCardTempData.CheckEnableV250();
				if(NameCardDefine.VER_250_ENABLE)
				{
					Vector3 pos = _buttonParent.transform.localPosition;
					pos.x = BUTTON_POS_250_X;
					_buttonParent.transform.localPosition = pos;

					_labelNameCard.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BUTTON_NAMECARD);
					_nameCardButton.gameObject.SetActive(true);
				}
				else
				{
					_buttonParent.transform.localPosition = Vector3.zero;
					_nameCardButton.gameObject.SetActive(false);
				}
			}
			// Set before CreateList so that plates filled while the list is created already get
			// USER_LEVEL.
			_sortType = eSortType.USER_LEVEL;
			SetTitleBar();
				
			SetFriendData();
			CreatePopup();

			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_friend.unity3d");

			TempData tempdata = SingletonMonoBehaviour<TempData>.instance;
			// Queues one small icon bundle per distinct card id; card 123 gives
			// "card_000123_s.unity3d". The Contains check keeps repeats out of both cardList and
			// the loader.
			for (int i = 0; i < tempdata.friendTempList.Count; i++)
			{
				string assetbundleName = string.Format("card_{0:000000}_s.unity3d", tempdata.friendTempList[i].cardData.GetCardId());
				if (!cardList.Contains(assetbundleName))
				{
					cardList.Add(assetbundleName);
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(assetbundleName);
				}
			}

			EmblemDownloadManager emblemManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			// prepareLoad is called before the emblems are added. The collected loadAssetNameList
			// then goes to the scene loader, and StartLoad comes last so that every queued name is
			// included.
			emblemManager.prepareLoad(EmblemDefine.IconSize.Size_S);
			for (int i = 0; i < tempdata.friendTempList.Count; i++)
			{
				emblemManager.AddLoadEmblem((int)tempdata.friendTempList[i].emblemId, EmblemDefine.IconSize.Size_S);
			}
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources(emblemManager.loadAssetNameList);

			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();

		}

		public override void FinishLoad()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Friend/Friend", () =>
			{
				// アトラス貼り替え時に文字が消えたことがある & 画面表示もぼやけた気がするので画面オブジェクト再構築
				gameObject.SetActive(false);
				gameObject.SetActive(true);

				// The scroll list is only built inside the atlas callback, after the friend atlas
				// is ready.
				AfterFinishLoad();
			}, null, true);
		}

		private void LoadEmblem()
		{
		}

		/// <summary>
		/// Unloads the friend, detail and member atlases, plus the card icon atlas only if any
		/// friend was listed. Then, per id in _idleDetailList, it unloads three assets: id 5 gives
		/// "card_000005_l.unity3d", "card_petit_000005.unity3d" and "v/card_5.acb". Every icon
		/// bundle in cardList goes too, and the base runs last.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			List<string> resourceName = new List<string>();
			resourceName.Add("Atlas/Friend/Friend");
			resourceName.Add("Atlas/Detail/Detail");
			resourceName.Add("Atlas/Member/Member");
			if (_isCardLoad)
			{
				resourceName.Add("Atlas/CardIconCommon/CardIconCommon");
			}
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(resourceName);

			List<string> unloadResource = new List<string>();
			for (int i = 0; i < _idleDetailList.Count; i++)
			{
				int cardId = _idleDetailList[i];
				unloadResource.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
				unloadResource.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
				unloadResource.Add(string.Format("v/card_{0}.acb", cardId));
			}
			unloadResource.AddRange(cardList);

			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(unloadResource);

			base.FinishLoadFadeIn();
		}

		private void AfterFinishLoad()
		{
			InitScrollView();

			// The scene fade-out starts half a second after the scroll list is built.
			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();

			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
		}

		/*!
		 * @brief AssetBundleで事前ロードしてあるデフォルトのアトラスを参照させる。
		 */
		private IEnumerator SetAssetBundleToAtlas(Action callback)
		{
			// A material is only loaded when the atlas has none, so a repeat run does not load it
			// again.
			if (_commonAtlas.spriteMaterial == null)
			{
				Material assetbundleMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>("Atlas/CommonNew/CommonAtlas1", true, false);
				_commonAtlas.spriteMaterial = assetbundleMaterial;
			}
			if (_friendAtlas.spriteMaterial == null)
			{
				Material assetbundleMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>("Atlas/Friend/Friend", true, false);
				_friendAtlas.spriteMaterial = assetbundleMaterial;
			}

			//UI SpriteのUIAtlasを変更するため、オブジェクトのOFF/ONを行う。これをしないとアトラス変更後もUIが表示されない。
			for (int i = 0; i < _UISpritesObject.Length; i++)
			{
				_UISpritesObject[i].SetActive(false);
			}
			
			//1F（1frame）待つ
			yield return null;
			
			for (int i = 0; i < _UISpritesObject.Length; i++)
			{
				_UISpritesObject[i].SetActive(true);
			}

			// The callback is optional and runs after the objects are back on.
			if (callback != null)
				callback();
		}

		//フレンドを再作成
		protected void Reload()
		{
			// Refreshes the data and counter first. Only icon bundles not already in cardList are
			// downloaded, together with the emblems. When nothing needs downloading, the list is
			// rebuilt at once.
			SetFriendData();

			EmblemDownloadManager emblemManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			emblemManager.prepareLoad(EmblemDefine.IconSize.Size_S);

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			List<string> downloadList = new List<string>();
			for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.friendTempList.Count; i++)
			{
				string assetbundleName = string.Format("card_{0:000000}_s.unity3d", tempData.friendTempList[i].cardData.GetCardId());
				if (!cardList.Contains(assetbundleName))
				{
					cardList.Add(assetbundleName);
					downloadList.Add(assetbundleName);
				}
				emblemManager.AddLoadEmblem((int)tempData.friendTempList[i].emblemId, EmblemDefine.IconSize.Size_S);
			}
			if (emblemManager.loadAssetNameList.Count > 0)
			{
				downloadList.AddRange(emblemManager.loadAssetNameList);
			}

			if (downloadList.Count > 0)
			{
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(downloadList, ReloadScrollView, true, false));
			}
			else
			{
				ReloadScrollView();
			}
		}

		/// <summary>
		/// ScrollViewを再作成
		/// </summary>
		protected void ReloadScrollView()
		{
			// Rebuilds the list for the new count, then reapplies the current sort type and
			// direction and toggles the empty label. Unlike InitScrollView, it leaves the enabled
			// state of the sort, order and name-card buttons unchanged.
			_scrollManager.RecreateScrollView(_tempFriendDataList.Count, true, ()=>
			{
				SortFriendList(_sortType);

				if(_tempFriendDataList.Count <= 0)
				{
					_labelNoFrien.enabled = true;
				}
				else
				{
					_labelNoFrien.enabled = false;
				}
			}, false);
		}

		protected virtual void SetFriendData()
		{
			_tempFriendDataList = SingletonMonoBehaviour<TempData>.instance.friendTempList;
			if (_tempFriendDataList.Count > 0)
			{
				_isCardLoad = true;
			}

			if(_labelFriendNumber != null)
			{
				// With 12 friends out of 50 this shows "012/050".
				_labelFriendNumber.text = string.Format(FRIEND_NUMBER_FORMAT,
				                                        SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.friendNum,
				                                        SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.friendMax);
			}
		}

		private IEnumerator StartFriendCommentSendApi(string comment, Popup popup)
		{
			// Does nothing while _isActive is false, so a second press during a send does not
			// start another one.
			if(_isActive)
			{
				_isActive = false;
				if (_tempUIinput != null)
				{
					_tempUIinput.enabled = false;
				}
				_closePopupTemp = popup;
				
				FriendCommentSendTask task = new FriendCommentSendTask();
				// The friend is the one stored in selectFriendTemp by OnPushCommentButton.
				int friend_id = (int)SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id;
				task.SetParameter(friend_id, comment);

				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessCommentSendApi, CallbackFailureCommentSendApi, CallbackResultCommentSendApi));
			}
		}

		private void CallbackSuccessCommentSendApi(NetworkTask.ResultCode result)
		{
			// On success the saved comment popup is closed and the confirmation popup follows.
			FriendCommentSendApiComplate(_closePopupTemp);
		}

		private void CallbackFailureCommentSendApi(NetworkTask.ResultCode error)
		{

		}

		private void CallbackResultCommentSendApi(int code)
		{
			// Closes the comment popup first; after it has closed, the input is re-enabled, the
			// error popup for the returned code opens and this one-shot callback removes itself.
			_closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
			{
				_isActive = true;
				if (_tempUIinput != null)
				{
					_tempUIinput.enabled = true;
				}
				_popupManager.OpenErrorResultPopup(code, null);
				_closePopupTemp.RemoveCallbackFuncAfterClosingPopup();
			});
			_closePopupTemp.Close();
		}

		protected virtual int GetFriendNumber()
		{
			// SortFriendList uses this count to skip sorting an empty list.
			return _tempFriendDataList.Count;
		}

		protected virtual void SetTitleBar()
		{
		}

		protected virtual void InitScrollView()
		{
			// InitPlate runs once per clone and PlateSetData for each data index shown. With no
			// friends every button is disabled. With friends, the name-card button is enabled only
			// when the created flag is 1 and the apply list has entries. _orderButton is assumed
			// set whenever _sortButton is.
			_scrollManager.CreateList(_tempFriendDataList.Count, InitPlate, PlateSetData);

			if(_tempFriendDataList.Count <= 0)
			{
				_labelNoFrien.enabled = true;
				if(_sortButton != null)
				{
					_sortButton.isEnabled = false;
					_orderButton.isEnabled = false;
					if(_nameCardButton != null)
					{
						_nameCardButton.isEnabled = false;
					}
				}
			}
			else
			{
				_labelNoFrien.enabled = false;
				if(_sortButton != null)
				{
					_sortButton.isEnabled = true;
					_orderButton.isEnabled = true;
					if(_nameCardButton != null)
					{
						if(SingletonMonoBehaviour<TempData>.instance.friendTopTemp._nameCardCreatedFlag == 1)
						{
							_nameCardButton.isEnabled = SingletonMonoBehaviour<TempData>.instance.nameCardAllApply.IsExistList();
						}
						else
						{
							_nameCardButton.isEnabled = false;
						}
					}
				}
			}

			//	表示ソートを反映
			SortFriendList(eSortType.USER_LEVEL);
		}

		protected virtual void CreatePopup()
		{
			// Each popup binds its handlers by method-name strings through EventDelegate, so a
			// renamed handler would no longer be found.
			CreateSortPopup();
			CreateCommentPopup();
			CreateCommentPopupError();
			CreateCommentPopupBlankError();
			CreatePopupLabelOnlyS();
			CreateIdleDetailPopup();
		}

		protected virtual void InitPlate(GameObject clone)
		{
			FriendPlate plate = clone.GetComponent<FriendPlate>();
			plate.Init(_scrollManager.GetScrollView(), this);
			
			SetCallBackFriendPlate(plate);
			
			_plate.Add(clone, plate);
		}

		protected virtual void SetCallBackFriendPlate(FriendPlate friendPlate)
		{
			EventDelegate pushCommentButton = new EventDelegate(this, "OnPushCommentButton");
			// The first delegate parameter is set to this plate, so the handler receives the plate
			// that was pressed.
			pushCommentButton.parameters[0].value = friendPlate;
			friendPlate.SetCallBackFuncForLeftButton(pushCommentButton);
			
			EventDelegate pushPlate = new EventDelegate(this, "OnTapPlate");
			pushPlate.parameters[0].value = friendPlate;
			friendPlate.SetCallbackFuncForTapPlate(pushPlate);
		}

		protected virtual void OnTapPlate(FriendPlate friendPlate)
		{
			if(_isActive)
			{
				// _isActive is not restored here because the view changes to the profile.
				_isActive = false;
				SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId(), (int)friendPlate.tempFriendData.viewer_id);
				SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = friendPlate.tempFriendData;
				SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top, false);
			}
		}

		protected virtual void PlateSetData(GameObject plateObj, int dataIndex)
		{
			// dataIndex points into the current, already sorted list.
			_plate[plateObj].SetData(_tempFriendDataList[dataIndex], _sortType, dataIndex);
		}

		protected void SetSortLabel(eSortType sortType)
		{
			switch (sortType)
			{
				case eSortType.USER_LEVEL:
					_labelSortButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(SORT_BUTTON_LEVEL);
					break;
				case eSortType.LAST_LOGIN:
					_labelSortButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(SORT_BUTTON_LOGIN);
					break;
				case eSortType.CREATE_DATE:
					_labelSortButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(SORT_BUTTON_DATE);
					break;
				case eSortType.APPRY_DATE:
					_labelSortButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(SORT_BUTTON_APPLY_DATE);
					break;
				case eSortType.PRP:
					_labelSortButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(SORT_BUTTON_PRP);
					break;
				default:
					break;
			}
		}

		protected virtual void SortFriendList(eSortType sortType = eSortType.NONE)
		{
			// The type and labels are updated even with no friends; only the sorting itself is
			// skipped.
			_sortType = sortType;
			SetSortLabel(sortType);

			if (_isAscOrder){
				_labelOrderButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(ORDER_BUTTON_ASC);
			} else {
				_labelOrderButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(ORDER_BUTTON_DESC);
			}

			if(GetFriendNumber() <= 0)
			{
				return;
			}

			switch (sortType)
			{
			case eSortType.USER_LEVEL:
				if (_isAscOrder){
					// Ascending subtracts a from b, and descending is the reverse. Time keys
					// compare by their difference truncated to whole seconds: if a logged in 1.5 s
					// after b, the result is 1 and a comes after b in ascending order. A gap under
					// one second counts as equal. List.Sort is unstable, so equal keys keep no
					// fixed order.
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)a.userLevel - (int)b.userLevel;});
				} else {
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)b.userLevel - (int)a.userLevel;});
				}
				break;
			case eSortType.LAST_LOGIN:
				if (_isAscOrder){
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)(a.lastLoginTime - b.lastLoginTime).TotalSeconds;});
				} else {
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)(b.lastLoginTime - a.lastLoginTime).TotalSeconds;});
				}
				break;
			case eSortType.CREATE_DATE:
				if (_isAscOrder){
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)(a.friendTime - b.friendTime).TotalSeconds;});
				} else {
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)(b.friendTime - a.friendTime).TotalSeconds;});
				}
				break;
			case eSortType.APPRY_DATE:
				if (_isAscOrder){
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)(a.applyTime - b.applyTime).TotalSeconds;});
				} else {
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)(b.applyTime - a.applyTime).TotalSeconds;});
				}
				break;
			case eSortType.PRP:
				if (_isAscOrder){
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)a.prp - (int)b.prp;});
				} else {
					_tempFriendDataList.Sort((TempData.FriendTempData a, TempData.FriendTempData b) => {return (int)b.prp - (int)a.prp;});
				}
				break;
			}
			
			// Plate positions are reset after the data is reordered.
			_scrollManager.ResetPlatePosition();
		}

		// アイドル詳細POUPの作成
		protected void CreateIdleDetailPopup()
		{
			EventDelegate[] adds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushIdleDetailCloseButton")
			};
			_popupManager.CreatePopupIdleDetail(adds);
		}

		// ソートPOUPの作成
		private void CreateSortPopup()
		{
			EventDelegate[] adds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushSortPopupDecisionButton"),
			};
			_popupManager.CreatePopupSort(adds);
		}

		// 並び替え昇順／降順押下
		public void OnPushOrderButton(){
			// Flips the direction and sorts again by the current type.
			_isAscOrder = !_isAscOrder;
			SortFriendList(_sortType);
		}

		// 並び替え押下
		public void OnPushSortButton(){
			_popupManager.Open(FriendListPopupManager.ePopupType.SORT_SETTING);
		}

		// 並び替えPOUPの決定ボタン押下
		protected virtual void OnPushSortPopupDecisionButton(RadioButton radioButton, Popup popup)
		{
		}

		// コメントボタン押下
		protected virtual void OnPushCommentButton(FriendPlate friendPlate)
		{
			// Stored before the popup opens; the send reads the viewer id from it.
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = friendPlate.tempFriendData;
			_popupManager.friendCommentPopup.ClearComment();
			_popupManager.Open(FriendListPopupManager.ePopupType.COMMENT);
		}

		// コメントPOUPの作成
		protected void CreateCommentPopup()
		{
			EventDelegate[] adds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushCommentPopupSendButton"),
			};
			_popupManager.CreatePopupComment(adds);
		}

		// コメントエラーPOUPの作成
		protected void CreateCommentPopupError()
		{
			EventDelegate[] adds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCommentPopupErrorBackButton"),
			};
			_popupManager.CreatePopupCommentError(adds);
		}

		protected void CreateCommentPopupBlankError()
		{
			EventDelegate[] adds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCommentPopupErrorBackButton"),
			};
			_popupManager.CreatePopupCommentBlankError(adds);
		}

		private void OnPushCommentPopupSendButton(UIInput inputText, Popup popup)
		{
			// ユーザ入力値文字変換
			inputText.value = Utility.ConvertInputText(inputText.value);

			// 入力文字数のチェック(40文字まで)
			const int MAX_STRING_LENGTH = 40;
			if (inputText.value.Length > MAX_STRING_LENGTH)
			{
				// The shortened text is written back, so the field shows exactly what will be
				// sent.
				inputText.value = inputText.value.Substring(0, MAX_STRING_LENGTH);
			}

			// 空白文字を入力していないか
			Regex blankRegex = new Regex("[ 　]");
			string afterParseWord = blankRegex.Replace(inputText.value, string.Empty);
			// 空文字であるか
			if (afterParseWord.Length == 0)
			{
				// 空白文字のみ
				popup.SetCallbackFuncAfterClosingPopup(() =>
				                                       {
					_popupManager.Open(FriendListPopupManager.ePopupType.COMMENT_BLANK_ERROR);
					// Swaps in an empty callback so a later close of this popup does not reopen
					// the blank error.
					popup.SetCallbackFuncAfterClosingPopup(() =>
					{
						
					});
				});
				popup.Close();
			}
			else
			{
				_tempUIinput = inputText;
				string commentText = inputText.value;
				StartCoroutine(StartFriendCommentSendApi(commentText, popup));
			}
		}
		
		protected virtual void FriendCommentSendApiComplate(Popup popup)
		{
			popup.SetCallbackFuncAfterClosingPopup(()=>
			{
				_isActive = true;
				if (_tempUIinput != null)
				{
					_tempUIinput.enabled = true;
				}
				_popupManager.Open(FriendListPopupManager.ePopupType.COMMENT_SEND);
				popup.RemoveCallbackFuncAfterClosingPopup();
			});
			// The popup closes after 0.15 s. Once closed, input is restored, the sent notice opens
			// and the callback removes itself.
			NGUISurpport.Timer(this, 0.15f, popup.Close);
		}

		private void OnPushCommentPopupErrorBackButton(Popup popup)
		{
			popup.SetCallbackFuncAfterClosingPopup(() =>
			{
				_popupManager.Open(FriendListPopupManager.ePopupType.COMMENT);
				// Swaps in an empty callback so the comment popup is not reopened on the next
				// close.
				popup.SetCallbackFuncAfterClosingPopup(() =>
				{
					
				});
			});
			popup.Close();
		}

		// OKのみポップアップ
		protected void CreatePopupLabelOnlyS()
		{
			EventDelegate[] adds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
			};
			_popupManager.CreatePopupLabelOnlyS(adds);
		}

		/// <summary>
		/// キャンセルボタン共通処理
		/// </summary>
		/// <param name="popup"></param>
		public virtual void OnPushCancelButton(Popup popup)
		{
			// Any pending after-close action is dropped first, so cancelling does not start the
			// follow-up popup.
			popup.RemoveCallbackFuncAfterClosingPopup();
			popup.Close();
		}

		public virtual void OnPushIdleDetailCloseButton(Popup popup)
		{
			popup.Close();
		}

		public void OnPressIdleIcon(int index)
		{
			// index goes straight into the shared friend list, which matches the display order
			// because sorting reorders that same list.
			TempData.FriendTempData friendData = SingletonMonoBehaviour<TempData>.instance.friendTempList[index];
			int cardId = (int) friendData.cardData.GetCardId();
			
			// Card 42 gives "Card/000042/card/card_000042_l".
			string cardIconLPath = string.Format("Card/{0:000000}/card/card_{0:000000}_l", cardId);
			string cardIconPetitPath = string.Format("Card/{0:000000}/petit/petit_{0:000000}", cardId);
			
			// The current scroll state is remembered and scrolling is turned off while the detail
			// popup is shown.
			_scrollManager.defaultEnabledScrollView = _scrollManager.enabledScrollView;
			if (_scrollManager.enabledScrollView)
			{
				_scrollManager.enabledScrollView = false;
			}
			
			// The first press for a card downloads its large, petit and voice assets before
			// filling the popup; later presses fill it straight away.
			if (!_idleDetailList.Contains(cardId))
			{
				_idleDetailList.Add(cardId);
				List<string> list = new List<string>();
				list.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
				list.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
				list.Add(string.Format("v/card_{0}.acb", cardId));
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(list, () =>
				                                                                                                  {
					_popupManager.idleDetailPopup.SetCardData(friendData.cardData, () =>
					                                                               {
						_popupManager.Open(FriendListPopupManager.ePopupType.IDLE_DETAIL);
					}, GetTexture(cardIconLPath), true, false, GetTexture(cardIconPetitPath));
				}, true, true));
			}
			else
			{
				_popupManager.idleDetailPopup.SetCardData(friendData.cardData, () =>
				                                                               {
					_popupManager.Open(FriendListPopupManager.ePopupType.IDLE_DETAIL);
				}, GetTexture(cardIconLPath), true, false, GetTexture(cardIconPetitPath));
			}
		}

		private Dictionary<string, Texture2D> texturePoolDictionary = new Dictionary<string, Texture2D>();
		
		/// <summary>
		/// キャッシュされているTexture2Dを読み込む。
		/// </summary>
		/// <returns>The texture.</returns>
		/// <param name="path">Path.</param>
		private Texture2D GetTexture(string path)
		{
			// Each path is loaded once and cached for the life of this object; a null result is
			// cached as well.
			if (!texturePoolDictionary.ContainsKey(path))
			{
				Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
				texturePoolDictionary.Add(path, texture);
			}
			
			return texturePoolDictionary[path];
		}
		
		public override void OnClickBackButton()
		{
			// Ignored while a view change is already running. A garbage collection runs before the
			// switch to the friend top view.
			if(_isViewChange)
			{
				return;
			}
			GC.Collect();
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Top, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}
		
		public override void OnPushOsBackKey()
		{
			// Ignored during a send or a profile switch.
			if(!_isActive)
			{
				return;
			}

			if (_isViewChange)
			{
				return;
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
			// An open popup is closed through its matching handler and the base handling is
			// skipped. Without a popup the screen goes back and the base still runs.
			if (_popupManager.IsPopupOpen())
			{
				Popup popup = _popupManager.activePopup;
				if (_popupManager.activePopupType == FriendListPopupManager.ePopupType.IDLE_DETAIL)
				{
					OnPushIdleDetailCloseButton(popup);
				}
				else
				{
					OnPushCancelButton(popup);
				}
				_popupManager.ClosePopup();
				return;
			}
			else
			{
				OnClickBackButton();
			}

			base.OnPushOsBackKey();
		}

		protected void SetFriendCountVisible(bool value)
		{
			// Does nothing when no counter node is assigned.
			if (_friendNumberNode != null)
			{
				_friendNumberNode.SetActive(value);
			}
		}
	}
}
