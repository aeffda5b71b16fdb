/*
 * Shows the incoming name-card exchange requests and lets the player accept or decline them one at
 * a time or in bulk. Start fills the title and label texts, queues background downloads and calls
 * the request-list API. Its success path downloads small card icons, rebuilds the wrap scroll
 * view, then runs the scene manager's StartLoad. The TempData request list feeds both the scroll
 * plates and the bulk actions, and each of them sorts it in place. Accept and decline pass through
 * a confirmation popup to their own API coroutine, whose success handler refreshes the list and
 * opens a result popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Cute;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// The popup manager, scroll manager and labels are assigned in the inspector. The manager
	/// singletons are fetched in Start, so the other methods rely on Start having run first.
	/// </summary>
	public class NameCardRequestPanel : ViewBaseWithInOut
	{
		[SerializeField]
		private NameCardPopupManager _popupManager;
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;
		[SerializeField]
		private UILabel _nameCardNumTitle;
		[SerializeField]
		private UILabel _nameCardNum;
		[SerializeField]
		private StageButton2D _allDenyButton;
		[SerializeField]
		private UILabel _allDenyButtonLabel;
		[SerializeField]
		private StageButton2D _allExchangeButton;
		[SerializeField]
		private UILabel _allExchangeButtonLabel;
		[SerializeField]
		private UILabel _noRequestLabel;
		[SerializeField]
		private UILabel _descriptionLabel;
		private SceneManager _sceneManager;
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;
		private TempData _tempData;
		/// <summary>
		/// The request whose plate detail or single-item confirmation is open. PlateDataLoadList
		/// and SetNameCardPlateData read it, so it must be set before either runs.
		/// </summary>
		private TempData.NameCardListTempData _infoData;
		/// <summary>
		/// Runs once the first request list is loaded and shown. It is only invoked from
		/// CallbackSuccessStart, and FinishLoad clears it so it cannot run again.
		/// </summary>
		private System.Action _AfterDataLoadCallback;

		/// <summary>
		/// Names of the small card-icon asset groups already requested for the list.
		/// AddPreLoadResources checks it to avoid downloading the same icon twice, and
		/// FinishLoadFadeIn removes these groups.
		/// </summary>
		private List<string> _cardList = new List<string>();
		private List<int> _addCardIdList = new List<int>();
		/// <summary>
		/// The ids sent in the last accept or decline request. The success handlers check its
		/// length to choose between the single-item and multi-item result text.
		/// </summary>
		private string[] _nameCardIds;
		/// <summary>
		/// Asset groups loaded for the plate detail popup. After each download it holds the reused
		/// groups followed by the newly downloaded ones, so the next plate can tell what to reuse
		/// and what to discard.
		/// </summary>
		private List<string> _dataLoadList = new List<string>();
		private List<string> _newDataLoadList = new List<string>();
		private List<string> _alreadyDataLoadList = new List<string>();
		private List<string> _discardDataLoadList = new List<string>();
		/// <summary>
		/// Emblem ids shown on the last opened plate. Emblem textures whose ids are not on the next
		/// plate are removed from the emblem download manager.
		/// </summary>
		private List<int> _emblemIdList = new List<int>();
		/// <summary>
		/// Set by the bulk handlers and cleared by the accept and decline success handlers. It
		/// forces the multi-item result text even when only one request was sent.
		/// </summary>
		private bool _isAll = false;
		/// <summary>
		/// The other player's name from a single exchange, inserted into the default accept result
		/// text.
		/// </summary>
		private string _otherName = string.Empty;

		private void Start()
		{
			// Init runs before the singletons are cached. Every later call in this method reads
			// those cached managers, so the assignments must stay ahead of SetTitleBar.
			Init();
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			_sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			_tempData = SingletonMonoBehaviour<TempData>.instance;

			SetTitleBar();
			SetStaticText();
			// Background downloads are only queued and started here. Their textures are applied
			// later in FinishLoad through LoadTextureObjects.
			CreateBgList();
			_sceneManager.AddLoadResource("atlas_namecardcommon.unity3d");
			InitNameCardRequestList();
		}

		private void SetTitleBar()
		{
			_sceneManager.SetTitleBarTitle(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0092));
			_sceneManager.SetTitleBarExplain(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0093));
		}

		private void SetStaticText()
		{
			_nameCardNumTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0094);
			_allDenyButtonLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0098);
			_allExchangeButtonLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0099);
			_noRequestLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0124);
            _descriptionLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0100);
        }

        private void CreateBgList() 
		{
			var bgDownloadManager = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance;
            var masterBg = SingletonMonoBehaviour<MasterDataManager>.instance.masterNamecardBg.dictionary;
            // Only backgrounds whose start and end dates enclose the current time are queued, each
            // in both the S and the L size.
            foreach (var item in masterBg.Values) 
			{
                if (TimeUtil.IsTermTime(item.startDate, item.endDate))
                {
					bgDownloadManager.AddLoadBg(item.id, NameCardDefine.IconSize.S);
					bgDownloadManager.AddLoadBg(item.id, NameCardDefine.IconSize.L);
				}
			}
			// The completion callback is empty, so nothing here waits for the background downloads
			// to finish.
			bgDownloadManager.StartLoad(() => 
			{
            });
		}

		private void InitNameCardRequestList()
		{
			// Starts with zero items. ResetScrollView later recreates the view with the real count
			// once the API has returned.
			_wrapScrollManager.CreateList(0, InitPlate, SetPlateData);
			// StartLoad is stored rather than called. It runs only after the request list has
			// loaded and the scroll view has been rebuilt in CallbackSuccessStart.
			SetCallbackAfterDataLoad(_sceneManager.StartLoad);
			StartCoroutine(StartApi());
		}

		void SetCallbackAfterDataLoad(System.Action callback)
		{
			_AfterDataLoadCallback = null;
			_AfterDataLoadCallback = callback;
		}

		/// <summary>
		/// Collects card ids for AddPreLoadResources. StartApi clears the list before each
		/// request-list call.
		/// </summary>
		public void AddCardId(int id) 
		{
			_addCardIdList.Add(id);
		}
		
		/// <summary>
		/// Turns each collected id into a small icon asset name; for example, id 42 becomes
		/// card_000042_s.unity3d. Names already in _cardList are skipped, so repeated calls only
		/// download new icons. The callback runs after the download completes, or at once when
		/// nothing is new.
		/// </summary>
		private void AddPreLoadResources(System.Action callback)
		{
			List<string>list = new List<string>();
			for(int i = 0;i < _addCardIdList.Count;i++)
			{
				string cardId = string.Format("card_{0:000000}_s.unity3d", _addCardIdList[i]);
				if(!_cardList.Contains(cardId))
				{
					_cardList.Add(cardId);
					list.Add(cardId);
				}
			}
			if(list.Count>0)
			{
				StartCoroutine(
					SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(
					list,
					()=>
					{
					if(callback!=null)
					{
					callback();
					}
                    },
					true,
					false
					)
				);
			}
			else
			{
				if(callback!=null)
				{
					callback();
				}
			}
		}
		
		public override void FinishLoad()
        {
			// Clearing the callback here means a later CallbackSuccessStart would not run
			// StartLoad a second time.
			_AfterDataLoadCallback = null;
			SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
			SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.LoadTextureObjects();

			// The rest of the setup waits for this atlas, because the popups and buttons created
			// in the callback depend on it.
			List<string> atlas = new List<string>() { "Atlas/NameCard/NameCardCommon" };
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(
				atlas, 
                () =>
                {

                    // Deactivating and reactivating the object runs the disable and enable
                    // handlers of its components once the atlas is available.
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    _popupManager.CreatePopupConfirm();
                    _popupManager.CreatePopupResult();
                    _popupManager.CreatePopupNameCardPlate();

                    SetButtonData();
                    // The count label is filled from the Gacha0014 static text, formatted with the
                    // stored name-card count. CallbackSuccessAccept refreshes it with the same
                    // format.
                    _nameCardNum.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Gacha0014), _tempData.nameCardTempData._nameCardNum);

                    // The base FinishLoad is called only inside the atlas callback, so the base
                    // load step completes after the popups and buttons exist.
                    base.FinishLoad();
                });
		}

		public override void FinishLoadFadeIn()
		{
			List<string> atlas = new List<string>();
			atlas.Add("Atlas/NameCard/NameCardCommon");
			atlas.Add("Atlas/CardIconCommon/CardIconCommon");

			// Releases the atlases and the card-icon and plate asset groups this view loaded,
			// before the base fade-in step finishes.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(atlas);
			ResourcesManager resourcesManager = SingletonMonoBehaviour<ResourcesManager>.instance;
			resourcesManager.RemoveAssetGroup(_cardList);
			resourcesManager.RemoveAssetGroup(_dataLoadList);
			base.FinishLoadFadeIn();
		}

		protected override void EndView()
		{
			base.EndView();
			// Both download manager singletons are destroyed when the view ends. The next view
			// that uses them gets fresh instances.
			Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
			Destroy(SingletonMonoBehaviour<NameCardBgDownloadManager>.instance);
		}

		void SetButtonData()
		{
			// These EventDelegates refer to methods by name string, so renaming any of the four
			// target methods breaks the button and popup wiring without a compile error.
			EventDelegate exchangeButton = new EventDelegate(this, "OnClickAllExchangeButton");
			EventDelegate denyButton = new EventDelegate(this, "OnClickAllDenyButton");
			EventDelegate exchangeButtonOk = new EventDelegate(this, "AllExchangeButtonData");
			EventDelegate denyButtonOk = new EventDelegate(this, "AllDenyButtonData");
			_allExchangeButton.onClick.Add(exchangeButton);
			_allDenyButton.onClick.Add(denyButton);
			// The bulk handlers are stored in slots 10 and 11 of the popup manager's confirm
			// callbacks. The confirmation popup opened by the bulk buttons calls them through
			// these slots.
			_popupManager.confirmCallbacks[10] = exchangeButtonOk;
			_popupManager.confirmCallbacks[11] = denyButtonOk;
		}

		public void OnClickAllExchangeButton()
		{
			// Bulk exchange is refused as soon as the stored count has reached the maximum, no
			// matter how many requests are pending.
			if(IsOverNameCardNum())
			{
				OpenMaxNameCardErrorPopup();
			}
			else
			{
				NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.ConfirmAllExchange;
				_popupManager.confirm.SetPopupData(popupType);
				_popupManager.Open(popupType);
			}
		}

		private void AllExchangeButtonData()
		{
			int count = 0;
			string[] id = null;
			_isAll = true;

			List<TempData.NameCardListTempData> cardList = _tempData.nameCardListTempList;
			// Sorts the shared list oldest first, in place. The comparer never returns 0, so
			// requests with equal times can come out in either order.
			cardList.Sort((TempData.NameCardListTempData a, TempData.NameCardListTempData b) => a._exchangeRequestTime < b._exchangeRequestTime ? -1 : 1);
			
			// At most 20 requests are sent per bulk action. For example, 25 pending requests send
			// the 20 oldest, and 7 send all 7.
			if (cardList.Count >= 20) 
				count = 20;
			else 
				count = cardList.Count;

			id = new string[count];
			for (int i = 0; i < count; i++) 
				id[i] = cardList[i]._nameCardId;

			_nameCardIds = new string[id.Length];
			_nameCardIds = id;
			_popupManager.ClosePopup();
			// The popup is closed before the request starts. CallbackOkButtonExchange also closes
			// it after starting the coroutine.
			CallbackOkButtonExchange(id);
		}

		public void OnClickAllDenyButton()
		{
			NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.ConfirmAllDeny;
			_popupManager.confirm.SetPopupData(popupType);
			_popupManager.Open(popupType);
		}
		/// <summary>
		/// Mirrors AllExchangeButtonData: it takes up to 20 of the oldest requests and sends them
		/// to the decline API, without the card-limit check.
		/// </summary>
		private void AllDenyButtonData()
		{
			int count = 0;
			string[] id = null;
			_isAll = true;

			List<TempData.NameCardListTempData> cardList = _tempData.nameCardListTempList;
			// This in-place oldest-first sort leaves the list in that order until ResetScrollView
			// sorts it newest first again.
			cardList.Sort((TempData.NameCardListTempData a, TempData.NameCardListTempData b) => a._exchangeRequestTime < b._exchangeRequestTime ? -1 : 1);

			if (cardList.Count >= 20) 
				count = 20;
			else 
				count = cardList.Count;

			id = new string[count];
			for (int i = 0; i < count; i++) 
			{
				id[i] = cardList[i]._nameCardId;
			}

			_nameCardIds = new string[id.Length];
			_nameCardIds = id;
			_popupManager.ClosePopup();
			CallbackOkButtonDeny(id);
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();
			_sceneManager.PlayTitleBarSceneInAnimation();
		}

		public override void OnClickBackButton()
		{
			// Ignored while a view change is in progress, so the title-bar out animation and
			// ChangeView cannot run twice.
			if (_isViewChange)
			{
				return;
			}
			_sceneManager.PlayTitleBarSceneOutAnimation();
			_sceneManager.ChangeView(StageSceneDefine.eViewId.NameCardTop);
		}

        public override void OnPushOsBackKey()
        {
            if (_isViewChange)
            {
                return;
            }
            // The cancel sound plays whether the key closes a popup or leaves the view.
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
            // An open popup is closed first. The view is only left when no popup is open.
            if (_popupManager.IsPopupOpen())
            {
                _popupManager.ClosePopup();
            }
            else
            {
                OnClickBackButton();
				base.OnPushOsBackKey();
            }
        }

		/// <summary>
		/// True when the current count is at or above the maximum; for example, 100 of 100 is over,
		/// and 99 of 100 is not.
		/// </summary>
		bool IsOverNameCardNum() 
		{
			int nowNameCardNum = _tempData.nameCardTempData._nameCardNum;
			int maxNameCardNum = _tempData.nameCardTempData._nameCardMaxNum;
			if (nowNameCardNum >= maxNameCardNum)
			{
				return true;
			}
			return false;
		}

		void OpenMaxNameCardErrorPopup()
		{
			string errorTitle = _masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0105);
			_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
		}

		//カード情報跨ぎで処理実施※DOWNLOAD処理有
		public void OnClickConfirmButton(TempData.NameCardListTempData infoData)
		{
			// Stored before PlateDataLoadList, which returns early when this is null and otherwise
			// builds its lists from this request.
			_infoData = infoData;
			// Discarded asset groups are removed before the download starts. The screen stays
			// masked until the new groups are loaded and the plate popup is filled.
			NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.NameCardPlate;
			//DataLoad リスト作成
			PlateDataLoadList();
			//不要テクスチャデータ削除
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_discardDataLoadList);
			//マスク
			_sceneManager.SetMaskActive(true);
			//テクスチャデータDOWNLOADスタート
            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_newDataLoadList, () =>
			{
				// Rebuilds the loaded-group list as the reused groups followed by the new ones, so
				// the next plate is compared against exactly what this plate uses.
				_dataLoadList.Clear();
				for (int i = 0; i < _alreadyDataLoadList.Count; i++)
				{
					_dataLoadList.Add(_alreadyDataLoadList[i]);
				}
				for (int i = 0; i < _newDataLoadList.Count; i++)
				{
					_dataLoadList.Add(_newDataLoadList[i]);
				}
				SetNameCardPlateData();
				_popupManager.Open(popupType);
				_sceneManager.SetMaskActive(false);
			}, true, false));
		}

		//プレートデータ作成
		void SetNameCardPlateData()
		{
			// Copies the request's profile values into the plate popup. Each visibility flag
			// counts as shown only when it equals 1, and any other value hides that element.
			string fan = _workDataManager.charaData.CreateFanCountString(_infoData._fan);
			string level = _infoData._userLevel.ToString();
			string prp = _infoData._prp.ToString();
			string gameId = _infoData._vId.ToString();
			string comment = _infoData._comment;
			//IDセット
			_popupManager.nameCardPlate.SetNameCardId(_infoData._nameCardId);
            //背景フレームIDセット
            _popupManager.nameCardPlate.SetBgFrame(_infoData._bgId);
			//プロデューサー名セット
			_popupManager.nameCardPlate.SetPName(_infoData._name);
			//プロデューサーランクセット
			_popupManager.nameCardPlate.SetUserRank(_infoData._producerRank, _masterDataManager.masterUserRank.GetUserRankName(_infoData._producerRank));
			//ステータスデータセット
			_popupManager.nameCardPlate.SetDetailData(level, prp, fan);
			//コメントセット
			_popupManager.nameCardPlate.SetComment(comment);
			//エンブレムデータセット
			_popupManager.nameCardPlate.SetEmblemData(_infoData._emblemId1, _infoData._emblemId2, _infoData._emblemRank1, _infoData._emblemRank2);
			//ゲームIDセット
			_popupManager.nameCardPlate.SetGameId(gameId);
			//ステータスフレーム位置セット
			_popupManager.nameCardPlate.SetStatusFramePosition(_infoData._placeType);
            //カード表示セット
            _popupManager.nameCardPlate.SetCardIconVisible(_infoData._cardEnabled == 1);
            //カード名フレーム表示セット
            _popupManager.nameCardPlate.SetCardFrameVisible(_infoData._imgEnabled == 1);
			//サインフレーム表示セット
			_popupManager.nameCardPlate.SetSignFrameVisible(_infoData._signEnabled == 1);
			//ゲーム内ID表示セット
			_popupManager.nameCardPlate.SetNameCardIdVisible(_infoData._idEnabled == 1);
			//Vアイディー表示セット
			_popupManager.nameCardPlate.SetVIdVisible(_infoData._viewIdEnabled == 1);
			//PRP表示セット
			_popupManager.nameCardPlate.SetPrpVisible(_infoData._prpEnabled == 1);
			//レベル表示セット
			_popupManager.nameCardPlate.SetPlvVisible(_infoData._plvEnabled == 1);
			//ファン表示セット
			_popupManager.nameCardPlate.SetFanVisible(_infoData._fanEnabled == 1);
			//プロデューサーランク表示セット
			_popupManager.nameCardPlate.SetPrankVisible(_infoData._rankEnabled == 1);
			//コメント表示セット
			_popupManager.nameCardPlate.SetCommentVisible(_infoData._commentEnabled == 1);
			//高さセット
			_popupManager.nameCardPlate.SetHeight(55);
			//カード表示
			if (_infoData._cardEnabled == 1)
			{
				// Card icon, card frame and sign are filled only when their flags are 1. These are
				// the same flags that decided which asset groups PlateDataLoadList downloaded.
				_popupManager.nameCardPlate.SetCardData(_infoData._cardIconId);
			}
			//カードフレーム表示
			if (_infoData._imgEnabled == 1)
			{
				// The first-load flag is set before SetBgCardFrame is called with the card
				// position.
				_tempData.nameCardTempData._isNameCardFirstLoad = true;
				_popupManager.nameCardPlate.SetBgCardFrame(_infoData._cardIconId, _infoData._cardX, _infoData._cardY);
			}
			//カードサイン表示
			if (_infoData._signEnabled == 1)
			{
				_popupManager.nameCardPlate.SetCardSign(_infoData._cardIconId, _infoData._signX, _infoData._signY, false);
			}
		}

		/// <summary>
		/// Sorts every asset group this plate needs into reused, when it is already in
		/// _dataLoadList, or new. Groups that are loaded but not needed go to the discard list. For
		/// example, if the last plate used background 3 with emblem 12 and this one uses background
		/// 3 with emblem 15, namecard_0003_l.unity3d is reused, emblem_0000015_s.unity3d is new and
		/// emblem_0000012_s.unity3d is discarded.
		/// </summary>
		void PlateDataLoadList()
		{
			if (_infoData == null) 
			{
				return;
			}

			List<int> id = new List<int>();
			_alreadyDataLoadList.Clear();
			_newDataLoadList.Clear();
			_discardDataLoadList.Clear();

			// The card master entry for the request's icon id supplies the rarity, character, pose
			// and id used to build the image and sign asset names.
			MasterCardData.CardData linkCardData = _masterDataManager.masterCardData.Get(_infoData._cardIconId);
			//背景フレーム
			string bgfString = string.Format("namecard_{0:D4}_l.unity3d", _infoData._bgId);
			if (_dataLoadList.Contains(bgfString))
			{ 
				_alreadyDataLoadList.Add(bgfString);
			}
			else
			{ 
				_newDataLoadList.Add(bgfString);
			}

			//ネームカード背景画像
			if (_infoData._imgEnabled == 1) 
			{
				SingletonMonoBehaviour<TempData>.instance.nameCardTempData.CheckEnableV250();
				//一定レアリティ以上の場合
				if(linkCardData.rarity >= 5)
				{
					string cardPlateStr = string.Format("card_bg_{0:D6}.unity3d", linkCardData.id);
					if (_dataLoadList.Contains(cardPlateStr))
					{ 
						_alreadyDataLoadList.Add(cardPlateStr);
					}
					else
					{ 
						_newDataLoadList.Add(cardPlateStr);
					}
				}
                //キャラクター立ち絵
				else if (NameCardDefine.VER_250_ENABLE) 
				{
					string cardPlateStr = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", linkCardData.charaId, linkCardData.pose);
					if (_dataLoadList.Contains(cardPlateStr))
					{
						_alreadyDataLoadList.Add(cardPlateStr);
					}
					else
					{
						_newDataLoadList.Add(cardPlateStr);
					}
				}
            }

			//カードサインデータのセット
			if (_infoData._signEnabled == 1)
			{
				int signId = _workDataManager.nameCardData.GetCardSignId(linkCardData, false);
				// A sign id of 0 or below adds no sign asset. A positive id is padded to six
				// digits with a fixed 03 suffix; for example, 12 gives
				// card_gacha_000012_03_sign.unity3d.
				if (signId > 0) 
				{
					string cardSign = string.Format("card_gacha_{0:000000}_{1:00}_sign.unity3d", signId, 3);
					if (_dataLoadList.Contains(cardSign))
					{ 
						_alreadyDataLoadList.Add(cardSign);
					}
					else
					{ 
						_newDataLoadList.Add(cardSign);
					}
				}
			}

            if (_infoData._cardEnabled == 1)
			{
				string cardIconStr = string.Format("card_{0:D6}_xl.unity3d", linkCardData.id);
				if (_dataLoadList.Contains(cardIconStr))
				{ 
					_alreadyDataLoadList.Add(cardIconStr);
				}
				else
				{ 
					_newDataLoadList.Add(cardIconStr);
				}
			}

			// Only emblem ids above 0 are loaded. Each such id is also recorded so that its
			// texture survives the cleanup loop below.
			if (_infoData._emblemId1 > 0) 
			{
				string emblem1 = string.Format("emblem_{0:D7}_s.unity3d", _infoData._emblemId1);
				if (_dataLoadList.Contains(emblem1))
				{
					_alreadyDataLoadList.Add(emblem1);
				}
				else
				{
					_newDataLoadList.Add(emblem1);
				}
				id.Add(_infoData._emblemId1);
			}
			if (_infoData._emblemId2 > 0)
			{
				string emblem2 = string.Format("emblem_{0:D7}_s.unity3d", _infoData._emblemId2);
				if (_dataLoadList.Contains(emblem2))
				{
					_alreadyDataLoadList.Add(emblem2);
				}
				else
				{
					_newDataLoadList.Add(emblem2);
				}
				id.Add(_infoData._emblemId2);
			}

			//不要なテクスチャのリスト作成
			for (int i = 0; i < _dataLoadList.Count; i++)
			{
				if (_alreadyDataLoadList.Contains(_dataLoadList[i]))
				{
					continue;
				}
				if (_newDataLoadList.Contains(_dataLoadList[i]))
				{
					continue;
				}
				_discardDataLoadList.Add(_dataLoadList[i]);
			}

			//エンブレムの不要データを削除
			for (int i = 0; i < _emblemIdList.Count; i++)
			{
				if (id.Contains(_emblemIdList[i]))
				{
					continue;
				}
				SingletonMonoBehaviour<EmblemDownloadManager>.instance.RemoveListTexture(_emblemIdList[i], EmblemDefine.IconSize.Size_S);
			}
			// The emblem ids of this plate become the reference for the next call's cleanup.
			_emblemIdList = id;
		}
	
		//拒否ボタンを押したときの処理
		public void OnClickDenyButton(TempData.NameCardListTempData infoData) 
		{
			// Single decline: the OK delegate carries a one-element id array, which the popup
			// passes to CallbackOkButtonDeny.
			_infoData = infoData;
			NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.ConfirmTurnDown;
			_popupManager.confirm.SetPopupData(popupType);
			_popupManager.confirm.SetRequestCardData(_infoData);

			string[] nameCardIdArray = new string[1];
			nameCardIdArray[0] = infoData._nameCardId;

			EventDelegate okButton = new EventDelegate(this, "CallbackOkButtonDeny");
			_popupManager.okButtonCallback = okButton;
			okButton.parameters[0].value = nameCardIdArray;
			_popupManager.okButtonCallback = okButton;

			_nameCardIds = new string[nameCardIdArray.Length];
			_nameCardIds = nameCardIdArray;
			_popupManager.Open(popupType);
		}

		//交換ボタンを押したときの処理
		public void OnClickExchangeButton(TempData.NameCardListTempData infoData) 
		{
			// Single exchange is refused once the count is at the maximum, with the same check as
			// the bulk exchange.
			if(IsOverNameCardNum())
			{
				OpenMaxNameCardErrorPopup();
			}
			else
			{
			_infoData = infoData;
			NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.ConfirmExchange;
			_popupManager.confirm.SetPopupData(popupType);
			_popupManager.confirm.SetRequestCardData(_infoData);

			string[] nameCardIdArray = new string[1];
			nameCardIdArray[0] = infoData._nameCardId;

			EventDelegate okButton = new EventDelegate(this, "CallbackOkButtonExchange");
			okButton.parameters[0].value = nameCardIdArray;
			_popupManager.okButtonCallback = okButton;

			_nameCardIds = new string[nameCardIdArray.Length];
			_nameCardIds = nameCardIdArray;
			// The name is kept for the default accept result text, which CallbackSuccessAccept
			// formats with it.
			_otherName = infoData._name;
			_popupManager.Open(popupType);
			}
		}

		void CallbackOkButtonExchange(string[] nameCardIds)
		{
			// The API coroutine starts and the popup is closed at once. The result popup is opened
			// later by the success handler.
			StartCoroutine(AcceptApi(nameCardIds));
			_popupManager.ClosePopup();
		}

		void CallbackOkButtonDeny(string[] nameCardIds)
		{
			StartCoroutine(DenyApi(nameCardIds));
			_popupManager.ClosePopup();
		}

		private void InitPlate(GameObject plate) 
		{
			NameCardRequestListPlate plateScript = plate.GetComponent<NameCardRequestListPlate>();
			plateScript.Init(this);
		}

		private void SetPlateData(GameObject obj, int index) 
		{
			NameCardRequestListPlate plateScript = obj.GetComponent<NameCardRequestListPlate>();
			List<TempData.NameCardListTempData> requestListArray = _tempData.nameCardListTempList;
			// The data index is zero-based and the plate receives a one-based position; for
			// example, index 0 is passed as 1. The item comes from the shared list in its current
			// sort order.
			plateScript.SetData(index + 1, requestListArray[index]);
		}

		/// <summary>
		/// Sorts the shared list newest first and recreates the scroll view with its count. An
		/// empty list shows the no-request label and disables both bulk buttons.
		/// </summary>
		public virtual void ResetScrollView(bool isResetPos = true, System.Action callback = null)
		{
			List<TempData.NameCardListTempData> nameCardList = SingletonMonoBehaviour<TempData>.instance.nameCardListTempList;
			nameCardList.Sort((TempData.NameCardListTempData a, TempData.NameCardListTempData b) => a._exchangeRequestTime < b._exchangeRequestTime ? 1 : -1);
			_wrapScrollManager.RecreateScrollView(nameCardList.Count, isResetPos, callback, false);

			if (nameCardList.Count > 0)
			{
				_noRequestLabel.gameObject.SetActive(false);
				_allDenyButton.isEnabled = true;
				_allExchangeButton.isEnabled = true;
			}
			else
			{
				_noRequestLabel.gameObject.SetActive(true);
				_allDenyButton.isEnabled = false;
				_allExchangeButton.isEnabled = false;
			}
		}

		//API通信
		IEnumerator StartApi()
		{
			// Cleared before each request so that AddPreLoadResources only sees ids collected for
			// this response.
			_addCardIdList.Clear();
			NameCardRequestListTask task = new NameCardRequestListTask(this);
            yield return StartCoroutine(NetworkManager.Connect(task, CallbackSuccessStart, this.ConnectError, CallbackConnectError));
		}

		/// <summary>
		/// Order of steps: icons are downloaded first, then the scroll view is rebuilt at its top
		/// position, and only then does the stored callback run.
		/// </summary>
		void CallbackSuccessStart(NetworkTask.ResultCode result)
		{		
			AddPreLoadResources(() => 
            {
					        //※Startの場合はresetPos追記
				ResetScrollView(true, () => 
                {
				if (_AfterDataLoadCallback != null)
				{
					_AfterDataLoadCallback();
				}
			});
            });
		}



		protected void ConnectError(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Maps a server result code to a popup. The maintenance and crossed-request codes show a
		/// closeable message. The listed fatal codes show a popup whose button resets the software.
		/// Codes not listed open no popup.
		/// </summary>
		protected virtual void CallbackConnectError(int error) 
		{
			string errorTitle = _masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string errorText = _masterDataManager.GetStaticText(StaticText.TextId.System0047);

			switch (error)
			{
				case (int)WebAPI.ResponseResult.ELaboratorRequestReportNameCard:
					//システムメンテナンス中のエラー
					errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;
				case (int)WebAPI.ResponseResult.ENameCardReferralNotFoundPcId:
					//行き違いエラー
					errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;

				case (int)WebAPI.ResponseResult.ENameCardIllegal:
				case (int)WebAPI.ResponseResult.ENameCardInvalid:
				case (int)WebAPI.ResponseResult.ENameCardUserNoExist:
				case (int)WebAPI.ResponseResult.ENameCardBan:
				case (int)WebAPI.ResponseResult.ENameCardSignout:
				case (int)WebAPI.ResponseResult.ENameCardNotExist:
				case (int)WebAPI.ResponseResult.ENameCardParamError:
				case (int)WebAPI.ResponseResult.ENameCardPointShort:
				case (int)WebAPI.ResponseResult.ENameCardOutOfPeriod:
				case (int)WebAPI.ResponseResult.ENameCardLockedNameCardExists:
				case (int)WebAPI.ResponseResult.ENameCardPcIdMismatch:
				case (int)WebAPI.ResponseResult.ENameCardPlatformMismatch:
				case (int)WebAPI.ResponseResult.ENameCardLimitNameCard:
				case (int)WebAPI.ResponseResult.ENameCardResource:
				case (int)WebAPI.ResponseResult.EServerMaintenance:
				case (int)WebAPI.ResponseResult.EBlockedVersion:
				case (int)WebAPI.ResponseResult.EForcedUpdate:
					//API通信のエラーメッセージ
					errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					errorText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.TITLE, null, () =>
					{
						ISoftwareReset.SoftwareReset();
					}, true);
					break;
			}
		}

		IEnumerator AcceptApi(string[] nameCardIds)
		{
			// Sends the chosen name-card ids to the accept API. CallbackSuccessAccept reads the
			// success, failure and deletion counts from TempData afterwards.
			NameCardAcceptTask task = new NameCardAcceptTask();
			task.SetParameter(nameCardIds);
            yield return StartCoroutine(NetworkManager.Connect(task, CallbackSuccessAccept, this.ConnectErrorAccept, CallbackConnectErrorAccept));
		}

		/// <summary>
		/// Later rules override earlier ones in picking the message. The default uses the other
		/// player's name. Several ids or a bulk action switch to the success count. Any failures
		/// use the failure count, with a different text depending on whether some succeeded. Only
		/// deletions give a separate fixed text. For example, 3 successes and 2 failures show
		/// NameCard0157 with 2 and raise the stored count from 10 to 13.
		/// </summary>
		void CallbackSuccessAccept(NetworkTask.ResultCode result)
		{			
			ResetScrollView();
			string acceptText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0110);
			string acceptCompleteText = string.Format(acceptText, _otherName);
			int success = _tempData.nameCardTempData._successNameCardIdCount;
			int fail = _tempData.nameCardTempData._failedNameCardIdCount;
			int del = _tempData.nameCardTempData._deleteNameCardIdCount;

			if (_nameCardIds.Length > 1 || _isAll)
			{
				acceptCompleteText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0104), success);
				_isAll = false;
			}

			if (fail > 0)
            {
                if (success > 0)
				{
					acceptCompleteText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0157), fail);				
				}
				else
				{
					acceptCompleteText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0136), fail);
				}
			}

			if(success == 0 && fail == 0 && del > 0)
			{
				acceptCompleteText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0158);
			}

			int nameCardNum = _tempData.nameCardTempData._nameCardNum + success;	
			_tempData.nameCardTempData._nameCardNum = nameCardNum;
			_nameCardNum.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Gacha0014), _tempData.nameCardTempData._nameCardNum);

			// The counters are reset after use so that the next accept result does not include
			// this one's counts.
			_tempData.nameCardTempData._successNameCardIdCount = 0;
			_tempData.nameCardTempData._failedNameCardIdCount = 0;
			_tempData.nameCardTempData._deleteNameCardIdCount = 0;

			NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.ConfirmResult;
			_popupManager.result.SetPopupData(popupType);
			_popupManager.result.SetResultTextWithHeight(acceptCompleteText, 300, false);
			_popupManager.Open(popupType);
		}

		protected void ConnectErrorAccept(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Same mapping as CallbackConnectError, except that the card-limit code opens a closeable
		/// popup with NameCard0136 formatted with 1 instead of resetting.
		/// </summary>
		protected virtual void CallbackConnectErrorAccept(int error)
		{
			string errorTitle = _masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string errorText = _masterDataManager.GetStaticText(StaticText.TextId.System0047);
			switch (error)
			{
				case (int)WebAPI.ResponseResult.ELaboratorRequestReportNameCard:
					//システムメンテナンス中のエラー
					errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;
				case (int)WebAPI.ResponseResult.ENameCardReferralNotFoundPcId:
					//行き違いエラー
					errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;
				case (int)WebAPI.ResponseResult.ENameCardLimitNameCard:
					//自分の上限を超えた個所
					errorText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0136), 1);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;

				case (int)WebAPI.ResponseResult.ENameCardIllegal:
				case (int)WebAPI.ResponseResult.ENameCardInvalid:
				case (int)WebAPI.ResponseResult.ENameCardUserNoExist:
				case (int)WebAPI.ResponseResult.ENameCardBan:
				case (int)WebAPI.ResponseResult.ENameCardSignout:
				case (int)WebAPI.ResponseResult.ENameCardNotExist:
				case (int)WebAPI.ResponseResult.ENameCardParamError:
				case (int)WebAPI.ResponseResult.ENameCardPointShort:
				case (int)WebAPI.ResponseResult.ENameCardOutOfPeriod:
				case (int)WebAPI.ResponseResult.ENameCardLockedNameCardExists:
				case (int)WebAPI.ResponseResult.ENameCardPcIdMismatch:
				case (int)WebAPI.ResponseResult.ENameCardPlatformMismatch:
				case (int)WebAPI.ResponseResult.ENameCardResource:
				case (int)WebAPI.ResponseResult.EServerMaintenance:
				case (int)WebAPI.ResponseResult.EBlockedVersion:
				case (int)WebAPI.ResponseResult.EForcedUpdate:
					//API通信のエラーメッセージ
					errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					errorText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.TITLE, null, () =>
					{
						ISoftwareReset.SoftwareReset();
					}, true);
					break;
			}
		}

		IEnumerator DenyApi(string[] nameCardIds)
		{
			NameCardDenyTask task = new NameCardDenyTask();
			task.SetParameter(nameCardIds);
            yield return StartCoroutine(NetworkManager.Connect(task, CallbackSuccessDeny, this.ConnectErrorDeny, CallbackConnectErrorDeny));
		}

		/// <summary>
		/// Decline results use NameCard0112 for a single request, or NameCard0108 with the success
		/// count for several ids or a bulk action. The stored name-card count is not changed.
		/// </summary>
		void CallbackSuccessDeny(NetworkTask.ResultCode result)
		{
			ResetScrollView();
			string denyText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0112);
			int success = _tempData.nameCardTempData._successNameCardIdCount;

			if (_nameCardIds.Length > 1 || _isAll)
			{
				denyText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.NameCard0108), success);
				_isAll = false;
			}

			NameCardPopupManager.ePopupType popupType = NameCardPopupManager.ePopupType.ConfirmResult;
			_popupManager.result.SetPopupData(popupType);
			_popupManager.result.SetResultTextWithHeight(denyText, 263, false);
			_popupManager.Open(popupType);
		}

		protected void ConnectErrorDeny(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Same code-to-popup mapping as CallbackConnectError, with the card-limit code in the
		/// fatal reset group.
		/// </summary>
		protected virtual void CallbackConnectErrorDeny(int error)
		{
			string errorTitle = _masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string errorText = _masterDataManager.GetStaticText(StaticText.TextId.System0047);
			switch (error)
			{
				case (int)WebAPI.ResponseResult.ELaboratorRequestReportNameCard:
					//システムメンテナンス中のエラー
					errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0135);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;
				case (int)WebAPI.ResponseResult.ENameCardReferralNotFoundPcId:
					//行き違いエラー
					errorText = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.CLOSE, null, null, true);
					break;

				case (int)WebAPI.ResponseResult.ENameCardIllegal:
				case (int)WebAPI.ResponseResult.ENameCardInvalid:
				case (int)WebAPI.ResponseResult.ENameCardUserNoExist:
				case (int)WebAPI.ResponseResult.ENameCardBan:
				case (int)WebAPI.ResponseResult.ENameCardSignout:
				case (int)WebAPI.ResponseResult.ENameCardNotExist:
				case (int)WebAPI.ResponseResult.ENameCardParamError:
				case (int)WebAPI.ResponseResult.ENameCardPointShort:
				case (int)WebAPI.ResponseResult.ENameCardOutOfPeriod:
				case (int)WebAPI.ResponseResult.ENameCardLockedNameCardExists:
				case (int)WebAPI.ResponseResult.ENameCardPcIdMismatch:
				case (int)WebAPI.ResponseResult.ENameCardPlatformMismatch:
				case (int)WebAPI.ResponseResult.ENameCardLimitNameCard:
				case (int)WebAPI.ResponseResult.ENameCardResource:
				case (int)WebAPI.ResponseResult.EServerMaintenance:
				case (int)WebAPI.ResponseResult.EBlockedVersion:
				case (int)WebAPI.ResponseResult.EForcedUpdate:
					//API通信のエラーメッセージ
					errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
					errorText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
					_sceneManager.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.TITLE, null, () =>
					{
						ISoftwareReset.SoftwareReset();
					}, true);
					break;
			}
		}
	}
}
