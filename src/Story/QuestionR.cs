/*
 * Adds no behavior to EffectBase; ExecCommand only calls the base implementation.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class QuestionR : EffectBase
		{
			

			public QuestionR()
			{
			}
			
            public override void ExecCommand()
            {
                base.ExecCommand();
            }
			
		}
	}
}
