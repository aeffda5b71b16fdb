/*
 * Shows a row of indicator sprites with one marked as on and the rest off. Init sets the starting
 * mark once, the selectIndex setter moves it, and SetActive shows or hides the whole row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ライブセレクトパーティインジケータクラス。
	/// </summary>
	public class LiveSelectPartyIndicators : MonoBehaviour 
	{
		private const string ON_IMAGE = "icon_indicator_01_on";
		private const string OFF_IMAGE = "icon_indicator_01_off";

		[SerializeField]private List<UISprite> _iconList;

		private int _selectIndex = 0;

		private bool _isInit = false;

		public int selectIndex
		{
			get
			{
				return _selectIndex;
			}
			set
			{
				// With no icons the setter does nothing, and the stored index stays as it was.
				if ( _iconList == null || _iconList.Count == 0 )
				{
					return;
				}
				int preSelectIndex = _selectIndex;

				//prevのindexをOffに
				NGUISurpport.ChangeSprite( _iconList[preSelectIndex], OFF_IMAGE );

				// Wraps the value, for example 5 icons and value 7 give index 2. A negative value
				// keeps a negative remainder, so values must be non-negative.
				int index = value % _iconList.Count;

				//該当indexをonに
				NGUISurpport.ChangeSprite( _iconList[index], ON_IMAGE );

				_selectIndex = index;
			}
		}

		/// <summary>
		/// Init the specified startIndex.
		/// </summary>
		/// <param name="startIndex">Start index.</param>
		public void Init( int startIndex = 0 )
		{
			// Runs only once; later calls are ignored, even with a different startIndex.
			if ( _isInit == true )
			{
				return;
			}
			_isInit = true;

			_selectIndex = startIndex;

			for ( int i = 0; i < _iconList.Count; i++ )
			{
				if ( i == _selectIndex )
				{
					NGUISurpport.ChangeSprite( _iconList[i], ON_IMAGE );
				}
				else
				{
					NGUISurpport.ChangeSprite( _iconList[i], OFF_IMAGE );
				}
			}
		}

		/// <summary>
		/// SetActive the specified enable.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void SetActive( bool enable )
		{
			// Toggles each icon's GameObject without changing which one is on.
			for ( int i = 0; i < _iconList.Count; i++ )
			{
				_iconList[i].gameObject.SetActive( enable );
			}
		}
	}
}
