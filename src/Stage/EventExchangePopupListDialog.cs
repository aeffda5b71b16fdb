/*
 * Builds a scrollable list of selectable trade counts up to a limit and reports the chosen count.
 * Awake wires the popup's decide button to ClosePopup and destroys this object once closing
 * finishes. Init fills the list and opens it, and each toggle change moves the highlight and the
 * stored selection.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class EventExchangePopupListDialog : MonoBehaviour 
	{
		private static Color32 _emphaColor = new Color32( 211, 61, 152, 255 );
		private System.Action<int> _callback;

		[SerializeField]
		private GameObject _prefabPopupListDialogPlate;
		[SerializeField]
		private GameObject _gridScrollView;
		[SerializeField]
		private UIScrollView _scrolView;
		[SerializeField]
		private PopupManage _popup;

		int _selectIndex;
		/// <summary>
		/// Maps a plate's position, counted from 0, to the trade count that plate offers.
		/// </summary>
		Dictionary<int,int> _countList = new Dictionary<int, int>();

		private void Awake()
		{
			Popup popup = GetComponent<Popup>();
			popup.height = 472.0f;
			popup.buttonType = Popup.eButtonType.DECIDE;
			EventDelegate event_decide = new EventDelegate( this, "ClosePopup" );
			popup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, event_decide );
			popup.SetCallbackFuncAfterClosingPopup( KillPopup );
		}

		public void Init(int trainerCount, System.Action<int> callback, Popup.CallbackFuncWithoutParams callbackAfterClosing)
		{
			_callback = callback;

			int count = 0;
			// Offered counts are every value from 0 to 10, multiples of 5 up to 100, multiples of
			// 100 above that, plus the limit itself, which ends the loop. For example, a limit of
			// 250 gives 0–10, 15, 20 … 100, 200, 250.
			for (int i = 0; i <= trainerCount; ++i)
			{
				if (i == trainerCount)
				{
					_countList.Add(count, i);
					++count;
					break;
				}

				if (i <= 10)
				{
					_countList.Add(count, i);
					++count;
					continue;
				}

				if (i <= 100)
				{
					if ((i % 5) == 0)
					{
						_countList.Add(count, i);
						++count;
					}
					continue;
				}

				if ((i % 100) == 0)
				{
					_countList.Add(count, i);
					++count;
				}
			}

			for (int i = 0; i < _countList.Count; ++i)
			{
				GameObject platePrefab = NGUITools.AddChild(_gridScrollView,	_prefabPopupListDialogPlate);
				platePrefab.GetComponent<UIDragScrollView>().scrollView = _scrolView;
				
				platePrefab.transform.GetComponentInChildren<UILabel>().text	= _countList[i].ToString();
				EventDelegate event_onSelect = new EventDelegate(this, "OnSelectPlate");
				event_onSelect.parameters[0].value	= platePrefab.GetComponent<UIToggle>();
				event_onSelect.parameters[1].value	= i;
				platePrefab.GetComponent<UIToggle>().onChange.Add( event_onSelect );

				// The first plate, count 0, starts selected and highlighted, so deciding without a
				// tap reports 0.
				if (i == 0)
				{
					UIToggle toggle	= platePrefab.GetComponent<UIToggle>();
					toggle.transform.GetComponentInChildren<UILabel>().color = _emphaColor;
					toggle.value	= true;
					_selectIndex	= i;
				}
			}

			_popup.SetCallbackFuncAfterClosingPopup(callbackAfterClosing);
			_popup.Open();
		}

		private void OnSelectPlate( UIToggle toggle, int selectIndex ){
			if( toggle.value ){
				toggle.transform.GetComponentInChildren<UILabel>().color = _emphaColor;
				_selectIndex = selectIndex;
			} else {
				toggle.transform.GetComponentInChildren<UILabel>().color = Color.white;
			}
		}

		private void ClosePopup()
		{
			if (_callback != null)
			{
				// Passes the count value, not the plate index, then closes; the close then reaches
				// KillPopup through the callback set in Awake.
				_callback(_countList[_selectIndex]);
			}
			GetComponent<Popup>().Close();
		}

		public void BackClose()
		{
			GetComponent<Popup>().Close();
		}
		
		private void KillPopup()
		{
			Destroy(gameObject);
		}
	}
}
