/*
 * Groups room like statistics as seven ObscuredInt counters and two ObscuredLong times, with the
 * field names kept as given.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
	public struct WorkRoomLikeInfo {

		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   all_count; 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   hear_room_count; 				 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   here_count; 					 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   liked_count; 					 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   add_pt_count; 					 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   today_like_count; 					 
		/// <summary>
		/// Held as an ObscuredLong, not an ObscuredInt, so this time has 64-bit range, as does
		/// last_liked_time below.
		/// </summary>
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredLong                  last_like_time; 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                   today_liked_count; 					 
		public   CodeStage.AntiCheat.ObscuredTypes.ObscuredLong                  last_liked_time; 
	}
}
