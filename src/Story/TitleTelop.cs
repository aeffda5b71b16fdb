/*
 * Shows the title image at Story/TitleImage/title_ plus the first argument, so "3" gives title_3,
 * and completes when Manager calls back.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class TitleTelop : Base
		{
			

			public TitleTelop()
			{
			}
			
            public override void ExecCommand()
            {
                string titlePicturePath = "Story/TitleImage/title_" + _args[0];
                Manager.Instance.ViewTitleTelop(ref titlePicturePath, OnCompleteCommand);
            }
			
		}
	}
}
