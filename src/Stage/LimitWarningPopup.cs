using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 期限切れアイテムのポップアップ
	/// </summary>
	public class LimitWarningPopup : MonoBehaviour
	{

        /// <summary>
        /// 1個のときのポップアップの状況
        /// </summary>
        private const int POPUP_SINGLE = 0;

        /// <summary>
        /// 複数個のときのポップアップの状況
        /// </summary>
        private const int POPUP_MULTI = 1;

        /// <summary> 個数 </summary>
		public const int ITEM_NUM = 2;

		/// <summary>
		/// タイトルの座標 ([0]1個分 のとき [1]2個分以上のとき)
		/// </summary>
		private readonly int[] BASE_TITLE_POS_Y = new int[]
		{
			70 , 134
		};

		/// <summary>
		/// コンテンツの座標 ([0]1個分 のとき [1]2個分以上のとき)
		/// </summary>
		private readonly int[] BASE_CONTENT_POS_Y = new int[]
		{
			20 , 80
		};

        /// <summary>
        /// 下部文字列の座標 ([0]1個分 のとき [1]2個分以上のとき)
        /// </summary>

        private readonly int[] BOTTOM_POS_Y = new int[]
        {
            -80 , -200
        };


        /// <summary>
        /// タイトル
        /// </summary>
        [SerializeField]
		private GameObject _baseTitle;

		/// <summary>
		/// コンテンツ (スクロールビュー以外)
		/// </summary>
		[SerializeField]
		private GameObject _baseContent;

		/// <summary>
		/// スクロールビュー管理クラス
		/// </summary>
		[SerializeField]
		private WrapScrollManager _scrollManager;

		/// <summary>
		/// スクロールビュー判定オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _draggableObj;

		/// <summary>
		/// 下部の文字列
		/// </summary>
		[SerializeField]
		private GameObject _bottomText;

		/// <summary>
		/// アイテムID格納用
		/// </summary>
		List<int> _itemIdList = new List<int>();

		/// <summary>
		/// プレートの一時保管クラス
		/// </summary>
		List<PrefabPlates> _prefabPlateList;

		/// <summary>
		/// プレート一時保管構造クラス
		/// </summary>
		private struct PrefabPlates
		{
			public GameObject plateObj;			// プレートのゲームオブジェクト
			public LimitWarningPlate plateClass;	// プレートのクラス
		};

		/// <summary>
		/// 初期化したかどうかのフラグ
		/// </summary>
		private bool _isInit;

		/// <summary>
		/// 開いたかどうかのフラグ
		/// </summary>
		private bool _isOpen;

		//============================================================
		/// <summary>
		/// 開閉フラグ set
		/// </summary>
		public bool isOpen
		{
			set
			{
				_isOpen = value;
			}
		}

        //============================================================

        /// <summary>
        /// 現在格納しているアイテム情報の個数を取得
        /// </summary>
        /// <returns></returns>
        public int GetItemIdListNum()
        {
            return _itemIdList.Count;
        }

		//============================================================
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(List<int> itemIdList)
		{
			// Only IDs present in both the owned-item data and the warning list are kept; this
			// guarantees the dictionary lookups in the plate will succeed.
			for (int i = 0; i < itemIdList.Count; i++)
			{
                // IDが正しいものだけ追加
                if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey(itemIdList[i]) && SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.warningItemList.ContainsKey(itemIdList[i]))
                {
                    _itemIdList.Add(itemIdList[i]);
                }
				// Set inside the loop, so an empty input list leaves the popup closed.
				_isOpen = true;
			}
		}

		//============================================================

		/// <summary>
		/// スクロールビュー初期化
		/// </summary>
		public void InitScrollView()
		{
			// With no valid items, the plate list stays null and _isInit stays false, so Update
			// returns before touching it.
			if (_itemIdList.Count > 0)
			{
				_prefabPlateList = new List<PrefabPlates>();
				// InitPlate runs once per created plate and SetPlateData binds a data index to it;
				// a plate reused by the wrap scroll gets a new index through SetPlateData.
				_scrollManager.CreateList(_itemIdList.Count, InitPlate, SetPlateData);
				_draggableObj.SetActive(true);

				// A single item fits without scrolling, so dragging is disabled below ITEM_NUM
				// items.
				if (_itemIdList.Count < ITEM_NUM)
				{
					_draggableObj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// プレートの初期化
		/// </summary>
		/// <param name="plate"></param>
		void InitPlate(GameObject plate)
		{
			// プレートのクラス取得
			var plateClass = plate.GetComponent<LimitWarningPlate>();

			plateClass.Init();

			// プレートクラスの保管
			var prefabPlates = new PrefabPlates();
			prefabPlates.plateObj = plate;
			prefabPlates.plateClass = plateClass;
			_prefabPlateList.Add(prefabPlates);

			// Update refreshes nothing until at least one plate exists.
			_isInit = true;
		}

		/// <summary>
		/// プレートへデータのセット
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="dataIndex"></param>
		void SetPlateData(GameObject obj, int dataIndex)
		{
			var plateClass = obj.GetComponent<LimitWarningPlate>();

			// SetItemData must come first, because SetText returns early until _itemId is set.
			plateClass.SetItemData(_itemIdList[dataIndex]);
			plateClass.SetText();
		}

		//============================================================

		/// <summary>
		/// 個数ごとにポップアップの高さ設定を行う
		/// </summary>
		public void SetPopupHeight()
		{
			// 座標取得
			Vector3 titlePos		= _baseTitle.gameObject.transform.localPosition;
			Vector3 contentPos		= _baseContent.gameObject.transform.localPosition;
			Vector3 bottomPos = _bottomText.gameObject.transform.localPosition;

			int titleIndex		= POPUP_SINGLE;
			int contentIndex	= POPUP_SINGLE;
			int bottomIndex = POPUP_SINGLE;

			// インデックス切り替え
			if (_itemIdList.Count >= ITEM_NUM)
			{
				titleIndex		= POPUP_MULTI;
				contentIndex	= POPUP_MULTI;
				bottomIndex = POPUP_MULTI;
			}

			// 座標設定
			titlePos.y		= BASE_TITLE_POS_Y[titleIndex];
			contentPos.y	= BASE_CONTENT_POS_Y[contentIndex];
			bottomPos.y = BOTTOM_POS_Y[bottomIndex];

			// 座標設定
			_baseTitle.gameObject.transform.localPosition		= titlePos;
			_baseContent.gameObject.transform.localPosition		= contentPos;
			_bottomText.gameObject.transform.localPosition = bottomPos;
		}

		/// <summary>
		/// わずかなTimeの誤差で0秒表示になることがあるので、
		/// Updateを使用して毎フレーム表示を更新
		/// </summary>
		private void Update()
		{
			if (!_isInit)
			{
				return;
			}

			if (!_isOpen)
			{
				return;
			}

			// Every stored plate is refreshed, not only the visible ones, so reused plates also
			// keep a current countdown.
			for (int i = 0; i < _prefabPlateList.Count; i++)
			{
				_prefabPlateList[i].plateClass.SetText();
			}
		}
	}
}
