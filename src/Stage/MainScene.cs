/*
 * Entry scene. Awake caps the frame rate at 30, and Start registers the scene with SceneManager
 * and then moves to the next view.
 */
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// メインシーン
	/// </summary>
	public class MainScene : SceneBase 
	{
		void Awake()
		{
			// FPSを制御
			Application.targetFrameRate = 30;
		}
		
		public override void Start()
		{
			// Base setup runs before the scene is registered.
			base.Start();
			
			// Registered before Next is called.
			SingletonMonoBehaviour<SceneManager>.instance.SetSceneBase(this);
			
			// 次の画面に遷移
			SingletonMonoBehaviour<SceneManager>.instance.Next();
		}
		
		// 初期処理
		public override void InitScene(StageSceneDefine.eViewId viewId)
		{
			
		}
		
		// view更新処理
		public override void ChangeView(StageSceneDefine.eViewId viewId)
		{
			// View changes are handled entirely by the base class.
			base.ChangeView(viewId);
		}
	}
}
