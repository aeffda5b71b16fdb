/*
 * Shares text, optionally with an image file, to Twitter on Android. The first SNSShare object to
 * wake up becomes a scene singleton stored in snsShare, any later one is destroyed, and Awake
 * caches the Unity activity that the share path needs. TwitterShare and TwitterShareWithImage
 * build the message from text, a URL and comma-separated tags. They then check whether the Twitter
 * app is installed. If it is, a coroutine sends a SEND intent to the app through a chooser;
 * otherwise the text opens as a web tweet URL.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using Stage;

public delegate void SNSShareDelegate();

/// <summary>
/// Twitter/Facebook共有用のクラス.
/// </summary>
public class SNSShare : MonoBehaviour
{

	/// <summary>
	/// The snsShare.
	/// </summary>
	public static GameObject snsShare = null;

	//AndroidのSNS連携に必要な情報.
	private static AndroidJavaObject t_unityPlayer;				//UnityPlayerを取得する.
	/// <summary>
	/// Set in AwakeTwitter from UnityPlayer.currentActivity and used both for the installed-app
	/// check and to start the share activity.
	/// </summary>
	private static AndroidJavaObject t_currentActivity;			//currentActivityを取得する.

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static SNSShare GetInstance ()
	{
		// Depends on Awake having stored snsShare, and returns the component of the first instance
		// only.
		SNSShare script = snsShare.GetComponent<SNSShare> ();
		return script;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		if (snsShare == null) {
			snsShare = this.gameObject;
		} else {
			// Returning here keeps a duplicate from replacing the cached activity objects.
			Destroy (this.gameObject);
			return;
		}

		AwakeTwitter ();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// SNS共有画像のファイルを待って、取得できたらコールバック実行.
	/// </summary>
	IEnumerator ExecuteImageShare (SNSShareDelegate action, string filePath)
	{
		// Polls once per frame with no time limit, so the callback runs only once the file exists.
		while (!File.Exists (filePath)) {
			yield return null;
		}
		action ();
	}

	/// <summary>
	/// 初期化とか.
	/// </summary>
	void AwakeTwitter ()
	{
		t_unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		t_currentActivity = t_unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
	}

	/// <summary>
	/// ポストするためのＵＲＬをセットする.
	/// </summary>
	/// <returns>The URL.</returns>
	/// <param name="text">Text.</param>
	/// <param name="url">URL.</param>
	/// <param name="tags">Tags.</param>
	static string twitterUrl (string text, string url, string tags)
	{
		string textEscaped = text;
		string urlEscaped = url;
		string tagsEscaped = tags;

		return "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (textEscaped) + "&url=" + WWW.EscapeURL (urlEscaped) + "&hashtags=" + WWW.EscapeURL (tagsEscaped);
	}


	/// <summary>
	/// テキストを変換
	/// </summary>
	string textFormatting (string text, string url, string tags)
	{
		// Example: text "Hi", url "u" and tags "a,,b" give "Hi u #a #b"; empty tag entries are
		// dropped.
		if (!string.IsNullOrEmpty (url)) {
			text = text + " " + url;
		}

		if (!string.IsNullOrEmpty (tags)) {
			string[] aryTags = tags.Split (new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string tmpStr in aryTags) {
				text = text + " #" + tmpStr;
			}
		}

		return text;
	}

	/// <summary>
	/// Androidネイティブ共有.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="filename">Filename.</param>
	void PostTweetWithImageAndroidNative (string text, string filename)
	{
		//１４０文字以上投稿OKがあるが　基本的に１４０文字以下で投稿を行う.
		if (string.IsNullOrEmpty (text) || text.Length > 140) {
			// The check applies to the whole formatted text, URL and hashtags included, and an
			// empty or over-long text returns without sharing or any feedback.
			return;
		}

		// Without the app, only the text goes to the web URL; any image file is not attached.
		if (AndroidBinding.CheckInstalledPackage (t_currentActivity, "com.twitter.android")) {
			if (filename == null) {
				StartCoroutine (coPostTweetWithImageAndroidNative (text, null));
			} else {
				StartCoroutine (coPostTweetWithImageAndroidNative (text, filename));
			}
		} else {
			//Twitter Androidアプリの未導入を検出.
			Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (text));
		}
	}

	/// <summary>
	/// Androidネイティブ共有.非同期.
	/// </summary>
	/// <returns>The post tweet with image android native.</returns>
	/// <param name="message">Message.</param>
	/// <param name="imagePath">Image path.</param>
	IEnumerator coPostTweetWithImageAndroidNative (string message, string imagePath)
	{
		yield return 0;			//1フレーム待つ（Twitterアプリが立ちあがった後に画面へ戻ってくるとUnityのアプリが落ちることがある為）
		using (var intent = new AndroidJavaObject ("android.content.Intent")) {
			// These Java setters return the intent itself, and the returned objects are not used.
			intent.Call<AndroidJavaObject> ("setAction", "android.intent.action.SEND");
			intent.Call<AndroidJavaObject> ("setPackage", "com.twitter.android");
			intent.Call<AndroidJavaObject> ("setType", "text/plain");
		
			if (message != null) {
				intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.TEXT", message);
			}
			// The path is wrapped in a java.io.File and converted with Uri.fromFile, so it must be
			// a local file path readable by the receiving app.
			if (imagePath != null) {
				var uri = new AndroidJavaClass ("android.net.Uri");
				var file = new AndroidJavaObject ("java.io.File", imagePath);
				intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.STREAM", uri.CallStatic<AndroidJavaObject> ("fromFile", file));
			}
			
			var chooser = intent.CallStatic<AndroidJavaObject> ("createChooser", intent, "");
			chooser.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", intent);
		
			// The chooser, not the raw intent, is started, with an empty title.
			t_currentActivity.Call ("startActivity", chooser);
		}
	}


	/// <summary>
	/// Twitter.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="url">URL.</param>
	/// <param name="tags">Tags.</param>
	public void TwitterShare (string text, string url, string tags)
	{
		// A null filename means no STREAM extra is added.
		PostTweetWithImageAndroidNative (textFormatting (text, url, tags), null);
	}

	/// <summary>
	/// Twitter.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="url">URL.</param>
	/// <param name="tags">Tags.</param>
	public void TwitterShareWithImage (string text, string url, string tags, string filename)
	{
		PostTweetWithImageAndroidNative (textFormatting (text, url, tags), filename);
	}
}
