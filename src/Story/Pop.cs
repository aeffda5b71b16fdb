/*
 * Sets the inherited Jump fields on load: jump height 19.2, nod height -6.4.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Pop : Jump
		{
			
			public Pop()
			{
			}
			
            public override void OnLoad()
            {
                _jumpHeight = 19.2f;
                _nodHeight = -6.4f;
            }
			
		}
	}
}
