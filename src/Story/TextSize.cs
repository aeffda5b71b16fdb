/*
 * Sets one font size, parsed from the first argument as an integer, on both the text label and the
 * double label from Manager, then finishes.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class TextSize : Base
		{
			

			public TextSize()
			{
			}
			
            public override void ExecCommand()
            {
                int size = int.Parse(_args[0]);

                UILabel outsideBackLabel = Manager.Instance.GetTextLabel();
                UILabel outsideLabel = Manager.Instance.GetDoubleLabel();
                outsideBackLabel.fontSize = size;
                outsideLabel.fontSize = size;

                base.ExecCommand();
            }
			
		}
	}
}
