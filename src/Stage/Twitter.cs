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
			// The same fixed path is used by Capture and Show, so a new capture replaces the old
			// one.
			string filePath = Application.temporaryCachePath + "/" + SocialDefine.SCREEN_SHOT_FILENAME;
			if( File.Exists( filePath ) == true ) {
				// The old file is removed first so that Show, which waits for the file to exist,
				// cannot use an old image.
				File.Delete(filePath);
				while(File.Exists(filePath)) {
					yield return null;
				}
			}
			RenderTexture rt = new RenderTexture(w, h, 0);
			SingletonMonoBehaviour<SceneManager>.instance.mainCamera.targetTexture = rt;
			Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
			// Pixels are read from the region given by x and y, sized to the render texture's w by
			// h.
			tex.ReadPixels(new Rect(x, y, rt.width, rt.height), 0, 0);
			byte[] bytes = tex.EncodeToPNG(); 
			SingletonMonoBehaviour<SceneManager>.instance.mainCamera.targetTexture = null;
			
			File.WriteAllBytes(filePath, bytes);
			yield return null;
		}

		/// <summary>
		/// Twitter共有
		/// </summary>
		public static IEnumerator Show(string text, string link, string tags)
		{
			// Waits a frame before checking for the file, then waits until Capture has written it.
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
