/*
 * Builds a scrolling grid of name-card backgrounds from master data and streams their textures in
 * blocks as rows come into view. Init keeps only master entries whose start and end dates pass
 * TimeUtil.IsTermTime, stores them in _bgInfoDataList and sizes a per-block loaded flag set.
 * OpenBgList then has WrapScrollManager create one row plate per four backgrounds, using InitPlate
 * to add the buttons of a plate and SetPlateData to fill a plate for a row index. SetPlateData
 * queues downloads for a window of blocks the first time a block is reached, and LoadBg pauses
 * scrolling until that download finishes. A button press stores the chosen id in bgId and then
 * fires _callbackFuncSelectBgButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 名刺の背景選択リストポップアップ.
	/// </summary>
	public class NameCardBgListPopup : MonoBehaviour
	{
		private const int LINE_BG_MAX_NUM		= 4;	// 1スクロール(1プレート)につき何姿勢(何列)作成するか
		private const int PAGE_LINE_MAX_NUM		= 7;	// 1読み込みブロックあたり何スクロール作成するか
		public 	const int LOAD_PAGE_MAX_NUM		= 3;	// 前後のブロックも含めて最大いくつのページを作成するか
		/// <summary>
		/// 28 backgrounds per load block (4 columns × 7 rows); LOAD_BG_MAX_NUM below is three such
		/// blocks, 84 backgrounds.
		/// </summary>
		private const int PAGE_BG_MAX_NUM		= (LINE_BG_MAX_NUM * PAGE_LINE_MAX_NUM);	// 姿勢数
		public 	const int LOAD_BG_MAX_NUM		= (PAGE_BG_MAX_NUM * LOAD_PAGE_MAX_NUM);	// 前後のブロックを含めた表示個数（No15展開時の表示個数）
		[SerializeField] private WrapScrollManager 		_wrapScrollManager = null;	// スクロールプレート管理クラス
		[SerializeField] private UIScrollView			_scrollView 	 = null;	// スクロールビュー
		[SerializeField] private GameObject				_prefabBgListPlate = null;	// 一列分のプレートプレハブ

		/// <summary> 背景情報一覧 </summary>
		private List<BgInfo> _bgInfoDataList = null;
		/// <summary> 背景情報一覧 </summary>
		public List<BgInfo> bgInfoDataList { get { return _bgInfoDataList; } }

		/// <summary> 初期化済みフラグ </summary>
		private bool 				  _isInit;					// 初期化済みフラグ
		/// <summary> 1個前のスクロール状態 </summary>
		private bool 				  _isEnablePrevScroll;		// 1個前のスクロール状態
		/// <summary> スクロールビュー展開フラグ </summary>
		private bool 				  _isCreateScrollView;		// スクロールビュー展開フラグ
		/// <summary> 選択されている背景ID </summary>
		private int 				  _bgId = 0;				// 選択されている背景ID
		/// <summary> 選択されている背景ID </summary>
		public int bgId { get { return _bgId; } }
		/// <summary> 背景が選択された時のコールバック </summary>
		public 	System.Action 		  _callbackFuncSelectBgButton;

		/// <summary> 名刺背景プレートボタン一覧 </summary>
		private List<GameObject> _bgList = new List<GameObject>();
		/// <summary> ロードしたアセット名一覧 </summary>
		private List<string> _loadAssetNameList = new List<string>();
		/// <summary> ロードしたアセット名一覧 </summary>
		public 	List<string> loadAssetNameList { get { return _loadAssetNameList; } }
		/// <summary> 表示している背景ID一覧 </summary>
		private List<int> _visibleBgIdList = new List<int>();
		/// <summary> 読み込み状態の描画 </summary>
		private BitArray _loadedBlockFlag;

		/// <summary> 背景選択リスト情報クラス </summary>
		public class BgInfo
		{
			public int 		id;			// 識別ID
			public string 	name;		// 名前
			public string 	discription;// 説明文
			public int		dispOrder;	// 表示優先度
			public bool 	isTerm;		// 実装日条件を満たしているか

			public static int CompareDispOrder(BgInfo a, BgInfo b)
			{
				return a.dispOrder - b.dispOrder; // 表示優先度順
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			if (_isInit)
			{
				return;
			}

			// 背景情報を作成
			CreateBgList();
			_isInit = true;
		}

		/// <summary>
		/// 背景一覧リストを作成.
		/// </summary>
		private void CreateBgList()
		{
			// マスタデータを取得
			Dictionary<int, MasterNamecardBg.NamecardBg> bgDictionary = SingletonMonoBehaviour<MasterDataManager>.instance.masterNamecardBg.dictionary;

			// 名刺背景一覧情報を作成
			_bgInfoDataList = new List<BgInfo>();
			// Entries are taken in the dictionary's enumeration order, and only those inside their
			// date window are added.
			foreach (MasterNamecardBg.NamecardBg bgData in bgDictionary.Values)
			{
				// 情報を作成
				BgInfo bgInfoData 			= new BgInfo();
				bgInfoData.id 				= (int)   bgData.id;
				bgInfoData.name 			= (string)bgData.name;
				bgInfoData.discription 		= (string)bgData.discription;
				bgInfoData.isTerm 			= TimeUtil.IsTermTime(bgData.startDate, bgData.endDate);

				// 実装日を満たしている
				if (bgInfoData.isTerm)
				{
					_bgInfoDataList.Add(bgInfoData);
				}
			}

			// 読み込みフラグを初期化
			int loadBlockMaxNum = this.CalcLoadBlock(_bgInfoDataList.Count) + 1;
			// One bit per load block: 60 entries give 60 / 28 = 2, plus one, so three bits for
			// blocks 0 to 2; an empty list still gets one bit.
			_loadedBlockFlag = new BitArray(loadBlockMaxNum);
		}

		/// <summary>
		/// 名刺背景リストを開く.
		/// </summary>
		public void OpenBgList()
		{
			// Plates are built only on the first open; later opens just reset the scroll position
			// of the existing list. Init must have run first, since the row count reads
			// _bgInfoDataList.
			if (_isCreateScrollView == true)
			{
				// ビューをリセット
				_scrollView.ResetPosition();
			}
			else
			{
				// 行数を算出（4列分で1行作成して、必要な行数を算出し、入力する)
				int wrapNum = this.CalcWrapNum(_bgInfoDataList.Count);
				// CalcWrapNum rounds up, so 10 backgrounds give 3 rows; InitPlate and SetPlateData
				// are the callbacks handed to the manager for building and filling plates.
				_wrapScrollManager.CreateList(wrapNum, InitPlate,SetPlateData);

				_isCreateScrollView = true;
			}
		}

		/// <summary>
		/// スクロールビューを作成.
		/// </summary>
		public void CreateScrollView()
		{
			// 行数を算出（4列分で1行作成して、必要な行数を算出し、入力する)
			int wrapNum = this.CalcWrapNum(_visibleBgIdList.Count);
			// The row count here comes from _visibleBgIdList, not from the full background list.
			_wrapScrollManager.CreateList(wrapNum, InitPlate,SetPlateData);
		}

		/// <summary>
		/// スクロールビューをリセット.
		/// </summary>
		public void ResetScrollView()
		{
			if(_scrollView == null){return;}

			_scrollView.ResetPosition();
		}

		/// <summary>
		/// 1行プレートを初期化.
		/// </summary>
		/// <param name="plate">プレート.</param>
		private void InitPlate(GameObject plate)
		{
			// Adds up to four buttons per plate in column order, so child i of a plate is column
			// i, which SetPlateData relies on.
			for(int i = 0 ; i < LINE_BG_MAX_NUM ; i ++)
			{
				GameObject obj = NGUITools.AddChild(plate, _prefabBgListPlate);
				NameCardBgListPlate cs = obj.GetComponent<NameCardBgListPlate>();
				if(cs == null){return;}

				cs.Init();
				cs.SetScrollView(_scrollView);
				_bgList.Add(obj);

				// The delegate binds OnPushBgSelectButton by its name and passes this button's own
				// component as the argument, so renaming that method or changing its parameter
				// breaks the click.
				EventDelegate event_delegate = new EventDelegate(this, "OnPushBgSelectButton");
				event_delegate.parameters[0].value = cs;
				cs.SetButtonCallback(event_delegate);
			}
		}

		/// <summary>
		/// 指定の行プレートのデータをセット.
		/// </summary>
		/// <param name="plate">プレート.</param>
		/// <param name="index">行index.</param>
		private void SetPlateData(GameObject plate, int index)
		{
			// 4列なので4掛け
			int listIndex = index * LINE_BG_MAX_NUM;

			// 一定数の姿勢が作られるごとに次の読み込みブロック作成を仕込む
			int loadBlock = CalcLoadBlockAround(listIndex);
			// Row 14 starts at item 56, which is in block 2; the window then starts at block 1
			// and, if block 1 is not yet flagged, items from 28 onward are queued and loaded.
			// Block 0 is never queued from here.
			if (!_loadedBlockFlag.Get(loadBlock))
			{
				if (loadBlock > 0)
				{
					// 先頭以外はリストの追加を行う
					AddDownloadBgList(loadBlock);
					// ダウンロードをかける
					LoadBg();
				}
			}

			// 表示データ数を算出（行によって数が変わるので算出)
			int setNum = LINE_BG_MAX_NUM;
			// Only the last row can be short: with 10 backgrounds, row 2 would need 12 but gets 10
			// - 8 = 2, and the two remaining buttons are hidden below.
			if(_bgInfoDataList.Count < (index + 1) * LINE_BG_MAX_NUM)
			{
				setNum = _bgInfoDataList.Count - index * LINE_BG_MAX_NUM;
			}

			for(int i = 0 ; i < plate.transform.childCount ; i ++)
			{
				GameObject obj = plate.transform.GetChild(i).gameObject;

				// 表示数外
				if(i >= setNum)
				{
					obj.SetActive(false);
					continue;
				}

				// データをセットするので表示を出す
				obj.SetActive(true);
				// Same position as listIndex + i, so the button's column picks the entry within
				// the row.
				int keyIndex = index * LINE_BG_MAX_NUM + i;

				// 背景情報を取得
				BgInfo bgInfoData = _bgInfoDataList[keyIndex];

				// プレートのデータをセット
				NameCardBgListPlate cs = obj.GetComponent<NameCardBgListPlate>();
				if(plate == null){return;}

				cs.SetScrollView(_scrollView);
				cs.SetBgData(bgInfoData.id);
			}
		}

		/// <summary>
		/// 背景選択ボタン処理.
		/// </summary>
		private void OnPushBgSelectButton(NameCardBgListPlate bgListPlate)
		{
			if(bgListPlate == null){return;}

			// 判定
			_bgId = bgListPlate.bgId;

			// コールバック
			if (_callbackFuncSelectBgButton != null)
			{
				// Runs after _bgId is updated, so the callback can read the new bgId.
				_callbackFuncSelectBgButton();
			}
		}

		/// <summary>
		/// 背景IDのindexを取得.
		/// </summary>
		/// <param name="bgId">背景ID.</param>
		public int SearchBgIndex(int bgId)
		{
			// Linear scan that returns the first match, or -1 when the id was filtered out by date
			// or does not exist.
			for (int i = 0; i < _bgInfoDataList.Count; ++i)
			{
				if (_bgInfoDataList[i].id == bgId)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 表示行数を算出.
		/// </summary>
		/// <returns>表示行数.</returns>
		private int CalcWrapNum(int bgNum)
		{
			// Zero or negative counts give no rows; otherwise the division is rounded up, e.g. 9 /
			// 4 = 2.25 becomes 3.
			if(bgNum <= 0){return 0;}

			float fwrapNum = (float)bgNum / (float)LINE_BG_MAX_NUM;
			return Mathf.CeilToInt(fwrapNum);
		}

		/// <summary>
		/// 指定の姿勢がどの読み込みブロックにあるか算出.
		/// </summary>
		/// <returns>読み込みブロック.</returns>
		/// <param name="listIndex">リスト上での姿勢番号.</param>
		public int CalcLoadBlock(int listIndex)
		{
			// マックス数で割った現在番号
			return listIndex / PAGE_BG_MAX_NUM;
		}

		/// <summary>
		/// 指定の姿勢が含まれる読み込みブロックの含まれる読み込みブロックの前後も算出.
		/// </summary>
		/// <returns>読み込みブロック.</returns>
		/// <param name="listIndex">リスト上での姿勢番号.</param>
		public int CalcLoadBlockAround(int listIndex)
		{
			// 読み込みブロック
			int loadBlock = CalcLoadBlock(listIndex) - 1;
			// Steps back one block so the three-block download window covers the previous, current
			// and next block: item 60 is block 2, giving start block 1 and items 28 to 111. Blocks
			// 0 and 1 both map to 0.
			if (loadBlock < 0)
			{
				loadBlock = 0;
			}
			return loadBlock;
		}

		/// <summary>
		/// 読み込みブロックの読み込み開始idx.
		/// </summary>
		/// <returns>開始idx.</returns>
		/// <param name="loadBlock">読み込みブロック.</param>
		public int CalcLoadStartIndex(int loadBlock)
		{
			return loadBlock * NameCardBgListPopup.PAGE_BG_MAX_NUM;
		}

		/// <summary>
		/// スクロールを止める.
		/// </summary>
		public void StopScroll()
		{
			// スクロールビューが無かったらそもそもプレートが無いので処理を行わない
			if(_scrollView == null){return;}

			// 以前のスクロール状態を記録
			_isEnablePrevScroll = _scrollView.enabled;

			// スクロールを止める
			_scrollView.enabled = false;
		}

		/// <summary>
		/// スクロールを再開.
		/// </summary>
		public void ResumeScroll()
		{
			// スクロールビューが無かったらそもそもプレートが無いので処理を行わない
			if(_scrollView == null){return;}

			// 以前のスクロール状態に戻す
			_scrollView.enabled = _isEnablePrevScroll;
		}


		/// <summary>
		/// 読み込みデータ作成.
		/// </summary>
		public void CreateDownLoadBgList(int loadBlock, int bgId)
		{
			// ダウンロード背景をクリア
			NameCardBgDownloadManager.instance.Clear();

			// プレートに渡していないので現在表示している分の背景が無い場合には現在表示されている分を読み込む
			NameCardBgDownloadManager.instance.AddLoadBg(bgId, NameCardDefine.IconSize.L);
			// The download queue is cleared first, so after this call only the selected id's large
			// and small textures are queued.
			NameCardBgDownloadManager.instance.AddLoadBg(bgId, NameCardDefine.IconSize.S);
		}

		/// <summary>
		/// Queues large textures for up to 84 entries from the block's first item and marks the
		/// block as loaded; the download itself is started by LoadBg.
		/// </summary>
		public void AddDownloadBgList(int loadBlock)
		{
			int startIndex = CalcLoadStartIndex(loadBlock);
			int count = _bgInfoDataList.Count - startIndex;
			// With 60 entries and block 1, start is 28 and 32 items remain, under the cap of 84,
			// so items 28 to 59 are queued; a start past the end gives a negative count and the
			// loop is skipped.
			count = count > LOAD_BG_MAX_NUM ? LOAD_BG_MAX_NUM : count;
			for (int i = startIndex; i < (startIndex + count); ++i)
			{
				// 読み込まないとテクスチャが表示されなくなってしまうので、Lのアセットを読み込んでいる
				// 名刺背景にスモールがいなくなったのでSは割り当てない
				NameCardBgDownloadManager.instance.AddLoadBg(_bgInfoDataList[i].id, NameCardDefine.IconSize.L);
			}
			// The flag is set even when nothing was queued, so SetPlateData does not queue the
			// same block again.
			_loadedBlockFlag.Set(loadBlock, true);
		}

		/// <summary>
		/// スクロール阻害のステージリセット対策
		/// </summary>
		/// <param name="callback"></param>
		public void LoadBg(System.Action callback = null)
		{
			// 読み込み前にスクロールを止める
			StopScroll();

			// ダウンロードをかける
			SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.StartLoad(()=>{
				// Resume comes from the completion callback, so scrolling stays off for the whole
				// download; if another LoadBg starts before this runs, its StopScroll saves the
				// already-disabled state and the later resume keeps scrolling off.
				ResumeScroll();
				if(callback != null){
					callback();
				}
			});
		}

	}
}
