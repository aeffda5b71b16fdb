/*
 * Maps numeric result codes from the server to symbolic names and lets callers ask whether a code
 * is one of those listed. The table is built once, when the class is first used, and IsHaving only
 * reads it. Codes are not in numeric order. Related ones sit together, and the event codes from
 * 10001 upward come last in blank-line separated groups. Nothing here turns a code into a
 * user-facing message, since the names are just the dictionary values. The class is internal, so
 * only code in the same assembly can reach it.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// SkipCuteからの応答ステータスコードの一覧
	/// </summary>
	internal class SkipCuteServerCheckResultCode
	{
		/// <summary>
		/// The key is the result code and the value is the name exactly as written. The collection
		/// initializer calls Add for each pair, so a repeated key would throw ArgumentException
		/// inside the static initializer. Every use of the class would then fail with
		/// TypeInitializationException, so a new code must use a number not already listed.
		/// readonly only stops the field from being reassigned. Entries can still be added or
		/// removed at run time, and IsHaving sees whatever the dictionary holds at the moment of
		/// the call.
		/// </summary>
		public static readonly Dictionary<int, string> codeList =
			new Dictionary<int, string>
		{
				{ 1451,     "RC_FRINED_COUNT_OVER_ERROR" },
				{ 1452,     "RC_PARTNER_FRIEND_COUNT_OVER_ERROR" },
				{ 1453,     "RC_IS_FRIEND_ERROR" },
				{ 1454,     "RC_REQUEST_MAX_ERROR" },
				{ 1455,     "RC_IS_FRIEND_APPLY_ERROR" },
				{ 1456,     "RC_GET_UNREAD_FRIEND_REQUEST" },
				{ 1457,     "RC_SEARCH_USER_NOT_FOUND" },
				{ 1458,     "RC_FRIEND_UNREAD_REQUEST_MAX_ERROR" },
				{ 1459,     "RC_FRIEND_APPLY_NOT_FOUND_ERROR" },
				{ 1460,     "RC_FRIEND_DENY_NOT_FOUND_ERROR" },
				{ 1461,     "RC_FRIEND_CANSEL_NOT_FOUND_ERROR" },
				{ 1462,     "RC_FRIEND_ACCEPT_NOT_FOUND_ERROR" },
				{ 1551,     "RC_MESSAGE_COMMENT_LENGTH_ERROR" },
				{ 1901,     "RC_EVOLUTION_ERROR_DUPLICATE_CARD_ID" },
				{ 207,      "RC_NG_WORD_ERROR" },
				{ 201,      "RC_SESSION_ERROR" },
				{ 204,      "RC_VERSION_ERROR" },
				{ 214,      "RC_RESOURCE_VERSION_ERROR" },
				{ 900,      "RC_PLATFORM_ERROR" },
				{ 2001,     "RC_PRESENT_RECEIVE_ERROR_NO_PRESRNT" },
				{ 2051,     "RC_NOT_ENOUGH_ERROR" },
				{ 2102,     "RC_STAMINA_MAX_ERROR" },
				{ 2103,     "RC_USER_STATUS_ERROR" },
				{ 1219,     "RC_PINYA_REQUEST_DISABLE" },
				{ 1220,     "RC_PINYA_REQUEST_NOT_FOUND_ERROR" },
				{ 1302,     "RC_ROOM_ITEM_BUY_ERROR" },
				{ 1303,     "RC_ROOM_DATA_UNSERIALIZE_ERROR" },
				{ 1304,     "RC_ROOM_ITEM_SELL_ERROR" },
				{ 1305,     "RC_ROOM_ITEM_LEVELUP_ERROR" },
				{ 1306,     "RC_ROOM_ITEM_STOP_LEVELUP_ERROR" },
				{ 1307,     "RC_ROOM_ALREADY_LIKE_ERROR" },
				{ 1308,     "RC_ROOM_ITEM_LEVELUP_SHORT" },
				{ 1309,     "RC_ROOM_ITEM_END_LEVELUP_ERROR" },
				{ 1310,     "RC_ROOM_MUSIC_BUY_ERROR" },
				{ 1311,     "RC_ROOM_NOT_SOUND_BOOTH_ERROR" },
				{ 1312,     "RC_ROOM_ITEM_LEVELUP_ERROR_BY_CHARGE" },
				{ 1313,     "RC_ROOM_USE_JEWEL_ERROR" },
				{ 1314,     "RC_ROOM_ITEM_PRESENT_ERROR" },
				{ 1315,     "RC_ROOM_NOW_LEVELUP_ERROR" },
				{ 1317,     "RC_ROOM_TYPE_ERROR" },
				{ 1318,     "RC_ROOM_ITEM_NOT_LEVELUP_START_ERROR" },
				{ 1319,     "RC_ROOM_ITEM_MAX_LEVEL_ERROR" },
				{ 1320,     "RC_ROOM_EPISODE_PT_GET_PIRIODO_ERROR" },
				{ 1321,     "RC_ROOM_RECEIVE_CHARGE_ERROR" },
				{ 1322,     "RC_ROOM_NOT_CHARGE_ITEM_ERROR" },
				{ 1327,     "RC_ROOM_BULK_STORAGE_DISABLED" },
				{ 1328,     "RC_ROOM_BULK_BUY_DISABLED" },
				{ 1329,     "RC_ROOM_BULK_PRESENT_DISABLED" },
				{ 1330,     "ROOM_MYSET_DISABLED" },
				{ 3204,     "RC_GIFT_CL_BIRTHDAY" },
				{ 1202,     "RC_LIVE_PLAYING_STATE_MISMATCH_ERROR" },
				{ 1203,     "RC_LIVE_PERIOD_ERROR" },
				{ 1351,     "RC_GACHA_INVALID_PERIOD_ERROR" },
				{ 1353,     "RC_GACHA_DAILY_FREE_STARTED_ERROR" },
				{ 1354,     "RC_GACHA_DAILY_FREE_FINISHED_ERROR" },
				{ 1355,     "RC_GACHA_DAILY_FREE_NOT_AVAILABLE_ERROR" },
				{ 1356,     "RC_GACHA_DAILY_FREE_AVAILABLE_ERROR" },
				{ 516,      "RC_TRANSITION_OLD_ACCESS_ERROR" },
				{ 101,      "RC_MAINTENANCE" },
				{ 2201,     "RC_MAINTENANCE_TASK_LOAD" },
				{ 2202,     "RC_MAINTENANCE_TASK_LIVE" },
				{ 2203,     "RC_MAINTENANCE_TASK_ROOM" },
				{ 2204,     "RC_MAINTENANCE_TASK_STORY" },
				{ 2205,     "RC_MAINTENANCE_TASK_PRESENT" },
				{ 2206,     "RC_MAINTENANCE_TASK_SIGNUP" },
				{ 2207,     "RC_MAINTENANCE_TASK_PAYMENT_IOS" },
				{ 2208,     "RC_MAINTENANCE_TASK_PAYMENT_ANDROID" },
				{ 2209,     "RC_MAINTENANCE_TASK_SHOP" },
				{ 2210,     "RC_MAINTENANCE_TASK_GACHA_RARE" },
				{ 2211,     "RC_MAINTENANCE_TASK_GACHA_FRIEND" },
				{ 2212,     "RC_MAINTENANCE_TASK_GACHA_TICKET" },
				{ 2213,     "RC_MAINTENANCE_TASK_CAMPAIGN" },
				{ 2214,     "RC_MAINTENANCE_TASK_CAMPAIGN_SERIAL" },
				{ 2215,     "RC_MAINTENANCE_TASK_CAMPAIGN_INVITE" },
				{ 2216,     "RC_MAINTENANCE_TASK_FAVORITE" },
				{ 2217,     "RC_MAINTENANCE_TASK_MEMBER" },
				{ 2218,     "RC_MAINTENANCE_TASK_TRAINING" },
				{ 2219,     "RC_MAINTENANCE_TASK_UNIT" },
				{ 2220,     "RC_MAINTENANCE_TASK_FRIEND" },
				{ 2221,     "RC_MAINTENANCE_TASK_MESSAGE" },
				{ 2222,     "RC_MAINTENANCE_TASK_ALBUM" },
				{ 2223,     "RC_MAINTENANCE_TASK_ITEM" },
				{ 2224,     "RC_MAINTENANCE_TASK_PANEL_MISSION" },
				{ 2225,     "RC_MAINTENANCE_TASK_PROFILE" },
				{ 2226,     "RC_MAINTENANCE_TASK_TIPS" },
				{ 2227,     "RC_MAINTENANCE_TASK_TUTORIAL" },
				{ 2228,     "RC_MAINTENANCE_TASK_MISSION" },
				{ 2229,     "RC_MAINTENANCE_TASK_SHOP_JEWEL_SHOP" },
				{ 2230,     "RC_MAINTENANCE_TASK_PARTY" },
				{ 2231,     "RC_MAINTENANCE_TASK_MONEY_SHOP" },
				{ 2053,     "RC_ITEM_PERIOD_PASSED" },
				{ 3001,     "RC_JEWEL_SHOP_ERROR_TYPE_NO_PERIOD_CSV" },
				{ 3002,     "RC_JEWEL_SHOP_ERROR_TYPE_NO_PERIOD_USER" },
				{ 3003,     "RC_JEWEL_SHOP_ERROR_OVER_BUY_MAX" },
				{ 3157,     "RC_MISSION_ERROR" },
				{ 3251,     "RC_NAME_CARD_UNSERIALIZE_ERROR" },
				{ 3252,     "RC_NAME_CARD_APPLY_NOT_FOUND_ERROR" },
				{ 3253,     "RC_NAME_CARD_APPLY_ERROR" },
				{ 3254,     "RC_NAME_CARD_HAS_BEEN_ALREADY_ACCEPTED_ERROR" },
				{ 3255,     "RC_NAME_CARD_CANSEL_NOT_FOUND_ERROR" },
				{ 3256,     "RC_NAME_CARD_ACCEPT_NOT_FOUND_ERROR" },
				{ 3257,     "RC_NAME_CARD_DENY_NOT_FOUND_ERROR" },
				{ 3258,     "RC_NAME_CARD_NOT_FOUND_ERROR" },
				{ 3259,     "RC_NAME_CARD_LIST_NOT_FOUND_ERROR" },
				{ 3260,     "RC_NAME_CARD_DISTRIBUTION_INVALID_ERROR" },
				{ 3261,     "RC_NAME_CARD_MAX_POSSESSION_OVER_ERROR" },
				{ 3262,     "RC_NAME_CARD_DOUBLE_REQUEST_ERROR" },
				{ 3263,     "RC_NAME_CARD_EXCHANGE_FINISHED_ERROR" },
				{ 3264,     "RC_NAME_CARD_CHARA_ID_NOT_FOUND_ERROR" },
				{ 3265,     "RC_NAME_CARD_BG_ID_NOT_FOUND_ERROR" },
				{ 3266,     "RC_NAME_CARD_NO_RELEASE_ERROR" },
				{ 3268,     "RC_NAME_CARD_OWN_EXCHANGE_REQUEST_ERROR" },
				{ 3269,     "RC_NAME_CARD_DISABLE" },
				{ 3351,     "RC_EXCHANGE_SHOP_CLOSE" },
				{ 3352,     "RC_EXCHANGE_SHOP_MAX_OVER_ERROR" },
				{ 3353,     "RC_EXCHANGE_SHOP_DISCOUNT_ERROR" },
				{ 3354,     "RC_EXCHANGE_SHOP_COST_ERROR" },
				{ 3355,     "RC_EXCHANGE_SHOP_ITEM_NOT_ENOUGH_ERROR" },
				{ 3356,     "RC_EXCHANGE_SHOP_ITEM_MAX_OVER_ERROR" },
				{ 3357,     "RC_EXCHANGE_SHOP_NO_RELEASE_ERROR" },
				{ 1903,     "RC_IDOL_POTENTIAL_DISABLE" },
				{ 300,      "RC_PAYMENT_HISTORY_ERROR" },
				{ 301,      "RC_PAYMENT_ALREADY_ERROR" },
				{ 302,      "RC_PRODUCT_DATA_CSV_ERROR" },
				{ 303,      "RC_PAYMENT_RECEIPT_ERROR" },
				{ 304,      "RC_PAYMENT_LIMIT_ERROR" },
				{ 305,      "RC_PAYMENT_TIMEOUT_ERROR" },
				{ 306,      "RC_PAYMENT_RESPONSE_ERROR" },
				{ 307,      "RC_PAYMENT_AGE_GROUP_ERROR" },
				{ 308,      "RC_PAYMENT_VALIDATION_ERROR" },
				{ 1251,     "RC_STORY_ITEM_OUT_PERIOD_ERROR" },
				{ 1252,     "RC_STORY_ITEM_NOT_ENOUGH_ERROR" },
				{ 1253,     "RC_STORY_ITEM_NUM_INVALID_ERROR" },
				{ 1254,     "RC_STORY_ALREADY_OPEN_ERROR" },
				{ 1255,     "RC_STORY_OPEN_OUT_PERIOD_ERROR" },

				{ 10001,    "RC_EVENT_CLOSE_PLAY_EVENT_LIVE" },

				{ 11001,    "RC_EVENT_ATAPON_CLOSE" },
				{ 11004,    "RC_EVENT_ATAPON_LAST_TIME_OVER" },

				{ 12001,    "RC_EVENT_CARAVAN_CLOSE" },
				{ 12005,    "RC_EVENT_CARAVAN_EXCHANGE_CLOSE" },
				{ 12006,    "RC_EVENT_CARAVAN_EXCHANGE_COST_ERROR" },

				{ 13001,    "RC_EVENT_MEDLEY_CLOSE" },
				{ 13003,    "RC_EVENT_START_LIVE_AND_MEDLEY_CLOSE" },
				{ 13004,    "RC_EVENT_MEDLEY_LAST_TIME_OVER" },

				{ 14001,    "RC_EVENT_PARTY_CLOSE" },
				{ 14003,    "RC_EVENT_PARTY_LAST_TIME_OVER" },
				{ 14011,    "RC_EVENT_PARTY_EVENT_PLAY_LEVEL_OUT_ERROR" },

				{ 14101,    "RC_EVENT_PARTY_NON_HOST_ERROR" },
				{ 14102,    "RC_EVENT_PARTY_NON_SET_EVENT_UNIT_ERROR" },
				{ 14103,    "RC_EVENT_PARTY_NON_EVENT_START_ERROR" },
				{ 14104,    "RC_EVENT_PARTY_ROOM_CLOSE" },

				{ 15001,    "RC_EVENT_TOUR_CLOSE" },
				{ 15003,    "RC_EVENT_TOUR_LAST_TIME_OVER" }
		};


		/// <summary>
		/// Returns true when ResultCode has an entry with a non-empty name. Every listed name is
		/// non-empty, so for these entries the result matches a ContainsKey check. For example,
		/// IsHaving(201) finds RC_SESSION_ERROR and returns true. IsHaving(1316) falls in the gap
		/// between 1315 and 1317 and returns false, as do 0 and negative codes.
		/// </summary>
		public static bool IsHaving( int ResultCode )
		{
			// The starting value never matters. TryGetValue overwrites it with the stored name on
			// a hit and with null on a miss.
			string value = string.Empty;
			// The bool that TryGetValue returns is discarded, and the check below looks only at
			// value.
			codeList.TryGetValue( ResultCode, out value );

			// A miss leaves null and gives false. A stored empty name would also give false,
			// though none is listed.
			return string.IsNullOrEmpty( value ) ? false : true;
		}

	}
}
