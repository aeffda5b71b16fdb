using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Story.Data
{
	/// <summary>
	/// Command category.
	/// </summary>
	[ Guid ("3807710B-BEEE-4E01-80E8-CADF4D25A3AA") ]
	public enum CommandCategory
	{
		/// <summary>
		/// Non. 
		/// </summary>
		Non = 0,
		/// <summary>
		/// System.
		/// </summary>
		System,
		/// <summary>
		/// Motion. 
		/// </summary>
		Motion,
		/// <summary>
		/// Effect. 
		/// </summary>			
		Effect,
	}

}
