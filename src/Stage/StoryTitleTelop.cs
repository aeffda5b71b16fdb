/*
 * Shows a story title texture that fades in while a screen blur grows from zero to its configured
 * size, waits for a touch, then fades out with the blur shrinking before calling the callback.
 * Setup must run before PlayFadeIn. PlayFadeIn registers the touch handler, which starts
 * PlayFadeOut only once the fade-in tween has finished. On GPU levels 1 and 2, PlayFadeIn does not
 * turn the blur on.
 */
using System;
using UnityEngine;

namespace Stage
{
	public class StoryTitleTelop : MonoBehaviour
	{
		[SerializeField]
		private UITexture _telopTexture;

		[SerializeField]
		private UnityStandardAssets.ImageEffects.BlurOptimized _blur;

		[SerializeField]
		private TweenAlpha _tweenAlpha;

		private float _stepBlurSize;
		private float _toBlurSize;
		private Action _callback;
		private bool _enableBlur = true;
		private bool _fadeInEnd;

		public StoryTitleTelop()
			: base()
		{
		}

		private void Start()
		{
			var level = Cute.QualityManager.GetGPUQualityLevel();
			if (level == Cute.QualityManager.GPUQualityLevel.Level_1 ||
				level == Cute.QualityManager.GPUQualityLevel.Level_2)
			{
				_enableBlur = false;
			}
		}

		private void OnDestroy()
		{
			if (_telopTexture != null && _telopTexture.mainTexture != null)
			{
				// Releases the texture that Setup loaded when this object goes away.
				Resources.UnloadAsset(_telopTexture.mainTexture);
			}
		}

		// ブラーアニメーション
		private void Update()
		{
			if (_blur.enabled)
			{
				// ブラームービー
				if (_blur.blurSize != _toBlurSize)
				{
					_blur.blurSize += _stepBlurSize;
				}
			}
		}

		public void Setup(ref string telopPath, Action callback)
		{
			var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(telopPath, true, false) as Texture2D;
			_telopTexture.mainTexture = texture;
			_telopTexture.width = ResourcesManager.calcTextureSize(texture.width);
			_telopTexture.height = ResourcesManager.calcTextureSize(texture.height);

			_callback = callback;
		}

		// 画面のクリックイベント
		public bool OnTouchDelegate()
		{
			if (_fadeInEnd)
			{
				_fadeInEnd = false;
				PlayFadeOut();
			}

			return true;
		}

		public void CutOffBlur()
		{
			var level = Cute.QualityManager.GetGPUQualityLevel();
			// Only Level_4 keeps the blur running.
			if (level != Cute.QualityManager.GPUQualityLevel.Level_4)
			{
				_blur.enabled = false;
			}
		}

		// フェードインを再生
		public void PlayFadeIn()
		{
			// クリック判定を登録
			Story.Manager.Instance.SetTouchDelegate(new Story.TouchDelegate(OnTouchDelegate));

			// テロップアルファブレンド
			_tweenAlpha.PlayForward();
			_tweenAlpha.SetOnFinished(new EventDelegate.Callback(()=> {
				_fadeInEnd = true;
				_blur.blurSize = _toBlurSize;// 小数点の誤差でブラーが残る可能性があるので
			}));

			// ブラー設定
			if (_enableBlur)
			{
				_blur.enabled = true;
			}
			_toBlurSize = _blur.blurSize;
			_blur.blurSize = 0;
			// Spreads the blur over the tween at about 30 Updates a second: a size of 3 with a 0.5
			// s tween gives 0.2 per frame, reaching 3 after 15 frames.
			_stepBlurSize =  _toBlurSize / (30.0f * _tweenAlpha.duration);
		}

		// フェードアウトを再生
		public void PlayFadeOut()
		{
			// テロップアルファブレンド
			_tweenAlpha.PlayReverse();
			_tweenAlpha.SetOnFinished(new EventDelegate.Callback(()=> {
				Story.Manager.Instance.RemoveTouchDelegate(new Story.TouchDelegate(OnTouchDelegate));
				_callback();
				_blur.enabled = false;
			}));

			// ブラー設定
			_toBlurSize = 0;
			// Reversing the step makes Update shrink the blur back toward the new target of 0.
			_stepBlurSize *= -1;
		}
	}
}
