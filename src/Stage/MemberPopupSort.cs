/*
 * Prepares the sort popup for a screen type. CreatePopupColumn resets the attribute choice to
 * None. Depending on sortType, it shows or hides three special order buttons, picks a default
 * order and selects it on the parameter radio. Set sortType before calling CreatePopupColumn,
 * because the switch reads it. The button array and the radio index both use
 * user.UserSort.ORDER_TYPE values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class MemberPopupSort : MonoBehaviour
	{
		#region member variables
        public enum eSortType
        {
			Default,		// 並び替えなし
            Edit,           // 編集
			Base_Training,	// 基礎練習号
			Training,	// トレーニング
            Limit,          // 限界突破
			Sell,			// 移籍
			List,			// ライブメンバー選択
			CardStorageList,	// カード保管庫
			CardStorageEnterExitList,	// 入退学一覧表示
			ProfileGuestSetting,	// プロフィール共有相手選択画面
        }
		
		public enum eAttributeSort // 属性
		{
			Cute,
			Cool,
			Passion,
			None,
		}

		/// <summary>
		/// Order index 0, the default for Edit and ProfileGuestSetting.
		/// </summary>
		const int FIRST_ORDER_TYPE = 0;
		
		private int _sortType;
		private int _attribute;
		private int _prameter;

		/// <summary>
		/// Indexed by ORDER_TYPE values, so the array must be long enough for the largest value
		/// used.
		/// </summary>
		[SerializeField] private GameObject[] _parameterButtons;	// 13

		[SerializeField] private RadioButton _attributeRadioButton;
		[SerializeField] private RadioButton _parameterRadioButton;

		#endregion member variables	

		#region public method

		/// <summary>
		/// Stores an int; callers cast eSortType values to match the switch cases.
		/// </summary>
		public int sortType
		{
			get {return _sortType;}
			set {_sortType = value;}
		}

		public int attribute
		{
			get{return _attribute;}
			set{_attribute = value;}
		}

		public int parameter
		{
			get{return _prameter;}
			set{_prameter = value;}
		}

		public RadioButton GetAttributeRadioButton(){return _attributeRadioButton;}
		public RadioButton GetParameterRadioButton(){return _parameterRadioButton;}

        public void CreatePopupColumn()
        {
			// The radio and the field are both reset, so they agree before the switch runs.
			_attributeRadioButton.selectIndex = (int)eAttributeSort.None;
			attribute = (int)eAttributeSort.None;

            // Only three buttons change: Edit shows the promote-time button, Training shows
            // recommend, Sell shows set, and every other case hides all three. The default order
            // is FIRST_ORDER_TYPE for Edit and ProfileGuestSetting, POWER for Base_Training,
            // Training, Limit and Sell, and TOTAL for the rest.
            switch(_sortType)
            {
            case (int) eSortType.Edit:
                _parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(true);
				parameter = FIRST_ORDER_TYPE;
                break;

            case (int) eSortType.Base_Training:
                _parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_POWER;
                break;

            case (int)eSortType.Training:
                _parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(true);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_POWER;
                break;

            case (int) eSortType.Limit:
                _parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_POWER;
                break;

            case (int) eSortType.Sell:
                _parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(true);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_POWER;
                break;

            case (int) eSortType.List:
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_TOTAL;
                break;
                
			case (int) eSortType.CardStorageList:
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_TOTAL;
				break;
				
			case (int) eSortType.CardStorageEnterExitList:
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_TOTAL;
				break;
				
			case (int) eSortType.ProfileGuestSetting:
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = FIRST_ORDER_TYPE;
				break;
				
            // Covers Default and any unlisted value: all three buttons are hidden and the order is
            // TOTAL.
            default:
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_RECOMMEND].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_SET].SetActive(false);
				_parameterButtons[(int)user.UserSort.ORDER_TYPE.ORDER_TYPE_PROMOVE_TIME].SetActive(false);
				parameter = (int)user.UserSort.ORDER_TYPE.ORDER_TYPE_TOTAL;
                break;
            }
			// The order value is also used as the radio index, so the radio's button order must
			// follow ORDER_TYPE.
			_parameterRadioButton.selectIndex = parameter;
        }


		#endregion public method
		


		/// <summary>
		/// 並び替えの種別 (eSortType)
		/// </summary>
		public enum SortType
		{
			/// <summary>
			/// Same value as eSortType.Sell, 5, so both give equal ints when cast.
			/// </summary>
			SELL = (int)eSortType.Sell,
		}
	}
}
