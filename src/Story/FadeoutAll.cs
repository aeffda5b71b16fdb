/*
 * Fades out every character the story scene reports as active, hides the text frame, and completes
 * after all fades end plus one wait step. Each fade is counted by the overridden
 * OnCompleteCommand. When the finished count reaches the number started, a WaitComponent on the
 * story scene is set to call the real completion.
 */
using UnityEngine;
using Stage;
using System.Collections.Generic;

namespace Story
{
	namespace Command
	{
		public class FadeoutAll : Base
		{

			float _fadeTime = 0;

            // フェードアウトのアニメーションを再生している数
            int _maxFadeCharaCount = 0;

            // フェードアウトのアニメーションが終了した数
            int _fadeEndCharaCount = 0;

            /// <summary>
            /// Fade time arguments are given in frames at this rate.
            /// </summary>
            const float BASE_FRAME_RATE = 60;
            const float DEFAULT_FADE_TIME = 0.3f;
            private enum Args : int
            {
                FadeTime = 0,

                Count
            }


            public FadeoutAll()
			{
			}

			public override void ExecCommand()
			{
                Manager manager = Manager.Instance;
				manager.SetTouchDelegate(OnTouchDelegate);

				if( _args.Length == 1 )
				{
					// Exactly one argument is read as a frame count; for example, "30" gives 0.5
					// s. Any other count uses 0.3 s.
					_fadeTime = float.Parse(_args[(int)Args.FadeTime])/ BASE_FRAME_RATE;
				}
				else
				{
					_fadeTime = DEFAULT_FADE_TIME;
				}

                List<StoryCharacter> charaList = manager.storyScene.GetActiveCharactor(false);

                int maxFadeCharaCount = charaList.Count;
                for (int i = 0; i < maxFadeCharaCount; i++)
                {
                    var chara = charaList[i];
                    chara.SetFace(0, 0.0f, 0.0f);
                    ToFadeout(chara.gameObject);
                }

                // The counters are set after the loop. The tweens only start inside the timer
                // callbacks in ToFadeout, so this happens before those fades play.
                _maxFadeCharaCount = maxFadeCharaCount;
                _fadeEndCharaCount = 0;

                manager.SetTextFrameVisible(false);

                // With no active characters, one call to the override still counts 1 ≥ 0 and arms
                // the wait step.
                if (maxFadeCharaCount == 0)
                {
                    OnCompleteCommand();
                }
			}



			/// <summary>
			/// Reuses an existing 1→0 alpha tween on the target, keeping its duration and callback.
			/// Otherwise it adds a disabled tween for _fadeTime whose finish destroys it and counts
			/// a completion. Playback starts through the timer.
			/// </summary>
			void ToFadeout(GameObject target)
			{
                TweenAlpha[] tweenAlphas = target.GetComponents<TweenAlpha>();
                TweenAlpha fadeOut = null;
                for (int i = 0, iMax = tweenAlphas.Length; i < iMax; ++i)
                {
                    if (tweenAlphas[i].from == 1f && tweenAlphas[i].to == 0f)
                    {
                        fadeOut = tweenAlphas[i];
                        break;
                    }
                }
                if (fadeOut == null)
                {
                    fadeOut = target.AddComponent<TweenAlpha>();
                    fadeOut.enabled = false;
                    fadeOut.duration = _fadeTime;   //かかる時間予定
                    fadeOut.from = 1f;  //始めの透過度
                    fadeOut.to = 0f;    //最終透過度
                    fadeOut.SetOnFinished(delegate ()
                    {
                        Object.Destroy(fadeOut);

						// FadeOut完了処理
						OnCompleteCommand();
                    });
                }
                NGUISurpport.Timer(fadeOut, 0.01f, () =>
                {
                    fadeOut.PlayForward();
                });
            }

            /// <summary>
            /// When the finished fades reach the number started, the WaitComponent on the story
            /// scene, found or newly added, is reset to count from 0 to 1 and then call the real
            /// completion.
            /// </summary>
            protected override void OnCompleteCommand()
            {
                _fadeEndCharaCount++;
                if (_fadeEndCharaCount >= _maxFadeCharaCount)
                {
                    var storySceneObject = Manager.Instance.storyScene.gameObject;

                    WaitComponent wait = storySceneObject.GetComponent<WaitComponent>();
                    if (wait == null)
                    {
                        wait = storySceneObject.AddComponent<WaitComponent>();
                    }
                    wait._timeCount = 0;
                    wait._maxTimeCount = 1;
                    wait._waitComplete = base.OnCompleteCommand;
                }
            }


            public override bool OnTouchDelegate()
			{
				return true;
			}
			
			
		} //endclass FadeoutAll
		
	} //end namespace Command
	
}  //end namespace Story
