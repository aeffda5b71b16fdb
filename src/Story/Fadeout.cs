/*
 * Fades characters out of the five slots and completes once every started fade has finished,
 * followed by one wait step. The slots come from the first argument or, when there are no
 * arguments, from whichever slots currently show a visible texture. Each started fade raises
 * _maxFadeCharaCount, and each finished fade runs the overridden OnCompleteCommand, which counts
 * up until the two match. Only then is a WaitComponent on the story scene armed to call the real
 * completion.
 */
using UnityEngine;
using Stage;
using System.Collections.Generic;

namespace Story
{
	namespace Command
	{
		public class Fadeout : Base
		{
			List<GameObject> _charaObjects;
			float _fadeTime = 0;

            // フェードアウトのアニメーションを再生している数
            int _maxFadeCharaCount = 0;

            // フェードアウトのアニメーションが終了した数
            int _fadeEndCharaCount = 0;

            public Fadeout()
			{
			}


			public override void OnLoad()
			{

				_charaObjects = new List<GameObject>();
				
				_charaObjects.Add(GameObject.Find("CharaC"));
				_charaObjects.Add(GameObject.Find("CharaL"));
				_charaObjects.Add(GameObject.Find("CharaLC"));
				_charaObjects.Add(GameObject.Find("CharaR"));
				_charaObjects.Add(GameObject.Find("CharaRC"));
				
				base.OnLoad();

			}

			public override void ExecCommand()
			{
				
				Manager.Instance.SetTouchDelegate(OnTouchDelegate);
				
				string[] args = null;

				//指定がない場合は自動フェードアウト
				int charaObjectsCount = _charaObjects.Count;
				// No arguments: pick every slot with a texture and nonzero alpha, so hidden or
				// empty slots are not faded.
				if( _args.Length == 0 )
				{
					List<string> nfadeNames = new List<string>();
					for(int i = 0; i < charaObjectsCount; i++)
					{
						UITexture charaTexture = _charaObjects[i].GetComponent<UITexture>();
						
						if( charaTexture.mainTexture != null && charaTexture.alpha != 0)
						{
							nfadeNames.Add(_charaObjects[i].name);
						}
					}
					
					args = nfadeNames.ToArray();
				}
				else 
				{
					args = _args[0].Split(':');
				}


                // Counters are reset on every run. Completion needs as many finished fades as
                // fades started.
                _maxFadeCharaCount = 0;
                _fadeEndCharaCount = 0;

				if( _args.Length == 2 )
				{
					// The second argument is in frames at 60 per second; for example, "18" gives
					// 0.3 s. Without it the default is 0.3 s.
					_fadeTime = float.Parse(_args[1])/60;
				}
				else
				{
					_fadeTime = 0.3f;
				}
				
				for(int i = 0; i < charaObjectsCount; i++)
				{
					string name = _charaObjects[i].name;
					
					for(int j = 0, jMax = args.Length; j < jMax; ++j)
					{
						if( name == args[j] )
						{
							StoryCharacter chara = _charaObjects[i].GetComponent<StoryCharacter>();
							chara.SetFace(0, 0.0f, 0.0f);
			
                            ToFadeout(_charaObjects[i]);
                            _maxFadeCharaCount++;
                            // The break keeps a slot named twice in the argument list from being
                            // faded and counted twice.
                            break;

						}
					}
					
				}

				// With nothing to fade, the override is called once. It counts 1 ≥ 0 and still
				// goes through the wait step.
				if( _maxFadeCharaCount == 0 )
				{
					OnCompleteCommand();
				}
				
			}
			
			
			/// <summary>
			/// Reuses an existing 1→0 alpha tween on the target, keeping its own duration and
			/// finish callback. Otherwise it adds a disabled tween for _fadeTime whose finish
			/// destroys it and counts one completion. Either way, playback starts from the timer
			/// callback rather than right here.
			/// </summary>
			void ToFadeout(GameObject target)
			{
                TweenAlpha[] tweenAlphas = target.GetComponents<TweenAlpha>();
                TweenAlpha fadeOut = null;
                for (int i = 0, iMax = tweenAlphas.Length; i < iMax; ++i)
                {
                    if( tweenAlphas[i].from == 1f && tweenAlphas[i].to == 0f)
                    {
                        fadeOut = tweenAlphas[i];
                        break;
                    }
                }
                if (fadeOut == null)
                {
				    fadeOut = target.AddComponent<TweenAlpha>();
				    fadeOut.enabled = false;
				    fadeOut.duration = _fadeTime;	//かかる時間予定
				    fadeOut.from = 1f;	//始めの透過度
				    fadeOut.to = 0f;	//最終透過度
				    fadeOut.SetOnFinished(delegate()
				    {
                        Object.Destroy(fadeOut);
					    OnCompleteCommand();
				    });
                }
                NGUISurpport.Timer(fadeOut, 0.01f, () =>
                {
                    fadeOut.PlayForward();
                });
            }

            /// <summary>
            /// Called once per finished fade. When the count reaches the number started, the real
            /// completion is handed to a WaitComponent set to count from 0 to 1, reusing any
            /// WaitComponent already on the scene object.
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
			
			
		} //endclass Fadeout
		
	} //end namespace Command
	
}  //end namespace Story
