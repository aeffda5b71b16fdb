/*
 * Switches a popup between a normal filter panel and an idol filter panel, starting from the saved
 * filter type, and reports the limit type and category from whichever panel is active. Init must
 * run before any getter is used.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 絞り込み用ポップアップ.
	/// </summary>
	public class PresentFilterPopupDialog : MonoBehaviour
	{
		/// <summary>
		/// _isNormalFilter follows the live switch. _isNormalFilterBase keeps the committed mode,
		/// which is set in Init and UpdateBaseInfo and read through isNormalFilter.
		/// </summary>
		private bool	_isNormalFilter		= false;
		private bool	_isNormalFilterBase = false;


		[SerializeField]
		private PresentFilterNormal _rootNormal;

		[SerializeField]
		private PresentFilterIdol _rootIdol;

		[SerializeField]
		private SwitchButton2 _filterSwitchButton;


		// Use this for initialization
		public void Init()
		{
			LocalData.PresentFilterData filterData = SingletonMonoBehaviour<LocalData>.instance.presentFilterData;

			_filterSwitchButton.gameObject.SetActive(true);
			_filterSwitchButton.Init();
			_filterSwitchButton.SetCallback( OnPushSwitchButton );

			// Any saved type other than Idol opens the normal panel.
			if( filterData.filterType == LocalData.PresentFilterType.Idol )
			{
				SetNormalFilter(false);
			}
			else
			{
				SetNormalFilter(true);
			}

			_isNormalFilterBase = _isNormalFilter;

			_rootNormal.Init();
			_rootIdol.Init();
		}

		public bool isNormalFilter { get { return _isNormalFilterBase; } }

		void SetNormalFilter( bool isNormal )
		{
			if( isNormal )
			{
				// 0:通常、1:アイドル
				_filterSwitchButton.SetButton(0);
				// Called directly so that panel visibility and the flag match the button state.
				OnPushSwitchButton( 0 );
			}
			else
			{
				_filterSwitchButton.SetButton(1);
				OnPushSwitchButton( 1 );
			}
		}

		/// <summary>
		/// スイッチボタンコールバック.
		/// </summary>
		/// <param name="index">光ボタン.</param>
		public void OnPushSwitchButton( int index )
		{
			// Any index other than 0 selects the idol panel.
			if( index == 0 )
			{
				_rootNormal.gameObject.SetActive(true);
				_rootIdol.gameObject.SetActive(false);

				_isNormalFilter = true;
			}
			else
			{
				_rootNormal.gameObject.SetActive(false);
				_rootIdol.gameObject.SetActive(true);

				_isNormalFilter = false;
			}
		}

		public PresentDefine.eLimitType GetLimitType()
		{
			if( _isNormalFilter )
			{
				return _rootNormal.limitType;
			}
			else
			{
				return _rootIdol.limitType;
			}
		}
		/// <summary>
		/// Reads the normal panel even when the idol panel is active, unlike GetFilterCategory.
		/// </summary>
		public PresentDefine.eFilterCategory GetSetFilterCategory()
		{
			return _rootNormal.filterCategory;
		}

		public PresentDefine.eFilterCategory GetFilterCategory()
		{
			if( _isNormalFilter )
			{
				return _rootNormal.filterCategory;
			}
			else
			{
				// The idol panel has no category, so every category passes.
				return PresentDefine.eFilterCategory.All;
			}
		}

		/// <summary>
		/// Always asks the idol panel, whichever panel is shown.
		/// </summary>
		public bool IsFilterOn( PresentDefine.eIdolFilterType type )
		{
			return _rootIdol.IsFilterOn( type );
		}

		public void UpdateBaseInfo()
		{
			_isNormalFilterBase = _isNormalFilter;
		}
	}
}
