namespace network
{
	/// <summary>
	/// Result code of a successful reply, as the room and profile tasks compare it.
	/// </summary>
	public static class GlobalDefine
	{
		public const int RESULT_CODE_OK = 1;
	}
}
