/*
 * Drives a popup whose two radio groups choose the song list's filter and sort. Its layout depends
 * on liveSelectType, so that setter must run before Init. Init sets labels, shows or hides buttons
 * for tour mode or the normal list, and loads the saved choice from the TempData live data. Two
 * index fields hold the committed choice, while the radio buttons hold what is being edited.
 * SetInitIndex, ResetSelectIndex, SetDefault and SetSelectIndex move values between the buttons,
 * the fields and TempData; GetFilterType and GetSortType read the buttons directly.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class LiveSelectConditionSortPopup : MonoBehaviour
	{
		// UI位置変更ここから
		const float TOUR_HEIGHT_OFFSET_Y = 70.8f;
		/// <summary>
		/// Row numbers in the EventTour string category, used for the labels of filter button 9 and
		/// sort button 4, which appear only in tour mode.
		/// </summary>
		const int TXT_INDEX_TOUR_TREND_MUSIC = 176;
		const int TXT_INDEX_TOUR_NOTES_NUMBER = 186;
		/// <summary>
		/// These values are used only in the non-tour layout when LIVE_SORT_ADD_ENABLE is on; they
		/// reposition and squeeze labels to make room for sort buttons 5 and 6.
		/// </summary>
		const float RIGHT_BUTTON_POS_X = 558.0f;
		const int RIGHT_BUTTON_TEXT_OFFSET_X = -2;
		const float LINE_FILL_AMOUNT = 0.980f;
		const float CLEAR_NUM_SCALE_X = 0.96f;
		const int CLEAR_NUM_SPACE_X = -1;
		// UI位置変更ここまで


		#region Field

		[SerializeField] private UILabel _popupTitleText;
		[SerializeField] private UILabel _filterTitleText;
		[SerializeField] private UILabel _sortTitleText;
		[SerializeField] private RadioButton _filterRadioButton;
		[SerializeField] private RadioButton _sortRadioButton;
		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private GameObject _draggable;
		[SerializeField] private GameObject _scrollBarObj;
		[SerializeField] private UISprite _filterLineSprite;
		[SerializeField] private UISprite _sortLineSprite;

		/// <summary>
		/// Hold the committed filter and sort indices; ResetSelectIndex pushes them back onto the
		/// radio buttons to undo edits the user has not applied.
		/// </summary>
		private int _nowFilterIndex;
		private int _nowSortIndex;
		private LiveSelectJacketManager.eLiveSelectType _liveSelectType;

		public LiveSelectJacketManager.eLiveSelectType liveSelectType { set { _liveSelectType = value; } }

		#endregion Field

		#region Public Method

		/// <summary>
		/// Branches on _liveSelectType, so the liveSelectType setter must be called first, or the
		/// non-tour layout is used because the field keeps its default value.
		/// </summary>
		public void Init()
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			_popupTitleText.text	= masterDataManager.GetStaticText(StaticText.TextId.Common0041);
			_filterTitleText.text	= masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0134);
			_sortTitleText.text		= masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0135);

			_filterRadioButton.SetTextByIndex(0, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0121));
			_filterRadioButton.SetTextByIndex(1, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0122));
			_filterRadioButton.SetTextByIndex(2, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0123));
			_filterRadioButton.SetTextByIndex(3, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0124));
			_filterRadioButton.SetTextByIndex(4, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0125));
			_filterRadioButton.SetTextByIndex(5, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0136));
			_filterRadioButton.SetTextByIndex(6, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0137));
			_filterRadioButton.SetTextByIndex(7, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0138));
			_filterRadioButton.SetTextByIndex(8, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0129));

			_sortRadioButton.SetTextByIndex(0, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0130));
			_sortRadioButton.SetTextByIndex(1, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0131));
			_sortRadioButton.SetTextByIndex(2, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0132));
			_sortRadioButton.SetTextByIndex(3, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0133));

			if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				MasterString masterString = masterDataManager.masterString;

				// Tour layout: filter buttons 4 to 7 are hidden and tour-only button 9 is shown;
				// for sort, 5 and 6 are hidden and tour-only 4 is shown.
				_filterRadioButton.SetActiveByIndex(4, false);
				_filterRadioButton.SetActiveByIndex(5, false);
				_filterRadioButton.SetActiveByIndex(6, false);
				_filterRadioButton.SetActiveByIndex(7, false);
				_filterRadioButton.SetActiveByIndex(9, true);
				_filterRadioButton.SetTextByIndex(9, masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_TREND_MUSIC));
				// Filter buttons and labels 8 and 9 and the whole sort group are shifted up by
				// TOUR_HEIGHT_OFFSET_Y to close the gap left by the hidden filter rows.
				SetTourOffset(_filterRadioButton.GetButtonObj(8));
				SetTourOffset(_filterRadioButton.GetButtonObj(9));
				SetTourOffset(_filterRadioButton.GetText(8).gameObject);
				SetTourOffset(_filterRadioButton.GetText(9).gameObject);
				SetTourOffset(_sortRadioButton.gameObject);

				_sortRadioButton.SetActiveByIndex(5, false);
				_sortRadioButton.SetActiveByIndex(6, false);
				_sortRadioButton.SetActiveByIndex(4, true);
				_sortRadioButton.SetTextByIndex(4, masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_NOTES_NUMBER));

				// In tour mode the content fits without scrolling, so the scroll view, its drag
				// area and its scroll bar are all turned off.
				_scrollView.enabled = false;
				_draggable.SetActive(false);
				_scrollBarObj.SetActive(false);

				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// Tour mode stores its filter and sort separately from the normal list, so each
				// mode remembers its own choice.
				_filterRadioButton.Init((int)liveTemp._songTourFilterType);
				_sortRadioButton.Init((int)liveTemp._songTourSortType);
				_nowFilterIndex = (int)liveTemp._songTourFilterType;
				_nowSortIndex = (int)liveTemp._songTourSortType;
			}
			else
			{
				// Hides the tour-only buttons, which are filter 9 and sort 4.
				_filterRadioButton.SetActiveByIndex(9, false);
				_sortRadioButton.SetActiveByIndex(4, false);

				// 並べ替え項目拡張に伴う処理ここから
				if (GameDefine.LIVE_SORT_ADD_ENABLE)
				{
					// Sort label 5 gets tighter spacing, and its x scale is set to
					// CLEAR_NUM_SCALE_X (0.96), which narrows the text.
					_sortRadioButton.SetActiveByIndex(5, true);
					_sortRadioButton.SetTextByIndex(5, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0143));

					UILabel textLabel = _sortRadioButton.GetText(5);
					textLabel.spacingX = CLEAR_NUM_SPACE_X;
					Vector3 scalePos = textLabel.transform.localScale;
					scalePos.x = CLEAR_NUM_SCALE_X;
					textLabel.transform.localScale = scalePos;

					_sortRadioButton.SetActiveByIndex(6, true);
					_sortRadioButton.SetTextByIndex(6, masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0144));

					// Label 3 of both groups is moved to x = RIGHT_BUTTON_POS_X with tighter
					// spacing, and both divider lines are filled to 0.98, so the wider extended
					// layout lines up.
					UILabel textLabelClear = _filterRadioButton.GetText(3);
					UILabel textLabelSort = _sortRadioButton.GetText(3);

					Vector3 nowPositionClear = textLabelClear.transform.localPosition;
					Vector3 nowPositionSort = textLabelSort.transform.localPosition;

					nowPositionClear.x = RIGHT_BUTTON_POS_X;
					nowPositionSort.x = RIGHT_BUTTON_POS_X;

					textLabelClear.transform.localPosition = nowPositionClear;
					textLabelSort.transform.localPosition = nowPositionSort;

					textLabelClear.spacingX = RIGHT_BUTTON_TEXT_OFFSET_X;
					textLabelSort.spacingX = RIGHT_BUTTON_TEXT_OFFSET_X;

					_filterLineSprite.fillAmount = LINE_FILL_AMOUNT;
					_sortLineSprite.fillAmount = LINE_FILL_AMOUNT;
				}
				else
				{
					// Without the extra sort entries the scroll view is turned off; it stays on
					// only in the extended non-tour layout.
					_scrollView.enabled = false;
					_draggable.SetActive(false);
					_scrollBarObj.SetActive(false);
				}
				// 並べ替え項目拡張に伴う処理ここまで

				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// Both the radio buttons and the committed indices start from the saved
				// normal-list choice, so an immediate ResetSelectIndex changes nothing.
				_filterRadioButton.Init((int)liveTemp._songFilterType);
				_sortRadioButton.Init((int)liveTemp._songSortType);
				_nowFilterIndex = (int)liveTemp._songFilterType;
				_nowSortIndex = (int)liveTemp._songSortType;
			}
		}

		/// <summary>
		/// Adds TOUR_HEIGHT_OFFSET_Y to the object's local y and leaves x and z unchanged; for
		/// example, y = 10 becomes 80.8.
		/// </summary>
		private void SetTourOffset(GameObject obj)
		{
			Vector3 nowPosition = obj.transform.localPosition;
			nowPosition.y += TOUR_HEIGHT_OFFSET_Y;

			obj.transform.localPosition = nowPosition;
		}


		/// <summary>
		/// These return the pending radio selection, not the committed index, by casting the button
		/// index straight to the enum, so button order must match enum order.
		/// </summary>
		public LiveDefine.eLiveSelectFliterType GetFilterType() { return (LiveDefine.eLiveSelectFliterType)_filterRadioButton.selectIndex; }
		public LiveDefine.eLiveSelectSortType GetSortType() { return (LiveDefine.eLiveSelectSortType)_sortRadioButton.selectIndex; }

		/// <summary>
		/// Commits what the radio buttons currently show, so later resets return to this state.
		/// </summary>
		public void SetInitIndex()
		{
			_nowFilterIndex = _filterRadioButton.selectIndex;
			_nowSortIndex = _sortRadioButton.selectIndex;
		}


		/// <summary>
		/// Reloads the committed indices from the TempData values for the current mode, then
		/// ResetSelectIndex applies them to the buttons, throwing away any unsaved edits.
		/// </summary>
		public void SetDefault()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				_nowFilterIndex = (int)liveTemp._songTourFilterType;
				_nowSortIndex = (int)liveTemp._songTourSortType;
			}
			else
			{
				_nowFilterIndex = (int)liveTemp._songFilterType;
				_nowSortIndex = (int)liveTemp._songSortType;
			}

			ResetSelectIndex();
		}

		/// <summary>
		/// Writes the committed indices, not the live button selection, back to TempData; call
		/// SetInitIndex first if the current button state should be saved.
		/// </summary>
		public void SetSelectIndex()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				liveTemp._songTourFilterType = (LiveDefine.eLiveSelectFliterType)_nowFilterIndex;
				liveTemp._songTourSortType = (LiveDefine.eLiveSelectSortType)_nowSortIndex;
			}
			else
			{
				liveTemp._songFilterType = (LiveDefine.eLiveSelectFliterType)_nowFilterIndex;
				liveTemp._songSortType = (LiveDefine.eLiveSelectSortType)_nowSortIndex;
			}
		}

		/// <summary>
		/// Sets both radio groups back to the committed indices.
		/// </summary>
		public void ResetSelectIndex()
		{
			_filterRadioButton.selectIndex = _nowFilterIndex;
			_sortRadioButton.selectIndex = _nowSortIndex;
		}

		#endregion Public Method
	}
}
