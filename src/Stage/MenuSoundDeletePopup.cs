/*
 * Drives a two-tab popup that lists song sound archives. One tab offers archives already on the
 * device for deletion, and the other offers songs whose sound file is absent for download. Init
 * builds a fixed pool of four reusable plates per tab and wires the tab switch. LoadData rebuilds
 * both sorted data lists from the live master data and downloads the jacket groups they need; when
 * that finishes, the plates are filled and the callback set through SetCallback runs. Check state
 * lives in the data lists, and plates only mirror the row whose index they hold while the wrap
 * content recycles them. The owner drives the rest through PushAllSelect, GetDownloadSize followed
 * by PushDownloadButton, PushDeleteButton and ReleaseResource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Init must run before LoadData, Reset or any button method, because Init creates the lists,
	/// plate pools and switch button that they all use.
	/// </summary>
	public class MenuSoundDeletePopup : MonoBehaviour
	{
		//すべて選択状態
		public enum eAllButtonType
		{
			/// <summary>
			/// In this state the next PushAllSelect checks every row of the shown tab and then
			/// switches to AllReset.
			/// </summary>
			AllSelect = 0,
			AllReset = 1,
		}

		//リセット確認PopUpで表示するテキスト種類
		public enum eSwitchType
		{
			/// <summary>
			/// Values match the switch button's tab indices as wired in Init: DataClear is tab 0
			/// and Download is tab 1.
			/// </summary>
			DataClear = 0,
			Download = 1,
		}
		
		/// <summary>
		/// Size of the plate pool per tab; the wrap content recycles these four plates for any
		/// number of rows, and SetScrollViewData fills at most this many up front.
		/// </summary>
		private const int CREATE_ITEM_NUMBER = 4;
		/// <summary>
		/// Row count that fits without scrolling: with this many rows or fewer, SetScrollViewData
		/// turns off scrolling and recycling and hides the scroll bar.
		/// </summary>
		private const int SCROLL_ITEM_NUMBER = 3;
		private const int PLATE_SPASE = 3;
		/// <summary>
		/// Together with PLATE_SPASE this gives the wrap content's row pitch of 117 + 3 = 120
		/// units.
		/// </summary>
		private const int PLATE_SIZE_HIGHT = 117;
		
		/// <summary>
		/// charaId marker for another-archive rows. Normal rows use 0 and solo rows use a character
		/// id, and PushDeleteButton picks the file name from this value.
		/// </summary>
		public const int ANOTHER_CHARA_ID = 10000;
		
		private const StaticText.TextId STATIC_TEXT_POPUP_OLDTITLE = StaticText.TextId.Menu0018;
		private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.Menu0033;

		private const StaticText.TextId STATIC_TEXT_TAB_NORMAL_TITLE = StaticText.TextId.Menu0019;
		private const StaticText.TextId STATIC_TEXT_TAB_SOLO_TITLE = StaticText.TextId.Menu0020;
		private const StaticText.TextId STATIC_TEXT_TAB_CLEAR_TITLE = StaticText.TextId.Menu0034;
		private const StaticText.TextId STATIC_TEXT_TAB_DOWNLOAD_TITLE = StaticText.TextId.Menu0035;

		private const StaticText.TextId STATIC_TEXT_EXPLAIN = StaticText.TextId.Menu0021;
		
		private const StaticText.TextId STATIC_TEXT_NON_DATA_TEXT = StaticText.TextId.LiveSelect0014;

		/// <summary>
		/// Path of the small jacket texture inside a loaded group; jacket id 7 gives
		/// Jacket/0007/jacket_0007_s.
		/// </summary>
		private const string JACKET_S_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_s";

		/// <summary>
		/// Horizontal scale applied to both tab labels in Init. The position offset moves the first
		/// label right and the second label left by the same amount.
		/// </summary>
		private const float TAB_LABEL_SIZE = 0.9167284f;
		private const float TAB_LABEL_POSITION_DISPLAY = 2.0f;
		private const int TAB_LABEL_SPACINGX = -2;

		/// <summary>
		/// Gives the same name as the D4 normal-archive format for non-negative ids; SetDataList
		/// uses it for the sound-file existence check.
		/// </summary>
		private const string ASSET_MUSIC_NAME = "l/song_{0:0000}.acb";

		/// <summary>
		/// Per-song size figures that GetDownloadSize multiplies by the number of checked songs,
		/// chosen by sound quality level.
		/// </summary>
		private const int HIGH_QUALITY_SIZE = 4;
		private const int LOW_QUALITY_SIZE = 2;

		//アセットリスト
		[SerializeField]
		private GameObject _soundDeletePlate;

		//タイトル
		[SerializeField]
		private UILabel _popupTitleLable;

		//切り替えボタン
		[SerializeField]
		private GameObject _switchButtonParentObject;

		/// <summary>
		/// Prefab that Init instantiates once under _switchButtonParentObject to make the two tabs.
		/// </summary>
		[SerializeField]
		private GameObject _switchButton;

		//データなしタイトル
		[SerializeField]
		private UILabel _nonDataText;

		//データクリアのスクロールビュー
		[SerializeField]
		private UIScrollView _deleteScrollView;

		[SerializeField]
		private UIScrollBar _deleteScrollBar;

		[SerializeField]
		private UIPanel _deleteScrollViewPanel;

		[SerializeField]
		private UIWrapContent _deleteWrapContent;

		[SerializeField]
		private WrapScrollBar _deleteWrapScrollBar;

		//ダウンロードのスクロールビュー
		[SerializeField]
		private UIScrollView _downloadScrollView;

		[SerializeField]
		private UIScrollBar _downloadScrollBar;

		[SerializeField]
		private UIPanel _downloadScrollViewPanel;

		[SerializeField]
		private UIWrapContent _downloadWrapContent;

		[SerializeField]
		private WrapScrollBar _downloadWrapScrollBar;

		/// <summary>
		/// Root objects of the two tabs; PushSwitchButton and Reset make exactly one of them
		/// active.
		/// </summary>
		[SerializeField]
		private GameObject _downloadObject;

		[SerializeField]
		private GameObject _deleteObject;

		//リストを管理するための構造体
		private struct DeletePlateInfo
		{
			/// <summary>
			/// Pairs a pooled plate object with its component, so sorting by position and assigning
			/// data work on the same entry.
			/// </summary>
			public GameObject deleteObj
			{
				get { return _deleteObj; }
				set { _deleteObj = value; }
			}
			
			public MenuSoundDeletePlate plateClass
			{
				get { return _plateClass; }
				set { _plateClass = value; }
			}

			private GameObject _deleteObj;
			private MenuSoundDeletePlate _plateClass;
		}
		
		
		//データを管理するための構造体
		public struct SoundDataInfo
		{
			/// <summary>
			/// Struct, so reading a row from a list yields a copy; a change to isCheck must be
			/// stored back into the list, as PushCheckButton and PushAllSelect do.
			/// </summary>
			private int _songId;
			private int _jacketId;
			/// <summary>
			/// 0 for normal and download rows, ANOTHER_CHARA_ID for another rows, otherwise the
			/// character id of a solo archive.
			/// </summary>
			private int _charaId;
			private int _type;
			private int _sort;
			private bool _isCheck;
			/// <summary>
			/// True only for rows that SetDataList builds for the download list.
			/// </summary>
			private bool _isDownloadPlate;

			public SoundDataInfo(int songId, int jacketId, int charaId, int type, int sort, bool isCheck, bool isDownloadPlate)
			{
				_songId = songId;
				_jacketId = jacketId;
				_charaId =  charaId;
				_type = type;
				_sort = sort;
				_isCheck = isCheck;
				_isDownloadPlate = isDownloadPlate;
			}
		
			public int songId
			{
				get { return _songId; }
				set { _songId = value; }
			}
			
			public int jacketId
			{
				get { return _jacketId; }
				set { _jacketId = value; }
			}

			public int charaId
			{
				get { return _charaId; }
				set { _charaId = value; }
			}

			public int type
			{
				get { return _type; }
				set { _type = value; }
			}

			public int sort
			{
				get { return _sort; }
				set { _sort = value; }
			}
			
			public bool isCheck
			{
				get { return _isCheck; }
				set { _isCheck = value; }
			}
			
			public bool isDownloadPlate
			{
				get { return _isDownloadPlate; }
				set { _isDownloadPlate = value; }
			}
		}

		//表示中のタブ種類
		private eSwitchType _nowTabStatus;
		/// <summary>
		/// Set at the end of PushSwitchButton and Reset, after their tab callbacks have already
		/// run.
		/// </summary>
		public eSwitchType nowTabStatus
		{
			get { return _nowTabStatus; }
		}
		
		//すべて選択ボタン状態
		private eAllButtonType _nowAllButtonStatus;
		/// <summary>
		/// After a check press or tab switch this is AllReset when at least one row of that tab is
		/// checked; PushAllSelect flips it on each press.
		/// </summary>
		public eAllButtonType nowAllButtonStatus
		{
			get { return _nowAllButtonStatus; }
		}

		//ダウンロードデータが合ったかどうか
		private bool _isExistDownloadData;
		/// <summary>
		/// Also written while SetDataList runs; PushSwitchButton recomputes it from the list count
		/// whenever the download tab is shown.
		/// </summary>
		public bool isExistDownloadData
		{
			get { return _isExistDownloadData; }
		}

		//データクリアデータがあったかどうか
		private bool _isExistDeleteData;
		public bool isExistDeleteData
		{
			get { return _isExistDeleteData; }
		}


		/// <summary>
		/// Lets Init run once; later calls return at once.
		/// </summary>
		private bool _isInit;
		/// <summary>
		/// False until SetScrollViewData runs after jacket loading, and false again after
		/// ReleaseResource. While it is false, wrap-content item callbacks are ignored, so plates
		/// are not filled before their jacket textures exist.
		/// </summary>
		private bool _isFirstLoad;

		//スクロールビューの初期表示位置
		private Vector3 _scrollViewInitPos;
		//クリップオフセット
		private Vector2 _scrollViewOffset;

		//データクリアの初期化リスト
		private List<DeletePlateInfo> _deletePlateList;

		//ダウンロードの初期化リスト
		private List<DeletePlateInfo> _downloadPlateList;

		//データクリアのソートしたデータリスト
		private List<SoundDataInfo> _deleteDataList;

		//ダウンロードのソートしたデータリスト
		private List<SoundDataInfo> _downloadDataList;

		//ダウンロードデータリスト
		private List<string> _downloadList;

		//すでにメモリー上にあるデータリスト
		private List<string> _alreadyDownloadList;
		
		//ジャケットリスト
		private List<int> _jacketIdList;

		//ダウンロード対象の楽曲
		private List<string> _downloadMusicList;

		//ジャケットテクスチャリスト
		private Dictionary<int, Texture2D> _jacketTextureDic;

		//切り替えボタン
		private SwitchButton _switchButtonClass;

		//表示中のタブ
		private eSwitchType _selectType;

		//データファイル読み込み終了アクション
		private Action _finishLoad;

		//データ削除終了アクション
		private Action _finishDelete;

		//ダウンロード終了アクション
		private Action _finishDownload;

		//チェックボタンイベントデリゲート
		private Action _callbackPushCheckButton;
		/// <summary>
		/// Invoked after every check press, once the row and the select-all state are updated.
		/// </summary>
		public Action callbackPushCheckButton
		{
			set { _callbackPushCheckButton = value;}
		}

		//すべて選択ボタンイベントデリゲート
		private Action _callbackPushAllSelectButton;
		public Action callbackPushAllSelectButton
		{
			set { _callbackPushAllSelectButton = value;}
		}

		//データクリアのタブ押下時のイベントデリゲート
		private Action _callbackDataClearTab;
		public Action callbackDataClearTab
		{
			set { _callbackDataClearTab = value;}
		}

		//ダウンロードのタブ押下のイベントデリゲート
		private Action _callbackDownloadTab;
		public Action callbackDownloadTab
		{
			set { _callbackDownloadTab = value;}
		}
		
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Lists, plate pools and the switch button are created only here, so a second call
			// must not rebuild them.
			if (_isInit)
			{
				return;
			}

			_isInit = true;

			//テキスト
			_popupTitleLable.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE);
			_nonDataText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_NON_DATA_TEXT);
			
			_deletePlateList = new List<DeletePlateInfo>();
			_deleteDataList = new List<SoundDataInfo>();
			_downloadPlateList = new List<DeletePlateInfo>();
			_downloadDataList = new List<SoundDataInfo>();
			_alreadyDownloadList = new List<string>();
			_downloadList = new List<string>();
			_jacketIdList = new List<int>();
			_jacketTextureDic = new Dictionary<int, Texture2D>();
			
			//リストの生成
			SetList(ref _deletePlateList, ref _deleteWrapContent);
			SetList(ref _downloadPlateList, ref _downloadWrapContent);

			//スクロールビューの設定
			SetScrollView(_deletePlateList, _deleteDataList, _deleteWrapContent, _deleteScrollView);
			// Both views start with an empty index range; SetScrollViewData sets the real range
			// once data is loaded.
			SetScrollView(_downloadPlateList, _downloadDataList, _downloadWrapContent, _downloadScrollView);
			
			//プレートのソート
			SortList(ref _deletePlateList);
			// Orders the pooled plates from top to bottom so that SetScrollViewData gives row i to
			// plate i.
			SortList(ref _downloadPlateList);
			
			//スクロールの初期位置を保存
			_scrollViewInitPos = _deleteScrollView.transform.localPosition;
			// Captured from the delete view only; Reset applies this one position and clip offset
			// to both scroll views.
			_scrollViewOffset = _deleteScrollViewPanel.clipOffset;
			
			//切り替えボタンの初期化
			GameObject obj = Instantiate(_switchButton);
           	// Keeps the prefab's scale and places it at the parent's origin.
           	obj.transform.SetParent(_switchButtonParentObject.transform);
           	obj.transform.localScale = Vector3.one;
           	obj.transform.localPosition = Vector3.zero;
			_switchButtonClass = obj.GetComponent<SwitchButton>();
			
			//初期タブ指定
			_switchButtonClass.defaultActiveIndex = 0;

			//テキスト指定
			_switchButtonClass.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TAB_CLEAR_TITLE));
			_switchButtonClass.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TAB_DOWNLOAD_TITLE));

			//フォントを少し小さくして、表示位置を少し右へ移動させる
			UILabel label0 = _switchButtonClass.GetLabel(0);
			// Shrinks the first label only horizontally, moves it right by
			// TAB_LABEL_POSITION_DISPLAY and tightens its letter spacing; the second label gets
			// the same scale and spacing but moves left.
			Vector3 labelScale0 = label0.transform.localScale;
			label0.transform.localScale = new Vector3(TAB_LABEL_SIZE, labelScale0.y, labelScale0.z);
			Vector3 labelPos0 = label0.transform.localPosition;
			label0.transform.localPosition = new Vector3(labelPos0.x + TAB_LABEL_POSITION_DISPLAY, labelPos0.y, labelPos0.z);
			label0.spacingX = TAB_LABEL_SPACINGX;
			
			UILabel label1 = _switchButtonClass.GetLabel(1);
			Vector3 labelScale1 = label1.transform.localScale;
			label1.transform.localScale = new Vector3(TAB_LABEL_SIZE, labelScale1.y, labelScale1.z);
			Vector3 labelPos1 = label1.transform.localPosition;
			label1.transform.localPosition = new Vector3(labelPos1.x - TAB_LABEL_POSITION_DISPLAY, labelPos1.y, labelPos1.z);
			label1.spacingX = TAB_LABEL_SPACINGX;

			//初期化
			_switchButtonClass.Init();

			//デリゲートの設定
			EventDelegate eventFunc = new EventDelegate(this, "PushSwitchButton");
			// EventDelegate binds PushSwitchButton by its name, so renaming that method breaks
			// both tabs; parameter 0 carries the tab each button selects.
			eventFunc.parameters[0].value = eSwitchType.DataClear;
			_switchButtonClass.SetCallbackFunc(0, eventFunc);

			eventFunc = new EventDelegate(this, "PushSwitchButton");
			eventFunc.parameters[0].value = eSwitchType.Download;
			_switchButtonClass.SetCallbackFunc(1, eventFunc);
			
			//切り替えたとき用の処理をここ（強引）に持ってきた
			PushSwitchButton(eSwitchType.DataClear);
		}

		/// <summary>
		/// リストの作成
		/// </summary>
		/// <param name="plateList">Plate list.</param>
		/// <param name="wrapContent">Wrap content.</param>
		private void SetList(ref List<DeletePlateInfo> plateList, ref UIWrapContent wrapContent)
		{
			// Creates CREATE_ITEM_NUMBER plates under the wrap content; SetData reuses these same
			// plates for every row.
			for (int i = 0; i < CREATE_ITEM_NUMBER; i++)
			{
				//プレート生成
				GameObject obj = Instantiate(_soundDeletePlate);
				GameObjectUtility.SetTransformParent(obj, wrapContent.transform);
				
				DeletePlateInfo tmpPlateInfo;
				tmpPlateInfo =  new DeletePlateInfo();
				tmpPlateInfo.deleteObj = obj;
				tmpPlateInfo.plateClass = obj.GetComponent<MenuSoundDeletePlate>();

				//デリゲートの設定
				EventDelegate eventFunc = new EventDelegate(this, "PushCheckButton");
				// The plate itself is the handler's argument, so PushCheckButton can read its
				// stored index and tab.
				eventFunc.parameters[0].value = tmpPlateInfo.plateClass;
				tmpPlateInfo.plateClass.SetCallBackFunc(eventFunc);
				
				plateList.Add(tmpPlateInfo);
			}
		}


		/// <summary>
		/// スクロールビュー初期化
		/// </summary>
		/// <param name="plateList">Plate list.</param>
		/// <param name="dataList">Data list.</param>
		/// <param name="wrapContent">Wrap content.</param>
		/// <param name="scrollview">Scrollview.</param>
		private void SetScrollView(List<DeletePlateInfo> plateList, List<SoundDataInfo> dataList, UIWrapContent wrapContent, UIScrollView scrollview)
		{
			// Row pitch that the wrap content uses to place and recycle plates.
			wrapContent.itemSize = PLATE_SIZE_HIGHT + PLATE_SPASE;
			// Runs when a plate is recycled into view. SetScrollViewData sets minIndex to -(rows -
			// 1) with maxIndex 0, so realIndex runs from 0 down to that minimum and negating it
			// gives the data row: realIndex -5 shows row 5.
			wrapContent.onInitializeItem = (GameObject obj, int inIndex, int realIndex) =>
			{
				//一度しかないようにジャケット読み込み完了前は処理しない
				if (!_isFirstLoad)
				{
					return;
				}

				SetData(inIndex, realIndex * -1, plateList, dataList);
			};
			
			// The upper bound is 0 because rows map to zero or negative realIndex values.
			wrapContent.maxIndex = 0;
			wrapContent.SortBasedOnScrollMovement();
			scrollview.ResetPosition();
		}

		/// <summary>
		/// チェック押下時の処理
		/// </summary>
		/// <param name="plateClass">Plate class.</param>
		private void PushCheckButton(MenuSoundDeletePlate plateClass)
		{
			// Reads the row the plate currently shows, through the index that SetData stored on
			// it.
			SoundDataInfo tmpDataInfo;;

			//データ情報の取得
			switch (plateClass.isDownloadTab)
			{
			case eSwitchType.Download:
				tmpDataInfo = _downloadDataList[plateClass.index];
				break;
			case eSwitchType.DataClear:
				tmpDataInfo = _deleteDataList[plateClass.index];
				break;
			default:
				tmpDataInfo = _deleteDataList[plateClass.index];
				break;
			}

			//表示切り替え
			if (tmpDataInfo.isCheck)
			{
				// Flips the stored check flag and the plate's visual check together so the data
				// and the display stay in step.
				tmpDataInfo.isCheck = false;
				plateClass.SetCheck(false);
			}
			else
			{
				tmpDataInfo.isCheck = true;
				plateClass.SetCheck(true);
			}

			//ボタン状態を一度選択状態に合わせる
			_nowAllButtonStatus = eAllButtonType.AllSelect;
			
			// Stores the changed copy back, then sets AllReset if any row of that tab is still
			// checked, else leaves AllSelect; unchecking the only checked row returns the state to
			// AllSelect.
			switch (plateClass.isDownloadTab)
			{
			case eSwitchType.Download:
				//データの差し替え
				_downloadDataList[plateClass.index] = tmpDataInfo;

				//一つでもチェック状態であれば
				for (int i = 0; i < _downloadDataList.Count; i++)
				{
					if (_downloadDataList[i].isCheck)
					{
						//ボタンの状態を解除状態に合わせる
						_nowAllButtonStatus = eAllButtonType.AllReset;
						break;
					}
				}
				break;
			case eSwitchType.DataClear:
				//データの差し替え
				_deleteDataList[plateClass.index] = tmpDataInfo;

				//一つでもチェック状態であれば
				for (int i = 0; i < _deleteDataList.Count; i++)
				{
					if (_deleteDataList[i].isCheck)
					{
						//ボタンの状態を解除状態に合わせる
						_nowAllButtonStatus = eAllButtonType.AllReset;
						break;
					}
				}
				break;
			}

			// Invoked only after the data list and the select-all state are both current.
			if (_callbackPushCheckButton != null)
			{
				_callbackPushCheckButton();
			}
		}
		
		/// <summary>
		/// 切り替えボタン押下時の処理
		/// </summary>
		/// <param name="type">Type.</param>
		private void PushSwitchButton(eSwitchType type)
		{
			//タブの状態に合わせる
			_selectType = type;
			
			//ボタン状態を一度選択状態に合わせる
			_nowAllButtonStatus = eAllButtonType.AllSelect;

			//ダウンロードの場合
			if (type == eSwitchType.Download)
			{
				//ダウンロードデータのなしフラグ
				if (_downloadDataList.Count == 0)
				{
					// The no-data label is shared by both tabs, so each tab switch sets it from
					// the count of the tab being shown.
					_nonDataText.gameObject.SetActive(true);
					_isExistDownloadData = false;
				}
				else
				{
					_nonDataText.gameObject.SetActive(false);
					_isExistDownloadData = true;
				}
				
				//一つでもチェック状態であれば
				for (int i = 0; i < _downloadDataList.Count; i++)
				{
					if (_downloadDataList[i].isCheck)
					{
						//ボタンの状態を解除状態に合わせる
						_nowAllButtonStatus = eAllButtonType.AllReset;
						break;
					}
				}
				
				// The tab callback runs before the objects switch and before _nowTabStatus
				// changes. A handler that reads nowTabStatus still sees the previous tab, while
				// nowAllButtonStatus and isExistDownloadData are already current.
				if (_callbackDownloadTab != null)
				{
					_callbackDownloadTab();
				}
				
				//オブジェクトの切り替え
				_deleteObject.gameObject.SetActive(false);
				_downloadObject.gameObject.SetActive(true);
				
				//タブ状態の保存
				_nowTabStatus = eSwitchType.Download;
			}
			else
			{
				//データクリアデータのなしフラグ
				if (_deleteDataList.Count == 0)
				{
					_nonDataText.gameObject.SetActive(true);
					_isExistDeleteData = false;
				}
				else
				{
					_nonDataText.gameObject.SetActive(false);
					_isExistDeleteData = true;
				}
				
				//一つでもチェック状態であれば
				for (int i = 0; i < _deleteDataList.Count; i++)
				{
					if (_deleteDataList[i].isCheck)
					{
						//ボタンの状態を解除状態に合わせる
						_nowAllButtonStatus = eAllButtonType.AllReset;
						break;
					}
				}
				
				// Same order as the download branch: the callback runs first, then the objects
				// switch and _nowTabStatus is set.
				if (_callbackDataClearTab != null)
				{
					_callbackDataClearTab();
				}
				
				//オブジェクトの切り替え
				_deleteObject.gameObject.SetActive(true);
				_downloadObject.gameObject.SetActive(false);
				
				//タブ状態の保存
				_nowTabStatus = eSwitchType.DataClear;
			}
		}
		
		/// <summary>
		/// ポップアップを開く時の初期化関数
		/// </summary>
		public void Reset()
		{
			//表示したときの状態をデータクリアの選択状態にしておく
			_switchButtonClass.activeIndex = 0;
			// Forces the DataClear tab without calling PushSwitchButton; unlike that method,
			// checks already present do not turn the select-all state to AllReset here.
			_selectType = eSwitchType.DataClear;
			
			//ボタン状態を一度選択状態に合わせる
			_nowAllButtonStatus = eAllButtonType.AllSelect;

			//データクリアデータのなしフラグ
			if (_deleteDataList.Count == 0)
			{
				_nonDataText.gameObject.SetActive(true);
				_isExistDeleteData = false;
			}
			else
			{
				_nonDataText.gameObject.SetActive(false);
				_isExistDeleteData = true;
			}

			// As in PushSwitchButton, the callback runs before _nowTabStatus is set below.
			if (_callbackDataClearTab != null)
			{
				_callbackDataClearTab();
			}

			//オブジェクトの切り替え
			_deleteObject.gameObject.SetActive(true);
			_downloadObject.gameObject.SetActive(false);
			
			//タブ状態の保存
			_nowTabStatus = eSwitchType.DataClear;
			
			//データクリアのスクロールビューの初期位置セット
			_deleteWrapContent.SortBasedOnScrollMovement();
			// Rewinds both scroll views to the position and clip offset captured in Init, then
			// re-sorts each plate pool by its new positions.
			_deleteScrollView.ResetPosition();
			_deleteScrollView.transform.localPosition = _scrollViewInitPos;
			_deleteScrollViewPanel.clipOffset = _scrollViewOffset;

			//プレートのソート
			SortList(ref _deletePlateList);

			//ダウンロードのスクロールビューの初期位置セット
			_downloadWrapContent.SortBasedOnScrollMovement();
			_downloadScrollView.ResetPosition();
			_downloadScrollView.transform.localPosition = _scrollViewInitPos;
			_downloadScrollViewPanel.clipOffset = _scrollViewOffset;

			//プレートのソート
			SortList(ref _downloadPlateList);
		}
		
		/// <summary>
		/// 楽曲データ確認初期化
		/// </summary>
		public void LoadData()
		{
			//データリストの作成
			SetDataList();
			
			//すでに持ってるジャケットの初期化
			_jacketTextureDic.Clear();
			// Textures and ids from the previous load are dropped, so FinishLoadJacketData can add
			// each jacket id to the dictionary without a duplicate key.
			_jacketIdList.Clear();
			
			_downloadList.Clear();
			
			//すでにリストにあるジャケット名だけを追加する
			for (int i = 0; i < _deleteDataList.Count; i++)
			{
				// Collects each jacket id once across both lists; several rows of one song, or a
				// song in both tabs, need only one jacket.
				if (!_jacketIdList.Contains(_deleteDataList[i].jacketId))
				{
					_jacketIdList.Add(_deleteDataList[i].jacketId);
				}
			}
			for (int i = 0; i < _downloadDataList.Count; i++)
			{
				if (!_jacketIdList.Contains(_downloadDataList[i].jacketId))
				{
					_jacketIdList.Add(_downloadDataList[i].jacketId);
				}
			}

			for (int i = 0; i < _jacketIdList.Count; i++)
			{
				// One group name per jacket id, so id 42 gives jacket_0042.unity3d. _downloadList
				// holds only this load's groups, while _alreadyDownloadList is not cleared here
				// and gathers every group requested, for ReleaseResource to remove.
				string str = string.Format("jacket_{0:D4}.unity3d", _jacketIdList[i]);
				_downloadList.Add(str);
				if (!_alreadyDownloadList.Contains(str))
				{
					_alreadyDownloadList.Add(str);
				}
			}
			
			//ジャケットの一括読み込み
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_downloadList, FinishLoadJacketData, true, false));
		}
		
		/// <summary>
		/// データ読み込み後にスクロールビューを設定する折り返し処理
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="callbackDeleteFinish">Callback delete finish.</param>
		/// <param name="callbackDownloadFinish">Callback download finish.</param>
		public void SetCallback(Action callback, Action callbackDeleteFinish, Action callbackDownloadFinish)
		{
			// Load completion runs from FinishAllLoad, delete completion from PushDeleteButton and
			// download completion from PushDownloadButton.
			_finishLoad = callback;
			_finishDelete = callbackDeleteFinish;
			_finishDownload = callbackDownloadFinish;
		}
		
		/// <summary>
		/// データクリア対象があるか
		/// </summary>
		/// <returns><c>true</c>, if delete music was ised, <c>false</c> otherwise.</returns>
		public bool IsDeleteMusic()
		{
			// True as soon as any data-clear row is checked; an empty list gives false.
			for (int i = 0; i < _deleteDataList.Count; i++)
			{
				//一つでもチェック状態だったら
				if (_deleteDataList[i].isCheck)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ダウンロード対象があるか
		/// </summary>
		/// <returns><c>true</c>, if download music was ised, <c>false</c> otherwise.</returns>
		public bool IsDownloadMusic()
		{
			for (int i = 0; i < _downloadDataList.Count; i++)
			{
				//一つでもチェック状態だったら
				if (_downloadDataList[i].isCheck)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// 全選択ボタン押下
		/// </summary>
		public void PushAllSelect()
		{
			// Acts on the tab last chosen through PushSwitchButton or Reset. In AllSelect every
			// row and every pooled plate is checked and the state becomes AllReset; in AllReset
			// all are unchecked and it becomes AllSelect.
			switch (_selectType)
			{
			case eSwitchType.DataClear:
				switch (_nowAllButtonStatus)
				{
				case eAllButtonType.AllSelect:
					//データ一括チェック状態へ
					for (int i = 0; i < _deleteDataList.Count; i++)
					{
						SoundDataInfo tmpDataInfo;;
						// The row is a struct copy, so it is changed and then stored back at the
						// same index.
						tmpDataInfo = _deleteDataList[i];
						tmpDataInfo.isCheck = true;
						_deleteDataList[i] = tmpDataInfo;
					}

					//プレート一括チェック状態へ
					for (int i = 0; i < _deletePlateList.Count; i++)
					{
						// Every pooled plate is updated, including plates hidden for short lists.
						_deletePlateList[i].plateClass.SetCheck(true);
					}
					_nowAllButtonStatus = eAllButtonType.AllReset;
					break;
				case eAllButtonType.AllReset:
					//データ一括解除状態へ
					for (int i = 0; i < _deleteDataList.Count; i++)
					{
						SoundDataInfo tmpDataInfo;;
						tmpDataInfo = _deleteDataList[i];
						tmpDataInfo.isCheck = false;
						_deleteDataList[i] = tmpDataInfo;
					}
					
					//プレート一括解除状態へ
					for (int i = 0; i < _deletePlateList.Count; i++)
					{
						_deletePlateList[i].plateClass.SetCheck(false);
					}
					
					_nowAllButtonStatus = eAllButtonType.AllSelect;
					break;
				}
				break;
			case eSwitchType.Download:
				switch (_nowAllButtonStatus)
				{
				case eAllButtonType.AllSelect:
					//データ一括チェック状態へ
					for (int i = 0; i < _downloadDataList.Count; i++)
					{
						SoundDataInfo tmpDataInfo;;
						tmpDataInfo = _downloadDataList[i];
						tmpDataInfo.isCheck = true;
						_downloadDataList[i] = tmpDataInfo;
					}
					
					//プレート一括チェック状態へ
					for (int i = 0; i < _downloadPlateList.Count; i++)
					{
						_downloadPlateList[i].plateClass.SetCheck(true);
					}
					
					_nowAllButtonStatus = eAllButtonType.AllReset;
					break;
				case eAllButtonType.AllReset:
					//データ一括解除状態へ
					for (int i = 0; i < _downloadDataList.Count; i++)
					{
						SoundDataInfo tmpDataInfo;;
						tmpDataInfo = _downloadDataList[i];
						tmpDataInfo.isCheck = false;
						_downloadDataList[i] = tmpDataInfo;
					}
					
					//プレート一括解除状態へ
					for (int i = 0; i < _downloadPlateList.Count; i++)
					{
						_downloadPlateList[i].plateClass.SetCheck(false);
					}
					
					_nowAllButtonStatus = eAllButtonType.AllSelect;
					break;
				}
				break;
			}

			// Invoked after the rows, plates and select-all state have all been updated.
			if (_callbackPushAllSelectButton != null)
			{
				_callbackPushAllSelectButton();
			}
		}

		/// <summary>
		/// 削除ボタン押下
		/// </summary>
		public void PushDeleteButton()
		{
			// Deletes the archive file of each checked data-clear row and then runs the delete
			// callback; the row lists are not rebuilt here.
			ResourcesManager tmpResources = SingletonMonoBehaviour<ResourcesManager>.instance;

			for (int i = 0; i < _deleteDataList.Count; i++)
			{
				//データにチェック情報があるものであれば
				if (_deleteDataList[i].isCheck)
				{
					// charaId 0 marks the normal archive and ANOTHER_CHARA_ID the another archive;
					// any other value is the character id for a solo archive.
					if (_deleteDataList[i].charaId == 0)
					{
						//通常アーカイブ削除
						tmpResources.DeleteSoundFile(string.Format("l/song_{0:D4}.acb", _deleteDataList[i].songId));
					}
					else if (_deleteDataList[i].charaId == ANOTHER_CHARA_ID)
					{
						//ANOTHERアーカイブ削除
						tmpResources.DeleteSoundFile(string.Format("l/song_{0:D4}_another.acb", _deleteDataList[i].songId));
					}
					else
					{
						//SOLOライブ用アーカイブ削除
						tmpResources.DeleteSoundFile(string.Format("l/song_{0:D4}_{1:D3}.acb", _deleteDataList[i].songId, _deleteDataList[i].charaId));
					}
				}
			}

			if (_finishDelete != null)
			{
				_finishDelete();
			}
		}

		/// <summary>
		/// ダウンロードボタン押下
		/// </summary>
		public void PushDownloadButton()
		{
			//ダウンロード対象が入っていたら
			if (_downloadMusicList.Count != 0)
			{
				// _downloadMusicList is created only by GetDownloadSize, so that method must run
				// first; the checked songs are downloaded as one group, and the completion
				// callback runs when the coroutine reports back.
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup(_downloadMusicList, () =>
				{
					//ダウンロードの終了処理
					if (_finishDownload != null)
					{
						_finishDownload();
					}
				}, true, false));
			}
			else
			{
				// With nothing checked, the completion callback runs at once without a download.
				if (_finishDownload != null)
				{
					_finishDownload();
				}
			}
		}
		
		/// <summary>
		/// ダウンロードサイズ計算ロジック
		/// </summary>
		/// <returns>The download size.</returns>
		public int GetDownloadSize()
		{
			//容量の計算ロジック
			//データをON_しているリストの保存
			_downloadMusicList = new List<string>();
			// Rebuilds the archive names of the checked download rows, which PushDownloadButton
			// then downloads.
			for (int i = 0; i < _downloadDataList.Count; i++)
			{
				if (_downloadDataList[i].isCheck)
				{
					_downloadMusicList.Add(string.Format("l/song_{0:D4}.acb", _downloadDataList[i].songId));
				}
			}

			int returnInt = 0;

			//設定により容量が変化する時の計算式、楽曲数により分岐させる
			switch (Cute.QualityManager.GetSoundQualityLevel())
			{
			// The result is a per-song figure times the checked count: 3 checked songs give 6 at
			// Level_1 and 12 at Level_2; any other level returns 0.
			case Cute.QualityManager.SoundQualityLevel.Level_1:
				returnInt = LOW_QUALITY_SIZE * _downloadMusicList.Count;
				break;
			case Cute.QualityManager.SoundQualityLevel.Level_2:
				returnInt = HIGH_QUALITY_SIZE * _downloadMusicList.Count;
				break;
			default:
				break;
			}

			return returnInt;
		}
		
		/// <summary>
		/// データリストの作成
		/// </summary>
		private void SetDataList()
		{	
			//表示リストに楽曲を入れていく（FORでMasterLiveデータを見て判断）
			
			Dictionary<int, MasterLiveData.LiveData> liveDictionary = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary;
			// These name lists exist only to skip duplicates while walking the live master data,
			// since several lives can share one music data id.
			List<string> tmpDeleteList = new List<string>();
			List<string> tmpDownloadList = new List<string>();
			List<string> tmpAnotherList = new List<string>();
			ResourcesManager tmpResource = SingletonMonoBehaviour<ResourcesManager>.instance;
			string songAssetName = string.Empty;
			string soloSongAssetName = string.Empty;
			string anotherSongAssetName = string.Empty;
			// Rows are rebuilt from scratch on each call, so check marks from a previous load are
			// lost.
			_deleteDataList.Clear();
			_downloadDataList.Clear();
			
			// Each live can add an another row, a download row, a normal data-clear row and solo
			// data-clear rows, in that order.
			foreach (KeyValuePair<int, MasterLiveData.LiveData> pair in liveDictionary)
			{
				//ピニャライブは除外
				if (LiveUtils.IsPinyaRequestLiveId((int)pair.Value.id))
				{
					// Lives matched by LiveUtils.IsPinyaRequestLiveId add no rows at all.
					continue;
				}

				//１、音楽のダウンロード対象になる情報
				
				//noAは通常ファイルのアーカイブ名
				songAssetName = string.Format("l/song_{0:D4}.acb", pair.Value.musicDataId);

				//type2はアナザーのアーカイブ
				if ((int)pair.Value.soundType == (int)LiveConstants.SoundType.LIVE_ANOTHER)
				{
					//ANOTHERアーカイブ名称の取得
					anotherSongAssetName = string.Format("l/song_{0:D4}_another.acb", pair.Value.musicDataId);
					
					//リストに入っていたら
					if (tmpAnotherList.Contains(anotherSongAssetName))
					{
						// An another archive that is already listed skips the whole live,
						// including its download, normal and solo checks.
						continue;
					}
					else
					{
						//ANOTHERファイルがあったら表示リストに追加
						if (tmpResource.ExistsFileWithoutHash(anotherSongAssetName))
						{
							// Another rows carry ANOTHER_CHARA_ID so the delete step and the sort
							// can tell them apart from normal rows with charaId 0.
							SoundDataInfo tmpDataInfo = new SoundDataInfo((int)pair.Value.musicDataId, (int)pair.Value.jacketId, ANOTHER_CHARA_ID, (int)pair.Value.type, (int)pair.Value.sort, false, false);
							// The another archive name is recorded only when its file exists and a
							// row is added.
							tmpAnotherList.Add(anotherSongAssetName);
							_deleteDataList.Add(tmpDataInfo);
						}
					}
				}
				
				//リストに入っていなければ
				if (!tmpDownloadList.Contains(songAssetName))
				{
					//ダウンロードの場合
					int uid = (int)pair.Value.id;
					// Lives whose id is 501 to 599 or 901 to 999 never get a download row; any
					// other live gets one when its normal sound file is absent.
					if ((uid <= 500 || uid >= 600) && (uid <= 900 || uid >= 1000))
					{
						if (!tmpResource.ExistsSoundFile(string.Format(ASSET_MUSIC_NAME, pair.Value.musicDataId)))
						{
							// Download rows use charaId 0 and isDownloadPlate true, and the name
							// is recorded only when such a row is added.
							SoundDataInfo tmpDataInfo = new SoundDataInfo((int)pair.Value.musicDataId, (int)pair.Value.jacketId, 0, (int)pair.Value.type, (int)pair.Value.sort, false, true);
							tmpDownloadList.Add(songAssetName);
							_downloadDataList.Add(tmpDataInfo);
						}
					}
				}

				//リストに入っていたら
				if (tmpDeleteList.Contains(songAssetName))
				{
					// A normal archive that is already listed skips the rest of this live, solo
					// archives included.
					continue;
				}
				else
				{
					//ファイルがあったら表示リストに追加
					if (tmpResource.ExistsFileWithoutHash(songAssetName))
					{
						// Normal data-clear row: music 12 refers to l/song_0012.acb, the same name
						// that PushDeleteButton builds for charaId 0.
						SoundDataInfo tmpDataInfo = new SoundDataInfo((int)pair.Value.musicDataId, (int)pair.Value.jacketId, 0, (int)pair.Value.type, (int)pair.Value.sort, false, false);
						tmpDeleteList.Add(songAssetName);
						_deleteDataList.Add(tmpDataInfo);
					}
				}

				//type1はソロライブアーカイブ
				if ((int)pair.Value.soundType == (int)LiveConstants.SoundType.SOUND_SOLO)
				{
					//ソロライブアーカイブ名称の取得
					List<MasterCardData.CardData> cardDataList = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetListWithSoloLive((int)pair.Value.musicDataId);
					foreach (MasterCardData.CardData cardData in cardDataList)
					{
						// Solo archive name from the music id and a three-digit character id:
						// music 12 and character 5 give l/song_0012_005.acb.
						soloSongAssetName = string.Format("l/song_{0:D4}_{1:D3}.acb", pair.Value.musicDataId, cardData.charaId);
						
						//リストに入っていたら
						if (tmpDeleteList.Contains(soloSongAssetName))
						{
							continue;
						}
						
						//ファイルがあったら表示リストに追加
						if (tmpResource.ExistsFileWithoutHash(soloSongAssetName))
						{
							SoundDataInfo tmpDataInfo = new SoundDataInfo((int)pair.Value.musicDataId, (int)pair.Value.jacketId, (int)cardData.charaId, (int)pair.Value.type, (int)pair.Value.sort, false, false);
							tmpDeleteList.Add(soloSongAssetName);
							_deleteDataList.Add(tmpDataInfo);
						}
					}
				}
			
				//２、対象件数を確認（データ削除）（※正確には０件、１以上の時は表示）
				
				//件数が０件だったら削除タブのデータなしフラグをたてます
				if (_deleteDataList.Count == 0)
				{
					// These flags follow the running counts; PushSwitchButton and Reset recompute
					// them from the list counts when a tab is shown.
					_isExistDeleteData = false;
				}
				else
				{
					_isExistDeleteData = true;
				}

				//件数が０件だったらデータなしフラグをたてます
				if (_downloadDataList.Count == 0)
				{
					_isExistDownloadData = false;
				}
				else
				{
					_isExistDownloadData = true;
				}
			}

			//ソートを入れる
			//データクリア用リストをソート
			_deleteDataList.Sort((x,y) => 
			{
				// Data-clear rows sort by sort and then by charaId, so within one song the normal
				// row (0) comes first and the another row (10000) comes after any solo row with a
				// smaller character id.
				if (x.sort < y.sort)
				{
					return -1;
				}
				if (x.sort > y.sort)
				{
					return 1;
				}
				if (x.charaId < y.charaId)
				{
					return -1;
				}
				if (x.charaId > y.charaId)
				{
					return 1;
				}
				return 0;
			});

			//ダウンロード用リストをソート
			_downloadDataList.Sort((x,y) => 
			{
				// Download rows all carry charaId 0, so their order comes from sort alone.
				if (x.sort < y.sort)
				{
					return -1;
				}
				if (x.sort > y.sort)
				{
					return 1;
				}
				if (x.charaId < y.charaId)
				{
					return -1;
				}
				if (x.charaId == y.charaId && x.sort < y.sort)
				{
					return -1;
				}
				return 0;
			});
		}
		
		/// <summary>
		/// ジャケットデータ読み込み終了
		/// </summary>
		private void FinishLoadJacketData()
		{
			//リストにあるジャケットのテクスチャを辞書型で保持しておく
			for (int i = 0; i < _jacketIdList.Count; i++)
			{
				// Loads the small jacket texture from each group fetched in LoadData and keys it
				// by jacket id for SetData lookups.
				string str = string.Format(JACKET_S_ASSET_PATH, _jacketIdList[i]);
				Texture2D loadData = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(str, true, false) as Texture2D;
				_jacketTextureDic.Add(_jacketIdList[i], loadData);
			}
			
			// The scroll views are filled only after every jacket texture is in the dictionary.
			FinishAllLoad();
		}
		
		/// <summary>
		/// データ読み込み終了
		/// </summary>
		private void FinishAllLoad()
		{
			//今持ってるデータからスクロールビューのデータセット
			SetScrollViewData(_downloadPlateList, _downloadDataList, ref _downloadWrapContent, ref _downloadScrollBar, ref _downloadWrapScrollBar, ref _downloadScrollView);
			// The download view is filled first and the delete view last; both write the shared
			// no-data label, so after loading it shows the data-clear list's state.
			SetScrollViewData(_deletePlateList, _deleteDataList, ref _deleteWrapContent, ref _deleteScrollBar, ref _deleteWrapScrollBar, ref _deleteScrollView);
			
			if (_finishLoad != null)
			{
				_finishLoad();
			}
		}
		
		/// <summary>
		/// スクロールビューのセットデータ
		/// </summary>
		/// <param name="plateList">Plate list.</param>
		/// <param name="dataList">Data list.</param>
		/// <param name="wrapContent">Wrap content.</param>
		/// <param name="scrollbar">Scrollbar.</param>
		/// <param name="wrapScrollBar">Wrap scroll bar.</param>
		/// <param name="scrollview">Scrollview.</param>
		private void SetScrollViewData(List<DeletePlateInfo> plateList, List<SoundDataInfo> dataList, ref UIWrapContent wrapContent, ref UIScrollBar scrollbar, ref WrapScrollBar wrapScrollBar, ref UIScrollView scrollview)
		{
			//データリストの数によりINDEX設定
			if (dataList.Count == 0)
			{
				// minIndex is the last row as a negative index, so 10 rows give -9 and realIndex
				// spans 0 to -9; an empty list uses -1.
				wrapContent.minIndex = -1;
			}
			else
			{
				wrapContent.minIndex = -1 * (dataList.Count - 1);
			}

			wrapScrollBar.Init();

			// From here on, wrap-content callbacks may fill plates, since the jacket textures are
			// loaded.
			_isFirstLoad = true;
			
			//データに対応したスクロールビュー初期化
			if (dataList.Count == 0)
			{
				// With no rows the no-data label is shown and scrolling and recycling are switched
				// off.
				scrollbar.gameObject.SetActive(false);
				_nonDataText.gameObject.SetActive(true);
				scrollview.enabled = false;
				wrapContent.enabled = false;
			}
			else if (dataList.Count <= SCROLL_ITEM_NUMBER)
			{
				// With 1 to SCROLL_ITEM_NUMBER rows everything fits, so scrolling and recycling
				// stay off and the plates filled below are all that shows.
				_nonDataText.gameObject.SetActive(false);
				scrollbar.gameObject.SetActive(false);
				wrapContent.enabled = false;
				scrollview.enabled = false;
			}
			else
			{
				_nonDataText.gameObject.SetActive(false);
				scrollbar.gameObject.SetActive(true);
				wrapContent.enabled = true;
				scrollview.enabled = true;
			}
			
			//リストへ画像データをセットして表示
			for (int i = 0; i < CREATE_ITEM_NUMBER; i++)
			{
				//データ数に合わせて表示非表示を切り替える
				if (i >= dataList.Count)
				{
					// Plates beyond the row count are hidden, so with 2 rows plates 2 and 3 are
					// hidden; otherwise plate i shows row i, which relies on the top-to-bottom
					// order from SortList.
					plateList[i].deleteObj.SetActive(false);
				}
				else
				{
					plateList[i].deleteObj.SetActive(true);
					SetData(i, i, plateList, dataList);
				}
			}
		}
		
		/// <summary>
		/// プレートへデータをセット
		/// </summary>
		/// <param name="inIndex">In index.</param>
		/// <param name="realIndex">Real index.</param>
		/// <param name="plateList">Plate list.</param>
		/// <param name="dataList">Data list.</param>
		private void SetData(int inIndex, int realIndex, List<DeletePlateInfo> plateList, List<SoundDataInfo> dataList)
		{
			// Rows past the end of the list are ignored and the plate is left unchanged.
			if (realIndex >= dataList.Count)
			{
				return;
			}
			
			//ジャケットデータ、表示用楽曲データ、ソート用楽曲データをIndexから呼び出す
			plateList[inIndex].plateClass.index = realIndex;
			// The stored index is what PushCheckButton uses to find the row; the lookup needs the
			// texture that FinishLoadJacketData loaded for this jacket id.
			plateList[inIndex].plateClass.SetJacketData(_jacketTextureDic[dataList[realIndex].jacketId]);
			plateList[inIndex].plateClass.SetData(dataList[realIndex]);
		}
		
		/// <summary>
		/// ２重ループの挙動によりスクロールバーが跡消えないようにy座標をソート
		/// </summary>
		/// <param name="list">List.</param>
		private void SortList(ref List<DeletePlateInfo> list)
		{
			// Sorts plates by descending local y, so the topmost plate comes first.
			list.Sort((x,y) =>
			{
				if (x.deleteObj.transform.localPosition.y > y.deleteObj.transform.localPosition.y)
				{
					return -1;
				}
				return 1;
			});
		}
		
		/// <summary>
		/// リソースを初期化
		/// </summary>
		public void ReleaseResource()
		{
			//フラグ初期へ
			_isFirstLoad = false;
			
			// Removes every jacket group gathered in LoadData. _isFirstLoad is cleared first, so
			// wrap-content callbacks stop filling plates until the next load.
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_alreadyDownloadList);
		}
	}
}
