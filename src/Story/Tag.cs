/*
 * Has no effect of its own; ExecCommand only calls the base implementation.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Tag : Base
		{
			

			public Tag()
			{
			}
			
            public override void ExecCommand()
            {
                base.ExecCommand();
            }
			
		}
	}
}
