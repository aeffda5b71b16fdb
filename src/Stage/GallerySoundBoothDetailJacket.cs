/*
 * A LiveSelectJacket whose Init runs the base setup and then fixes the centre jacket index at 2.
 */
using UnityEngine;

namespace Stage
{
	public class GallerySoundBoothDetailJacket : LiveSelectJacket
	{
		private const int CENTER_JACKET_INDEX = 2;
		
		public override void Init(LiveSelectJacket.JacketPosInfo[] JacketPosInfoArray)
		{
			base.Init(JacketPosInfoArray);
			centerJacketIndex = CENTER_JACKET_INDEX;
		}
	}
}
