/*
 * Drives a recycling vertical list built on NGUI's UIWrapContent and UIScrollView. CreateList
 * instantiates at most _plateNumber plate prefabs, sets the item spacing and a negative index
 * range, and hooks the wrap content's item callback so recycled plates are refilled through
 * _plateSetData with a positive data index. ResetPlatePosition sorts plates top to bottom and
 * fills them with indices 0 upward. RecreateScrollView either widens the index range over the
 * existing plates or destroys them and rebuilds a frame later. isEnabledCallBackSetData is shared
 * state that blocks refills when every item already has its own plate or while plates are torn
 * down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// WrapContent + ScrollView を使ったリストの制御をするクラス
	/// </summary>
	public class WrapScrollManager : MonoBehaviour
	{
		/// <summary>
		/// Pixel shift applied downward to each plate in ResetPlatePosition and added to the move
		/// in SetVScrollPosition.
		/// </summary>
		public int _ScrollTopMargin;
		/// <summary>
		/// 一画面に綺麗に収まるように余白を設定
		/// 画像サイズがきれいに収まってたら余白はいらない
		/// </summary>
		public int _plateSpace = 3;
		/// <summary>
		/// 使うプレートの縦方向サイズ
		/// </summary>
		public int _plateSizeHight = 117;
		/// <summary>
		/// 一画面にいるプレートの数
		/// (見えているものも含めた全てのプレート)
		/// </summary>
		public int _plateNumber = 6;

		/// <summary>
		/// スクロールしないプレートの数
		/// </summary>
		public int _noScrollNumber = 3;

		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIWrapContent _wrapContent;

		/// <summary>
		/// 使用するプレートのprefab
		/// </summary>
		[SerializeField] private GameObject _prefabPlate;
		[SerializeField] private WrapScrollBar _wrapScrollBar;
		[SerializeField] private UIScrollBar _uiScrollBar;
		/// <summary>
		/// 詰め込んだプレートのリスト
		/// </summary>
		private List<GameObject> _plateObjList = new List<GameObject>();
		/// <summary>
		/// WrapContent.OnInitializeItemのコールバックでSetDataによるご自由なセットを許容するかどうか
		/// </summary>
		private bool isEnabledCallBackSetData = true;
		private bool _defaultEnabledScrollView = true;



		#region プレートの初期化や、セットする時の処理

		public delegate void InitPlate(GameObject clone);
		/// <summary>
		/// These handlers are only replaced when CreateList gets non-null arguments, so later calls
		/// can omit them and keep the earlier ones.
		/// </summary>
		event InitPlate _initPlate;

		public delegate void PlateSetData(GameObject plateObj, int dataIndex);
		event PlateSetData _plateSetData;

		public delegate void CallbackClear();
		event CallbackClear _callbackClear;


		/// <summary>
		/// With _plateNumber 6 and _noScrollNumber 3: 2 items make 2 plates with wrapping and
		/// refills off; 5 items make 5 plates with wrapping on but refills off; 10 items make 6
		/// plates with refills on.
		/// </summary>
		public void CreateList(int dataNumber, InitPlate initPlate = null, PlateSetData plateSetData = null)
		{
			//初期化
			if (initPlate != null) _initPlate = initPlate;
			if (plateSetData != null) _plateSetData = plateSetData;

			int prefabCreateNum = 0;

			//データ数がプレート数より少ない場合はプレート数を制限する
			if (dataNumber < _plateNumber)
			{
				prefabCreateNum = dataNumber;
				if (dataNumber <= _noScrollNumber)
				{
					_wrapContent.enabled = false;
				}
				else
				{
					_wrapContent.enabled = true;
				}

				isEnabledCallBackSetData = false;
			}
			else if (_plateNumber == 1 && _plateNumber == dataNumber)
			{
				prefabCreateNum = dataNumber;
				_wrapContent.enabled = false;

				isEnabledCallBackSetData = false;
			}
			else
			{
				prefabCreateNum = _plateNumber;
				_wrapContent.enabled = true;
				isEnabledCallBackSetData = true;
			}

			_plateObjList.Clear();

			//プレート生成
			for (int i = 0; i < prefabCreateNum; i++)
			{
				GameObject newGameObject = NGUITools.AddChild(_wrapContent.gameObject, _prefabPlate);

				if (_initPlate != null) _initPlate(newGameObject);
				_plateObjList.Add(newGameObject);
			}

			// With the defaults, each item takes 117 + 3 = 120 pixels.
			_wrapContent.itemSize = _plateSizeHight + _plateSpace;


			//プレートの数をマイナスの値にする(初期値では0が上になるので、後に2、1、0という風に配置されていく)
			//-1はずらす為に数字を足して調整しているだけです
			_wrapContent.minIndex = -1 *(dataNumber - 1);
			_wrapContent.maxIndex = 0;

			_wrapContent.onInitializeItem = (obj, inIndex, realIndex) =>
			{
				WrapContentCallBackSetData(obj, inIndex, realIndex);
			};

			// The scrollbar is sized from itemSize and the index range, so it must follow their
			// assignment above.
			_wrapScrollBar.Init();

			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();

			// At or below _noScrollNumber items, dragging and the scrollbar widgets are turned
			// off; the background widget is optional, hence its null check.
			if (dataNumber <= _noScrollNumber)
			{
				_scrollView.enabled = false;
				_uiScrollBar.foregroundWidget.enabled = false;

				if (_uiScrollBar.backgroundWidget != null)
				{
					_uiScrollBar.backgroundWidget.enabled = false;
				}
			}
			else
			{
				_scrollView.enabled = true;
				_uiScrollBar.foregroundWidget.enabled = true;

				if (_uiScrollBar.backgroundWidget != null)
				{
					_uiScrollBar.backgroundWidget.enabled = true;
				}
			}

			ResetPlatePosition();
		}

		public void ResetPlatePosition()
		{
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();

			// Higher y comes first, so list position 0 is the topmost plate after sorting.
			_plateObjList.Sort((GameObject x, GameObject y) =>
			{
				if (x.transform.localPosition.y > y.transform.localPosition.y) return -1;
				return 1;
			});


			for (int i = 0; i < _plateObjList.Count; i++)
			{
				// Plates get data indices 0 to count-1 in top-down order, matching the scroll view
				// reset to its top.
				if (_plateSetData != null) _plateSetData(_plateObjList[i], i);

				//項目の一つ目が見切れる仕様の場合、上寄せが必要なタブでは量を計算して移動させている（縦のみ対応）
				if( _ScrollTopMargin > 0 )
				{
					Vector3 pos = _plateObjList[ i ].transform.localPosition;
					pos.y -= _ScrollTopMargin;
					_plateObjList[ i ].transform.localPosition = pos;
				}
			}
		}

		/// <summary>
		/// 指定したアイテムまで移動する
		/// </summary>
		/// <param name="idxItem">アイテムのインデックス</param>
		public void SetVScrollPosition(int idxItem)
		{
			if (_wrapScrollBar == null)
			{
				return;
			}

			// Example: minIndex -9 gives 10 items.
			int itemCount = _wrapContent.minIndex * -1 + 1; //マイナスのカウントなので反転してプラス化
			// Only items 1 to itemCount move the view, and only when the list has more than
			// _noScrollNumber items.
			if (idxItem > 0 && itemCount > _noScrollNumber && idxItem <= itemCount)
			{
				var movePoint = 0f;
				UIPanel panel = _scrollView.GetComponent<UIPanel>();

				// Near the end the move is clamped: with 10 items, 3 fixed and itemSize 120,
				// idxItem 7 or more moves 1200 minus the panel's view height, while idxItem 4
				// moves 480.
				if (idxItem >= itemCount - _noScrollNumber)
				{
					movePoint = _wrapContent.itemSize * itemCount;
					if (panel != null)
					{
						movePoint -= panel.GetViewSize().y;
					}
				}
				else
				{
					movePoint = _wrapContent.itemSize * idxItem;
				}

				movePoint += _ScrollTopMargin;

				// Snapping to the top first makes the following relative move an offset from the
				// top of the list.
				_scrollView.SetDragAmount(0.0f, 0.0f, false);
				_scrollView.MoveRelative(new Vector3(0.0f, movePoint, 0.0f));
				_wrapContent.WrapContentDirect();
			}
		}


		/// <summary>
		/// スクロールを作り直す
		/// </summary>
		/// <remarks>
		/// ・プレートの生成数はプレート数以上には増えないので、増加分を計算して先に数を合わせる
		/// ・数が減る場合はプレートの使い回しでは整合性のあるデータにならないので破棄して作り直す
		/// </remarks>
		public void RecreateScrollView(int dataNumber, bool isResetPos = true, System.Action callback = null, bool isForceClear = false)
		{
			// プレートの数を増やす場合はできる限りプレートを使い回して作り直しのコストを軽減する
			if (dataNumber > _plateNumber && _plateObjList.Count >= _plateNumber && isForceClear == false)
			{
				_wrapContent.minIndex = -1 * (dataNumber - 1);

				if (isResetPos)
				{
					ResetPlatePosition();
				}

				_wrapScrollBar.Init();

				if (callback != null) callback();
				return;
			}

			// Refills are blocked before teardown so wrap callbacks fired here do not reach plates
			// being removed; CreateList turns them back on where needed.
			isEnabledCallBackSetData = false;
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();
			ClearList();


			// The rebuild waits one frame so plates removed by ClearList are gone before new ones
			// are added, and it reuses the stored handlers.
			StartCoroutine(CreateListWaitForPlateDestroy(dataNumber, callback));
		}

		/// <summary>
		/// WrapContent側のコールバック
		/// </summary>
		private void WrapContentCallBackSetData(GameObject obj, int inIndex, int realIndex)
		{
			//コールバックが呼ばれてSetData内でオブジェクトを破棄した後などでコールバックの破棄がうまくいかない場合も
			//ここで操作を制御している				
			if(isEnabledCallBackSetData == false)
			{
				return;
			}

			if (_plateSetData != null)
			{
				// inIndex selects the plate and realIndex is negated, e.g. realIndex -4 fills data
				// index 4.
				_plateSetData(_plateObjList[inIndex], (-1 * realIndex));
			}
		}

		/// <summary>
		/// プレートを破棄する
		/// </summary>
		public void ClearList()
		{
			// Deactivates the listed plates, destroys every child of the wrap content and fires
			// the clear callback; _plateObjList itself is emptied later by CreateList.
			for (int i = 0; i < _plateObjList.Count; i++)
			{
				if (_plateObjList[i] != null)
				{
					_plateObjList[i].gameObject.SetActive(false);
				}
				NGUITools.DestroyChildren(_wrapContent.transform);
				_wrapContent.SortBasedOnScrollMovement();
			}

			if (_callbackClear != null) _callbackClear();
		}

		private IEnumerator CreateListWaitForPlateDestroy(int dataNumber, System.Action callback = null)
		{
			yield return null;

			CreateList(dataNumber);

			if (callback != null) callback();
		}

		public void SetCallbackClear(CallbackClear callbackClear)
		{
			_callbackClear = callbackClear;
		}

		#endregion

		#region WrapContentの更新
		/// <summary>
		/// Makes the wrap content reposition its plates for the current scroll offset.
		/// </summary>
		public void UpdateWrapContent()
		{
			_wrapContent.WrapContent();
		}
		#endregion

		/// <summary>
		/// ScrollViewの有効/無効のデフォルト値
		/// </summary>
		public bool defaultEnabledScrollView
		{
			get
			{
				return _defaultEnabledScrollView;
			}
			set
			{ 
				_defaultEnabledScrollView = value;
			}
		}

		/// <summary>
		/// NGUIのScrollViewを取得
		/// </summary>
		public UIScrollView GetScrollView()
		{
			return _scrollView;
		}

		/// <summary>
		/// ドラッグを強制的にリリース
		/// </summary>
		public void ReleaseScrollView()
		{
			// Ends any press on the scroll view and stops its spring movement.
			_scrollView.Press(false);
			_scrollView.DisableSpring();
		}

		/// <summary>
		/// ScrollViewの有効/無効
		/// </summary>
		public bool enabledScrollView
		{
			get
			{
				return _scrollView.enabled;
			}
			set
			{
				_scrollView.enabled = value;
			}
		}

		/// <summary>
		/// 使用するプレートのprefabを設定する
		/// </summary>
		public GameObject prefabPlate
		{
			set
			{
				_prefabPlate = value;
			}
		}

	}
}
