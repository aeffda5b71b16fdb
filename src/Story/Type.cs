/*
 * Sets up a named character again with a new type, and finishes the command whether or not the
 * character exists.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Type : Base
		{
			

			public Type()
			{
			}
			
            public override void ExecCommand()
            {
                Stage.StoryCharacter chara = Manager.Instance.GetCharacterWithName(_args[0]);
                if (chara != null)
                {
                    // The same first argument serves as both the lookup name and the numeric id;
                    // the second argument is the type.
                    int id = int.Parse(_args[0]);
                    int type = int.Parse(_args[1]);
                    ChangeType(chara, id, type);
                }

                base.ExecCommand();
            }

            private void ChangeType(Stage.StoryCharacter chara, int id, int type)
            {
                chara.Setup(id, type, 0);
            }
			
		}
	}
}
