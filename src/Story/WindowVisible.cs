/*
 * Shows the text frame when the first argument is exactly "true" and hides it otherwise, then
 * finishes through the base command.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class WindowVisible : Base
		{
			

			public WindowVisible()
			{
			}
			
            public override void OnLoad()
            {
                base.OnLoad();
            }

            public override void ExecCommand()
            {
                bool visible = (_args[0] == "true") ? true : false;
                Manager.Instance.SetTextFrameVisible(visible);

                base.ExecCommand();
            }
			
		}
	}
}
