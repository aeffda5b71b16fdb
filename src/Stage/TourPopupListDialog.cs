/*
 * Shows a scrolling list of levels for picking either a minimum or a maximum filter value. Init
 * creates one plate per entry in the full value list, and that plate count then stays fixed.
 * OpenSettingPlatePopup filters the values by filter type and bound, labels the first plates with
 * the results, highlights the current setting and hides the plates left over. OnSelectPlate
 * records the chosen index as toggles change, and OnDecidePopup passes the matching value to the
 * caller's callback. ResetPosition, run once the dialog is open, turns on the current toggle and
 * turns off the previous one half a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ツアー絞込みダイアログクラス
	/// </summary>
	public class TourPopupListDialog : MonoBehaviour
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
		/// Receives the value picked from the filtered candidate list, not its index.
		/// </summary>
		private System.Action<int> _callback = null;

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
		/// 設定候補
		/// </summary>
		private List<string> _stringCapableList = new List<string>();

		/// <summary>
		/// 設定候補の値
		/// </summary>
		private List<int> _numberCapableList = new List<int>();

		/// <summary>
		/// 生成したプレート
		/// </summary>
		private List<GameObject> _plateList = new List<GameObject>();

		/// <summary>
		/// 選択しているindex
		/// </summary>
		private int _selectIndex = 0;

		/// <summary>
		/// 選択前index
		/// </summary>
		private int _beforeSelectIndex = 0;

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

		/// <summary>
		/// The toggle of the previously selected plate, held so SecondAfterOpening can switch it
		/// off.
		/// </summary>
		private UIToggle _uiToggle = null; // トグルオブジェクト

		/// <summary>
		/// The lists are kept by reference. stringList must be at least as long as numberList.
		/// Calling Init again adds another full set of plates.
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
		/// ポップアップを開く前にセットアップ
		/// </summary>
		public void BeforeOpening()
		{
			// Plates hidden by the last open are shown again, so the filter can pick its own
			// visible set.
			for (int i = 0; i < _plateList.Count; ++i)
			{
				GameObject plate = _plateList[i];
				plate.SetActive(true);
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
					// The current toggle is switched on now, and the previous one is switched off
					// by a timer. Only active plates are touched.
					if (i == _selectIndex)
					{
						uiToggle.value = true;
					}
					else if (i == _beforeSelectIndex)
					{
						_uiToggle = uiToggle;
						NGUISurpport.Timer(this, 0.5f, SecondAfterOpening);
					}
				}
			}

			// Remembered so the next ResetPosition can switch this plate off.
			_beforeSelectIndex = _selectIndex;

			_scrolView.ResetPosition();
		}

		private void SecondAfterOpening()
		{
			// 以前選択していたトグルをoffにするため、一時的に未選択を許可する

			_uiToggle.optionCanBeNone = true;

			// optionCanBeNone is turned back off right away, so the group again cannot be left
			// with nothing selected.
			_uiToggle.value = false;

			_uiToggle.optionCanBeNone = false;
		}
		/// <summary>
		/// 絞込み最大、最低を指定し、ダイアログを開く
		/// </summary>
		public void OpenSettingPlatePopup(int settingLevel, eSettingType type, int minMaxLevel, System.Action<int> callback)
		{
			_callback = callback;
			BeforeOpening();

			//おおもとの値リストから候補を取り出す。
			_stringCapableList.Clear();
			_numberCapableList.Clear();

			int beforeIndex = 0;
			if (type == eSettingType.Min)
			{
				// For Min, 0 is replaced by 30 and values at or below the bound are kept. For
				// example, values 0, 5, 10, 40 with bound 20 keep 0, 5, 10.
				if (minMaxLevel == 0)
				{
					minMaxLevel = 30;
				}

				for (int i = 0; i < _numberList.Count; ++i)
				{
					if (_numberList[i] <= minMaxLevel )
					{
						_numberCapableList.Add(_numberList[i]);
						_stringCapableList.Add(_stringList[i]);
					}
				}
			}
			else
			{
				// For Max, 0 is replaced by 5, and 0 is always kept along with values at or above
				// the bound. Values 0, 5, 10, 40 with bound 10 keep 0, 10, 40.
				if (minMaxLevel == 0)
				{
					minMaxLevel = 5;
				}

				for (int i = 0; i < _numberList.Count; ++i)
				{
					if (_numberList[i] == 0 )
					{
						_numberCapableList.Add(_numberList[i]);
						_stringCapableList.Add(_stringList[i]);
					}
					else if (_numberList[i] >= minMaxLevel )
					{
						_numberCapableList.Add(_numberList[i]);
						_stringCapableList.Add(_stringList[i]);
					}
				}
			}


			// The last match wins. If nothing matches, the first candidate is selected.
			for (int i = 0; i < _numberCapableList.Count; ++i)
			{
				if (_numberCapableList[i] == settingLevel)
				{
					beforeIndex = i;
				}
			}

			int existArea = _plateList.Count;
			//利用できる数分ループする
			for (int i = 0; i < _numberCapableList.Count; ++i)
			{

				// Candidates come from _numberList, so there are never more of them than plates.
				GameObject plateObject = _plateList[i];

				TourPopupListDialogPlate plateClass = plateObject.GetComponent<TourPopupListDialogPlate>();
				plateClass.SetTextLabel(_stringCapableList[i]);

				//上書きのため一度clearする
				plateObject.GetComponent<UIToggle>().onChange.Clear();
				// OnSelectPlate is bound by name and receives the plate and its candidate index.
				EventDelegate eventDelegate = new EventDelegate(this, "OnSelectPlate");
				eventDelegate.parameters[0].value = plateObject; //自分に渡す。
				eventDelegate.parameters[1].value = i; //選択状態をインデックスで判断するため、indexを渡す
				plateObject.GetComponent<UIToggle>().onChange.Add(eventDelegate);


				//以前の選択indexと同じなら、色を変える
				if (i == beforeIndex)
				{
					if (plateClass != null)
						plateClass.SetColor(_emphaColor);

					_selectIndex = i;
				}
				else
				{
					if (plateClass != null)
						plateClass.SetColor(Color.white);
				}
			}

			//候補より余ったプレートは非表示にする
			if (existArea > _numberCapableList.Count)
			{
				for (int i = _numberCapableList.Count; i < existArea; ++i)
				{
					_plateList[i].SetActive(false);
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
				// The index is remembered so ResetPosition switches this plate off on the next
				// open.
				_beforeSelectIndex = _selectIndex;

				//_selectIndexはいくつを選択しても、
				//0 ～ _numberCapableList.Count-1 を返す
				_callback(_numberCapableList[_selectIndex]);
			}

		}

	}
}
