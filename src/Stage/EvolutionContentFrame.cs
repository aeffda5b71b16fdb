using UnityEngine;

namespace Stage{
	/// <summary>
	/// Evolution content frame.
	/// 進化の画像
	/// </summary>
	public class EvolutionContentFrame : MonoBehaviour {

		/// <summary>
		/// 押せるか押せないかの画像に変更する
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetTouchStatus(bool flag){
			// White marks the frame as tappable and grey as blocked; the UISprite is looked up on
			// every call.
			if (flag) 
			{
				UISprite sprite = GetComponent<UISprite> ();
				sprite.color = Color.white;
			} 
			else 
			{
				UISprite sprite = GetComponent<UISprite> ();
				sprite.color = Color.gray;
			}
		}
	}
}
