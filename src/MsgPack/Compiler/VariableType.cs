namespace MsgPack.Compiler
{
	/// <summary>
	///		Variable type determinator.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///		Local.
		/// </summary>
		Local,
		
		/// <summary>
		///		Argument.
		/// </summary>
		Arg
	}
}
