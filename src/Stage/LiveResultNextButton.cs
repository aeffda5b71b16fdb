/*
 * Animates a "next" button on the result screen. Init hides the button and caches its position;
 * StartAnimation then makes Update slide it onto that position with a bounce while it fades in,
 * after which its collider is enabled and the registered finish callback fires.
 * PlaySceneOutAnimation fades the button down again with its collider off. The in and out phases
 * share one timer and are driven only from Update, with the in phase checked first, so an out
 * request made during entry waits until entry ends. Init must run before the other methods,
 * because it creates the callback list and caches the transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 次へボタンクラス
	/// </summary>
	public class LiveResultNextButton : MonoBehaviour
	{
		private const float MOVE_ANIME_TIME = 0.4f;
		/// <summary>OK静的テキストID</summary>
		private const StaticText.TextId STATIC_TEXT_BUTTON_OK = StaticText.TextId.Common0006;
		private const float ANIME_TIME = 0.3f;
		private const float BOUNCE_TIME = 0.2f;
		private const float FINISH_ANIME_TIME = ANIME_TIME;

		/// <summary>最終的なボタンのポジション</summary>
		private Vector3 _finishAnimePosition;
		/// <summary>ボタン押下不可</summary>
		private bool _inAnimePlayFlag;
		private bool _outAnimePlayFlag;

		private float _animeTimer;
		private Transform _transform;
		private Vector3 _setPosition;
		private List<EventDelegate> _animeFinishCallbackList;
		private BoxCollider _buttonCollider;
		/// <summary>
		/// Set through the isFinishZeroAlpha setter; it decides which out curve SetOutAnime reads.
		/// </summary>
		private bool _isFinishZeroAlpha;

		/// <summary>InAnimation</summary>
		private AnimationCurve _inAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, -15.0f),
			new Keyframe(0.0f + BOUNCE_TIME, 5.0f),
			new Keyframe(ANIME_TIME, 0.0f)
		);
		/// <summary>
		/// Alpha starts at 0.3, so the button is already faintly visible on the first frame, and it
		/// reaches full opacity at 0.3 s.
		/// </summary>
		private AnimationCurve _inAlphaAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, 0.3f),
			new Keyframe(ANIME_TIME, 1.0f)
		);

		/// <summary>
		/// This curve ends at 0.2, leaving the button dimmed but still visible; the curve below
		/// ends at 0 instead and is used when isFinishZeroAlpha is set.
		/// </summary>
		private AnimationCurve _outAlphaAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, 1.0f),
			new Keyframe(0.0f + BOUNCE_TIME * 0.5f, 0.89f),
			new Keyframe(0.0f + BOUNCE_TIME, 0.45f),
			new Keyframe(0.0f + FINISH_ANIME_TIME, 0.2f)
		);

		private AnimationCurve _outFinishZeroAlphaAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, 1.0f),
			new Keyframe(0.0f + BOUNCE_TIME * 0.5f, 0.89f),
			new Keyframe(0.0f + BOUNCE_TIME, 0.45f),
			new Keyframe(0.0f + FINISH_ANIME_TIME, 0.0f)
		);

		// ボタンオブジェクト
		[SerializeField]
		private StageButton2D _nextButton;

		/// <summary>次へボタンテキスト</summary>
		[SerializeField]
		private UILabel _nextButtonText;
		

		/// <summary>
		/// 終わった時のアルファを0にするか
		/// </summary>
		public bool isFinishZeroAlpha
		{
			set{ _isFinishZeroAlpha = value; }
		}

		// 次へボタン初期化
		public void Init()
		{
			this.gameObject.SetActive(false);

			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BUTTON_OK);
			NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);

			_transform = this.gameObject.transform;

			// The position set in the editor is the resting point, and the in curve's offsets are
			// added to it on every frame.
			_finishAnimePosition = _transform.localPosition;

			_setPosition = _finishAnimePosition;

			_isFinishZeroAlpha = false;

			_animeFinishCallbackList = new List<EventDelegate>();

			_inAnimePlayFlag = false;

			_outAnimePlayFlag = false;

			_animeTimer = 0.0f;

			_buttonCollider = _nextButton.GetComponent<BoxCollider>();
			// The collider stays off until the in animation ends, so taps during entry are
			// ignored.
			SetColliderEnable(false);
		}

		public void SetText(string text, TextDefine.eFontSize size, TextDefine.eFontColor color, TextDefine.eTextType textType)
		{
			_nextButtonText.text = text;
			NGUISurpport.SetTextFormat(_nextButtonText, size, color, textType);
		}

		// アニメーションを開始する
		public void StartAnimation()
		{
			this.gameObject.SetActive(true);
			_inAnimePlayFlag = true;
			_animeTimer = 0.0f;
		}


		public void SetAnimationCallBack(EventDelegate eventDelegate)
		{
			// Keeps at most one callback: a second call replaces the first instead of adding to
			// it.
			if(_animeFinishCallbackList.Count == 0)
			{
				_animeFinishCallbackList.Add(eventDelegate);
			}
			else
			{
				_animeFinishCallbackList[0] = eventDelegate;
			}
		}

		public void SetButtonCallBack(EventDelegate eventDelegate)
		{
			_nextButton.onClick.Clear();
			// Clearing the list first means only the latest delegate runs on click.
			_nextButton.onClick.Add(eventDelegate);

		}

		/// <summary>
		/// Jumps straight to the in animation's end state, with the same collider enable and
		/// callback as a natural finish; the out flag is left as it is.
		/// </summary>
		public void ForceFinishAnimation()
		{
			this.gameObject.SetActive(true);

			_animeTimer = 0.0f;

			_inAnimePlayFlag = false;

			SetInAnime(ANIME_TIME);
			SetColliderEnable(true);

			EventDelegate.Execute(_animeFinishCallbackList);
		}

		public void PlaySceneOutAnimation()
		{
			_outAnimePlayFlag = true;

			_animeTimer = 0.0f;

			SetColliderEnable(false);
		}

		public void StopAnimation()
		{
			_inAnimePlayFlag = false;

			_outAnimePlayFlag = false;

			_animeTimer = 0.0f;
		}

		private void Update()
		{
			if(_inAnimePlayFlag == true)
			{
				_animeTimer += Time.deltaTime;

				// Rendering exactly ANIME_TIME makes the final frame show the resting position and
				// full alpha, whatever value deltaTime left the timer at.
				if(_animeTimer >= ANIME_TIME)
				{
					_animeTimer = 0.0f;
					_inAnimePlayFlag = false;

					SetInAnime(ANIME_TIME);
					SetColliderEnable(true);
					EventDelegate.Execute(_animeFinishCallbackList);
				}
				else
				{
					SetInAnime(_animeTimer);
				}
			}
			else if(_outAnimePlayFlag == true)
			{
				_animeTimer += Time.deltaTime;

				// The out phase only changes alpha; the position stays where the in phase left it.
				if(_animeTimer >= FINISH_ANIME_TIME)
				{
					_animeTimer = 0.0f;
					_outAnimePlayFlag = false;
					SetOutAnime(FINISH_ANIME_TIME);
				}
				else
				{
					SetOutAnime(_animeTimer);
				}
			}
		}
		
		private void SetInAnime(float time)
		{
			_setPosition = _finishAnimePosition;
			// For example, at time 0 the button sits 15 units below its resting y, at 0.2 s it is
			// 5 units above, and at 0.3 s it rests exactly there.
			_setPosition.y += _inAnimeCurve.Evaluate(time);
			_transform.localPosition = _setPosition;

			var color = _nextButton.defaultColor;
			color.a = _inAlphaAnimeCurve.Evaluate(time);
			_nextButton.defaultColor = color;
		}

		private void SetOutAnime(float time)
		{
			var color = _nextButton.defaultColor;
			if(_isFinishZeroAlpha == true)
			{
				color.a = _outFinishZeroAlphaAnimeCurve.Evaluate(time);
			}
			else
			{
				color.a = _outAlphaAnimeCurve.Evaluate(time);
			}
			_nextButton.defaultColor = color;

			_nextButton.gameObject.SetActive(false);
			_nextButton.gameObject.SetActive(true);
		}

		public void SetColliderEnable(bool isEnable)
		{
			// If _nextButton has no BoxCollider, or Init has not run yet, this call does nothing.
			if(_buttonCollider != null)
			{
				_buttonCollider.enabled = isEnable;
			}
		}


		private enum eState
		{
			In,		// 入っていく
			Out,	// 出ていく
		}
	}
}
