/*
 * Pauses the script for a number of frames through the story scene's shared WaitComponent, then
 * completes.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Wait : Base
		{
            private bool _isWait;
			

			public Wait()
			{
			}
			
            public bool isWait
            {
                get { return _isWait; }
            }

            public override void ExecCommand()
            {
                int waitFrame = int.Parse(_args[0]);

                GameObject storyScene = Manager.Instance.storyScene.gameObject;
                WaitComponent comp = storyScene.GetComponent<WaitComponent>();

                if (comp == null)
                {
                    comp = storyScene.AddComponent<WaitComponent>();
                }

                // Resets the shared counter; "30" calls OnCompleteWait after the 31st frame
                // update. A value of 0 leaves the component idle, so the wait never ends.
                comp._timeCount = 0;
                comp._maxTimeCount = waitFrame;
                // Overwrites any callback still pending on the component, such as one set by
                // Situation.
                comp._waitComplete = new WaitCompleteDelegate(OnCompleteWait);
                Manager.Instance.SetTouchDelegate(OnTouchDelegate);

                _isWait = true;
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }

            public void OnCompleteWait()
            {
                GameObject storyScene = Manager.Instance.storyScene.gameObject;
                WaitComponent comp = storyScene.GetComponent<WaitComponent>();
                comp._waitComplete = null;

                _isWait = false;

                OnCompleteCommand();
            }
			
		}
	}
}
