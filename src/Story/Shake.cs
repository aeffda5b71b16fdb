/*
 * Shakes one named character through its UIShake a given number of times, starting each further
 * shake from the overridden OnCompleteCommand until the count runs out.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Shake : Base
		{
			private int _count;
			

			public Shake()
			{
			}
			
            public override void ExecCommand()
            {
                Stage.StoryCharacter chara = Manager.Instance.GetCharacterWithName(_args[0]);

                // An unknown name ends the command at once without shaking.
                if (chara != null)
                {
                    ShakeChara(ref chara);
                    Manager.Instance.SetTouchDelegate(OnTouchDelegate);

                    // The optional second argument is the repeat count; it is read only in
                    // OnCompleteCommand, after the first shake has started.
                    if (_args.Length == 2)
                    {
                        _count = int.Parse(_args[1]);
                    }
                    else
                    {
                        _count = 1;
                    }
                }
                else
                {
                    base.ExecCommand();
                }
            }

            private void ShakeChara(ref Stage.StoryCharacter chara)
            {
                UIShake shake = chara.gameObject.GetComponent<UIShake>();
                shake.Shake(OnCompleteCommand);
            }

            protected override void OnCompleteCommand()
            {
                // Counts down once per finished shake; a count of 3 gives three shakes, and a
                // count of 0 or less still gives one.
                _count--;
                if (_count > 0)
                {
                    Stage.StoryCharacter chara = Manager.Instance.GetCharacterWithName(_args[0]);
                    ShakeChara(ref chara);
                }
                else
                {
                    base.OnCompleteCommand();
                }
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
