/*
 * Fades the story fade layer with white through ColorFadeOut, and finishes when the fade calls
 * back.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class WhiteOut : Base
		{
			

			public WhiteOut()
			{
			}
			
            public override void ExecCommand()
            {
                float step = 1.0f;
                float stage = 0.5f;
                // Defaults are step 1.0 and stage 0.5; one argument sets step, two set both, and
                // any other count keeps the defaults.
                if (_args.Length == 1)
                {
                    step = float.Parse(_args[0]);
                }
                else if (_args.Length == 2)
                {
                    step = float.Parse(_args[0]);
                    stage = float.Parse(_args[1]);
                }

                Stage.StoryMask fade = Manager.Instance.GetFadeLayer();

                Manager.Instance.SetTouchDelegate(OnTouchDelegate);

                fade.ColorFadeOut(Color.white, base.OnCompleteCommand, step, stage);
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
