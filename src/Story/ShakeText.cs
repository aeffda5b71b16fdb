/*
 * Hands a text frame shake to Manager with OnCompleteCommand as its completion, keeping this
 * command's touch handler, which returns true, registered meanwhile.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class ShakeText : Base
		{
			

			public ShakeText()
			{
			}

            public override void ExecCommand()
            {
                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
                Manager.Instance.ShakeTextFrame(OnCompleteCommand);
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
