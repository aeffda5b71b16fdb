/*
 * Plays a scene change effect with touch input disabled, and restores touch once the effect's
 * completion has run.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Transition : Base
		{
			

			public Transition()
			{
			}
			
            public override void ExecCommand()
            {
                string pattern = "flower";
                // The pattern defaults to "flower" unless exactly one argument is given.
                if (_args.Length == 1)
                {
                    pattern = _args[0];
                }

                Manager.Instance.SetTouchEnabled(false);
                Manager.Instance.SetTouchDelegate(OnTouchDelegate);
                Manager.Instance.PlayChangeSceneEffect(OnCompleteCommand, pattern);
            }

            protected override void OnCompleteCommand()
            {
                // Touch is re-enabled after the base completion, not before it.
                base.OnCompleteCommand();
                Manager.Instance.SetTouchEnabled(true);
            }

            public override bool OnTouchDelegate()
            {
                return true;
            }
			
		}
	}
}
