/*
 * Shows or hides a named character: the exact string "true" shows it and anything else hides it;
 * unknown names are skipped.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Visible : Base
		{
			

			public Visible()
			{
			}
			
            public override void ExecCommand()
            {
                Stage.StoryCharacter chara = Manager.Instance.GetCharacterWithName(_args[0]);
                if (chara != null)
                {
                    bool visible = (_args[1] == "true") ? true : false;
                    chara.SetVisible(visible);
                }

                base.ExecCommand();
            }
			
		}
	}
}
