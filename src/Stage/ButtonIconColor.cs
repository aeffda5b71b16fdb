using UnityEngine;
using Stage;

namespace Stage
{
	/// <summary>
	/// Icon color and disabled color.
	/// </summary>
	public class ButtonIconColor : MonoBehaviour {

		[SerializeField]
		private UISprite _spriteButton;

		[SerializeField]
		private UISprite _spriteIcon;
		
		/// <summary>
		/// Copied every frame, so the icon follows the button's colour, including its disabled
		/// tint.
		/// </summary>
		private void Update() 
		{
			_spriteIcon.color = _spriteButton.color;
		}
	}
}
