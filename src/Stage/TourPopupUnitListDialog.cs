/*
 * Shows a scrolling list of unit entries for one of several buttons, without filtering. Init
 * creates one plate per entry. OpenSettingPlatePopup labels every plate, rewires its toggle and
 * highlights the entry matching the current unit. OnSelectPlate records the chosen index, and
 * OnDecidePopup sends the caller's button index and the chosen value back through the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 絞込みダイアログクラス
	/// </summary>
	public class TourPopupUnitListDialog : MonoBehaviour
	{
		/// <summary>
		/// 絞込みの種類
		/// </summary>
		public enum eSettingType : int
		{
			None = 0,
			Min,
			Max,
		};

		/// <summary>
		/// Receives the button index passed to OpenSettingPlatePopup and the chosen value.
		/// </summary>
		private System.Action<int,int> _callback = null;

		/// <summary>
		/// 選択リスト
		/// </summary>
		[SerializeField]
		private GameObject _prefabPopupListDialogPlate;

		/// <summary>
		/// 使用するリスト
		/// </summary>
		[SerializeField]
		private GameObject _gridScrollView;

		/// <summary>
		/// リスト
		/// </summary>
		[SerializeField]
		private UIScrollView _scrolView;

		/// <summary>
		/// 生成したプレート
		/// </summary>
		private List<GameObject> _plateList = new List<GameObject>();

		/// <summary>
		/// 選択しているindex
		/// </summary>
		private int _selectIndex = 0;

		/// <summary>
		/// 現在のボタンインデックスを保持
		/// </summary>
		private int _selectButtonIndex = -1;

		/// <summary>
		/// 現在の設定レベルを保持
		/// </summary>
		private List<string> _stringList = null;

		/// <summary>
		/// 現在の設定レベルを保持
		/// </summary>
		private List<int> _numberList = null;

		/// <summary>
		/// 強調表示カラー
		/// </summary>
		private static Color32 _emphaColor = new Color32(211, 61, 152, 255);

		private UIToggle _uiToggle = null; // トグルオブジェクト

		/// <summary>
		/// Plates are created once per entry. Calling Init again adds another set.
		/// </summary>
		public void Init(List<string>stringList,List<int>numberList)
		{
			_stringList = stringList;
			_numberList = numberList;

			for (int i = 0; i < _numberList.Count; ++i)
			{
				GameObject tempObject = NGUITools.AddChild(_gridScrollView, _prefabPopupListDialogPlate);
				tempObject.GetComponent<UIDragScrollView>().scrollView = _scrolView;

				//生成したプレートをリストに保管
				_plateList.Add(tempObject);
			}
		}

		/// <summary>
		/// SCROLLVIEWの位置を調整する
		/// </summary>
		public void ResetPosition()
		{
			for (int i = 0; i < _plateList.Count; ++i)
			{
				if (_plateList[i].activeSelf)
				{
					UIToggle uiToggle = _plateList[i].GetComponent<UIToggle>();
					// Only the current plate's toggle is switched on. Other toggles are left as
					// they are.
					if (i == _selectIndex)
					{
						uiToggle.value = true;
					}
				}
			}

			_scrolView.ResetPosition();
		}

		private void SecondAfterOpening()
		{
			_uiToggle.value = false;
		}
		/// <summary>
		/// 選択中のユニットを指定し、ダイアログを開く
		/// </summary>
		public void OpenSettingPlatePopup(int buttonIndex, int unitInt, System.Action<int, int> callback)
		{
			// Held until OnDecidePopup so the caller knows which button the choice belongs to.
			_selectButtonIndex = buttonIndex;
			_callback = callback;

			int beforeIndex = 0;
			// Before Init, _numberList is null and nothing is set up.
			if (_numberList != null)
			{
				for (int i = 0; i < _numberList.Count; ++i)
				{
					// The last match wins. If no value equals unitInt, index 0 is highlighted.
					if (_numberList[i] == unitInt)
					{
						beforeIndex = i;
					}
				}

				for (int i = 0; i < _numberList.Count; ++i)
				{

					GameObject plateObject = _plateList[i];
					

					TourPopupListDialogPlate plateClass = plateObject.GetComponent<TourPopupListDialogPlate>();
					plateClass.SetTextLabel(_stringList[i]);

					//上書きのため一度clearする
					plateObject.GetComponent<UIToggle>().onChange.Clear();
					// OnSelectPlate is bound by name and receives the plate and its list index.
					EventDelegate eventDelegate = new EventDelegate(this, "OnSelectPlate");
					eventDelegate.parameters[0].value = plateObject; //自分に渡す。
					eventDelegate.parameters[1].value = i; //選択状態をインデックスで判断するため、indexを渡す
					plateObject.GetComponent<UIToggle>().onChange.Add(eventDelegate);


					//以前の選択indexと同じなら、色を変える
					if (i == beforeIndex)
					{
						if (plateClass != null)
							plateClass.SetColor(_emphaColor);

						// _selectIndex is set only here and in OnSelectPlate. Without a match it
						// stays at index 0.
						_selectIndex = i;
					}
					else
					{
						if (plateClass != null)
							plateClass.SetColor(Color.white);
					}
				}
			}
		}

		/// <summary>
		/// 絞込みの、候補一覧のPLATEが押された時のコールバック
		/// </summary>
		/// <param name="plateObject"></param>
		/// <param name="selectIndex"></param>
		void OnSelectPlate(GameObject plateObject, int selectIndex) 
		{
			TourPopupListDialogPlate plateClass = plateObject.GetComponent<TourPopupListDialogPlate>();
			UIToggle toggleComponent = plateObject.GetComponent<UIToggle>();

			if (toggleComponent.value)
			{
				plateClass.SetColor(_emphaColor);
				// Only a toggle turning on changes the selection. Turning off just resets the
				// colour.
				_selectIndex = selectIndex;
			}
			else
			{
				plateClass.SetColor(Color.white);
			}
		}

		/// <summary>
		/// 絞込み設定を決定する
		/// </summary>
		public void OnDecidePopup() 
		{
			if (_callback != null)
			{

				//_selectIndexはいくつを選択しても、
				//0 ～ _numberList.Count-1 を返す
				_callback(_selectButtonIndex,_numberList[_selectIndex]);
			}

		}

	}
}
