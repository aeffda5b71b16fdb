/*
 * Shows the arrow icon and clears the voice page flag, without calling either base completion
 * method.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Touch : Base
		{
			

			public Touch()
			{
			}

            public override void ExecCommand()
            {
                Manager.Instance.SetArrowIconVisible(true);

                Manager.Instance.isVoicePage = false;
            }

			
		}
	}
}
