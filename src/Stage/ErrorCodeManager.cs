namespace Stage
{
	/// <summary>
	/// Result codes of the friend tasks.
	/// </summary>
	public class ErrorCodeManager
	{
		public enum ErrorCode
		{
			SUCCESS = 1,
		}
	}
}
