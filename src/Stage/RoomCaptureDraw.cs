/*
 * Grabs the current screen into a texture and shows it on a UI texture. Init allocates a
 * screen-sized RGB texture, which IsInit then reports, and Capture copies the screen pixels into
 * it. The object starts hidden, and Capture needs Init to have run first.
 */
using UnityEngine;

namespace Stage
{
	public class RoomCaptureDraw : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private UITexture _uiTexture;

		private Texture2D _texture;

		public UITexture uiTexture{ get{ return _uiTexture; } }

		void Awake()
		{
			gameObject.SetActive( false );
		}

		public bool IsInit()
		{
			return _texture != null;
		}

		public void Init()
		{
			//==================================
			// スクリーンショット;
			//==================================
			int width = Screen.width;
			int height = Screen.height;

			_texture = new Texture2D( width , height , TextureFormat.RGB24, false);
		}

		public void Capture()
		{
			// With no active render texture, ReadPixels reads from the screen.
			RenderTexture.active = null;
			_texture.ReadPixels( new Rect( 0,0 , _texture.width , _texture.height ) , 0 , 0 );
			_texture.Apply();

			_uiTexture.mainTexture = _texture;
		}
	}
}
