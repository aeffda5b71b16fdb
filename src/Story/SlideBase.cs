/*
 * Slides chosen character slots on or off screen, optionally fading them, using position and alpha
 * tweens on five fixed slot objects. OnLoad looks the slots up by name and records their resting
 * positions in the same order, so index i in _charaObjects and _charaDefaultPos always refers to
 * the same slot. ExecCommand reads names, duration and a fade flag from the arguments. For each
 * matching slot it asks AddSlideTween and AddTweenAlpha for tweens built from the _type and
 * _direction fields. Slide tweens end the command; alpha tweens do not.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Story
{
	namespace Command
	{
		public class SlideBase : Base
		{
			private static EventDelegate.Callback cud = null;
			


            protected List<GameObject> _charaObjects;
            protected List<Vector3> _charaDefaultPos;
            protected SlideDirection _direction = SlideDirection.Left;
            protected float _slideTime;
            protected float _winWidth;
            protected SlideType _type;
            protected bool _isFade;

            public SlideBase()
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

                // Recorded once per load, so later slides return each slot to where it stood when
                // loaded, not to where it is now.
                _charaDefaultPos = new List<Vector3>();
                for (int i = _charaObjects.Count, index = 0; index < i; index++)
                {
                    Vector3 defaultPos = _charaObjects[index].transform.localPosition;
                    _charaDefaultPos.Add(defaultPos);
                }

                // The UI root's manual width sets how far off screen a slot is pushed.
                _winWidth = GameObject.Find("UI Root").GetComponent<UIRoot>().manualWidth;

                base.OnLoad();
            }

            public override void ExecCommand()
            {
                //移動したいキャラ
                string[] charas = _args[0].Split(':');

                int charaObjectLength = _charaObjects.Count;
                int charaToDoLength = charas.Length;

                // フェード指定
                if(_args.Length > 2)
                {
                    // Only the exact string "true" turns fading on.
                    _isFade = (_args[2] == "true") ? true : false;
                }
                else
                {
                    _isFade = false;
                }

                //スライド時間
                if (_args.Length > 1)
                {
                    // The second argument is in frames at 60 per second, so "30" gives 0.5 s;
                    // without it, the slide takes 6/60 = 0.1 s.
                    _slideTime = float.Parse(_args[1]) / 60;
                }
                else
                {
                    _slideTime = 6.0f / 60;
                }

                //スライド関数
                for (int charaObjectIndex = 0; charaObjectIndex < charaObjectLength; charaObjectIndex++)
                {
                    string charaObjName = _charaObjects[charaObjectIndex].name;

                    for (int charaToDoIndex = 0; charaToDoIndex < charaToDoLength; charaToDoIndex++)
                    {
                        string charaByName = charas[charaToDoIndex];
                        // A requested name of "1" is matched as "2".
                        if (charaByName == "1") charaByName = "2";

                        // Slots are matched by GameObject name, so a name that matches no slot is
                        // skipped without error.
                        if (charaObjName == charaByName)
                        {
                            TweenPosition tp = AddSlideTween(_type, _direction, charaObjectIndex);
                            tp.PlayForward();
                            if(_isFade)
                            {
                                TweenAlpha ta = AddTweenAlpha(_type, charaObjectIndex);
                                ta.PlayForward();
                            }
                        }
                    }
                }

                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
            }

            protected TweenAlpha AddTweenAlpha(SlideType type, int targetIndex)
            {
                float from = 1.0f;
                float to = 0.0f;
                // In fades from 0 to 1; any other type fades from 1 to 0.
                if (type == SlideType.In)
                {
                    from = 0.0f;
                    to = 1.0f;
                }

                TweenAlpha tweenAlpha = null;

                TweenAlpha[] ta = _charaObjects[targetIndex].GetComponents<TweenAlpha>();

                for (int length = ta.Length, index = 0; index < length; index++)
                {
                    // An existing tween with the same endpoints is reused rather than stacked; its
                    // finish callback is set to an empty delegate, so it is not destroyed when it
                    // ends.
                    if (ta[index].from == from
                        && ta[index].to == to)
                    {
                        tweenAlpha = ta[index];
                        
                        tweenAlpha.SetOnFinished(delegate() 
                        {
                        });

                        break;
                    }
                }

                if (tweenAlpha == null)
                {
                    // New tweens take the current _slideTime and destroy themselves when finished.
                    tweenAlpha = _charaObjects[targetIndex].AddComponent<TweenAlpha>();
                    tweenAlpha.duration = _slideTime;
                    tweenAlpha.from = from;
                    tweenAlpha.to = to;

                    tweenAlpha.SetOnFinished(delegate()
                    {
                        GameObject.Destroy(tweenAlpha);
                    });

                }

                return tweenAlpha;
            }

            public TweenPosition AddSlideTween(SlideType type, SlideDirection direction, int targetIndex)
            {
                //画面外座標
                Vector3 outOfScreenPos;
                Vector3 onScreenPos;

                Vector3 defaultPos = _charaDefaultPos[targetIndex];
                // The off-screen x is the direction's integer value times _winWidth; with a value
                // of 1 and a width of 1280, x is 1280, and the resting y and z are kept.
                Vector3 offScreenPos = new Vector3((int)direction * _winWidth, defaultPos.y, defaultPos.z);

                // In moves from off screen to the resting position; any other type moves the
                // opposite way.
                if (type == SlideType.In)
                {
                    outOfScreenPos = offScreenPos;
                    onScreenPos = defaultPos;
                }
                else
                {
                    outOfScreenPos = defaultPos;
                    onScreenPos = offScreenPos;
                }

                TweenPosition slide = null;

                TweenPosition[] tp = _charaObjects[targetIndex].GetComponents<TweenPosition>();
                // Looks for a tween with identical endpoints; a reused tween keeps the duration
                // and finish callback it was created with.
                for (int length = tp.Length, index = 0; index < length; index++)
                {
                    if (tp[index].from == outOfScreenPos
                        && tp[index].to == onScreenPos)
                    {
                        slide = tp[index];
                        break;
                    }
                }

                if (slide == null)
                {
                    slide = _charaObjects[targetIndex].AddComponent<TweenPosition>();
                    slide.duration = _slideTime;
                    slide.from = outOfScreenPos;
                    slide.to = onScreenPos;

                    // Every new slide tween removes itself and calls base.OnCompleteCommand when
                    // it finishes, once per slot it moved.
                    slide.SetOnFinished(delegate()
                    {
                        GameObject.Destroy(slide);
                        base.OnCompleteCommand();
                    });

                }             
                
                return slide;
            }

            public override bool OnTouchDelegate()
            {
                // When touches are not intercepted, a touch cuts running slides short. On each
                // slot the first position tween is stopped and removed and the slot jumps to the
                // tween's end position. The touch is not taken, so it turns the page.
                if (!Constants.INTERCEPT_TOUCH)
                {

                    for (int i = _charaObjects.Count, index = 0; index < i; index++)
                    {
                        TweenPosition tp = _charaObjects[index].GetComponent<TweenPosition>();
                        if (tp != null)
                        {
                            // Disabled first so it stops moving the slot; Unity's Destroy only
                            // takes effect at the end of the frame, so tp.to can still be read
                            // below.
                            tp.enabled = false;
                            GameObject.Destroy(tp);
                            _charaObjects[index].transform.localPosition = tp.to;
                        }
                    }

                }

                return Constants.INTERCEPT_TOUCH;
            }
			
		}
	}
}
