/*
 * An item object whose wait animation is chosen by a name that defaults to "idle" and can be
 * changed later. PlayWaitAnime passes the name to PlayAnimeEx, and EntryWaitAnime passes it to
 * EntryAnime, each with true. Both apply it to the base and the front part separately. A part is
 * touched only if it exists and has an animation with that name.
 */
using UnityEngine;


namespace Stage
{
	//=========================================================================================
	/*!
	 * @brief	アクションアイテムクラス.
	 */
	//=========================================================================================
	public class RoomItemObjectNameChange : RoomItemObject
	{
		private string _waitName;
		/// <summary>
		/// Callers that pass no name get "idle", as the gift item does.
		/// </summary>
		public RoomItemObjectNameChange(string waitName= "idle"){
			_waitName = waitName;
		}

		public string waitName {
			get {
				return _waitName;
			}
			set {
				// A new name affects only later PlayWaitAnime and EntryWaitAnime calls.
				_waitName = value;
			}
		}
		// 待機アニメ再生.
		public override void PlayWaitAnime()
		{
			if( IsBase() )
			{	//ベース側.
				// A part without an animation of this name is left as it is.
				if (baseObject.IsAnimeName (_waitName)) {
					baseObject.PlayAnimeEx (_waitName, true);
				}
			}
			// The base and front parts are checked independently, so both can play the same
			// animation.
			if( IsFront() )
			{	//フロント側.
				if (frontObject.IsAnimeName (_waitName)) {
					frontObject.PlayAnimeEx (_waitName, true);
				}
			}
		}

		// 待機アニメエントリー.
		public override void EntryWaitAnime()
		{
			if( IsBase() )
			{	//ベース側.
				if (baseObject.IsAnimeName (_waitName)) {
					baseObject.EntryAnime (_waitName, true);
				}
			}
			if( IsFront() )
			{	//フロント側.
				if (frontObject.IsAnimeName (_waitName)) {
					frontObject.EntryAnime (_waitName, true);
				}
			}
		}
	}
}
