using UnityEngine;

namespace Story.Command
{
	/// <summary>
	///		The animation state.
	/// </summary>
	internal enum AnimationState
	{
		/// <summary>
		///		Non.
		/// </summary>		
		Non = 0,
		/// <summary>
		///		In.
		/// </summary>
		In,
		/// <summary>
		///		Wait.
		/// </summary>
		Wait,
		/// <summary>
		///		Out.
		/// </summary>
		Out
	}
	
	/// <summary>
	///		The index of animtion.
	/// </summary>
	internal enum AnimationIndex
	{
		/// <summary>
		///		In.
		/// </summary>
		In = 0,
		/// <summary>
		///		Out.
		/// </summary>
		Out,
		
		/// <summary>
		/// Count sits last so it equals the number of real entries: 2, after In = 0 and Out = 1.
		/// New indices go before it to keep it correct.
		/// </summary>
		Count,
	}

	/// <summary>
	///		Slide's direction.
	/// </summary>
	public enum SlideDirection
	{
		/// <summary>
		///		Left.
		/// </summary>
		Left = -1,
		
		/// <summary>
		///		Right.
		/// </summary>
		Right = +1,
	}

	/// <summary>
	///		Slide type.
	/// </summary>
	public enum SlideType
	{
		/// <summary>
		///		In slide.
		/// </summary>
		In = 0,
		
		/// <summary>
		///		Out slide.
		/// </summary>		
		Out,
	}
}
