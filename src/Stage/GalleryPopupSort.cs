/*
 * Holds the gallery sort popup's radio button and a sort parameter. CreatePopupColumn resets the
 * selection to Id, and SetRadioButton selects any given index.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryPopupSort : MonoBehaviour
	{
		public enum eParameterSort
		{
            Id = 0,
            Fan = 1,
		}
    
		[SerializeField]
		private RadioButton				_parameterRadioButton;

		/// <summary>
		/// parameter is a plain get and set over this field and is not linked to the radio button's
		/// selection.
		/// </summary>
		private int						_prameter;
		public int						parameter{ get{ return _prameter; } set{ _prameter = value; } }

		public RadioButton GetParameterRadioButton(){ return _parameterRadioButton; }
        
        public void SetRadioButton(int index)
        {
            _parameterRadioButton.selectIndex = index;
        }

		//--------------------------------
		// ボックス表示初期化
		//--------------------------------
		public void CreatePopupColumn()
		{
			_parameterRadioButton.selectIndex = (int)eParameterSort.Id;
		}
	}
}
