namespace Story.Command
{
	/// <summary>
	///		The argument.
	/// </summary>
	public enum eArgs
	{
		/// <summary>
		///		The target.
		/// </summary>
		Target = 0,
		
		/// <summary>
		///		The duration.
		/// </summary>
		Duration,
		
		/// <summary>
		///		The fade mode.
		/// </summary>
		Fade,
		
		/// <summary>
		///		The number of argument.
		/// </summary>
		Count,
	}
}
