using UnityEngine;

namespace Stage{
	/// <summary>
	/// 전환 버튼의 부품.
	/// </summary>
	public class GachaRateSwitchButtonParts: MonoBehaviour {
		[SerializeField] private GachaRateSwitchButton _switchButton;	//!< 전환 버튼.
		[SerializeField] private UISprite _onImage;						//!< On 이미지.

		private int _tag;			//!< 태그

		/// <summary>
		/// 태그 설정.
		/// </summary>
		public void SetTag( int tag ){
			this._tag = tag;
		}

		/// <summary>
		/// On 상태 결정.
		/// </summary>
		/// <param name="isActive">액티브 상태인가.</param>
		public void SetState( bool isActive ){
			this._onImage.gameObject.SetActive( isActive );
		}

		/// <summary>
		/// 탭한 경우.
		/// </summary>
		void OnPress( bool isPress ){
			// Fires on press down, not on release, and is ignored on release.
			if( isPress ){
				this._switchButton.OnClick( this._tag );
			}
		}
	}
}
