/*
 * Hands the screen shake to Manager with OnCompleteCommand as its completion, keeping this
 * command's touch handler, which returns true, registered meanwhile.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class ShakeScreen : Base
		{
			

			public ShakeScreen()
			{
			}
			
            public override void ExecCommand()
            {
                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
                Manager.Instance.ShakeScreen(OnCompleteCommand);
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
