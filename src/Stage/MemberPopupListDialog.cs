/*
 * Builds a scrollable list of count values from 0 up to trainerCount, one plate per value, and
 * reports the chosen value. OnSelectPlate highlights the toggled plate and records its index. The
 * decide button runs ClosePopup, which passes the count at that index to the callback and closes
 * the popup. After the popup has closed, KillPopup destroys the whole object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class MemberPopupListDialog : MonoBehaviour
	{
		#region member variables	

		/// <summary>
		/// Gets the chosen count value, not the plate index.
		/// </summary>
		private Action<int> _callback;

        [SerializeField] private GameObject _prefabPopupListDialogPlate;
		/// <summary>
		/// Maps a plate position to the count shown on that plate; keys run 0..Count-1 in display
		/// order.
		/// </summary>
		private Dictionary<int,int> _countList = new Dictionary<int, int>();
		
		[SerializeField] private GameObject _gridScrollView;	// スクロールビュー.uiGrid
        [SerializeField] private UIScrollView _scrolView;
		[SerializeField] private PopupManage _popup;

		private static Color32 _emphaColor = new Color32(211,61,152,255);	
		private int _selectIndex;

		#endregion member variables	
			

		#region public method

        /// <summary>
        /// The decide button is bound to ClosePopup by method name, so renaming that method
        /// silently breaks the binding.
        /// </summary>
        private void Awake()
        {
			Popup popup = GetComponent<Popup>();
			popup.height = 472;
			popup.buttonType = Popup.eButtonType.DECIDE;
			EventDelegate eventDecideButton = new EventDelegate(this, "ClosePopup");
			popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDecideButton);
            popup.SetCallbackFuncAfterClosingPopup(KillPopup);
        }

		public void Init(int trainerCount, Action<int> callback, Popup.CallbackFuncWithoutParams callbackAfterOpenPopUp)
		{
            _callback = callback;

			int listIndex = 0;
			
			// 1～10	:1枚
			// 11～100	:5枚
			// ～1000	:100枚
			for (int i = 0; i <= trainerCount; ++i)
			{	
				// trainerCount itself is always added last, and the loop stops there. For example,
				// 23 gives 0..10, then 15, 20 and 23, which is 14 plates. A value already on a
				// step, such as 20, is added only once. trainerCount 0 gives just one plate, 0.
				if(i == trainerCount)
				{
					_countList.Add(listIndex,i);
					++listIndex;
					break;
				}
				
				if(i<=10)
				{
					_countList.Add(listIndex,i);
					++listIndex;
				}
				else if(i<=100)
				{
					if(i%5==0)
					{
						_countList.Add(listIndex,i);
						++listIndex;
					}
				}
				else if(i%100==0)
				{
					_countList.Add(listIndex,i);
					++listIndex;
				}
			}

			for(int i=0; i<_countList.Count;++i)
			{
	            // Each plate's toggle calls OnSelectPlate with itself and its index, set in the
	            // order of that method's parameters.
	            GameObject clone = NGUITools.AddChild(_gridScrollView,_prefabPopupListDialogPlate);
				clone.GetComponent<UIDragScrollView>().scrollView = _scrolView;
				clone.transform.GetComponentInChildren<UILabel>().text = _countList[i].ToString();
				EventDelegate eventOnSelectPlate = new EventDelegate(this,"OnSelectPlate");
				eventOnSelectPlate.parameters[0].value = clone.GetComponent<UIToggle>();
				eventOnSelectPlate.parameters[1].value = i;
				clone.GetComponent<UIToggle>().onChange.Add(eventOnSelectPlate);

				// The first plate, count 0, starts selected and highlighted, so pressing decide at
				// once reports 0.
				if(i==0)	// 一番最初の値
				{
					UIToggle firstToggle = clone.GetComponent<UIToggle>();
					firstToggle.transform.GetComponentInChildren<UILabel>().color =(Color)_emphaColor;
					firstToggle.value = true;
					_selectIndex = i;
				}
			}

			_popup.SetCallbackFuncAfterOpningPopup(callbackAfterOpenPopUp);
			_popup.Open();
		}	


		#endregion public method
		
		/// <summary>
		/// Runs on every change of every plate toggle: a toggle turning on gets highlighted and
		/// stored as the selection, and one turning off goes back to white.
		/// </summary>
		private void OnSelectPlate(UIToggle toggle,int selectIndex)
       {
            if (toggle.value)
            {
                // 文字色を変える
                toggle.transform.GetComponentInChildren<UILabel>().color =(Color)_emphaColor;
				_selectIndex = selectIndex; 
            }
            else
            {
                // 文字色を変える
                toggle.transform.GetComponentInChildren<UILabel>().color = Color.white;
            }
        }

		/// <summary>
		/// The callback runs before Close, so it sees the selection while the popup still exists.
		/// </summary>
		private void ClosePopup()
		{
			if(null!=_callback)
				_callback(_countList[_selectIndex]);
			
			this.GetComponent<Popup>().Close();
		}	

        // 戻るボタン
        public void BackClose()
        {   
   			this.GetComponent<Popup>().Close();
        }

        /// <summary>
        /// Registered in Awake to run after closing, so each close removes this object.
        /// </summary>
        private void KillPopup()
        {
            GameObject.Destroy(this.gameObject);
        }
	}
}
