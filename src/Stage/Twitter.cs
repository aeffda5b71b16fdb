/*
 * Captures a region of the main camera's view into a PNG in the temporary cache path, then hands
 * that file to SNSShare for a Twitter share. The two coroutines meet only through the file:
 * Capture removes any old copy before writing, and Show proceeds only once the file exists.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;

namespace Stage
{
	/// <summary>
	/// Twitter用のクラス
	/// </summary>
	public class Twitter
	{
		/// <summary>
		/// 指定した情報のスクリーンショットを撮る
		/// </summary>
		public static IEnumerator Capture(int x, int y, int w, int h)
		{
			string filePath = Application.temporaryCachePath + "/" + SocialDefine.SCREEN_SHOT_FILENAME;
			if( File.Exists( filePath ) == true ) {
				File.Delete(filePath);
				// Waits until the deletion is visible, so the file's existence can mean the new
				// capture.
				while(File.Exists(filePath)) {
					yield return null;
				}
			}
			// Waiting for the end of the frame lets the frame finish rendering before the camera
			// is drawn off-screen.
			yield return new WaitForEndOfFrame();
			RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);
			SingletonMonoBehaviour<SceneManager>.instance.mainCamera.targetTexture = rt;
			SingletonMonoBehaviour<SceneManager>.instance.mainCamera.Render();
			RenderTexture prevActive = RenderTexture.active;
			RenderTexture.active = rt;
			Texture2D tex = new Texture2D(w, h, TextureFormat.RGB24, false);
			// The camera draws the whole screen into rt, and the w by h region at x and y (screen
			// pixels) is read from it.
			tex.ReadPixels(new Rect(x, y, w, h), 0, 0);
			RenderTexture.active = prevActive;
			byte[] bytes = tex.EncodeToPNG(); 
			// Clearing targetTexture sends the camera's output back to the screen.
			SingletonMonoBehaviour<SceneManager>.instance.mainCamera.targetTexture = null;
			
			File.WriteAllBytes(filePath, bytes);
			yield return null;
		}

		/// <summary>
		/// Twitter共有
		/// </summary>
		public static IEnumerator Show(string text, string link, string tags)
		{
			yield return null;

			//Captureが非同期な為、ファイルが作成されたかチェックする.
			string filePath = Application.temporaryCachePath + "/" + SocialDefine.SCREEN_SHOT_FILENAME;
			while(!File.Exists(filePath)) {
				yield return null;
			}

			SocialDefine.eSnsType type = SocialDefine.eSnsType.Twitter;
			switch( type )
			{
			case SocialDefine.eSnsType.Twitter:
				SNSShare.GetInstance().TwitterShareWithImage(text, link, tags, filePath);
				break;
			}
		}
	}
}
