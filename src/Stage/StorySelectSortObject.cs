/*
 * Keeps the story-select sort bar's tab buttons, order button and sort-detail button in step with
 * the sort settings saved in LocalData.storySelectIdolSortOrderData. Init loads the saved order
 * into _activeOrderIndex and then redraws the tabs, the order label and the sort label in turn.
 * _activeOrderIndex is the one piece of state held here: the activeOrderIndex property can change
 * it from outside, but only SetOrderButtonLabel turns it into text. After setting the property,
 * callers must call SetOrderButtonLabel themselves.
 */
using UnityEngine;

namespace Stage {
	public class StorySelectSortObject : MonoBehaviour {
		[SerializeField] private UILabel _sortButtonLabel;
		[SerializeField] private UILabel _orderButtonLabel;
		[SerializeField] private StageButton2D _tabLeft;
		[SerializeField] private StageButton2D _tabRight;
		[SerializeField] private UILabel _tabLeftLabel;
		[SerializeField] private UILabel _tabRightLabel;

		/// <summary>
		/// Sprite names that SetTab swaps into each tab button's normalSprite; one tab always gets
		/// its ON sprite and the other its OFF sprite.
		/// </summary>
		private const string TAB_LEFT_ON = "tab_02_01_on";
		private const string TAB_LEFT_OFF = "tab_02_01_off";
		private const string TAB_RIGHT_ON = "tab_02_03_on";
		private const string TAB_RIGHT_OFF = "tab_02_03_off";

		public enum eAttributeSort {
			All,
			Cute,
			Cool,
			Passion,
			Other,
		}

		public enum eNameSort {
			All,
			AtoSa,
			TatoHa,
			MatoWa,
		}

		public enum eDispOrder {
			Name,
			Fan
		}

		public enum eOpenType {
			NotOpened,
			All
		}

		public enum eOrderType {
			Asc,
			Desc
		}

		/// <summary>
		/// 0 selects the Common0040 order text, and any other value selects Common0039; the value
		/// is not range-checked.
		/// </summary>
		private int _activeOrderIndex = 0;

		#region プロパティ


		/// <summary>
		/// Setting this does not redraw anything; call SetOrderButtonLabel afterwards to update the
		/// button text.
		/// </summary>
		public int activeOrderIndex {
			get { return _activeOrderIndex; }
			set { _activeOrderIndex = value; }
		}


		#endregion

		#region Functions

		/// <summary>
		/// 表示順ボタンのラベルを設定する
		/// </summary>
		public void SetOrderButtonLabel() {
			MasterDataManager mdMng = MasterDataManager.instance;
			// 現在の表示順によって文字を変える
			if (_activeOrderIndex == 0) {
				//昇順
				_orderButtonLabel.text = mdMng.GetStaticText(StaticText.TextId.Common0040);
			} else {
				//降順
				_orderButtonLabel.text = mdMng.GetStaticText(StaticText.TextId.Common0039);
			}

			// The size, colour and text style are applied again after each text change.
			NGUISurpport.SetTextFormat(_orderButtonLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init() {
			// The saved order must be copied into _activeOrderIndex before SetOrderButtonLabel
			// runs, because that method reads the field.
			LocalData localData = LocalData.instance;

			// 梱包されてたデータを反映
			_activeOrderIndex = (int)localData.storySelectIdolSortOrderData.idolOrder;

			// タブ情報反映
			SetTab((int)localData.storySelectIdolSortOrderData.idolIsOpened);

			// 表示順ボタン反映
			SetOrderButtonLabel();

			// 詳細設定ボタン
			SetSortButtonLabel();
		}


		/// <summary>
		/// 閲覧できるかできないかのタブを設定
		/// </summary>
		/// <param name="activeIndex">Active index.</param>
		public void SetTab(int activeIndex) {
			// 0 highlights the left tab (ON sprite, white text on the pink tab style) and dims the
			// right one; any non-zero value does the reverse. Init passes idolIsOpened cast to int
			// here.
			if (activeIndex == 0) {
				_tabLeft.normalSprite = TAB_LEFT_ON;
				NGUISurpport.SetTextFormat(_tabLeftLabel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
				_tabRight.normalSprite = TAB_RIGHT_OFF;
				NGUISurpport.SetTextFormat(_tabRightLabel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
			} else {
				_tabLeft.normalSprite = TAB_LEFT_OFF;
				NGUISurpport.SetTextFormat(_tabLeftLabel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
				_tabRight.normalSprite = TAB_RIGHT_ON;
				NGUISurpport.SetTextFormat(_tabRightLabel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
			}
		}


		/// <summary>
		/// Builds the detail button text by placing an attribute text and a display-order text into
		/// the Story0072 format string.
		/// </summary>
		public void SetSortButtonLabel() {
			LocalData localData = LocalData.instance;
			MasterDataManager mdMng = MasterDataManager.instance;

			string attributeSort = null;
			// The stored value is cast through int to eAttributeSort. Other and any unlisted value
			// fall to default and give an empty string, so a stored 4 (Other) leaves the attribute
			// part blank.
			switch ((eAttributeSort)(int)localData.storySelectIdolSortOrderData.idolSortName) {
			case eAttributeSort.All:
				attributeSort = mdMng.GetStaticText(StaticText.TextId.Story0073);
				break;
			case eAttributeSort.Cute:
				attributeSort = mdMng.GetStaticText(StaticText.TextId.Story0051);
				break;
			case eAttributeSort.Cool:
				attributeSort = mdMng.GetStaticText(StaticText.TextId.Story0052);
				break;
			case eAttributeSort.Passion:
				attributeSort = mdMng.GetStaticText(StaticText.TextId.Story0053);
				break;
			default:
				attributeSort = string.Empty;
				break;
			}

			string dispOrder = null;
			// Name (0) maps to Story0069 and Fan (1) maps to Story0071; any other value gives an
			// empty string.
			switch ((eDispOrder)(int)localData.storySelectIdolSortOrderData.idolSortDispOrder) {
			case eDispOrder.Fan:
				dispOrder = mdMng.GetStaticText(StaticText.TextId.Story0071);
				break;
			case eDispOrder.Name:
				dispOrder = mdMng.GetStaticText(StaticText.TextId.Story0069);
				break;
			default:
				dispOrder = string.Empty;
				break;
			}

			// 詳細情報の描画
			_sortButtonLabel.text = string.Format(mdMng.GetStaticText(StaticText.TextId.Story0072), attributeSort, dispOrder);
			NGUISurpport.SetTextFormat(_sortButtonLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
		}

		#endregion
	}
}
