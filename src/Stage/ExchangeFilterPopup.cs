/*
 * Keeps the filter type chosen in a radio-button popup, starting from the value saved in TempData;
 * OnChangeType changes only this local choice.
 */
using UnityEngine;

namespace Stage
{
	public class ExchangeFilterPopup : MonoBehaviour
	{
		[SerializeField] RadioButton _radioButton;

		ExchangeDefine.eFilterType _filterType = ExchangeDefine.eFilterType.All;

		public ExchangeDefine.eFilterType filterType
		{
			get
			{
				return _filterType;
			}
		}

		public void Init()
		{
			_filterType = SingletonMonoBehaviour<TempData>.instance.exchangeTempData.filterType;

			_radioButton.SetCallback(OnChangeType);
			_radioButton.Init((int)_filterType);
			_radioButton.selectIndex = (int)_filterType;
		}

		public void OnChangeType(int index)
		{
			_filterType = (ExchangeDefine.eFilterType)index;
		}

		/// <summary>
		/// Drops an unsaved choice by reloading the saved filter type and reselecting it.
		/// </summary>
		public void CurrentFilterType()
		{
			_filterType = SingletonMonoBehaviour<TempData>.instance.exchangeTempData.filterType;
			_radioButton.selectIndex = (int)_filterType;
		}
	}
}
