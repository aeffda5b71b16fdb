/*
 * Writes the first argument unchanged to both TitleLabel and LiveTitleLabel, found by name, so the
 * two titles always match, then finishes.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Title : Base
		{
			

			public Title()
			{
			}
			
            public override void ExecCommand()
            {
                UILabel titleLabel = GameObject.Find("TitleLabel").GetComponent<UILabel>();
                titleLabel.text = _args[0];

                titleLabel = GameObject.Find("LiveTitleLabel").GetComponent<UILabel>();
                titleLabel.text = _args[0];

                base.ExecCommand();
            }
			
		}
	}
}
