/*
 * Makes a character nod: with zero jump height, Jump's chain dips 20 units down over 0.2 s, skips
 * the jump, rises back, and completes. OnLoad sets these values without calling base.OnLoad.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class Nod : Jump
		{
            public Nod()
            {

            }

            public override void OnLoad()
            {
                _jumpHeight = 0f;
                _nodHeight = -20f;
                _nodOneWayTime = 0.2f;
            }
		}
	} //end namespace Command
	
}  //end namespace Story
