/*
 * Holds a check flag, a score key id and a touch-release x position, all reset to zero by the
 * constructor and Clear.
 */
namespace Stage
{
	public class LongSaveTouchClass
	{
		public bool isCheck;
		public int musicScoreKeyId;
		public float touchUpPosX;

		public LongSaveTouchClass()
		{
			isCheck = false;
			musicScoreKeyId = 0;
			touchUpPosX = 0.0f;
		}

		public void Clear()
		{
			isCheck = false;
			musicScoreKeyId = 0;
			touchUpPosX = 0.0f;
		}
	}
}
