/*
 * Drives the tour area selection view. Start queues animation, sound and atlas bundles, FinishLoad
 * loads the atlases, and FinishLoadAtlas runs Init before fading in. Init builds one switch button
 * per tour area entry and preselects the area of the last opened detail page. Choosing an area
 * moves through PushSwitchButton and SetData, which refill the release-condition box, the scroll
 * list of opened detail pages, the attendance labels and the arrow. _isChangeScene, set in
 * PrepareEndView, blocks detail, back and OS-back input while the view animates out.
 * FinishLoadFadeIn then unloads the atlases and downloads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// A view with an area switch bar, a scrolling list of detail plates per area and a popup that
	/// leads to the detail view.
	/// </summary>
	public class TourAreaSelect : ViewBase
	{
		/// <summary>
		/// SetReleaseObject grows the condition frame by this much for each condition row beyond
		/// the first.
		/// </summary>
		private const int RELEASE_CONDITION_TEXT_HEIGHT = 36; //!< 解放条件文字の高さ
		private const int SCROLLVIEW_PLATE_HEIGHT = 120;      //!< スクロールビューのプレートの高さ

		//文字列のインデックス
		private const int INDEX_STR_TITLE_BAR = 43;
		/// <summary>
		/// Every INDEX_STR value is an index into the EventTour category of MasterString.
		/// </summary>
		private const int INDEX_STR_TITLE_BAR_EXPLAIN = 44;
		private const int INDEX_STR_RELEASE_TITLE = 46;
		private const int INDEX_STR_RELEASE_CONDITION = 47;
		private const int INDEX_STR_NON_DATA = 50;
		private const int INDEX_STR_ATTENDANCE_COUNT = 52;
		private const int INDEX_STR_NON_OPEN_AREA = 54;
		private const int INDEX_STR_AREA_NAME = 61;
		private const int INDEX_STR_NON_DATA_EXPLAIN = 89;

		/// <summary>
		/// アニメーションのステータス
		/// </summary>
		private enum eAnimeStatus
		{
			In,
			Out,
		}

		#region SerializeField
		/// <summary>
		/// Owns the plate list. Plates are set up by InitPlate and filled by SetPlateData.
		/// </summary>
		[SerializeField] private WrapScrollManager _wrapScrollManager;                  //!< ラップコンテンツマネージャー
		[SerializeField] protected UIWrapContent _wrapContent;                          //!< ラップコンテンツ
		[SerializeField] private TourAreaSelectPopupManager _popupManager;				//!< ポップアップ
		[SerializeField] private ViewInOutAnime _viewInOutAnime;						//!< ビュー
		[SerializeField] private ViewInOutAnime _scrollViewInOutAnime;						//!< スクロールビュー
		[SerializeField] private ViewInOutAnime _areaAnimeInOutAnime;						//!< エリアアニメーション
		[SerializeField] private SwitchButton _switchButton;							//!< スイッチボタン
		[SerializeField] private GameObject _arrowObject;								//!< 矢印オブジェクト
		[SerializeField] private UILabel _attendanceText;								//!< 参加回数のテキスト
		[SerializeField] private UILabel _nextAreaText;									//!< 次の開放エリアのテキスト
		[SerializeField] private TourAreaSelectAnime _tourSelectAnime;					//!< 選択したエリアのアニメーションクラス
		[SerializeField] private UILabel _nonDataText;									//!< データが無かったときのテキスト

		//「！」関係
		[SerializeField] private GameObject _releaseParentObject;						//!< 解放条件で使用する「！」のパレントオブジェクト
		[SerializeField] private UIWidget _releaseFrameWidget;							//!< 解放条件で使用する「！」の囲み枠ウィジェット
		[SerializeField] private GameObject _releaseTextParent;							//!< 解放条件で使用する「！」のテキストのパレント
		[SerializeField] private UILabel _releaseTitleText;								//!< 解放条件で使用する「！」のタイトルテキスト
		[SerializeField] private GameObject[] _releaseConditionObjects;					//!< 解放条件で使用する「！」の解放条件のパレントオブジェクト
		[SerializeField] private UILabel[] _releaseAreaTexts;							//!< 解放条件で使用する「！」のエリア名のテキスト
		[SerializeField] private UILabel[] _releaseConditionTexts;						//!< 解放条件で使用する「！」の解放条件のテキスト
		#endregion

		/// <summary>
		/// Bundles queued in Start so that FinishLoad can load the atlases in _atlasList.
		/// </summary>
		private List<string> _atlasAssetPathList = new List<string>() 
		{
			"atlas_tourcommon.unity3d", "atlas_scene_liveselect.unity3d"
		};
		/// <summary>
		/// Loaded in FinishLoad and unloaded in FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>() {"Atlas/Tour/Tour", "Atlas/Scene/LiveSelect/LiveSelect" };

		/// <summary>
		/// Set once by PrepareEndView and never cleared. Detail and back input check it.
		/// </summary>
		private bool _isChangeScene = false;										//!< シーン移行フラグ
		/// <summary>
		/// Captured in Init. SetReleaseObject resizes from these base values each time, so offsets
		/// do not add up across area changes.
		/// </summary>
		private int _initReleaseTextWidgetHeight = 0;								//!< 解放条件テキストの初期の囲み枠の高さ
		private Vector3 _initReleaseTextParentPos = Vector3.zero;					//!< 解放条件テキストの親オブジェクトの初期座標
		/// <summary>
		/// Always the switch button index plus one, as set in PushSwitchButton.
		/// </summary>
		private int _nowAreaId = 0;													//!< 現在のエリアID
		/// <summary>
		/// Count of Open or Clear detail pages in the current area. SetScrollView sets it and
		/// SetPlateData uses it.
		/// </summary>
		private int _dataCount = 0;													//!< データ数

		private void Start()
		{
			// The out callback is bound by method name, so renaming FinishSceneOutAnime breaks the
			// end-of-view chain without a compile error.
			_viewInOutAnime.Init(false, true);
			EventDelegate eventDelegate = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(eventDelegate);

			_scrollViewInOutAnime.Init(false,false);
			{
				// Bound by name to FinishScrollViewInAnime, which shows the arrow again after an
				// area change.
				EventDelegate outdel = new EventDelegate(this, "FinishScrollViewInAnime");
				_scrollViewInOutAnime.SetInCallBack(outdel);
			}

			_areaAnimeInOutAnime.Init(false, true);

			var tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
			// Statuses are refreshed first because InitSwitchButton, SetScrollView and
			// SetReleaseObject all branch on them.
			tourAreaData.UpdateStatus();
			tourAreaData.UpdateDatailDataStatus();

			int areaCount = tourAreaData.dictionary.Count;
			// The area entry count is passed here. InitSwitchButton later gives one button to each
			// entry in dictionary order.
			_switchButton.DeleteButtonArray(areaCount);

			var sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.AddLoadResource("anime_fl_eve_area_00.unity3d");
			sceneManager.AddLoadResource("anime_fl_eve_areaicon_00.unity3d");
			sceneManager.AddLoadResource("s/se_tour.acb");

			sceneManager.AddLoadResources(_atlasAssetPathList);

			// FinishLoad continues the chain once loading completes.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		public override void FinishLoad()
		{
			// FinishLoadAtlas runs only after the atlases are ready, so Init can build widgets
			// that use them.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, this.FinishLoadAtlas );
		}

		private void FinishLoadAtlas()
		{
			Init();
			// Init runs first. The fade-out starts half a second later.
			NGUISurpport.Timer(this, 0.5f, () => {
				SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
			});
		}

		public override void StartViewProcess()
		{
			_viewInOutAnime.PlayInAnimation(true);
			_areaAnimeInOutAnime.PlayInAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleInAnimation();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			// The order matters here. InitSwitchButton must pick the active index before
			// PushSwitchButton reads it, and the release frame base values must be captured before
			// SetData uses them.
			var sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

			// マスターデータの文字列取得
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// タイトルバー
			sceneManager.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TITLE_BAR));
			// InitSwitchButton also picks the default active button from the last opened detail
			// page.
			sceneManager.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TITLE_BAR_EXPLAIN));
			InitSwitchButton();

			//scollviewのプレートの大きさを入れる
			_wrapScrollManager._plateSizeHight = SCROLLVIEW_PLATE_HEIGHT;
			// The list starts with zero plates. SetScrollView later rebuilds it with the real
			// count.
			_wrapScrollManager.CreateList(0, InitPlate, SetPlateData);
			
			//データが一つもなかったら表示するテキスト取得
			string nonDataStr = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NON_DATA_EXPLAIN);
			//テキストセット
			_nonDataText.text = nonDataStr;
			
			//解放条件のタイトル
			_releaseTitleText.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_RELEASE_TITLE);
			//解放条件テキストの親オブジェクトの初期座標
			_initReleaseTextParentPos = _releaseTextParent.transform.localPosition;
			// This runs before PushSwitchButton on the next step, because that call reaches
			// SetReleaseObject, which builds on these base values.
			_initReleaseTextWidgetHeight = _releaseFrameWidget.height;

			//スイッチボタンを押した状態にする
			PushSwitchButton(_switchButton.activeIndex, false);

			//詳細ページアニメーション初期化
			_tourSelectAnime.Init();
			//初期のエリアセット
			_tourSelectAnime.SetInitAnimation(_nowAreaId);
			//詳細ボタンが押された時に呼ばれるコールバックを設定
			_tourSelectAnime.SetButtonClickCallback(PushDetailButton);

			//選択アニメーションが終わるとコールバックを呼ぶ。
			_tourSelectAnime.SetAnimeFinishCallback
			(
				()=>
				{
					//データセット
					SetData(true);
				}
			);

			// OK in the popup leads to PushPopupOkButton and the detail view.
			_popupManager.Init();
			_popupManager.SetOKButtonCallback(PushPopupOkButton);
		}

		/// <summary>
		/// Init the plate.
		/// </summary>
		/// <param name="plate">Plate.</param>
		protected virtual void InitPlate(GameObject plate)
		{
			// Every plate's button routes to PushDetailButton with the plate's index.
			TourAreaSelectPlate plateAction = plate.GetComponent<TourAreaSelectPlate>();
			plateAction.Init();
			plateAction.SetButtonCallback(PushDetailButton);
		}

		/// <summary>
		/// Sets the plate data.
		/// </summary>
		/// <param name="plate">Plate.</param>
		/// <param name="index">Index.</param>
		public void SetPlateData(GameObject plate, int index)
		{
			//各プレートに表示するデータの詳細ページの番号を決める為の計算
			TourAreaSelectPlate plateAction = plate.GetComponent<TourAreaSelectPlate>();
			// Plates are numbered in reverse. With _dataCount 5, scroll index 0 gets page 5 and
			// index 4 gets page 1.
			plateAction.SetData(_nowAreaId, _dataCount - index);
		}

		/// <summary>
		/// スクロールビューセット
		/// </summary>
		private void SetScrollView()
		{
			//一時処理
			int areaId = _nowAreaId;

			// If the area is missing, only the no-data text is shown and the list keeps its
			// previous contents.
			var tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
			//エリアIDがデータの中にあったら
			if (tourAreaData.dictionary.ContainsKey(areaId))
			{
				//エリアIDからトッププレイエリアデータを取ってくる
				WorkTourAreaData.TourAreaData topPlayerAreaData = tourAreaData.dictionary[areaId];

				// データ数取得
				_dataCount = 0;
				// Only Open or Clear pages count. With statuses Open, Clear and any other,
				// _dataCount is 2.
				foreach (KeyValuePair<int, WorkTourLiveDetailData.TourLiveDetailData> detailData in topPlayerAreaData.tourLiveDetailDictionary)
				{
					if (detailData.Value.status == WorkTourLiveDetailData.eStatus.Open || detailData.Value.status == WorkTourLiveDetailData.eStatus.Clear)
					{
						_dataCount++;
					}
				}

				//スクロールビューをデータ数で作成し直し
				_wrapScrollManager.RecreateScrollView(_dataCount, true, null, false);

				//データが一つも無かったらテキスト表示
				if(_dataCount == 0)
				{
					// With zero pages the empty list is replaced by the explanation text set in
					// Init.
					_nonDataText.gameObject.SetActive(true);
				}
				else
				{
					_nonDataText.gameObject.SetActive(false);
				}

			}
			else
			{
				//ない場合テキスト表示
				_nonDataText.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Inits the switch button.
		/// </summary>
		private void InitSwitchButton()
		{
			//スイッチボタンの初期化
			_switchButton.Init();
			// Stays 0 when there is no master entry for the last played detail ID.
			_switchButton.defaultActiveIndex = 0;

			//最後に詳細ページを開いたIDを取得してくる
			int lastDetailId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._tourLastPlayDetailId;
			//取得したIDからマスターデータの詳細ページデータを取ってくる
			MasterTourLiveDetail.TourLiveDetail tourLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.Get(lastDetailId);

			//マスターデータがあったら
			if (tourLiveData != null)
			{
				//そのエリアIDを初期のエリアIDとして置いておく
				_switchButton.defaultActiveIndex = (int)tourLiveData.areaId - 1;
			}

			//ワーク取得
			WorkTourAreaData tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
			// The text of every unopened button comes from the same master string.
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// Advances for every entry, including unpressable ones, so each button index matches
			// the entry's position in the dictionary.
			int switchIndex = 0;

			//エリアのステータスによってスイッチボタンにテキスト、押下処理を入れる。
			string nonOpenAreaName = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NON_OPEN_AREA);
			// Enumeration order decides which button holds which area, and PushSwitchButton reads
			// that button index plus one as the area ID.
			foreach (KeyValuePair<int, WorkTourAreaData.TourAreaData> pair in tourAreaData.dictionary)
			{
				//Inavailable(選曲画面には絶対にない)
				if (pair.Value.status == WorkTourAreaData.eStatus.Inavailable)
				{
					//未開示の名で入る
					_switchButton.SetText(switchIndex, nonOpenAreaName);
					//押せないボタンにする
					_switchButton.SetIsEnableButton(switchIndex, false);
				}
				else
				{
					// A Visible area shows the unopened name, but unlike Inavailable it stays
					// pressable. Its release conditions can then be shown.
					if (pair.Value.status == WorkTourAreaData.eStatus.Visible)
					{
						_switchButton.SetText(switchIndex, nonOpenAreaName);
					}
					else
					{
						// Any other status shows the real area name.
						_switchButton.SetText(switchIndex, pair.Value.GetAreaName());
					}

					//エリアが選択された時に選択エリアを変更するように入れてる
					EventDelegate btn = new EventDelegate(this, "PushSwitchButton");
					// These fill PushSwitchButton's index and playAnime parameters, so a tap
					// always plays the change animation.
					btn.parameters[0].value = switchIndex;
					btn.parameters[1].value = true;
					_switchButton.SetCallbackFunc(switchIndex, btn);
				}

				// Only after every button is set up can the active button's position be placed
				// under the arrow.
				switchIndex++;
			}
			
			//選択されているエリアの乗っている矢印を配置
			SetSelectedArrow();
		}

		/// <summary>
		/// Sets the selected arrow.
		/// </summary>
		private void SetSelectedArrow()
		{
			// Only x follows the active button. The arrow keeps its own y and z.
			Vector3 activePos = _switchButton.GetActiveButtonPos();
			Vector3 arrowPos = _arrowObject.transform.localPosition;
			arrowPos.x = activePos.x;
			_arrowObject.transform.localPosition = arrowPos;
		}

		/// <summary>
		/// Set the attendance number.
		/// </summary>
		private void SetAttendanceNum()
		{
			// Two labels are set, the attendance count and the remaining count for the next area.
			// Each falls back to the no-data string.
			int areaId = _nowAreaId;

			var tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
			// A missing area and a non-Open area both show the no-data string.
			if (tourAreaData.dictionary.ContainsKey(areaId))
			{
				WorkTourAreaData.TourAreaData topPlayerAreaData = tourAreaData.dictionary[areaId];
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				// 未開示の場合
				if (topPlayerAreaData.status != WorkTourAreaData.eStatus.Open)
				{
					_attendanceText.text = masterString.GetText
					(
						MasterString.eCategory.EventTour,
						INDEX_STR_NON_DATA
					);
				}
				else
				{					
					// The label is the number followed by the count suffix string, for example "7"
					// plus the suffix.
					int attendanceNum = (int)topPlayerAreaData.GetAttendanceNum();
					_attendanceText.text = 
					attendanceNum
					+ masterString.GetText
					(
						MasterString.eCategory.EventTour,
						INDEX_STR_ATTENDANCE_COUNT
					);
				}
			}
			else
			{
				//セットしたエリアIDがなかったら
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_attendanceText.text = masterString.GetText
				(
					MasterString.eCategory.EventTour,
					INDEX_STR_NON_DATA
				);
			}

			// Same lookup as above, this time for the next-area label.
			if (tourAreaData.dictionary.ContainsKey(areaId))
			{
				WorkTourAreaData.TourAreaData topPlayerAreaData = tourAreaData.dictionary[areaId];
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

				// 未開示の場合
				if (topPlayerAreaData.status != WorkTourAreaData.eStatus.Open)
				{
					_nextAreaText.text = masterString.GetText
					(
						MasterString.eCategory.EventTour,
						INDEX_STR_NON_DATA
					);
				}
				else
				{
					// The requirement is read from the next area's need table, keyed by the
					// current area ID.
					var nextArea = tourAreaData.GetNextTourArea(areaId);
					
					// When there is no next area, the no-data string is shown instead of a count.
					if(nextArea != null)
					{
						//そのエリアから要求される参加回数 - 現在の参加回数計算
						int num = nextArea.needAreaDictionary[areaId] - (int)topPlayerAreaData.GetAttendanceNum();

						//マイナスになることがあるから入れてる
						if(num < 0)
						{
							// For example, a need of 10 with attendance 12 gives -2, which is
							// shown as 0.
							num = 0;
						}
						
						_nextAreaText.text = 
							num
							+ masterString.GetText
							(
								MasterString.eCategory.EventTour,
								INDEX_STR_ATTENDANCE_COUNT
							);
					}
					else
					{
						_nextAreaText.text = masterString.GetText
						(
							MasterString.eCategory.EventTour,
							INDEX_STR_NON_DATA
						);
					}
				}
			}
			else
			{
				//セットしたエリアIDがなかったら
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_nextAreaText.text = masterString.GetText
				(
					MasterString.eCategory.EventTour,
					INDEX_STR_NON_DATA
				);
			}
		}
		
		/// <summary>
		/// 解放条件に出る「！」のオブジェクトセット
		/// </summary>
		private void SetReleaseObject(eAnimeStatus animeStatus)
		{
			// With In and an area that is not Open, this lists each unlock condition. With Out it
			// hides the box. With In and an Open area it leaves the box as it is, which after
			// PushSwitchButton means hidden.
			int areaId = _nowAreaId;

			var tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
			//現在設定したエリアIDがデータの中にあるかどうか
			if(tourAreaData.dictionary.ContainsKey(areaId))
			{
				//エリアデータ取得
				WorkTourAreaData.TourAreaData topPlayerAreaData = tourAreaData.dictionary[areaId];
				// For an area that is not Open, only the In call below shows the "!" box.
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

				//データのステータスが未開示で、アニメーションのステータスがin
				if(topPlayerAreaData.status != WorkTourAreaData.eStatus.Open && animeStatus == eAnimeStatus.In)
				{
					//「！」のオブジェクト初期化
					int index = 0;
					//データから必要なものを設定するためのエリアIDを取ってくるループ
					foreach (var nAreaData in topPlayerAreaData.needAreaDictionary)
					{
						// Conditions with a count of 0, or that name an area missing from the
						// data, are skipped and take no row.
						if(nAreaData.Value > 0 && tourAreaData.dictionary.ContainsKey(nAreaData.Key))
						{
							WorkTourAreaData.TourAreaData needAreaData = tourAreaData.dictionary[nAreaData.Key];

							string areaNameStr = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_AREA_NAME);
							// The area name is followed by a fixed suffix string.
							_releaseAreaTexts[index].text = needAreaData.GetAreaName() + areaNameStr;
							// The master string is a format template. The required count fills
							// {0}.
							_releaseConditionTexts[index].text = string.Format
							(
								masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_RELEASE_CONDITION),
								nAreaData.Value
							);

							// Rows fill from index 0 up, so each label array needs an entry for
							// every row that qualifies.
							_releaseConditionObjects[index].SetActive(true);

							++index;
						}
					}

					//使わないオブジェクトは無効にする
					for (int i = index; i < _releaseConditionObjects.Length; ++i)
					{
						// Rows left over from a previous area with more conditions are hidden.
						_releaseConditionObjects[i].SetActive(false);
					}

					// リリースフレームの高さの調整
					Vector3 releaseTextParentPos = _initReleaseTextParentPos;
					// The base height already fits one row. For example, 3 rows give an extra 2 ×
					// 36 = 72 on the frame and move the text parent up by 36. With 0 rows the
					// frame shrinks by 36.
					int conditionTextCount = index - 1;
					int correctHeight = RELEASE_CONDITION_TEXT_HEIGHT * conditionTextCount;
					_releaseFrameWidget.height = _initReleaseTextWidgetHeight + correctHeight;
					// 解放条件の総数の分下側にずれるので補正
					releaseTextParentPos.y += correctHeight / 2.0f;
					// Built from the saved base position, so calling this again does not add up
					// offsets.
					_releaseTextParent.transform.localPosition = releaseTextParentPos;

					//有効にする
					_releaseParentObject.SetActive(true);
				}
				else if(animeStatus == eAnimeStatus.Out)
				{
					//無効にする
					_releaseParentObject.SetActive(false);
				}
			}
			else if(animeStatus == eAnimeStatus.Out)
			{
				//無効にする
				_releaseParentObject.SetActive(false);
			}
		}

		/// <summary>
		/// スイッチボタンが押された時に呼ばれる
		/// </summary>
		/// <param name="index">Index.</param>
		public void PushSwitchButton(int index, bool playAnime = true)
		{
			// Button index 0 means area 1. The release box is hidden at once and filled again by
			// SetData.
			_nowAreaId = index + 1;

			//解放条件は消しておく
			SetReleaseObject(eAnimeStatus.Out);

			//プレイアニメーションフラグを見て処理
			if(playAnime)
			{
				//SEならす
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.TourAreaSelect,false);
				//スクロールビューをアウトさせる
				_scrollViewInOutAnime.PlayOutAnimation(false);
				//選択したエリアをセット
				_tourSelectAnime.PlayAreaChangeAnimation(_nowAreaId);
				//矢印を消す。
				_arrowObject.gameObject.SetActive(false);
			}
			else
			{
				//プレイアニメーションをしない場合は即座にデータセット
				SetData(playAnime);
			}

		}

		/// <summary>
		/// データのセット
		/// </summary>
		/// <param name="playAnime">If set to <c>true</c> play anime.</param>
		public void SetData(bool playAnime = false)
		{
			//プレイアニメフラグをみて処理
			if(playAnime)
			{
				// With animation, SetData is reached from the select animation's finish callback,
				// so the scroll view comes back in only after the area change ends.
				_scrollViewInOutAnime.PlayInAnimation(false);
			}

			//各情報をセットする
			SetReleaseObject(eAnimeStatus.In);
			// All four refreshes read _nowAreaId, which must already be set.
			SetScrollView();
			SetAttendanceNum();
			// The arrow is placed here, but after an animated change it stays hidden until
			// FinishScrollViewInAnime.
			SetSelectedArrow();
		}

		/// <summary>
		/// 詳細ボタンを押した時のコールバック
		/// </summary>
		/// <param name="index">Index.</param>
		public void PushDetailButton(int index)
		{
			//ポップアップがすでに開いていたら、又はシーン移行中だったら押せなくする。
			if(_popupManager.IsOpen() || _isChangeScene) return;

			//一時処理
			int areaId = _nowAreaId;
			// The detail page is looked up from event ID, area ID and plate index together. If
			// there is no match, nothing happens.
			int eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.eventId;

			//マスターデータから飛んでいく詳細ページのIDを探してくる
			MasterTourLiveDetail.TourLiveDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.GetWithEventIdAndAreaIdAndAreaIndex(eventId, areaId, index);

			//一応ヌルチェック
			if (detailData == null) return;
			
			//今いる詳細ページのIDと最後に行った詳細ページのIDをセットしておく
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The same ID is stored as the last played page. InitSwitchButton uses it next time to
			// preselect this area.
			tempData._tourDetailId             = detailData.id;
			tempData._tourLastPlayDetailId     = detailData.id;

			//詳細ページを開く。
			_popupManager.OpenTourInfoPopup((int)detailData.id);
		}
		
		/// <summary>
		/// ポップアップのOKボタンを押した時のコールバック
		/// </summary>
		public void PushPopupOkButton()
		{
			//シーン移行
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Live_Detail, false);
		}

		/// <summary>
		/// 終了準備
		/// </summary>
		public override void PrepareEndView()
		{
			// From here on, detail and back input are ignored.
			_isChangeScene = true;
			_viewInOutAnime.PlayOutAnimation(true);
			_areaAnimeInOutAnime.PlayOutAnimation(true);
			// FinishSceneOutAnime runs when the view's out animation ends.
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
		}

		/// <summary>
		/// シーン出力アニメーションのコールバック、次のビューへ行く。
		/// </summary>
		private void FinishSceneOutAnime()
		{
			//次のビューがイベント楽曲選択か詳細ページに行くときは、BGMを終了させない。
			if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Top && SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Live_Detail)
			{
				// The BGM keeps playing only when the next view is Tour_Top or Tour_Live_Detail.
				SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			}
			// Ends the view after the out animation, once the BGM choice has been made.
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		/// <summary>
		/// スクロールビューインアニメーションのコールバック
		/// </summary>
		private void FinishScrollViewInAnime()
		{
			//矢印を表示させる;
			_arrowObject.gameObject.SetActive(true);
			// The scroll view's GameObject is switched off and on again after its in animation.
			_scrollViewInOutAnime.gameObject.SetActive(false);
			_scrollViewInOutAnime.gameObject.SetActive(true);
		}

		/// <summary>
		/// ロード後のフェードイン終了時に呼ばれる、不要になったアセットを削除する
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			//次のビューがイベント楽曲選択か詳細ページ以外のときは、BGMのアセットを削除する。
			if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Top && SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Live_Detail)
			{
				// This uses the same view condition as FinishSceneOutAnime, so the event BGM asset
				// is removed exactly when its playback was stopped.
				WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				string tourBgmAssetPath = string.Format("b/bgm_event_{0}.acb", tourUserData.eventId); 
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(tourBgmAssetPath);
			}
			
			//ポップアップのダウンロードしたデータを消す
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_popupManager.downloadList);

			// Unloads the atlases that FinishLoad loaded.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
		}
		
		/// <summary>
		/// バックボタンを押したした時
		/// </summary>
		public override void OnClickBackButton()
		{
			//ポップアップが開いていたら又はシーン移行中だったら押せなくする。
			if(_popupManager.IsOpen() || _isChangeScene) return;
			
			//次のビューがイベントトップのときは、BGMのアセットをロードリストから外す。
			if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Tour_Top)
			{
				// The BGM path has the same format as in FinishLoadFadeIn, built from the event
				// ID.
				WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				string tourBgmAssetPath = string.Format("b/bgm_event_{0}.acb", tourUserData.eventId); 
				// This check runs before ChangeView, so it reads whatever next view ID the scene
				// manager holds at this point.
				SingletonMonoBehaviour<SceneManager>.instance.RemoveResourceList( tourBgmAssetPath );
			}

			//シーン変更
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top, false);
		}
		/// <summary>
		/// OSバックキーを押したときに呼ばれる
		/// </summary>
		public override void OnPushOsBackKey()
		{
			//シーン移行中だったら押せなくする。
			if(_isChangeScene == true)
			{
				// No sound plays while the view is transitioning.
				return;
			}
			//SEならす。
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

			// The cancel sound above also plays when the key only closes the popup.
			if(_popupManager.IsOpen())
			{
				//開いてたら閉じる
				_popupManager.Close();
				// Closing the popup uses up the key press, so the view does not go back on the
				// same press.
				return;
			}

			//もどるボタンを押した場合と同じ
			OnClickBackButton();
		}
	}
}
