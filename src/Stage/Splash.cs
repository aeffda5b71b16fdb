/*
 * Shows a splash label that fades in over 60 frames, stays opaque for 120, fades out over 60, then
 * switches to the Title view, and a click switches at once. Start rejects emulators, loads local
 * data to apply the screen orientation, creates the label under _textParent with alpha 0 and
 * starts the scene fade. Update then drives the alpha from a frame counter.
 */
using UnityEngine;

namespace Stage
{
	public class Splash : ViewBase
	{
		private const int FRAME_IN = 60;
		private const int FRAME_WAIT = 120;
		private const int FRAME_OUT = 60;

		[SerializeField]
		private GameObject _prefabText;

		[SerializeField]
		private GameObject _textParent;

		private UILabel _text;
		private int _frame;

		void Awake()
		{
		}

		void Start()
		{
			// エミュレーターでの実行を弾く
			if (Cute.Toolbox.DeviceManager.isEmulator())
			{
				Application.Quit();
			}

			// 向きの設定
			SingletonMonoBehaviour<LocalData>.instance.Load();
			SingletonMonoBehaviour<LocalData>.instance.option.SetScreenDirectionWithLoad();

			// インスタンス生成
			var instance = GameObject.Instantiate(_prefabText) as GameObject;
			_text = instance.GetComponent<UILabel>();

			// 座標
			_text.gameObject.transform.parent = _textParent.gameObject.transform;
			_text.gameObject.transform.localScale = Vector3.one;
			_text.alpha = 0;

			// 画面切替
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		/**
		 * 初回ロード終了時に呼ばれる
		 */
		override public void FinishLoad()
		{
			// なにもしない
		}

		/**
		 * フェードイン終了時に呼ばれる
		 */
		override public void StartViewProcess()
		{
			//なにもしない
		}

		// Update is called once per frame
		void Update()
		{
			_frame++;

			if (_frame <= FRAME_IN)
			{
				// FadeIn
				float alpha = (float)_frame / FRAME_IN;
				_text.alpha = alpha;
			}
			else if (_frame <= (FRAME_IN + FRAME_WAIT))
			{
				// Wait
				float alpha = 1.0f;
				_text.alpha = alpha;
			}
			else if (_frame <= (FRAME_IN + FRAME_WAIT + FRAME_OUT))
			{
				// FadeOut
				float alpha = 1.0f - (float)(_frame - FRAME_IN - FRAME_WAIT) / FRAME_OUT;
				_text.alpha = alpha;
			}
			else
			{
				// From frame 241 on, every Update calls this.
				OnFinishTween();
			}
		}

		public void OnClick()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Title, false);
		}

		public void OnFinishTween()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Title, false);
		}
	}
}
