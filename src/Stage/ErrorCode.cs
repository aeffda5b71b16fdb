namespace Stage
{
	/// <summary>
	/// Result code of a successful reply, as the tasks compare it.
	/// </summary>
	public class ErrorCode
	{
		public const int RESULT_SUCCESS = 1;

		public enum Type
		{
			NONE = 1,
		}
	}
}
