using UnityEngine;

namespace Story
{
	/// <summary>
	///		Log information.
	/// </summary>
	public struct LogInfo
	{
		/// <summary>
		///		Command's index. 
		/// </summary>
		public int CommandIndex;

		/// <summary>
		///		Related character's ID.
		/// </summary>
		public string CharaID;

		/// <summary>
		///		Name.
		/// </summary>
		public string Name;

		/// <summary>
		///		Text.
		/// </summary>
		public string Text;

		/// <summary>
		///		Voice's index.
		/// </summary>
		public int VoiceIndex;


	}

	/// <summary>
	///		Return delegate for ReturnableNovelManager.
	/// </summary>
	public delegate void ReturnDelegate();

	/// <summary>
	///		Touch delegate.
	/// </summary>
	public delegate bool TouchDelegate();

	/// <summary>
	///		Called when a WaitComponent has counted its frames.
	/// </summary>
	public delegate void WaitCompleteDelegate();
}
