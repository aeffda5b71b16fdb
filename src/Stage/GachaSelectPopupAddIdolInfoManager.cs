/*
 * Builds three info entries from a template into a scroll view grid, lays them out and wires a
 * two-tab switch button. The first tab calls ChangeTabEvolvePrev and the second calls
 * ChangeTabEvolveAfter; each switches every entry to the Prev or After display. CreateObj must run
 * before either tab handler, since _objList is null until then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class GachaSelectPopupAddIdolInfoManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject		_addIdolInfoObjOrigin;

		[SerializeField]
		private UIScrollView	_scrollView;

		[SerializeField]
		private SwitchButton	_switchButton;

		private List<GachaSelectPopupAddIdolInfoObj> _objList;

		void Awake()
		{
			// あらかじめ作っておくと表示が壊れるので、非アクティブにして隠しておく
			_addIdolInfoObjOrigin.transform.parent.gameObject.SetActive( false );
		}

		public void CreateObj( GachaSelectIdolLoader idolLoader )
		{
			// The number of entries is fixed at three.
			const int idolInfoCount = 3;

			_objList = new List<GachaSelectPopupAddIdolInfoObj>( idolInfoCount );

			for( int gachaIdx = 0; gachaIdx < idolInfoCount; ++gachaIdx )
			{
				GachaSelectPopupAddIdolInfoObj addIdolInfoObj = NGUITools.AddChild( _scrollView.gameObject, _addIdolInfoObjOrigin.gameObject ).GetComponent<GachaSelectPopupAddIdolInfoObj>();

				_objList.Add( addIdolInfoObj );
			}

			UIGrid uiGrid = _scrollView.GetComponent<UIGrid>();
			UIPanel uiPanel = _scrollView.GetComponent<UIPanel>();

			// Updateされてスクロールしないように有効化して再Reposition
			_scrollView.enabled = true;
			uiGrid.enabled = true;
			// The grid is enabled before Reposition, which then arranges the newly added children.
			uiGrid.Reposition();

			// スクロールの初期位置を調整
			_scrollView.ResetPosition();
			// The panel position and clip offset are reset to zero so that scrolling starts from
			// the panel origin.
			uiPanel.transform.localPosition = new Vector2( 0.0f, 0.0f );

			// Clip矩形を自動調整
			uiPanel.clipOffset = new Vector2( 0.0f, 0.0f );

			// イベントボタンを作って、説明文を入れ込んで参照先変えてあげる
			_switchButton.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Gacha0038 ));
			_switchButton.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Gacha0039 ));

			// 呼び出すのは参照先を変更するメソッドを呼び出す.
			_switchButton.SetCallbackFunc( 0, new EventDelegate( this, "ChangeTabEvolvePrev" ) );
			_switchButton.SetCallbackFunc( 1, new EventDelegate( this, "ChangeTabEvolveAfter" ) );
			
			// 進化前はもう押した状態にしとく
			_switchButton.SetEnable( true );
		}

		private void ChangeTabEvolvePrev()
		{
			for ( int objCount = 0 ; objCount < _objList.Count ; ++objCount )
			{
				GachaSelectPopupAddIdolInfoObj addIdolObj = _objList[objCount];
				addIdolObj.Change( GachaSelectPopupAddIdolInfoObj.EvolveType.Prev );
			}
		}

		private void ChangeTabEvolveAfter()
		{
			for ( int objCount = 0 ; objCount < _objList.Count ; ++objCount )
			{
				GachaSelectPopupAddIdolInfoObj addIdolObj = _objList[objCount];
				addIdolObj.Change( GachaSelectPopupAddIdolInfoObj.EvolveType.After );
			}
		}
	}
}
