/*
 * Lists the idols who have released idol-type stories, one entry per character, filtered by
 * attribute and syllabary group and ordered by kana name or fan count, with a sort popup and
 * open/all tabs. Init restores the saved sort settings from LocalData and builds the popup.
 * SetupAssetBundleList then collects icon bundle names and fills _tempWorkStoryData through
 * GetSortList. InitScrollView folds that list into per-character entries, sorts and filters them,
 * and creates or refreshes the scroll list, whose plates read entries through PlateSetData. Every
 * button callback writes LocalData and reruns InitScrollView, and EndView saves the settings;
 * StoryIdolSortPopup shows those same settings as radio buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Scroll view of character entries built from story data, with sort, filter and order controls
	/// whose state lives in LocalData.storySelectIdolSortOrderData.
	/// </summary>
	public class StoryIdolOrderSyllabary : StorySelectScrollViewBase
	{
		// ポップアップのパラメータ値
		private const int POPUP_L_SORT_ORDER = 12100;
		private const int POPUP_L_DEPTH = 1210;
		// ポップアップの高さ
		private const float POPUP_HEIGHT = 550f;

		/// <summary>
		/// Maps each plate clone to its StoryIdolListPlate component, filled in InitPlate, so
		/// PlateSetData can look the component up by GameObject.
		/// </summary>
		private Dictionary<GameObject, StoryIdolListPlate> _plate;
		/// <summary>
		/// One entry per character, rebuilt on every InitScrollView call; the data index passed to
		/// PlateSetData indexes this list.
		/// </summary>
		private List<StoryCharaBundleInfo> _storyCharaBundles;
		/// <summary>
		/// Released stories fetched with type 0 in SetupAssetBundleList, where they are read to
		/// gather the character icon bundle names.
		/// </summary>
		private List<WorkStoryData.StoryDetailData> _allWorkStoryData;
		/// <summary>
		/// Last syllabary group passed to GetSortList.
		/// </summary>
		private StoryDefine.SYLLABARY_GROUP _selectSyllabary;
		[SerializeField] private UILabel	_noIdoleAnnounce;
		[SerializeField]private GameObject	_prefabIdolSortPopup;
		[SerializeField] private GameObject	_popupTitleL;
		[SerializeField] private StorySelectSortObject _sortObjectScript;
		/// <summary>
		/// Modal popup created in CreateSortPopup; it hosts the sort popup content and its
		/// OK/cancel buttons.
		/// </summary>
		Popup _popupTitleLClass;
		/// <summary>
		/// Content script of the sort popup; OnClickDecideSort reads its three radio selections.
		/// </summary>
		StoryIdolSortPopup		_storyIdolSortPopupScript;
		[SerializeField] private StorySelectCharaIconLoader	_charaIconLoader;

		private void Start()
		{
			this.Init();
		}
		// 初期化
		protected override void Init()
		{
			base.Init();

			// アピールソート情報復帰
			SingletonMonoBehaviour<LocalData>.instance.storySelectIdolSortOrderData.Load();

			// The saved sort settings were loaded just above, so the radio buttons that
			// CreateSortPopup initializes below start from the saved selections.
			this._sortObjectScript.Init();
			this._plate = new Dictionary<GameObject, StoryIdolListPlate>();
			
			// アアピールは再度選択しなおす
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			tempData.storyTemp.idolStoryType = IdolStoryType.UnSelected;

			CreateSortPopup();
		}

		// このシーンで必要なアセットバンドルをAssetListに登録
		protected override void SetupAssetBundleList()
		{
			// データを準備
			WorkStoryData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

			// データを登録、格納
			this._allWorkStoryData = storyData.GetReleasedIdolTypeStoryDataList(0);

			int numCount = this._allWorkStoryData.Count;

			// For each released story, the category gives the character id, and that character's
			// icon bundle name is registered.
			for(int i = 0; i < numCount; i++)
			{
				WorkStoryData.StoryDetailData storyDetailData = this._allWorkStoryData[i];
				int		categoryId = (int)storyDetailData.data.categoryId;
				WorkStoryData.StoryCategoryData	workStoryCategoryData = storyData.dictionaryCategory[categoryId];
				int charaId = (int)workStoryCategoryData.data.charaId;

				string characonAssetBucleName = this.GetCharaIconAssetBundleName(charaId);

				// Several stories can share a character, so each name is added once; for example,
				// three stories of one character add one name.
				if(this._idolThumbnailList.Contains(characonAssetBucleName) == false)
				{
					this._idolThumbnailList.Add(characonAssetBucleName);
				}
			}
			// 並べ変え

			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			// The saved attribute index and syllabary index pick which stories reach the list; the
			// name index is cast to SYLLABARY_GROUP.
			int		attributeSortIndex = (int)localData.storySelectIdolSortOrderData.idolSortAttribute;
			int		nameSortIndex = (int)localData.storySelectIdolSortOrderData.idolSortName;

			// _tempWorkStoryData is the filtered story list that InitScrollView groups by
			// character.
			this._tempWorkStoryData
				= this.GetSortList(
					attributeSortIndex,
					(StoryDefine.SYLLABARY_GROUP)nameSortIndex
				);

			base.SetupAssetBundleList();
		}

		// 1画面ごとの演出開始
		public override void StartViewProcess()
		{
			base.StartViewProcess();

			// ひとつ前のビューIDを取得
			// コード簡潔化のためにFinishLoad()でやっていることを、ここに移譲
			StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
			// Together with FinishLoad this covers every previous view: here for views other than
			// the two story select views, there for those two, so the icon loader gets the atlas
			// flag exactly once.
			if(nextViewId != StageSceneDefine.eViewId.Story_Select && nextViewId != StageSceneDefine.eViewId.Story_Select_Idol_Order )
			{
				// アトラスをロード完了済み
				this._charaIconLoader.isAtlasLoadOk = this.isAtlasLoadOk;
			}
		}

		// Viewを抜ける時の処理
        protected override void EndView()
        {
			// Sort settings reach storage only here, through Save; the button callbacks change
			// them only in memory.
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			localData.storySelectIdolSortOrderData.Save();

			this._charaIconLoader.StopLoad();
			// Releases the icon bundles the loader recorded as loaded, after StopLoad so that no
			// load is still running.
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(this._charaIconLoader.loadedAssetBundleNames);
			
			base.EndView();
        }

		// スクロールビューの描画初期化
        protected override void InitScrollView()
        {
			// Runs on first display and again after every sort, order or tab change, so the whole
			// list is rebuilt from _tempWorkStoryData each time.
			LocalData	localData = SingletonMonoBehaviour<LocalData>.instance;
			// タブクリック時のデータ更新
			
			// キャラ別ソートに使用するテンポラリデータを生成
			this._storyCharaBundles = new List<StoryCharaBundleInfo>();

			// openTab gets entries with isNew and closeTab gets the rest, keeping the sorted
			// order; notVisibleBundle gets entries whose isVisible is false.
			List<StoryCharaBundleInfo>	openTab = new List<StoryCharaBundleInfo>();
			List<StoryCharaBundleInfo>	closeTab = new List<StoryCharaBundleInfo>();
			List<StoryCharaBundleInfo>	notVisibleBundle = new List<StoryCharaBundleInfo>();

			// ストーリーデータをキャラ別にソートして格納
			int tempCount = this._tempWorkStoryData.Count;
			
			// The first story of a character creates its entry; later stories only update it.
			// storyCount counts OPEN or FINISH stories, isNew is set if any story is OPEN, and
			// isVisible if any is VISIBLE. For example, stories OPEN, FINISH and VISIBLE give
			// storyCount 2, isNew true and isVisible true.
			for(int index = 0; index < tempCount; index++)
			{
				WorkStoryData	storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
				int categoryId = (int)this._tempWorkStoryData[index].data.categoryId;
				WorkStoryData.StoryCategoryData	workStoryCategoryData = storyData.dictionaryCategory[categoryId];
				int charaId = (int)workStoryCategoryData.data.charaId;
				// Index of the existing entry for this character, or -1 if none exists yet.
				int	foundKey = this.ContainsCharaId(charaId);
				
				if(foundKey == -1)
				{
					// キャラデータはマスタから取得
					MasterDataManager	masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
					// The kana name from master data is the sort key for the kana order; the
					// dictionary indexer throws if the character id is missing.
					MasterCharaData.CharaData	charaData = masterDataManager.masterCharaData.dictionary[charaId];
					string charaNameKana = charaData.nameKana;

					StoryCharaBundleInfo	storyCharaBundleInfo = new StoryCharaBundleInfo();
					storyCharaBundleInfo.charaId = charaId;
					// The displayed name is the story category title, not the master character
					// name.
					storyCharaBundleInfo.charaName = workStoryCategoryData.data.title;

					WorkCharaData workChraData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
					storyCharaBundleInfo.fanCount = workChraData.GetFanCount(charaId);

					if
					(
						this._tempWorkStoryData[index].status == StoryDefine.STATUS.OPEN
						|| this._tempWorkStoryData[index].status == StoryDefine.STATUS.FINISH
					)
					{
						storyCharaBundleInfo.storyCount = 1;
					}

					if(this._tempWorkStoryData[index].status == StoryDefine.STATUS.OPEN)
					{
						storyCharaBundleInfo.isNew = true;
					}

					if(this._tempWorkStoryData[index].status == StoryDefine.STATUS.VISIBLE)
					{
						storyCharaBundleInfo.isVisible = true;
					}

					storyCharaBundleInfo.charaNameKana = charaNameKana;
					storyCharaBundleInfo.iconTextureAssetName = GetCharaIconAssetBundleName(charaId);

					this._storyCharaBundles.Add(storyCharaBundleInfo);
				}
				else
				{
					if
					(
						this._tempWorkStoryData[index].status == StoryDefine.STATUS.OPEN
						|| this._tempWorkStoryData[index].status == StoryDefine.STATUS.FINISH
					)
					{
						this._storyCharaBundles[foundKey].storyCount += 1;
					}

					if(this._tempWorkStoryData[index].status == StoryDefine.STATUS.OPEN)
					{
						this._storyCharaBundles[foundKey].isNew = true;
					}

					if(this._tempWorkStoryData[index].status == StoryDefine.STATUS.VISIBLE)
					{
						this._storyCharaBundles[foundKey].isVisible = true;
					}

				}
			}

			// ソート
			if((int)localData.storySelectIdolSortOrderData.idolSortDispOrder == 0) //表示順（アイウエオ順）
			{
				// Display order 0 sorts by kana with the current culture, and idolOrder 0 is
				// ascending; descending swaps the arguments. A display order other than 0 or 1
				// leaves the entries in the order their first story appeared.
				if((int)localData.storySelectIdolSortOrderData.idolOrder == 0) // 昇順
				{
					this._storyCharaBundles.Sort
					(
						delegate(StoryCharaBundleInfo x, StoryCharaBundleInfo y) 
						{
							return StringComparer.CurrentCulture.Compare(x.charaNameKana, y.charaNameKana);
						}
					);
				}
				else
				{
					this._storyCharaBundles.Sort
					(
						delegate(StoryCharaBundleInfo x, StoryCharaBundleInfo y) 
						{
							return StringComparer.CurrentCulture.Compare(y.charaNameKana, x.charaNameKana);
						}
					);
				}
			}
			else if((int)localData.storySelectIdolSortOrderData.idolSortDispOrder == 1) //ファン数順
			{
				if((int)localData.storySelectIdolSortOrderData.idolOrder == 0) // 昇順
				{
					this._storyCharaBundles.Sort
					(
						delegate(StoryCharaBundleInfo x, StoryCharaBundleInfo y) 
						{
							// Ascending by fan count; for example, x 1200 and y 800 gives 400, so
							// x goes after y. Equal counts fall back to kana in the same
							// direction.
							int result = x.fanCount - y.fanCount;
							if (result == 0) {
								return StringComparer.CurrentCulture.Compare(x.charaNameKana, y.charaNameKana);
							}
							return result;
						}
					);
				}
				else
				{
					this._storyCharaBundles.Sort
					(
						delegate(StoryCharaBundleInfo x, StoryCharaBundleInfo y) 
						{
							// Descending mirrors the ascending case, including the kana tie-break.
							int result = y.fanCount - x.fanCount;
							if (result == 0) {
								return StringComparer.CurrentCulture.Compare(y.charaNameKana, x.charaNameKana);
							}
							return result;
						}
					);
				}
			}

			// Entry count before filtering; it is recounted only when the open-only branch removes
			// entries.
			int helpCount = this._storyCharaBundles.Count;

			for(int count = 0; count < helpCount; count++)
			{
				if(this._storyCharaBundles[count].isNew)
				{
					openTab.Add(this._storyCharaBundles[count]);
				}
				else
				{
					closeTab.Add(this._storyCharaBundles[count]);
				}

				if(this._storyCharaBundles[count].isVisible == false)
				{
					notVisibleBundle.Add(this._storyCharaBundles[count]);
				}
			}

			// ステータスが開放済みとそうでないものを分離、ともに空でない場合
			if((int)localData.storySelectIdolSortOrderData.idolIsOpened == LocalData.StorySelectIdolSortOrderData.IdolIsOpenedKind.ON)
			{
				// All tab: new entries move ahead of the rest, each group keeping its sorted
				// order. When either group is empty, every entry is in one group, so the list
				// already has that order.
				if
				(
					openTab.Count != 0
					&& closeTab.Count != 0
				)
				{
					this._storyCharaBundles.Clear();
					this._storyCharaBundles.AddRange(openTab);
					this._storyCharaBundles.AddRange(closeTab);
				}
			}
			// 開放済みのみの場合
			else if((int)localData.storySelectIdolSortOrderData.idolIsOpened == 0)
			{
				// Open-only tab: entries with no VISIBLE story are dropped, and the rest are also
				// regrouped new-first. With 5 entries and 2 not visible, helpCount becomes 3. When
				// no entry is dropped, the list keeps its plain sorted order.
				if
				(
					notVisibleBundle.Count != 0
				)
				{
					this._storyCharaBundles.Clear();
					this._storyCharaBundles.AddRange(openTab);
					this._storyCharaBundles.AddRange(closeTab);

					foreach(StoryCharaBundleInfo storyCharaBundleInfo in notVisibleBundle)
					{
						this._storyCharaBundles.Remove(storyCharaBundleInfo);
					}

					helpCount = this._storyCharaBundles.Count;
				}
			}

			// 該当するアイドルが1人も存在しないかどうか
			if(helpCount == 0)
			{
				// Shows the empty-result announcement when no entry is left.
				this._noIdoleAnnounce.gameObject.SetActive(true);
			}
			else
			{
				this._noIdoleAnnounce.gameObject.SetActive(false);
			}

			// 初回か、2回目かをチェック
			if(this._initScrollView == true)
			{
				// _initScrollView is set after the first CreateList, so later calls only rebuild
				// the existing list with the new count.
				this._scrollManager.RecreateScrollView(helpCount, true);
			}
			else
			{
				// InitPlate and PlateSetData are the callbacks through which the scroll manager
				// sets up and fills each plate.
				this._scrollManager.CreateList(helpCount, this.InitPlate, this.PlateSetData);
				this._initScrollView = true;
			}

			// Scroll delta is checked only when there are more entries than _noScrollNumber.
			this._isCheckScrollDelta = helpCount > this._scrollManager._noScrollNumber ? true : false;
        }

		// 重複データをチェック
		private int ContainsCharaId(int charaId)
		{
			// Linear scan, so grouping costs one pass over the entries per story; the returned
			// index is used directly to update the entry.
			int dataCount = this._storyCharaBundles.Count;

			for(int count = 0; count < dataCount; count++)
			{
				if(charaId == this._storyCharaBundles[count].charaId)
				{
					return count;
				}
			}

			return -1;
		}

		// プレート生成時の初期化
		protected override void InitPlate(GameObject clone)
		{
            // Dictionary.Add throws if the same clone is registered twice.
            StoryIdolListPlate storyIdolListPlate = clone.GetComponent<StoryIdolListPlate>();
            storyIdolListPlate.parent = this;
			this._plate.Add(clone, storyIdolListPlate);

            UIDragScrollView dragScrollView = storyIdolListPlate.dragScrollView;
            // Lets a drag that starts on a plate scroll the list.
            dragScrollView.scrollView = this._scrollManager.GetScrollView();
		}

		// 決定ボタンを押した場合のコールバック用
		protected override void CallbackPlateSelect(StoryListPlateBase plate)
		{
		}

		// プレートにデータをセット
		protected override void PlateSetData(GameObject plateObj, int dataIndex)
		{
			// dataIndex indexes _storyCharaBundles, so the count given to the scroll manager must
			// equal its length, which helpCount does.
			this._plate[plateObj].SetCharaBundleData(this._storyCharaBundles[dataIndex], this.CallbackPlateSelect, this._charaIconLoader);
		}

		#region buttonCallback
		// ソートポップアップを開く
		public void OnClickSortButton()
		{
			this.OpenSortPopup();
		}

		// オーダー昇順/降順切替
		public void OnClickChangeOrderButton()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			// Toggles the order between 0 and 1 and keeps the button state and the saved idolOrder
			// in step; any other value becomes 0.
			if(this._sortObjectScript.activeOrderIndex == 0)
			{
				this._sortObjectScript.activeOrderIndex = 1;
				localData.storySelectIdolSortOrderData.idolOrder = 1;
			}
			else
			{
				this._sortObjectScript.activeOrderIndex = 0;
				localData.storySelectIdolSortOrderData.idolOrder = 0;
			}

			this._sortObjectScript.SetOrderButtonLabel();
			
			// Order does not change which stories are included, so _tempWorkStoryData is reused
			// and only the regrouping and sorting run again.
			this.InitScrollView();
		}

		// 未開放タブクリック
		public void OnClickNotOpenTab()
		{	
			// Tab index 0 pairs with idolIsOpened 0, the open-only branch of InitScrollView.
			this._sortObjectScript.SetTab(0);

			SingletonMonoBehaviour<LocalData>.instance.storySelectIdolSortOrderData.idolIsOpened = 0;
			
			this.InitScrollView();
		}

		// 全てタブクリック
		public void OnClickAllTab()
		{
			// Tab index 1 pairs with IdolIsOpenedKind.ON, the new-first branch.
			this._sortObjectScript.SetTab(1);

			SingletonMonoBehaviour<LocalData>.instance.storySelectIdolSortOrderData.idolIsOpened = LocalData.StorySelectIdolSortOrderData.IdolIsOpenedKind.ON;
			
			this.InitScrollView();
		}
		#endregion
		// ソートポップアップ生成
		private void CreateSortPopup()
		{
			// モーダルウィンドウの生成
			GameObject clone = UnityEngine.Object.Instantiate(this._popupTitleL);
			// SetParent keeps world scale by default, so the local scale is reset to one
			// afterwards.
			clone.transform.SetParent(this.gameObject.transform);
			clone.transform.localScale = Vector3.one;

			// モーダルウィンドウの設定
			this._popupTitleLClass = clone.GetComponent<Popup>();
			// The sort order and depth put the modal in front of the screen's other UI.
			this._popupTitleLClass.SetSortOrder(POPUP_L_SORT_ORDER);
			this._popupTitleLClass.SetDepth(POPUP_L_DEPTH);

			// ソートポップアップの生成
			GameObject sortPopup = GameObject.Instantiate(this._prefabIdolSortPopup);

			// ボタンのタイプとコールバック設定
			this._popupTitleLClass.buttonType = Popup.eButtonType.OK_CANCEL;
			// EventDelegate binds by method name, so renaming CloseSortPopup or OnClickDecideSort
			// would leave these buttons unbound. The first button cancels and the second decides.
			EventDelegate	callbackCancel = new EventDelegate(this, "CloseSortPopup");
			this._popupTitleLClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callbackCancel);

			EventDelegate	callbackDecide = new EventDelegate(this, "OnClickDecideSort");
			this._popupTitleLClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callbackDecide);
			
			// ポップアップに子として追加
			this._popupTitleLClass.AddChild(sortPopup);

			// 閉じるイベント登録
            if (this._closeIdolSortPopup == null)
                this._closeIdolSortPopup = new System.Action(this.CloseSortPopup);

			// スクリプト初期化
			this._storyIdolSortPopupScript = sortPopup.GetComponent<StoryIdolSortPopup>();
			// Selects the radio buttons from the saved settings loaded in Init.
			this._storyIdolSortPopupScript.Init();
		}

		// 閉じるボタンコールバック
		private void CloseSortPopup()
		{	
			// While the popup reports it cannot close, the call does nothing and the open flag
			// stays set.
			if (this._popupTitleLClass.IsCanClose() == false)
				return;
			
			this._isIdolSortPopupOpen = false;
			this._popupTitleLClass.Close();
		}

		#region popup
		// ソートポップアップをオープン
		private void OpenSortPopup()
		{
			// Height is set before every Open.
			this._popupTitleLClass.height = POPUP_HEIGHT;
			this._isIdolSortPopupOpen = true;
			this._popupTitleLClass.Open();
		}

		// 検索ポップアップの決定ボタンをクリックしたときのコールバック
		private void OnClickDecideSort()
		{
			// All three selections are saved to LocalData before the list is rebuilt, because
			// InitScrollView reads the display order from there.
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			// 並び替え属性を更新
			localData.storySelectIdolSortOrderData.idolSortAttribute = this._storyIdolSortPopupScript.attributeRadioButton.selectIndex;

			// 絞込みイニシャルを更新
			localData.storySelectIdolSortOrderData.idolSortName = this._storyIdolSortPopupScript.nameSortRadioButton.selectIndex;

			// 表示順を更新
			localData.storySelectIdolSortOrderData.idolSortDispOrder = this._storyIdolSortPopupScript.dispOrderRadioButton.selectIndex;

			// ソートリスト作成
			int idxNameSort = (int)localData.storySelectIdolSortOrderData.idolSortName;
			// Attribute and syllabary decide which stories are included, so the filtered list is
			// fetched again before regrouping.
			this._tempWorkStoryData	= this.GetSortList
			(
				localData.storySelectIdolSortOrderData.idolSortAttribute,
				(StoryDefine.SYLLABARY_GROUP)idxNameSort
			);

			this._popupTitleLClass.Close();

			this._sortObjectScript.SetSortButtonLabel();

			this.InitScrollView();
		}
		#endregion

		// 選択されたアトリビュート、絞込みオプションに即したデータリストを取得
		private List<WorkStoryData.StoryDetailData> GetSortList(int type, StoryDefine.SYLLABARY_GROUP selectSyllabary)
		{
			// SYLLABARY_GROUP.ALL filters by attribute only; any other group also filters by that
			// syllabary group.
			WorkStoryData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

			this._selectSyllabary 
				= selectSyllabary;
			
			if((int)selectSyllabary == (int)StoryDefine.SYLLABARY_GROUP.ALL)
			{
				// 50音によるソートが不要な場合
				return storyData.GetReleasedIdolTypeStoryDataList(type);
			}
			
			// 1音ごとにソートが必要な場合
			return storyData.GetReleasedIdolTypeSyllabaryGroupStoryDataList(type, this._selectSyllabary);
		}
		
		// スライドインアウトアニメーション中か
		public bool IsSlideInOutAnimationPlaying()
		{
			return this._isSlideInOutAnimationPlaying;
		}
		
		// ロード完了時の処理
		public override void FinishLoad()
		{
			base.FinishLoad();

			// ひとつ前のビューIDを取得
			StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
			// From either story select view, the data is not prepared again, so the atlas flag is
			// copied here rather than in StartViewProcess.
			if(nextViewId == StageSceneDefine.eViewId.Story_Select || nextViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order)
			{
				// この画面からこの画面へ遷移した場合は、データの再準備を行わないからここで代入
				this._charaIconLoader.isAtlasLoadOk = this.isAtlasLoadOk;
			}
		}
	}

	/// <summary>
	/// Sort popup content: three radio groups whose selected indices OnClickDecideSort copies into
	/// the saved sort settings.
	/// </summary>
	public class StoryIdolSortPopup : MonoBehaviour
	{
		#region memberVariables
		[SerializeField] private RadioButton	_attributeRadioButton; // 属性オプション
		[SerializeField] private RadioButton	_nameSortRadioButton; // アイテム絞り込みオプション
		[SerializeField] private RadioButton	_dispOrderRadioButton; // 表示順
		[SerializeField] private UILabel		_titleLabel; // ソートオプションタイトル
		[SerializeField] private UILabel		_typeLabel; // 属性ラベル
		[SerializeField] private UILabel		_syllabaryLabel; // 絞り込みラベル
		[SerializeField] private UILabel		_dispOrderLabel;
		#endregion
		public RadioButton attributeRadioButton
		{
			get
			{
				return this._attributeRadioButton;
			}

			set
			{
				this._attributeRadioButton = value;
			}
		}

		public RadioButton nameSortRadioButton
		{
			get
			{
				return this._nameSortRadioButton;
			}

			set
			{
				this._nameSortRadioButton = value;
			}
		}

		public RadioButton dispOrderRadioButton
		{
			get
			{
				return this._dispOrderRadioButton;
			}

			set
			{
				this._dispOrderRadioButton = value;
			}
		}

		// 初期化
		public void Init()
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			LocalData	localData = SingletonMonoBehaviour<LocalData>.instance;
			// Each group starts at the saved index, so reopening the popup shows the current
			// settings.
			this._attributeRadioButton.Init((int)localData.storySelectIdolSortOrderData.idolSortAttribute);
			this._nameSortRadioButton.Init((int)localData.storySelectIdolSortOrderData.idolSortName);
			this._dispOrderRadioButton.Init((int)localData.storySelectIdolSortOrderData.idolSortDispOrder);

			// テキスト設定
			this._titleLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Common0041);
			this._typeLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Common0042);
			this._syllabaryLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Story0068);
			this._dispOrderLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Common0043);

			this._attributeRadioButton.SetTextByIndex(0, masterDataManager.GetStaticText(StaticText.TextId.Story0073));
			this._attributeRadioButton.SetTextByIndex(1, masterDataManager.GetStaticText(StaticText.TextId.Common0012));
			this._attributeRadioButton.SetTextByIndex(2, masterDataManager.GetStaticText(StaticText.TextId.Common0013));
			this._attributeRadioButton.SetTextByIndex(3, masterDataManager.GetStaticText(StaticText.TextId.Common0014));

			this._nameSortRadioButton.SetTextByIndex(0, masterDataManager.GetStaticText(StaticText.TextId.Story0073));
			this._nameSortRadioButton.SetTextByIndex(1, masterDataManager.GetStaticText(StaticText.TextId.Story0051));
			this._nameSortRadioButton.SetTextByIndex(2, masterDataManager.GetStaticText(StaticText.TextId.Story0052));
			this._nameSortRadioButton.SetTextByIndex(3, masterDataManager.GetStaticText(StaticText.TextId.Story0053));

			// Display order index 0 is the kana order and index 1 the fan count order, matching
			// the values InitScrollView checks.
			this._dispOrderRadioButton.SetTextByIndex(1, masterDataManager.GetStaticText(StaticText.TextId.Story0071));
			this._dispOrderRadioButton.SetTextByIndex(0, masterDataManager.GetStaticText(StaticText.TextId.Story0069));
		}
	}
}
