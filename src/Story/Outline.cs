/*
 * Sets the scene's OutlineLabel text to the first argument, with newlines converted by
 * StageUtil.ReplaceNewLine, then finishes through the base command.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Outline : Base
		{
			

			public Outline()
			{
			}
			
            public override void ExecCommand()
            {
				UILabel outlineLabel = GameObject.Find("OutlineLabel").GetComponent<UILabel>();
                outlineLabel.text = Stage.StageUtil.ReplaceNewLine(_args[0]);
                base.ExecCommand();
            }
			
		}
	}
}
