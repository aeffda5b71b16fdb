namespace Stage
{
	/// <summary>
	/// Result code of a reply without error.
	/// </summary>
	public class Error
	{
		public const int NONE = 1;
	}
}
