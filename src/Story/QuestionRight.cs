/*
 * Tilts each named character, holds the tilt, then tilts it back, completing the command after the
 * last character returns. ExecCommand counts the colon-separated names into _pendingRotations and
 * starts one TweenRotation per character, and each tween's chained callbacks decrement that count.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class QuestionRight : Base
		{
            /// <summary>
            /// Degrees added to the z rotation; QuestionLeft negates it in OnLoad.
            /// </summary>
            protected float _rotateAngle = -3.2f;
            protected float _rotateTime = 0.13f;
            protected float _waitTime = 1.0f;
            private int _pendingRotations;
			

			public QuestionRight()
			{
			}
			
            public override void ExecCommand()
            {
                string[] charas = _args[0].Split(':');
                // Set before any tween starts; for "A:B" it is 2, so the second return completes
                // the command.
                _pendingRotations = charas.Length;

                for (int i = 0, length = charas.Length; i < length; i++)
                {
                    Stage.StoryCharacter chara = Manager.Instance.GetCharacterWithName(charas[i]);
                    ToRotate(chara.gameObject);
                }

                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
            }

            public virtual void ToRotate(GameObject target)
            {
                // A fresh tween for each call, destroyed after its reverse play.
                TweenRotation rotate = target.AddComponent<TweenRotation>();

                Vector3 defaultEulserAngle = target.transform.localRotation.eulerAngles;

                rotate.from = defaultEulserAngle;
                rotate.to = new Vector3(defaultEulserAngle.x, defaultEulserAngle.y, defaultEulserAngle.z + _rotateAngle);
                rotate.duration = _rotateTime;
                rotate.method = UITweener.Method.EaseOut;

                // When the forward tilt ends, the tween reverses after _waitTime seconds and its
                // finish callback becomes the cleanup step.
                rotate.SetOnFinished(delegate()
                {
                    NGUISurpport.Timer(rotate, _waitTime, delegate() {
                        rotate.PlayReverse();

                        rotate.SetOnFinished(delegate()
                        {
                            GameObject.Destroy(rotate);
                            if (--_pendingRotations <= 0)
                            {
                                OnCompleteCommand();
                            }
                        });
                    });
                });
            }

            protected override void OnCompleteCommand()
            {
                // Registers this command's touch handler again just before the base completion
                // runs.
                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
                base.OnCompleteCommand();
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
