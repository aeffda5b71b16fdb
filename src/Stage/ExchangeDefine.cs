/*
 * Shared constants and enums for the exchange screens: asset path formats, tab, view, filter and
 * limit types, shop type ids and named error codes.
 */
using UnityEngine;

namespace Stage
{
	public class ExchangeDefine
	{
		/// <summary>
		/// {0:00000} zero-pads the item id, so id 42 gives Item/item_00042_s; the _ss form is used
		/// for cost-item icons.
		/// </summary>
		public const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
		public const string ITEM_ASSET_PATH_SS = "Item/item_{0:00000}_ss";
		public static bool EXCHANGE_SHOP_ENABLE = false;

		public enum eTabId
		{
			None = -1,
			Limited,
			Normal,
			Max
		}

		public enum eViewType
		{
			None,
			Shop,
			Item,
			Dress,
			/// <summary>
			/// ViewDress has the same value as Dress.
			/// </summary>
			ViewDress = Dress,
		}

		public enum eFilterType
		{
			None = -1,
			Heal,
			Evolution,
			Trainer,
			Gift,
			Other,
			All,
			Max
		}

		public enum eLimitType
		{
			None,
			Onece,
			Day,
			Week,
			Mon
		}

		public const int TYPE_MONEY_SHOP = 1;
		public const int TYPE_ITEM_EXCHANGE = 2;

		public const int ERROR_CODE_MAINTENANCE = 2231;
		public const int ERROR_CODE_CLOSE = 3351;
		public const int ERROR_CODE_MAX_OVER_ = 3352;
		public const int ERROR_CODE_DISCOUNT = 3353;
		public const int ERROR_CODE_COST = 3354;
		public const int ERROR_CODE_ITEM_NOT_ENOUGH = 3355;
		public const int ERROR_CODE_ITEM_MAX_OVER = 3356;
		public const int ERROR_CODE_NO_RELEASE = 3357;

		public static bool EXCHANGE_ITEM_ENABLE;
	}
}
