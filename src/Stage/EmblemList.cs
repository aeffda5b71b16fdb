/*
 * Builds and shows a scrollable, filterable grid of emblems, two per row, and tracks the selected
 * and equipped ones. CreateEmblemList turns master data and the user's holdings into one sorted
 * list. ChangeVisibleEmblemList filters that list into the visible list, which row indices,
 * selection and scroll size refer to. WrapScrollManager is given InitPlate, which puts two buttons
 * on a plate, and SetPlateData, which fills a row and requests icon downloads by block, marking
 * each block in a bit array. While a download runs, scrolling is off and clicks are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class EmblemList : MonoBehaviour
	{
		/// <summary>
		/// Values 0 to 2 map to the three cases in ChangeVisibleEmblemList, and FILTER_TYPE_NUM
		/// equals their count.
		/// </summary>
		public enum Filter
		{
			Usable = 0,
			All = 1,
			Unusable = 2,
		}
		public const int FILTER_TYPE_NUM = 3;

		public const short LINE_EMBLEM_MAX_NUM = 2;

		public const short PAGE_LINE_MAX_NUM = 7;

		/// <summary>
		/// 2 × 7 = 14 entries per page. CalcLoadBlock divides list indices by this value.
		/// </summary>
		public const short PAGE_EMBLEM_MAX_NUM = LINE_EMBLEM_MAX_NUM * PAGE_LINE_MAX_NUM;

		public const short LOAD_PAGE_MAX_NUM = 3;

		/// <summary>
		/// 14 × 3 = 42 entries are queued per block request: the page before the shown row, its own
		/// page and the next one.
		/// </summary>
		public const short LOAD_EMBLEM_MAX_NUM = PAGE_EMBLEM_MAX_NUM * LOAD_PAGE_MAX_NUM;

		public const short LOAD_START_INDEX = PAGE_EMBLEM_MAX_NUM * 2;

		public class EmblemInfo
		{
			public int Id;
			public int DispOrder;
			public bool IsUsable;
			public bool IsTerm;	// term || holiday

			// ソート用
			public int Rank;


			/// <summary>
			/// Orders ascending by DispOrder, for use with List.Sort.
			/// </summary>
			public static int CompareDispOrder(EmblemInfo a, EmblemInfo b)
			{
				return a.DispOrder - b.DispOrder;
			}
		}	
	
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;

		[SerializeField]
		private UIScrollView _scrollView;

		[SerializeField]
		private UILabel _numberLabel;

		[SerializeField]
		private UILabel _emptyLabel;

		[SerializeField]
		private GameObject _prefabEmblemButton;

		private EmblemPanel _parentPanel = null;

		private List<EmblemInfo> _emblemInfoList;
		
		private List<EmblemInfo> _visibleEmblemList;

		/// <summary>
		/// Index into _visibleEmblemList, or -1 once a filter hides the selected emblem.
		/// </summary>
		private int _selectEmblemIndex;

		private EmblemInfo _selectEmblemInfo;
		public EmblemInfo selectEmblemInfo
		{
			get
			{
				return this._selectEmblemInfo;
			}
		}

		private EmblemIconButton _equipEmblemButton;

		private EmblemIconButton _selectEmblemButton;


		protected bool _isInit = false;

		/// <summary>
		/// Scroll view enabled state, recorded by the first StopScroll and restored by
		/// ResumeScroll.
		/// </summary>
		private bool _isEnablePrevScroll = false;

		// ボタン
		private Dictionary<int, GameObject>	_plateList = new Dictionary<int, GameObject>();

		/// <summary>
		/// One bit per load block, sized from the full list so every block of the smaller visible
		/// list fits. For example, 30 emblems give 30 / 14 + 1 = 3 bits.
		/// </summary>
		private System.Collections.BitArray _loadedBlockFlag = null;

		private int	_plateCount = 0;

		// 更新中かどうか
		private bool _updateFlag = false;

		public EmblemPanel parentPanel
		{
			set
			{
				this._parentPanel = value;
			}
		}

		void Start()
		{
			Init();
		}

		/// <summary>
		/// The selection starts at the first emblem by display order in the full list, before any
		/// filter runs.
		/// </summary>
		public virtual void Init()
		{
			if( this._isInit ){
				return;
			}

			CreateEmblemList();
			
			this._isInit = true;

			this._selectEmblemIndex = 0;
			this._selectEmblemInfo = this._emblemInfoList[this._selectEmblemIndex];
		}

		/// <summary>
		/// Clears the old equipped marker, then scans every button on every plate. When any button
		/// shows emblem_id, the currently selected button gets the equipped marker and becomes
		/// _equipEmblemButton. Indexing by plate_index works because InitPlate stores plates under
		/// keys 0, 1, 2 and so on.
		/// </summary>
		public void ChangeEquipEmblem(int emblem_id)
		{
			if (this._equipEmblemButton != null)
			{
				this._equipEmblemButton.SetEquipIconActive(false);
			}

			if (this._selectEmblemButton != null)
			{
				for (int plate_index = 0; plate_index < this._plateList.Count; plate_index++ )
				{
					if (this._plateList[plate_index] != null)
					{
						GameObject plate = this._plateList[plate_index];
						int num = plate.transform.childCount;
						for (int child_index = 0; child_index < num; child_index++)
						{
							GameObject child = plate.transform.GetChild(child_index).gameObject;
							EmblemIconButton emblem_button = child.GetComponent<EmblemIconButton>();

							if (emblem_button.emblemId == emblem_id)
							{
								this._selectEmblemButton.SetEquipIconActive(true);
								this._equipEmblemButton = this._selectEmblemButton;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Searches the visible list, so it expects an emblem that the current filter shows.
		/// </summary>
		public void ChangeSelectEmblem(int emblem_id)
		{
			int index = SearchVisibleEmblemIndex(emblem_id);
			this._selectEmblemIndex = index;
			this._selectEmblemInfo = this._visibleEmblemList[this._selectEmblemIndex];
		}

		public void ChangePanelSelectEmblem(int list_index)
		{
			if (this._parentPanel == null)
			{
				return;
			}
			EmblemInfo emblem_info = this._visibleEmblemList[list_index];

			this._parentPanel.ChangeSelectEmblem(emblem_info);
		}

		/// <summary>
		/// Ignored while a download runs. Otherwise it moves the frame from the previous button and
		/// takes the index from realIndex before telling the parent panel.
		/// </summary>
		public void OnClickEmblemButton(EmblemIconButton emblem_button)
		{
			if ( emblem_button == null) return;
			if( _updateFlag ) return;
			
			if (this._selectEmblemButton != null)
			{
				this._selectEmblemButton.SetSelectFrameActive(false);
			}

			emblem_button.SetSelectFrameActive(true);
			this._selectEmblemButton = emblem_button;
			this._selectEmblemIndex = emblem_button.realIndex;
			this._selectEmblemInfo = this._visibleEmblemList[this._selectEmblemIndex];
			ChangePanelSelectEmblem(emblem_button.realIndex);
		}

		/// <summary>
		/// Creates one EmblemInfo per master entry. Rank comes from the user's holdings for owned
		/// emblems other than the prepare id; every other emblem gets 0.
		/// </summary>
		private void CreateEmblemList()
		{
			MasterEmblem master = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
			Dictionary<int, MasterEmblem.Emblem> emblem_list = master.dictionary;
			this._emblemInfoList = new List<EmblemInfo>(emblem_list.Count);
			this._visibleEmblemList = new List<EmblemInfo>(emblem_list.Count);

			WorkUserData.UserData user_data = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			foreach(var master_emblem in emblem_list.Values)
			{
				EmblemInfo emblem_info = new EmblemInfo();
				emblem_info.Id = master_emblem.id;
				emblem_info.DispOrder = master_emblem.dispOrder;
				emblem_info.IsUsable = user_data.isUsableEmblem(master_emblem.id);
				emblem_info.IsTerm = TimeUtil.IsTermTime(master_emblem.startDate, master_emblem.endDate);
				if (emblem_info.IsUsable && master_emblem.id != (int)EmblemDefine.Prepare.Emblem_Id)
				{
					emblem_info.Rank = user_data.haveEmblemDic[master_emblem.id];
				}
				else
				{
					// プレゼントの場合は、ランクなし
					emblem_info.Rank = 0;
				}
				this._emblemInfoList.Add(emblem_info);
			}

			// ソート
			this._emblemInfoList.Sort(EmblemInfo.CompareDispOrder);

			// For example, 30 entries give CalcLoadBlock 2, so 3 flags cover blocks 0 to 2.
			int block = CalcLoadBlock(this._emblemInfoList.Count) + 1;
			this._loadedBlockFlag = new System.Collections.BitArray(block);
		}

		/// <summary>
		/// Starts a fresh batch: the empty placeholder, the user's equipped emblem, then the given
		/// block. It only queues the downloads, and LoadEmblem starts them.
		/// </summary>
		public void CreateDownloadEmblemList(int load_block)
		{
			EmblemDownloadManager manager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			manager.prepareLoad(EmblemDefine.IconSize.Size_L);
			manager.AddLoadEmblem( (int)EmblemDefine.Prepare.Empty_Id, EmblemDefine.IconSize.Size_L );
			manager.AddLoadEmblem((int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.emblemId, EmblemDefine.IconSize.Size_L);

			AddDownloadEmblemList(load_block);
		}

		public void AddDownloadEmblemList(int load_block)
		{
			EmblemDownloadManager manager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			int start_index = CalcLoadStartIndex(load_block);

			// 指定ページ分の範囲を取得
			int load_num = this._visibleEmblemList.Count - start_index;
			// For example, with 50 visible and block 1: start is 14 and 36 remain, which is under
			// 42, so entries 14 to 49 are queued. A start past the end gives a negative count and
			// queues nothing.
			load_num = load_num > LOAD_EMBLEM_MAX_NUM ? LOAD_EMBLEM_MAX_NUM : load_num;
			// 取得できたものはダウンロードリストに入れる
			for (int visiblelist_index = start_index; visiblelist_index < start_index + load_num; visiblelist_index++)
			{
				// Unowned emblems are drawn with the unknown id, so their own icons are not
				// requested.
				if( this._visibleEmblemList[ visiblelist_index ].IsUsable == false ){
					continue;
				}
				manager.AddLoadEmblem(this._visibleEmblemList[visiblelist_index].Id, EmblemDefine.IconSize.Size_L);
			}

			// ロード済みインデックスをセット
			this._loadedBlockFlag.Set(load_block, true);
		}

		/// <summary>
		/// Scrolling stays off until the manager calls the lambda, which restores scrolling before
		/// the optional callback runs.
		/// </summary>
		public void LoadEmblem(System.Action callback = null)
		{
			StopScroll();
			SingletonMonoBehaviour<EmblemDownloadManager>.instance.StartLoad(() =>
				{
					ResumeScroll();
					if (callback != null)
					{
						callback();
					}
				});
		}

		/// <summary>
		/// The row count is the visible count divided by two, rounded up. The view then jumps to
		/// the selected emblem's row.
		/// </summary>
		public void CreateScrollView()
		{
			int wrap_num = CalcWrapNum(this._visibleEmblemList.Count);
			this._wrapScrollManager.CreateList(wrap_num, InitPlate, SetPlateData);
			
			MoveSelectListLine();
		}

		public void RecreateScrollView()
		{
			int wrap_num = CalcWrapNum(this._visibleEmblemList.Count);
			this._wrapScrollManager.RecreateScrollView(wrap_num);
		}

		public void MoveListLine(int line_index)
		{
			this._wrapScrollManager.SetVScrollPosition(line_index);
		}

		public void MoveSelectListLine()
		{
			// Two emblems per row, so index 5 is row 2. Index -1 gives 0 under C# integer
			// division, which is the top row.
			int line_index = this._selectEmblemIndex / 2;
			MoveListLine(line_index);
		}
	

		public void StopScroll()
		{
			if( this._scrollView == null ){
				return;
			}

			// Only the first of nested calls records the state, so ResumeScroll restores the value
			// from before any download.
			if( !this._updateFlag ){
				this._isEnablePrevScroll = this._scrollView.enabled;
			}
			this._scrollView.enabled = false;
			this._updateFlag = true;
		}

		public void ResumeScroll()
		{
			if( this._scrollView == null ){
				return;
			}

			this._scrollView.enabled = this._isEnablePrevScroll;
			
			this._updateFlag = false;
		}

		public int SearchVisibleEmblemIndex(int emblem_id)
		{
			int num = this._visibleEmblemList.Count;
			for (int list_index = 0; list_index < num; list_index++)
			{
				if (this._visibleEmblemList[list_index].Id == emblem_id)
				{
					return list_index;
				}
			}

			// Returned when the id is not in the visible list.
			return -1;
		}
		
		/// <summary>
		/// Also clears the load flags, so rows shown under the new filter request their icons
		/// again.
		/// </summary>
		public void ChangeVisibleEmblemList(Filter filter, bool is_recreate)
		{
			// 所持状態が変わった可能性があるので選択ボタン消去
			this._selectEmblemButton = null;
			this._equipEmblemButton  = null;

			this._visibleEmblemList.Clear();

			// ロード済みフラグをクリア
			this._loadedBlockFlag.SetAll(false);

			switch (filter)
			{
			case Filter.Usable:
				CreateEmblemListUsable();
				break;

			case Filter.All:
				CreateEmblemListAll();
				break;

			case Filter.Unusable:
				CreateEmblemListUnusable();
				break;
			}

			// Becomes -1 when this filter hides the selected emblem, and then no row shows a
			// frame.
			this._selectEmblemIndex = SearchVisibleEmblemIndex(this._selectEmblemInfo.Id);

			if (is_recreate)
			{
				RecreateScrollView();
			}

			if (this._visibleEmblemList.Count == 0)
			{
				SetActiveEmptyLabel(true);
			}
			else
			{
				SetActiveEmptyLabel(false);
			}
		}

		// 最大枚数取得
		private int CalcWrapNum(int emblem_num)
		{
			// Zero or negative gives 0 rows. 5 emblems give 2.5, rounded up to 3 rows.
			if (emblem_num <= 0)
			{
				return 0;
			}

			float calced = (float)emblem_num / LINE_EMBLEM_MAX_NUM;
			return Mathf.CeilToInt(calced);
		}

		
		// 所持しているい称号リスト作成
		private void CreateEmblemListUsable()
		{
			int visiblelist_count = 0;
			
			int num = this._emblemInfoList.Count;
			for (int idx = 0; idx < num; idx++)
			{
				if (this._emblemInfoList[idx].IsUsable == false)
				{
					continue;
				}
				
				this._visibleEmblemList.Add(this._emblemInfoList[idx]);
				visiblelist_count++;
			}

			// Every shown emblem is owned, so both counts are equal.
			SetEmblemNum(visiblelist_count, visiblelist_count);
		}
		
		// 全ての称号リスト作成
		private void CreateEmblemListAll()
		{
			int visiblelist_count = 0;
			int usablelist_count = 0;

			int num = this._emblemInfoList.Count;
			for (int idx = 0; idx < num; idx++)
			{
				// Hides only emblems that are neither owned nor within their term. Owned ones are
				// counted separately for the label.
				if( this._emblemInfoList[idx].IsUsable == false && this._emblemInfoList[idx].IsTerm == false ){
					continue;
				}
				
				this._visibleEmblemList.Add(this._emblemInfoList[idx]);
				visiblelist_count++;
				if( this._emblemInfoList[ idx ].IsUsable ){
					usablelist_count++;
				}
			}

			SetEmblemNum(usablelist_count, visiblelist_count);
		}

		// 未所持の称号リスト作成
		private void CreateEmblemListUnusable()
		{
			int visiblelist_count = 0;
			
			int num = this._emblemInfoList.Count;
			for (int idx = 0; idx < num; idx++)
			{
				// Shows emblems that are not owned but still within their term, so the owned count
				// passed on is 0.
				if (this._emblemInfoList[idx].IsUsable == true ||
					this._emblemInfoList[idx].IsTerm == false )
				{
					continue;
				}
				
				this._visibleEmblemList.Add(this._emblemInfoList[idx]);
				visiblelist_count++;
			}
			
			SetEmblemNum(0, visiblelist_count);
		}
		
		// 所持数表示
		public void SetEmblemNum(int usable_num, int total_num)
		{
			if (this._numberLabel == null)
			{
				return;
			}

			// D3 pads each count to three digits: 7 and 25 become "007/025".
			this._numberLabel.text = string.Format("{0:D3}/{1:D3}", usable_num, total_num);
		}
		
		public void SetActiveEmptyLabel(bool is_active)
		{
			if (this._emptyLabel == null)
			{
				return;
			}

			this._emptyLabel.gameObject.SetActive(is_active);
		}

		private void InitPlate(GameObject plate)
		{
			// Two buttons per plate, which matches LINE_EMBLEM_MAX_NUM.
			for (int child_index = 0; child_index < 2; child_index++)
			{
				GameObject game_object = NGUITools.AddChild(plate, this._prefabEmblemButton);
				EmblemIconButton emblem_button = game_object.GetComponent<EmblemIconButton>();
				if (emblem_button == null)
				{
					continue;
				}

				// 選択
				emblem_button.SetScrollView(this._scrollView);
				// NGUI resolves the handler by method name, so renaming OnClickEmblemButton breaks
				// this binding. Parameter 0 receives the button itself.
				EventDelegate event_delegate = new EventDelegate(this, "OnClickEmblemButton");
				event_delegate.parameters[0].value = emblem_button;
				emblem_button.SetClickCallback(event_delegate);
			}
			
			this._plateList.Add(this._plateCount, plate);
			this._plateCount++;
		}

		private void SetPlateData(GameObject game_object, int index)
		{
			// ロードしているかチェック
			//	ロードしていない場合は、ページ分(3ページ)先読み
			int list_index = index * 2;
			int load_block = CalcLoadBlockAround( list_index );
			if (this._loadedBlockFlag.Get(load_block) == false)
			{
				AddDownloadEmblemList(load_block);
			
				// Each new block starts a download, which pauses scrolling until it finishes.
				LoadEmblem();
			}
			
			ChangeEmblem(game_object, index);
		}

		public int CalcLoadBlock( int list_index ){
			return list_index / PAGE_EMBLEM_MAX_NUM;
		}
		/// <summary>
		/// One page before the row's page, clamped at 0, so the loaded range begins a page above
		/// the current row.
		/// </summary>
		public int CalcLoadBlockAround( int list_index ){
			int block = CalcLoadBlock( list_index ) - 1;
			if( block < 0) block = 0;
			return block;
		}
		public int CalcLoadStartIndex( int load_block ){
			return load_block * PAGE_EMBLEM_MAX_NUM;
		}
		/// <summary>
		/// Fills the buttons of row index. For example, with 5 visible and row 2, 6 exceeds 5, so
		/// only 5 − 4 = 1 button is shown and the other is hidden.
		/// </summary>
		private void ChangeEmblem(GameObject game_object, int index)
		{
			int visible_max_num = EmblemList.LINE_EMBLEM_MAX_NUM;
			if (this._visibleEmblemList.Count < (index + 1) * EmblemList.LINE_EMBLEM_MAX_NUM)
			{
				visible_max_num = this._visibleEmblemList.Count - index * EmblemList.LINE_EMBLEM_MAX_NUM;
			}
			for (int child_index = 0;child_index < game_object.transform.childCount; child_index++)
			{
				GameObject child = game_object.transform.GetChild(child_index).gameObject;
				
				if (child_index >= visible_max_num)
				{
					child.SetActive(false);
				}
				else
				{
					child.SetActive(true);

					// 見えているもの
					int visiblelist_index = index * EmblemList.LINE_EMBLEM_MAX_NUM + child_index;
					EmblemInfo emblem_info = this._visibleEmblemList[visiblelist_index];

					EmblemIconButton emblem_button = child.GetComponent<EmblemIconButton>();
					if (emblem_button == null)
					{
						continue;
					}

					// is_replace is false, so an icon that has not finished downloading is left
					// empty instead of showing the prepare image.
					emblem_button.ChangeEmblem(emblem_info.Id, emblem_info.IsUsable, false, emblem_info.Rank);
					// Both markers are cleared first, then set again only when this entry matches
					// the selection or the equipped id.
					emblem_button.SetSelectFrameActive(false);
					emblem_button.SetEquipIconActive(false);

					// リストを作り替えても位置が変わらないように
					emblem_button.realIndex = visiblelist_index;

					// 選択しているかどうかチェック
					if (visiblelist_index == this._selectEmblemIndex)
					{
						emblem_button.SetSelectFrameActive(true);
						this._selectEmblemButton = emblem_button;
					}
					
					// 装備しているかどうかチェック
					int equip_emblem_id = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.emblemId;
					if (equip_emblem_id == emblem_info.Id)
					{
						emblem_button.SetEquipIconActive(true);
						this._equipEmblemButton = emblem_button;
					}
				}
			}
		}
	}
}
