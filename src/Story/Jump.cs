/*
 * Makes named characters bounce with tween chains. Each character dips by _nodHeight, then jumps
 * up and back _jumpCount times, then rises out of the dip, at which point touch is re-enabled and
 * the command completes. The manager is told about each position tween as it runs and is cleared
 * between steps. Subclasses change the behaviour by changing the height and time fields.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class Jump : Base
		{
            /// <summary>
            /// Unit defaults: jump peak 35.2 above the start, 0.17 s per direction. Dip is -10.4
            /// (downward), 0.08 s per direction.
            /// </summary>
            protected float _jumpHeight = 35.2f;
            protected float _jumpOneWayTime = 0.17f;
            protected int _jumpCount = 1;
            protected float _nodHeight = -10.4f;
            protected float _nodOneWayTime = 0.08f;

			public Jump()
			{

			}


			public override void ExecCommand()
			{

				Manager.Instance.SetTouchEnabled(false);
				
				string[] names = _args[0].Split(':');
				
				// Exactly two arguments set the jump count; otherwise it is 1.
				if( _args.Length == 2 )
				{
					_jumpCount = int.Parse(_args[1]);
				}
				else
				{
					_jumpCount = 1;
				}
				
				for( int i = 0, iMax = names.Length; i < iMax; ++i )
				{

					StoryCharacter chara = Manager.Instance.GetCharacterWithName(names[i]);

					ToNod(chara.gameObject);
				}
				
				Manager.Instance.SetTouchDelegate(OnTouchDelegate);

				Manager.Instance.SetTouchEnabled(false);
			}


			
			public override bool OnTouchDelegate()
			{
				return true;
			}


            /// <summary>
            /// Forward mode dips from the current position by _nodHeight and then calls ToJump.
            /// Reverse mode moves the other way by the same amount, so it cancels the dip, then
            /// re-enables touch and completes the command.
            /// </summary>
            protected virtual void ToNod(GameObject target, bool reverse = false)
            {
                Vector3 defaultPos = target.transform.localPosition;
                Vector3 toPos = new Vector3(defaultPos.x, defaultPos.y + _nodHeight * (reverse ? -1 : 1), defaultPos.z);

                TweenPosition nod = target.AddComponent<TweenPosition>();
                nod.from = defaultPos;	//始めの座標
                nod.to = toPos;	//最終座標
                nod.duration = _nodOneWayTime; //かかる時間予定
                nod.method = UITweener.Method.EaseInOut;
                nod.SetOnFinished(delegate ()
                {
                    Manager.Instance.SetRunningTweenPosition(null);
                    Object.Destroy(nod);
                    if (!reverse)
                    {
                        ToJump(target);
                    }
                    else
                    {
                        Manager.Instance.SetTouchEnabled(true);
                        Manager.Instance.SetTouchEnabled(true);

                        OnCompleteCommand();

                    }

                });
                Manager.Instance.SetRunningTweenPosition(nod);

            }

            /// <summary>
            /// A zero jump height skips the jump and goes straight to the closing reverse nod.
            /// </summary>
            protected virtual void ToJump(GameObject target)
            {
                if (_jumpHeight == 0f)
                {
                    ToNod(target, true);
                    return;
                }

                Vector3 defaultPos = target.transform.localPosition;
                // The target is measured from the dipped position. For example, start y 0 dips to
                // -10.4; the target is -10.4 + 35.2 + 10.4 = 35.2, so the peak stays 35.2 above
                // the original y.
                Vector3 toPos = new Vector3(defaultPos.x, defaultPos.y + _jumpHeight - _nodHeight, defaultPos.z);

                TweenPosition jumpUp = target.AddComponent<TweenPosition>();
                jumpUp.duration = _jumpOneWayTime;	//かかる時間予定
                jumpUp.from = defaultPos;	//始めの座標
                jumpUp.to = toPos;	//最終座標
                jumpUp.method = UITweener.Method.EaseInOut;

                // Captures the y at the start of the jump, the dipped position, so the finish
                // callback can tell an upward leg from a return leg.
                float defaultY = jumpUp.value.y;
                int playCount = 0;
                int jumpCount = _jumpCount;

                jumpUp.SetOnFinished(delegate ()
                {
                    // Back at the start y means one full jump is done. With count 2 the order is
                    // up, down (1), up, down (2), then the closing nod.
                    if (defaultY == jumpUp.value.y)
                    {
                        playCount++;

                        if (playCount == jumpCount)
                        {
                            Manager.Instance.SetRunningTweenPosition(null);
                            Object.Destroy(jumpUp);

                            ToNod(target, true);
                        }
                        else
                        {
                            jumpUp.PlayForward();
                        }
                    }
                    else
                    {
                        // Reaching the top plays the same tween in reverse to come down.
                        jumpUp.PlayReverse();
                    }
                });

                Manager.Instance.SetRunningTweenPosition(jumpUp);
            }
		
        } //endclass Jump
		
	} //end namespace Command
	
}  //end namespace Story
