using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Story.Data
{
	/// <summary>
	///		Command's data.
	/// </summary>
	public struct CommandStruct
	{
		/// <summary>
		///		Command's name.
		///	</summary>
		public string Name;
		
		/// <summary>
		///		Arguments.
		/// </summary>
		public List<string> Args;
		
		/// <summary>
		///		Category.
		/// </summary>
		public CommandCategory Category;
	}
}
