/*
 * Mirrors QuestionRight on load by negating the rotation angle, so -3.2 becomes 3.2.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class QuestionLeft : QuestionRight
		{
			

			public QuestionLeft()
			{
			}
			
            public override void OnLoad()
            {
                _rotateAngle *= -1;
            }
			
		}
	}
}
