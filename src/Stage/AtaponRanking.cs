/*
 * Drives a two-tab ranking view (event points and high score) that pages rank entries ten at a
 * time into a wrapping scroll list, with jump buttons for the player's own rank and for rank
 * ranges read from master data. Each load goes through LoadRankingData, which sends a ranking
 * task; on success it downloads any new card and emblem bundles, rebuilds the list and then runs
 * the one pending after-load action held in _AfterDataLoadCallback. Entries live in the shared
 * TempData ranking dictionary keyed by rank, and nowDicKeyMin is added to each plate index to find
 * the key that plate shows. Scrolling to the first or last row loads the neighbouring page, gated
 * by _isLoading, _started and a one-frame settle flag. Start queues atlases and the first load,
 * and FinishLoad then builds the buttons and moves the list to the player's rank.
 */
using Cute;
namespace Stage
{
	using UnityEngine;
	using System.Collections;
	using System;
	using System.Collections.Generic;
	using static Cute.Toolbox;

	public class AtaponRanking : ViewBaseWithPopupManage
	{
		/// <summary>
		/// None marks that no ranking type was saved in TempData, so InitRanking keeps the current
		/// one; the other two values are cast to int and sent as the task's ranking type.
		/// </summary>
		public enum eAtaponRankingType
		{
			None = 0,
			EventPointRanking = 1,
			HighScoreRanking = 2,
		}
	
		/// <summary>
		/// 一番下の順位.
		/// </summary>
		protected const int MIN_RANKING_NUM = 1;
	
		/// <summary>
		/// 一番上の順位.
		/// </summary>
		protected const int MAX_RANKING_NUM = 1000000000;
	
	
		/// <summary>
		/// １ページの表示数.
		/// </summary>
		protected const int RANKING_MAX_NUM_OF_ONE_PAGE = 10;
	
		/// <summary>
		/// スクロールベース倍率.
		/// </summary>
		private const float SCROLL_FACTER = 0.035714f;


		// ボタンのスプライト名リスト
		private const string RED_NORMAL_BUTTON_SPRITE = "button_red_star_04";
		private const string RED_PRESSED_BUTTON_SPRITE = "button_red_star_04_black";
		private const string WHITE_NORMAL_BUTTON_SPRITE = "button_white_star_03";
		private const string WHITE_PRESSED_BUTTON_SPRITE = "button_white_star_03_black";

		/// <summary>
		/// Own ranks at or below this value need no scrolling in MoveMyRank; the own-rank button is
		/// only highlighted.
		/// </summary>
		protected const int NO_MOVE_MYRANK = 2;
		protected const int BEFORE_LOAD_MYRANK = 3;
		protected const int AFTER_LOAD_MYRANK = 7;

		/// <summary>
		/// 現在のページのボタンindex
		/// </summary>
		protected const int MY_RANK_BUTTON_INDEX = 0;

		/// <summary>
		/// 軽量化で毎回Startが呼ばれてしまう対策.
		/// </summary>
		protected bool _started = false;

		/// <summary>
		/// Chooses the sprite and text style pair that SetButtonFormat applies; red marks the
		/// selected jump button.
		/// </summary>
		private enum eButtonType
		{
			RedButton = 0,
			WhiteButton,
		}

		/// <summary>
		/// ポップアップ管理クラス.
		/// </summary>
		[SerializeField]
		private AtaponRewardPopupManager _popupManager;

		/// <summary>
		/// スクロールリスト.
		/// </summary>
		[SerializeField]
		protected WrapScrollManager _wrapScrollManager;

		/// <summary>
		/// スクロールコンテント.
		/// </summary>
		[SerializeField]
		protected UIWrapContent _wrapContent;
	
		/// <summary>
		/// ボタンスクロールビュー.
		/// </summary>
		[SerializeField]
		protected UIScrollView _buttonScrollView;
	
		/// <summary>
		/// ボタングリッド.
		/// </summary>
		[SerializeField]
		protected UIGrid _buttonScrollGrid;
	
		/// <summary>
		/// ランキングボタンprefab.
		/// </summary>
		[SerializeField]
		protected GameObject _prefabRankButton;

		/// <summary>
		/// 順位なしラベル.
		/// </summary>
		[SerializeField]
		protected GameObject _noRankLabelObject;
	
		/// <summary>
		/// イベントポイントラベル.
		/// </summary>
		[SerializeField]
		protected GameObject _myEventPointLabelObject;
	
		/// <summary>
		/// ハイスコアラベル.
		/// </summary>
		[SerializeField]
		protected GameObject _myHighScoreLabelObject;

		/// <summary>
		/// 自分のポイント.
		/// </summary>
		[SerializeField]
		protected UILabel _myScoreLabel;
	
		/// <summary>
		/// リストをIndex, Valueで上位になっているかを保持するトグル.
		/// </summary>
		[SerializeField]
		protected UIToggle _toggleLeftTab;
	
		/// <summary>
		/// リストをIndex, Valueで下位になっているかを保持するトグル.
		/// </summary>
		[SerializeField]
		protected UIToggle _toggleRightTab;

		/// <summary>
		/// Small card bundle paths already requested, so AddPreLoadResources asks for each only
		/// once and FinishLoadFadeIn can remove them all.
		/// </summary>
		private List<string> _cardList = new List<string>();
		/// <summary>
		/// Card ids gathered through AddCardId for the page being loaded; cleared at the start of
		/// every LoadRankingData.
		/// </summary>
		protected List<int> _addCardIdList = new List<int>();

		/// <summary>
		/// Card ids whose large image, petit image and voice assets were downloaded for the detail
		/// popup.
		/// </summary>
		private List<int> _idleDetailList = new List<int>();
	
		protected bool _isLoading;
		/// <summary>
		/// Counts started loads; the reset-position success path compares it before and after the
		/// after-load action to see whether that action began another load.
		/// </summary>
		private int _loadCount;
		/// <summary>
		/// Set once the list reaches the first rank of the current range, which stops further
		/// upward page loads.
		/// </summary>
		protected bool _isHeadPage;
		protected bool _isEndPage;
		protected bool _isReloadMyRank;
		/// <summary>
		/// Key of the highlighted button, applied again by RefleshPlayerData after the buttons are
		/// rebuilt.
		/// </summary>
		protected int _selectButtonIndex;

		/// <summary>
		/// True only while ChangeAtaponRankingType runs, so OnToggleChanged ignores toggle events
		/// raised meanwhile.
		/// </summary>
		protected bool _isActing;
		/// <summary>
		/// Set one frame after the first plate is filled; until then SetPlateData does not start
		/// page loads.
		/// </summary>
		protected bool _isScrollViewInit;
		protected bool _isStartCoroutine;

		/// <summary>
		/// Single pending action run after the next successful load; each setter replaces the
		/// previous one.
		/// </summary>
		protected Action _AfterDataLoadCallback;
	
		
		/// <summary>
		/// ランキングタイプ.
		/// </summary>
		protected eAtaponRankingType _ataponRankingType = eAtaponRankingType.EventPointRanking;

		public eAtaponRankingType ataponRankingType
		{
			get
			{
				return _ataponRankingType;
			}
		}

		/// <summary>
		/// Rank bounds of the selected range button; the own-rank button restores the full span
		/// from 1 to MAX_RANKING_NUM.
		/// </summary>
		public int nowMin = MIN_RANKING_NUM;
		public int nowMax = MAX_RANKING_NUM;

		/// <summary>
		/// nowDicKeyMin is the rank shown in plate index 0, and nowDicKeyMax is the rank at which
		/// reaching the end of the list requests the next page; both are set to the opposite
		/// extremes whenever a fresh load starts.
		/// </summary>
		public int nowDicKeyMin = MAX_RANKING_NUM;
		public int nowDicKeyMax = MIN_RANKING_NUM;

		/// <summary>
		/// Textures loaded by path for the detail popup, kept so each path is loaded once per view
		/// instance.
		/// </summary>
		private Dictionary<string, Texture2D> texturePoolDictionary = new Dictionary<string, Texture2D>();
		/// <summary>
		/// Jump buttons by index: 0 is the own-rank button, 1 upward are range buttons in master
		/// order, and the highest is the open-ended last button.
		/// </summary>
		protected Dictionary<int, StageButton2D> _IndexButtonDictionary = new Dictionary<int, StageButton2D>();


		public void SetIsEndPage(bool isEndPage)
		{
			_isEndPage = isEndPage;
		}
	
		public void SetIsReloadMyRank(bool isReloadMyRank)
		{
			_isReloadMyRank = isReloadMyRank;
		}
	
		protected void UpdateTitleBar()
		{
			// Text 5 titles the event point ranking and text 9 the high score ranking; the explain
			// text is shared by both.
			if(_ataponRankingType == eAtaponRankingType.EventPointRanking)
			{
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 5));
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 9));
			}
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 6));
		}
	
		//* MonoBehaviourの処理
		//------------------------------------------------------------	
		private void Start()
		{
			// Init runs first; then five atlas bundles are added to the scene's load list before
			// InitRanking starts the first data request.
			Init();
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_ataponcommon" + ".unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_eventcommon" + ".unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_cardiconcommon" + ".unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_detail" + ".unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_member" + ".unity3d");
			InitRanking();
		}
	
		/// <summary>
		/// ランキング初期化.
		/// </summary>
		protected virtual void InitRanking()
		{
			// A saved ranking type is restored only when returning from the profile view, and it
			// is cleared in every case so a later entry starts from the default tab.
			if(SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Profile_Top)
			{
				if (SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp.saveRankingType != eAtaponRankingType.None)
				{
					_ataponRankingType = SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp.saveRankingType;
				}
			}
			SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp.saveRankingType = eAtaponRankingType.None;
			// スクロールビューに編成対象リストをチャージする
			_wrapScrollManager.CreateList(0, new WrapScrollManager.InitPlate(this.InitPlate), new WrapScrollManager.PlateSetData(this.SetPlateData));
	
			//イベント開催前かどうかで表示するものを切り替える
			_noRankLabelObject.SetActive(true);
			UpdateTitleBar();
			int myRank = 0;
			if (_ataponRankingType == eAtaponRankingType.EventPointRanking)
			{
				myRank = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.pointRank;
				_toggleLeftTab.value = true;
			}
			else
			{
				myRank = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.scoreRank;
				_toggleRightTab.value = true;
			}
			// An unranked player, with rank 0, opens on page 1.
			int page = 1;
			if(myRank > 0)
			{
				page = GetPageByRank(myRank);
			}
			// Full rank span and inverted key bounds, the same state OnButtonPressed sets for a
			// fresh load.
			this.nowMin = MIN_RANKING_NUM;
			this.nowMax = MAX_RANKING_NUM;

			this.nowDicKeyMin = MAX_RANKING_NUM;
			this.nowDicKeyMax = MIN_RANKING_NUM;

			// ロード後処理の登録
			SetCallbackAfterDataLoad(SingletonMonoBehaviour<SceneManager>.instance.StartLoad);
			// The scene's StartLoad is registered as the after-load action, so scene loading
			// continues only once the first page and its bundles are ready; FinishLoad later drops
			// it.
			StartCoroutine(LoadRankingData(page, true));
		}
	
		protected int GetPageByRank(int rank)
		{
			// Ten ranks per page, counted from 1: ranks 1 to 10 give page 1, rank 11 gives page 2,
			// rank 25 gives page 3. Rank 0 gives (-1 / 10) + 1 = 1 because integer division
			// truncates toward zero.
			return (rank -1) / RANKING_MAX_NUM_OF_ONE_PAGE + 1;
		}
	
		/// <summary>
		/// ランキング上位取得.
		/// </summary>
		protected virtual void LoadRankingDataUp(int page, bool resetDictionary = false)
		{
			// Loads an earlier page without resetting the list. Once it arrives, the panel is
			// shifted up by one page of rows (itemSize times 10) so the rows already on screen
			// stay in place, and the spring is stopped so it does not pull the view back.
			SetCallbackAfterDataLoad(delegate {
				_AfterDataLoadCallback = null;
				Vector3 pos = _wrapScrollManager.transform.localPosition;
				pos.y += _wrapContent.itemSize * RANKING_MAX_NUM_OF_ONE_PAGE;
				MoveScrollViewPos(pos);
				_wrapScrollManager.GetScrollView().DisableSpring();
			});
			StartCoroutine(LoadRankingData(page, resetDictionary));
		}
	
		/// <summary>
		/// ランキング情報取得.
		/// </summary>
		private IEnumerator LoadRankingData(int page, bool resetDictionary = false)
		{
			// Marks loading and clears the card id list before sending the task. A reset load
			// clears the head and end flags and rebuilds the list at its start position, while an
			// appending load keeps the position. After the connection coroutine finishes, the
			// no-rank label follows whether the shared dictionary is empty.
			_isLoading = true;
			_loadCount++;
			_addCardIdList.Clear();
			AtaponRankingTask task = new AtaponRankingTask(this);
			task.SetParameter((int)_ataponRankingType, page, resetDictionary);
		
			if(resetDictionary)
			{
				_isHeadPage = false;
				_isEndPage = false;
				yield return StartCoroutine(NetworkManager.Connect(task, CallbackSuccessPresentLoadResetPos, ConnectError, CallbackConnectError));
			}
			else
			{
				yield return StartCoroutine(NetworkManager.Connect(task, CallbackSuccessPresentLoad, ConnectError, CallbackConnectError));
			}
		
			//イベント開催前かどうかで表示するものを切り替える
			if(SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary.Count == 0)
			{
				_noRankLabelObject.SetActive(true);
			}
			else
			{
				_noRankLabelObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// ランキング情報の取得失敗時に呼ばれました.
		/// </summary>
		protected void ConnectError(NetworkTask.ResultCode error)
		{
		}
	
		/// <summary>
		/// 通信エラー時.
		/// </summary>
		protected virtual void CallbackConnectError(int error)
		{
			// Only error 11001 is handled here, with an error popup whose title button performs a
			// software reset. Other codes show nothing from this method.
			if (error == 11001)
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041),
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004),
					Popup.eButtonType.TITLE,
					null,
					delegate
					{
						ISoftwareReset.SoftwareReset();
					},
					true);
			}
		}
	
		/// <summary>
		/// ランキング情報の取得成功時に呼ばれました.
		/// </summary>
		private void CallbackSuccessPresentLoadResetPos(NetworkTask.ResultCode result)
		{
			// 必要リソースの更新
			AddPreLoadResources(delegate {
				//戻ったときに自分が何位の所か表示する
				if(_isReloadMyRank && _started)
				{
					// When a return to the player's rank is pending and the view has started,
					// loading is cleared first because OnButtonPressed refuses to act while
					// _isLoading is set; that call then starts its own reset load.
					_isLoading = false;
					_isReloadMyRank = false;
					OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
				}
				else
				{
					ResetScrollView(true, delegate {
						// Snapshot of the load counter, taken before the after-load action runs.
						int loadCount = _loadCount;
						// ロード時の挙動をセット
						if(_AfterDataLoadCallback != null)
						{
							_AfterDataLoadCallback();
						}
						// Stays set when that action has started another load.
						if(loadCount == _loadCount)
						{
							_isLoading = false;
						}
						// Refreshes the visible plates after the rebuild.
						_wrapContent.WrapContent();
					});
				}
			});
		}
	
		/// <summary>
		/// Same flow as the reset-position variant, but the list keeps its scroll position and
		/// _isLoading is cleared unconditionally after the after-load action.
		/// </summary>
		private void CallbackSuccessPresentLoad(NetworkTask.ResultCode result)
		{
			// 必要リソースの更新
			AddPreLoadResources(delegate {
				//戻ったときに自分が何位の所か表示する
				if(_isReloadMyRank && _started)
				{
					_isLoading = false;
					_isReloadMyRank = false;
					OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
				}
				else
				{
					ResetScrollView(false, delegate {
						// ロード時の挙動をセット
						if(_AfterDataLoadCallback != null)
						{
							_AfterDataLoadCallback();
						}
						_isLoading = false;
						_wrapContent.WrapContent();
					});
				}
			});
		}
	
		/// <summary>
		/// データロード後に行う処理をセットします.
		/// </summary>
		protected virtual void SetCallbackAfterDataLoad(Action callback)
		{
			// Replaces any pending action; passing null cancels it.
			_AfterDataLoadCallback = null;
			_AfterDataLoadCallback = callback;
		}
	
		/// <summary>
		/// 事前ロードリストにカードを追加します.
		/// </summary>
		public void AddCardId(int id)
		{
			_addCardIdList.Add(id);
		}

		protected virtual void CreateEmblemResourceList()
		{
			// Queues one small emblem per ranking entry, and the resulting asset names are read
			// back through loadAssetNameList by AddPreLoadResources.
			TempData.AtaponRankingTempData data = SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp;

			EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;

			emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);

			foreach (TempData.AtaponRankingTempData.RankingInfo baseInfo in data._rankingDictionary.Values)
			{
				emblemDownloadManager.AddLoadEmblem((int)baseInfo.emblemId, EmblemDefine.IconSize.Size_S);
			}
		}
	
		protected void AddPreLoadResources(Action callback)
		{
			// Collects small card bundles not yet requested in this view, plus the emblem assets;
			// an id of 123 becomes card_000123_s.unity3d.
			List<string> downloadList = new List<string>();
		
			// ダウンロードが必要なリソースのリストを作る.
			for(int i = 0; i < _addCardIdList.Count; i++)
			{
				string path = string.Format("card_{0:000000}_s.unity3d", _addCardIdList[i]);
				if (!_cardList.Contains(path))
				{
					_cardList.Add(path);
					downloadList.Add(path);
				}
			}

			CreateEmblemResourceList();

			downloadList.AddRange(SingletonMonoBehaviour<EmblemDownloadManager>.instance.loadAssetNameList);
		
			// ロード
			if (downloadList.Count > 0)
			{
				// The callback runs only after the group download finishes and the emblem textures
				// are loaded; with nothing to download it runs at once, within this call.
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(downloadList, delegate {
					SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
					if(callback != null)
					{
						callback();
					}
				}, true, false));
			}
			else
			{
				if(callback != null)
				{
					callback();
				}
			}
		}
	
		/// <summary>
		/// リストの初期化をおこない一から表示を更新し直します.
		/// </summary>
		public virtual void ResetScrollView(bool isResetPos = true, Action callback = null)
		{
			// Rebuilds the wrap list with one row per dictionary entry; isResetPos chooses whether
			// the scroll position goes back to the start, and callback is handed on to
			// RecreateScrollView.
			Dictionary<int, TempData.AtaponRankingTempData.RankingInfo> rankingDictionary = SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary;
		
			_wrapScrollManager.RecreateScrollView(rankingDictionary.Count, isResetPos, callback);
			if(rankingDictionary.Count == 0)
			{
				_noRankLabelObject.SetActive(true);
			}
			else
			{
				_noRankLabelObject.SetActive(false);
			}
		}
	
		/// <summary>
		/// リストセルの初期化を行います.
		/// </summary>
		protected virtual void InitPlate(GameObject plate)
		{
			// Hands each new plate the list's scroll view and this view.
			AtaponRankingPlate rankingPlate = plate.GetComponent<AtaponRankingPlate>();
			rankingPlate.Init(_wrapScrollManager.GetScrollView(), this);
		}

		/// <summary>
		/// Started once from SetPlateData; the one-frame wait lets the first batch of plates fill
		/// before scrolling can trigger page loads.
		/// </summary>
		private IEnumerator WaitOneFrame()
		{
			yield return null;
			_isScrollViewInit = true;
		}
		
		protected virtual void SetPlateData(GameObject obj, int index)
		{
			if(!_isScrollViewInit && !_isStartCoroutine)
			{
				_isStartCoroutine = true;
				StartCoroutine("WaitOneFrame");
			}
		
			// Plate index to rank key: with nowDicKeyMin 11, plate 0 shows rank 11 and plate 9
			// shows rank 20.
			int dataIndex = nowDicKeyMin + index;

			// Reaching the range's first rank, or rank 1, marks the head so no earlier page is
			// requested.
			if (dataIndex <= nowMin || dataIndex <= MIN_RANKING_NUM)
			{
				_isHeadPage = true;
			}

			if (!_isHeadPage && _started && _isScrollViewInit)
			{
				if (dataIndex <= nowDicKeyMin && !_isLoading)
				{
					// Page just above the first loaded rank: with nowDicKeyMin 21, 20 / 10 gives
					// page 2, which holds ranks 11 to 20.
					int page = (nowDicKeyMin - 1) / RANKING_MAX_NUM_OF_ONE_PAGE;
					LoadRankingDataUp(page, false);
				}
			}

			// Reaching the range's last rank or MAX_RANKING_NUM marks the end so no further page
			// is requested.
			if (dataIndex >= nowMax || dataIndex >= MAX_RANKING_NUM)
			{
				_isEndPage = true;
			}
			if(!_isEndPage && _started && _isScrollViewInit)
			{
				if (dataIndex >= nowDicKeyMax && !_isLoading)
				{
					_AfterDataLoadCallback = null;
					// Next page after the last loaded rank: with nowDicKeyMax 20, (21 / 10) + 1
					// gives page 3, which holds ranks 21 to 30. Only the spring is stopped
					// afterwards, since appended rows do not move the existing ones.
					int page = (nowDicKeyMax + 1) / RANKING_MAX_NUM_OF_ONE_PAGE + 1;

					SetCallbackAfterDataLoad(delegate {
						_wrapScrollManager.GetScrollView().DisableSpring();
					});
					StartCoroutine(LoadRankingData(page, false));
				}
			}
		
			Dictionary<int, TempData.AtaponRankingTempData.RankingInfo> rankingDictionary = SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary;
			// Plates whose rank is not loaded keep whatever they showed before.
			if(rankingDictionary.ContainsKey(dataIndex))
			{
				obj.GetComponent<AtaponRankingPlate>().SetData(dataIndex, _ataponRankingType, rankingDictionary[dataIndex]);
			}
		}
	
		public override void OnClickBackButton()
		{
			// The view change is requested before the base handler runs.
			ChangeView(StageSceneDefine.eViewId.Atapon_Top);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			base.OnClickBackButton();
		}
	
		public override void FinishLoad()
		{
			// Drops the StartLoad action registered by InitRanking; range-button loads set no
			// action of their own, so a callback left here would run on them.
			_AfterDataLoadCallback = null;
			// Atlasを読み込んでから更新する必要がある
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(new List<string>(){"Atlas/Atapon/AtaponCommon"}, delegate{
				// クロスフェードが切れないようにおまじない
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				
				// Buttons and score labels are built only after the common atlas is loaded, and
				// _started is set after that, so scroll-triggered loads and tab toggles stay off
				// until the view is ready.
				RefleshPlayerData();
				_popupManager.CreatePopupIdleInfo();

				_started = true;

				//自分のランクが取得されている場合はボタン操作と同じ動作を行う
				if(_isReloadMyRank)
				{
					_isReloadMyRank = false;
					// A pending return to the player's rank reuses the own-rank button path, which
					// reloads from that rank's page.
					OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
				}
				else
				{
					// Otherwise the first page, which is already loaded, is positioned on the
					// player's rank.
					MoveMyRank();
					//表示物更新
					_wrapContent.WrapContent();
				}
				
				base.FinishLoad();
			});
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
		}

		public override void FinishLoadFadeIn()
		{
			//UIAtlasのメモリから削除
			List<string> atlasPathList = new List<string>();
			// Releases the five atlases queued in Start.
			atlasPathList.Add("Atlas/Atapon/AtaponCommon");
			atlasPathList.Add("Atlas/EventCommon/EventCommon");
			atlasPathList.Add("Atlas/CardIconCommon/CardIconCommon");
			atlasPathList.Add("Atlas/Detail/Detail");
			atlasPathList.Add("Atlas/Member/Member");
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(atlasPathList);
		
			//閲覧済みカードの詳細データをメモリから削除
			List<string> cardPathList = new List<string>();
			// Each viewed detail card adds its large image, petit image and voice asset paths, the
			// same three downloaded in OnPressIdleIcon, followed by every small card bundle from
			// _cardList.
			for(int i=0; i<_idleDetailList.Count; i++)
			{
				int cardId = _idleDetailList[i];
				cardPathList.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
				cardPathList.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
				cardPathList.Add(string.Format("v/card_{0}.acb", cardId));
			}
			cardPathList.AddRange(_cardList);
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(cardPathList);
		
			base.FinishLoadFadeIn();
		}
	
		/// <summary>
		/// ランキングタイプを変更します
		/// </summary>
		private void ChangeAtaponRankingType(eAtaponRankingType changeType)
		{
			//同じタブは移動をしない
			if(_ataponRankingType == changeType)
			{
				return;
			}

			// Switches the tab, rebuilds the labels and buttons for the new type, reloads from the
			// player's rank in that type, and scrolls the button list back to its start. _isActing
			// blocks toggle events raised during this.
			_isActing = true;
			_ataponRankingType = changeType;
			UpdateTitleBar();
			RefleshPlayerData();
			OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
			_buttonScrollView.ResetPosition();
			_isActing = false;
		}

		/// <summary>
		/// ランキング情報取得.
		/// </summary>
		protected virtual void LoadRankingDataAndMoveMyRank(int page, bool resetDictionary = false)
		{
			// Registers MoveMyRank as the after-load action, which clears itself first so it runs
			// once.
			SetCallbackAfterDataLoad(delegate {
				_AfterDataLoadCallback = null;
				MoveMyRank();
			});
			StartCoroutine(LoadRankingData(page, resetDictionary));
		}

		/// <summary>
		/// 自分のまきばんの場所へ移動
		/// </summary>
		protected virtual void MoveMyRank()
		{
			//表示されているまきばんの位置を計算して移動量を求める
			int myRank;
			// Positions the list on the player's rank, first loading a neighbouring page when the
			// rank sits near a page edge so that rows on both sides exist.
			if (_ataponRankingType == eAtaponRankingType.EventPointRanking)
			{
				myRank = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.pointRank;
			}
			else
			{
				myRank = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.scoreRank;
			}
			//自分のランキングが無い場合は上位のディクショナリを呼ぶ
			if(myRank == 0)
			{
				// Unranked: highlights button 1, the first range button, since GetPageByRank(1) is
				// 1.
				ChangeButton(GetPageByRank(MIN_RANKING_NUM));
				return;
			}
			
			//先頭ページならreturn
			if(myRank <= NO_MOVE_MYRANK)
			{
				// Ranks 1 and 2 are already at the top of the list, so only the own-rank button is
				// highlighted.
				ChangeButton(MY_RANK_BUTTON_INDEX);
				return;
			}
			
			// Position of the rank within its page: rank 23 gives 3 and rank 30 gives 0.
			int myRankLine = myRank%RANKING_MAX_NUM_OF_ONE_PAGE;
			
			if(myRankLine>0 && myRankLine<=3)
			{
				//上部処理
				//一つ前のページを持っているか
				int page = GetPageByRank(myRank);
				if(page>1)
				{
					int beforePage = page-1;
					SetCallbackAfterDataLoad(delegate {
						_AfterDataLoadCallback = null;
						_wrapScrollManager.GetScrollView().DisableSpring();
						MoveScrollViewPosMyRank(myRank);
					});
					StartCoroutine(LoadRankingData(beforePage, false));
					return;
				}
			}
			else if(myRankLine>=7 || myRankLine==0)
			{
				//下部処理
				int page = GetPageByRank(myRank);

				if(!_isEndPage)
				{
					int afterPage = page+1;
					SetCallbackAfterDataLoad(delegate {
						_AfterDataLoadCallback = null;
						_wrapScrollManager.GetScrollView().DisableSpring();
						MoveScrollViewPosMyRank(myRank);
					});
					StartCoroutine(LoadRankingData(afterPage, false));
					return;
				}

			}
		
			MoveScrollViewPosMyRank(myRank);
		}
	
		/// <summary>
		/// 自分のスコア位置へ移動します
		/// </summary>
		protected void MoveScrollViewPosMyRank(int myRank)
		{
			//表示されているまきばんの位置を計算して移動量を求める
			int shiftRank = myRank - nowDicKeyMin;
			// Scrolls to the player's row by its offset from the first loaded rank: with
			// nowDicKeyMin 11 and rank 23, shiftRank is 12 and the panel y becomes itemSize times
			// 12.5. Also highlights the own-rank button.
			Vector3 pos = _wrapScrollManager.transform.localPosition;
			pos.y = _wrapContent.itemSize * (shiftRank + 0.5f);
			MoveScrollViewPos(pos);
			ChangeButton(MY_RANK_BUTTON_INDEX);
		}
	
		/// <summary>
		/// ユーザデータの更新
		/// </summary>
		public virtual void RefleshPlayerData()
		{
			// Shows the score for the current type, then destroys and recreates every jump button
			// from the master rank ranges.
			WorkAtaponUserData.AtaponUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
			int myEventPoint = (int)userData.userEventPoint;
			int myHighScore = (int)userData.userEventScore;
			if (_ataponRankingType == eAtaponRankingType.EventPointRanking)
			{
				_myEventPointLabelObject.SetActive(true);
				_myHighScoreLabelObject.SetActive(false);
				_myScoreLabel.text = myEventPoint.ToString();
			}
			else
			{
				_myEventPointLabelObject.SetActive(false);
				_myHighScoreLabelObject.SetActive(true);
				_myScoreLabel.text = myHighScore.ToString();
			}
		
			//ボタン周りの処理
			//allchlidremをdestroyで削除
			GameObject[] children = _buttonScrollGrid.GetChildren(true);
			for(int i=0; i<children.Length; i++)
			{
				// DestroyImmediate removes the old buttons at once, so the grid and dictionary are
				// rebuilt from empty within this same call.
				DestroyImmediate(children[i]);
			}
			_IndexButtonDictionary.Clear();

			//自分のランキング順位ボタンとランキング区分のボタンを作成する
			MasterRankDisp.RankMinMax[] minMaxArray = null;
			int myRank;
		
			if (_ataponRankingType == eAtaponRankingType.EventPointRanking)
			{
				myRank = (int)userData.pointRank;
				minMaxArray = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointRankDisp.GetMinMaxArray();
			}
			else
			{
				myRank = (int)userData.scoreRank;
				minMaxArray = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponScoreRankDisp.GetMinMaxArray();
			}
		
			Dictionary<int, int> minMaxDictionary = new Dictionary<int, int>();
		
			bool hasCreateMyRankButton = false;
		
			int currentMaxRank = 0;
		
			//軽くするために各数値の作成は一つのfor文で行っている
			int buttonIndex = 0;
		
			//自分がまだランキング外なのに最初のページにとばされないための対策
			if (myRank <= 0)
			{
				// An unranked player gets no own-rank button, so key 0 is absent and selecting
				// MY_RANK_BUTTON_INDEX highlights nothing.
				hasCreateMyRankButton = true;
			}
		
			// One pass builds the range buttons and adds the own-rank button before the first
			// range whose start is above the player's rank. With ranges 1-100 and 101-1000, rank
			// 50 gets its button after the 1-100 button, while rank 150 is handled after the loop,
			// before the last button. A range repeating a start already seen is skipped.
			for(int i=0, iLength=minMaxArray.Length; i<iLength; i++)
			{
				int rankMin = minMaxArray[i].rankMin;
				int rankMax = minMaxArray[i].rankMax;
			
				if(myRank < rankMin && !hasCreateMyRankButton)
				{
					SetMyRankButton(myRank);
					hasCreateMyRankButton = true;
				}
			
				if(!minMaxDictionary.ContainsKey(rankMin))
				{
					buttonIndex++;
					minMaxDictionary.Add(rankMin, rankMax);

					GameObject rankButtonObj = NGUITools.AddChild(_buttonScrollGrid.gameObject, _prefabRankButton);
					rankButtonObj.AddComponent<UIDragScrollView>().scrollView = _buttonScrollView;
					// クリック時の処理生成
					EventDelegate eventMethod = new EventDelegate(this, "OnButtonPressed");
					eventMethod.parameters[0] = new EventDelegate.Parameter(buttonIndex);
					eventMethod.parameters[1] = new EventDelegate.Parameter(rankMin);
					eventMethod.parameters[2] = new EventDelegate.Parameter(rankMax);

					StageButton2D rankButton = rankButtonObj.GetComponent<StageButton2D>();
					rankButton.onClick.Add(eventMethod);
					_IndexButtonDictionary.Add(buttonIndex, rankButton);

					//表示テキスト作る
					string rankText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 8), rankMin, rankMax);
					rankButtonObj.GetComponentInChildren<UILabel>().text = rankText;

					// The last range kept sets where the open-ended last button begins.
					currentMaxRank = rankMax;
				}
			}
		
			//一番下のボタンを作成する
			if(!hasCreateMyRankButton && myRank <= currentMaxRank)
			{
				SetMyRankButton(myRank);
				hasCreateMyRankButton = true;
			}

			// The final button covers currentMaxRank + 1 up to MAX_RANKING_NUM; with no ranges in
			// master data it covers every rank from 1.
			buttonIndex++;

			GameObject lastRankButtonObj = NGUITools.AddChild(_buttonScrollGrid.gameObject, _prefabRankButton);
			lastRankButtonObj.AddComponent<UIDragScrollView>().scrollView = _buttonScrollView;
			// クリック時の処理生成
			EventDelegate lastEventMethod = new EventDelegate(this, "OnButtonPressed");
			lastEventMethod.parameters[0] = new EventDelegate.Parameter(buttonIndex);
			lastEventMethod.parameters[1] = new EventDelegate.Parameter(currentMaxRank+1);
			lastEventMethod.parameters[2] = new EventDelegate.Parameter(MAX_RANKING_NUM);

			StageButton2D lastRankButton = lastRankButtonObj.GetComponent<StageButton2D>();
			lastRankButton.onClick.Add(lastEventMethod);
			_IndexButtonDictionary.Add(buttonIndex, lastRankButton);

			string lastRankText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 40), currentMaxRank+1);
			lastRankButtonObj.GetComponentInChildren<UILabel>().text = lastRankText;
		
			//一番下のボタンを作成する
			if(!hasCreateMyRankButton)
			{
				// A rank beyond every range, such as 5000 with ranges ending at 1000, gets its
				// own-rank button after the last button.
				SetMyRankButton(myRank);
				hasCreateMyRankButton = true;
			}
		
			//ボタンリストの移動をリセットする
			_buttonScrollView.currentMomentum = Vector3.zero;
		
			_buttonScrollGrid.Reposition();

			// Restores the highlight; if the saved key is no longer present, every button ends up
			// white.
			ChangeButton(_selectButtonIndex);
		}
	
		/// <summary>
		/// 自分のランキングボタンを表示する
		/// </summary>
		protected void SetMyRankButton(int myRank)
		{
			// The own-rank button always uses key 0 with zero bounds, which OnButtonPressed treats
			// as a jump to the player's rank. It is added at most once per rebuild, because the
			// dictionary rejects a second key 0.
			GameObject rankButtonObj = NGUITools.AddChild(_buttonScrollGrid.gameObject, _prefabRankButton);
			rankButtonObj.AddComponent<UIDragScrollView>().scrollView = _buttonScrollView;
			// クリック時の処理生成
			EventDelegate eventMethod = new EventDelegate(this, "OnButtonPressed");
			eventMethod.parameters[0] = new EventDelegate.Parameter(0);
			eventMethod.parameters[1] = new EventDelegate.Parameter(0);
			eventMethod.parameters[2] = new EventDelegate.Parameter(0);

			StageButton2D rankButton = rankButtonObj.GetComponent<StageButton2D>();
			rankButton.onClick.Add(eventMethod);
			_IndexButtonDictionary.Add(0, rankButton);

			//表示テキスト作る
			string rankText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 7), myRank);
			rankButtonObj.GetComponentInChildren<UILabel>().text = rankText;
		}

		/// <summary>
		/// 遷移イベントが動いているか確認
		/// </summary>
		protected virtual bool CheckButtonEnable()
		{
			// Jump and tab actions are blocked while a load runs, while a spring animation is
			// moving a panel, or while the list is being dragged.
			if(_isLoading)
			{
				return false;
			}
		
			//SpringPanelが動いていないことを確認
			if(SpringPanel.current != null)
			{
				return false;
			}
		
			if(_wrapScrollManager.GetScrollView().isDragging)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ボタンが押された時
		/// </summary>
		public virtual void OnButtonPressed(int index, int min, int max)
		{
			// Ignored when CheckButtonEnable reports the list as busy.
			if(!CheckButtonEnable())
			{
				return;
			}
		
			int page;
			if(index != MY_RANK_BUTTON_INDEX)
			{
				// A range button narrows the bounds to its range and loads from the page holding
				// its first rank, resetting the list; a start of 101 gives page 11.
				nowMin = min;
				nowMax = max;
				page = GetPageByRank(nowMin);
				StartCoroutine(LoadRankingData(page, true));
				ChangeButton(index);
			}
			else
			{
				//通常移動
				int myRank;
				if (_ataponRankingType == eAtaponRankingType.EventPointRanking)
				{
					myRank = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.pointRank;
				}
				else
				{
					myRank = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.scoreRank;
				}
			
				// The own-rank button restores the full span and loads the player's page, after
				// which MoveMyRank runs.
				nowMin = MIN_RANKING_NUM;
				nowMax = MAX_RANKING_NUM;
				page = GetPageByRank(myRank);
			
				LoadRankingDataAndMoveMyRank(page, true);
			}
		
			// The key bounds are inverted after the load has been started.
			this.nowDicKeyMin = MAX_RANKING_NUM;
			this.nowDicKeyMax = MIN_RANKING_NUM;
		}
	
		/// <summary>
		/// ボタンの色を変更する
		/// </summary>
		protected void ChangeButton(int buttonIndex)
		{
			//ボタンを全部白くする
			int buttonCount = _IndexButtonDictionary.Count;
			// Keys are copied to an array before the loop. The matching key turns red and becomes
			// the saved selection, and all other buttons turn white.
			int[] keys = new int[buttonCount];
			_IndexButtonDictionary.Keys.CopyTo(keys, 0);
			for(int i=0; i<buttonCount; i++)
			{
				int key = keys[i];
				StageButton2D button = _IndexButtonDictionary[key];
				UILabel label = button.GetComponentInChildren<UILabel>();
				if(key == buttonIndex)
				{
					SetButtonFormat(button, label, eButtonType.RedButton);
					_selectButtonIndex = buttonIndex;
				}
				else
				{
					SetButtonFormat(button, label, eButtonType.WhiteButton);
				}
			}
		}
	
		public void OnCursorButtonPressed(GameObject button)
		{
			// There is nothing to scroll when the grid has no buttons.
			if(_buttonScrollGrid.transform.childCount == 0)
			{
				return;
			}
		
			switch(button.name)
			{
				// Each press adds a fixed momentum step: up pushes negative y and down pushes
				// positive y. The spring is stopped so it does not cancel the push.
				case "ButtonUpCursor":
					_buttonScrollView.DisableSpring();
					_buttonScrollView.currentMomentum = _buttonScrollView.currentMomentum + new Vector3(0.0f, -SCROLL_FACTER, 0.0f);
					break;
				case "ButtonDownCursor":
					_buttonScrollView.DisableSpring();
					_buttonScrollView.currentMomentum = _buttonScrollView.currentMomentum + new Vector3(0.0f, SCROLL_FACTER, 0.0f);
					break;
			}
		}
	
		public void OnToggleChanged(UIToggle toggle)
		{
			// Ignored while loading, before FinishLoad has started the view, or while a tab change
			// is in progress.
			if(_isLoading || !_started || _isActing)
			{
				return;
			}
		
			switch(toggle.gameObject.name)
			{
				// Only the left tab's events are handled: on selects the event point ranking and
				// off selects high score. ChangeAtaponRankingType returns early if the type is
				// unchanged.
				case "LeftTab":
					if(toggle.value)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
						ChangeAtaponRankingType(eAtaponRankingType.EventPointRanking);
					}
					else
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
						ChangeAtaponRankingType(eAtaponRankingType.HighScoreRanking);
					}
					break;
			}
		}

		protected virtual void MoveScrollViewPos(Vector3 newPos)
		{
			// Moves the panel and shifts its clip offset by the opposite amount, so the clipped
			// area stays put on screen while the content scrolls.
			UIPanel panel = _wrapScrollManager.GetComponent<UIPanel>();
			Vector3 oldPos = panel.transform.localPosition;
			panel.transform.localPosition = newPos;
			Vector3 diffPos = newPos - oldPos;
			Vector2 clipOffset = panel.clipOffset;
			clipOffset.x -= diffPos.x;
			clipOffset.y -= diffPos.y;
			panel.clipOffset = clipOffset;
		}

		private void SetButtonFormat(StageButton2D button, UILabel label, eButtonType type)
		{
			switch(type)
			{
				case eButtonType.RedButton:
					button.normalSprite = RED_NORMAL_BUTTON_SPRITE;
					button.pressedSprite = RED_PRESSED_BUTTON_SPRITE;
					NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
					break;
				case eButtonType.WhiteButton:
					button.normalSprite = WHITE_NORMAL_BUTTON_SPRITE;
					button.pressedSprite = WHITE_PRESSED_BUTTON_SPRITE;
					NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
					break;
			}
		}

		public void OnPressIdleIcon(int key)
		{
			// key is the rank key in the shared dictionary; an absent key makes the dictionary
			// indexer throw.
			WorkCardData.CardData cardData = GetTempWorkCardDataByIndex(key);
			int cardId = (int)cardData.GetCardId();
		
			string cardIconLPath = string.Format("Card/{0:000000}/card/card_{0:000000}_l", cardId);
			string cardIconPetitPath = string.Format("Card/{0:000000}/petit/petit_{0:000000}", cardId);

			// The list's scrolling is turned off if it was on, and its earlier state is handed to
			// the popup manager along with the scroll view.
			bool beforeEnable = _wrapScrollManager.enabledScrollView;
			if (beforeEnable == true)
			{
				_wrapScrollManager.enabledScrollView = false;
			}

			_popupManager.scrollViewEnableData.defaultEnable = beforeEnable;
			_popupManager.scrollViewEnableData.scrollView = _wrapScrollManager.GetScrollView();

			// The first view of a card downloads its detail assets and opens the popup when they
			// are done; later views reuse those assets and open the popup at once.
			if(!_idleDetailList.Contains(cardId))
			{
				_idleDetailList.Add(cardId);

				List<string> idlePathList = new List<string>();
				idlePathList.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
				idlePathList.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
				idlePathList.Add(string.Format("v/card_{0}.acb", cardId));
			
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(idlePathList, delegate {
					//カード詳細の更新
					_popupManager.idleInfo.SetCardData(
						cardData,
						delegate {
							_popupManager.Open(AtaponRewardPopupManager.ePopupType.IdleInfo);
						},
						GetTexture(cardIconLPath),
						true, // Lサイズ
						false,
						GetTexture(cardIconPetitPath)
					);
				}, true, false));
			}
			else
			{
				//カード詳細の更新
				_popupManager.idleInfo.SetCardData(
					cardData,
					delegate {
						_popupManager.Open(AtaponRewardPopupManager.ePopupType.IdleInfo);
					},
					GetTexture(cardIconLPath),
					true, // Lサイズ
					false,
					GetTexture(cardIconPetitPath)
				);
			}
		}

		protected virtual WorkCardData.CardData GetTempWorkCardDataByIndex(int index)
		{
			return SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp._rankingDictionary[index].cardData;
		}

		private Texture2D GetTexture(string path)
		{
			// Loads a texture the first time its path is requested and returns the pooled one
			// afterwards.
			if (!texturePoolDictionary.ContainsKey(path))
			{
				Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path,
					true, false);
				texturePoolDictionary.Add(path, texture);
			}

			return texturePoolDictionary[path];
		}

		public override void OnPushOsBackKey()
		{
			// Nothing happens during a view change, and an open popup is closed with a cancel
			// sound instead of leaving the view.
			if(_isViewChange)
			{
				return;
			}

			//ポップアップ
			if(_popupManager.IsPopupOpen())
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
				_popupManager.ClosePopup();
				return;
			}
		
			OnClickBackButton();
			
			base.OnPushOsBackKey();
		}

		protected override void EndView()
		{
			base.EndView();

			// The emblem download manager instance is destroyed when this view ends.
			Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
		}
	}
}
