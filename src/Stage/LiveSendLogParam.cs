/*
 * Holds the payload for a live play log request: plain public fields that
 * LiveSendLogTask.SetParameter fills from the saved play record and then stores as the task's
 * Params. Fixed-size arrays are allocated here so the filler can write into them by index. Lists
 * whose length depends on the play stay null until that method sizes them.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSendLogParam : BaseParam
	{
		/// <summary>
		/// One tour live's unit setup. The five main member slots are preallocated and written by
		/// index, while the back member array is created to match the source list's length.
		/// </summary>
		public class LiveUnitSetList {
			public int	live_detail_id;
			public int	unit_id;
			public int[]	mainmember_serial_ids = new int[ 5 ];
			public int[]	mainmember_dress_types = new int[ 5 ];
			public int[]	backmember_serial_ids;
		}

		public int live_detail_id;
		public int client_state;
		public int medley_step;
		public int vibrartion;
		public string continue_hash;
		public int live_start_token;
		public int event_id;
		public int tour_live_step;
		public int party_live_node_step;
		public int tour_live_detail_id;
		public int music_time;
		public int perfect;
		public int great;
		public int nice;
		public int bad;
		public int miss;
		public int score;
		public int life;
		public int select_unit_id;
		public int note_number;
		public int max_combo;
		public int now_combo;

		
		/// <summary>
		/// Fields from here down are filled inside SetParameter's try block. After an exception
		/// they keep whatever was set before it, and the rest keep their defaults of zero or null.
		/// </summary>
		public int live_id;
		public int live_play_mode;
		public int event_type;
		public int select_event_item_ratio;
		public int select_stamina_ratio;
		public int select_guest_id;
		public string select_guest_name;
		public int select_guest_rank;
		public int select_guest_level;
		public int select_guest_friend_flag;
		public int select_guest_serial_id;
		public int select_guest_emblem_id;
		public int select_guest_card_id;
		public int select_guest_card_exp;
		public int select_guest_card_love;
		public int select_guest_card_step;
		public int select_guest_card_skil_level;
		public int select_guest_card_potential_vocal;
		public int select_guest_card_potential_dance;
		public int select_guest_card_potential_visual;
		public int select_guest_card_potential_life;
		public int invincible_music_time;
		/// <summary>
		/// At most ten tap note ids are copied. Slots past the end of the source stay zero.
		/// </summary>
		public int[] tap_note_id_array = new int[ 10 ];
		public int hakoyure;
		public int hakoyure_value;
		public int medley_max_combo;
		public int medley_lot_num;
		public int life_max;
		public int tention;
		public int is_medley_selected_groove;
		public int select_difficulty;
		public int[] medley_notes_num_array = new int[ 3 ];
		public int medley_total_notes;
		public int medley_srank_score;
		public int medley_max_hakoyure;
		public int medley_type;
		public int selected_medley_unitid;
		public int[] medley_unit_member_serial_id_list;
		public int[] medley_unit_member_card_id_list;
		public int[] supporter_member_serial_id_list;
		public int[] medley_live_detail_id_list = new int[ 3 ];
		public int medley_vocal_bonus_percent;
		public int medley_dance_bonus_percent;
		public int medley_visual_bonus_percent;
		public int node_step;
		public int is_party_single_played;
		public int tour_step_max;
		/// <summary>
		/// Three slots, one per copied tour live entry. Any slot without a matching entry stays
		/// null.
		/// </summary>
		public LiveSendLogParam.LiveUnitSetList[] live_unit_set_list = new LiveSendLogParam.LiveUnitSetList[ 3 ];
		public int tour_perfect;
		public int tour_great;
		public int tour_nice;
		public int tour_bad;
		public int tour_miss;
		public int tour_max_combo;
		public int tour_life_clear_count;
		public int tour_fullcombo_clear_count;
		public int tour_score;
		/// <summary>
		/// Empty when every extended field was copied; otherwise it holds the message of the
		/// exception that stopped copying.
		/// </summary>
		public string error_text;
	}
}
