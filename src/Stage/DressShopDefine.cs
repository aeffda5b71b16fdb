/*
 * Holds shared constants for the dress shop: the shop view type, asset path formats that pad a
 * dress ID to seven digits, the server error codes the shop handles, and the tab IDs.
 */
namespace Stage
{
	/// <summary>
	/// ドレスショップDefine
	/// </summary>
	public class DressShopDefine
	{
		public const int DRESS_SHOP_VIEW_TYPE = 3;		//!< ドレスショップタイプ
		/// <summary>
		/// Example: ID 45 gives "DressShop/0000045/".
		/// </summary>
		public const string DRESS_ASSET_PATH_FORMAT = "DressShop/{0:0000000}/";								//!< バナーアセットパス
		public const string DRESS_ASSET_ICON_PATH = "DressSelect/Icon/icon_{0:0000000}";					//!< アイコンアセットパス
		/// <summary>
		/// Argument 0 is used twice, so the folder and the file name carry the same padded ID.
		/// </summary>
		public const string DRESS_ASSET_THUMBNAIL_PATH = "DressShop/{0:0000000}/thumbnail_{0:0000000}";		//!< サムネイルアセットパス
		public const string DRESS_ASSET_DETAIL_PATH = "DressShop/{0:0000000}/detail_{0:0000000}";			//!< 詳細画像アセットパス

		public const int ERROR_CODE_MAINTENANCE = 2231;		//!< サーバーメンテナンス中
		public const int ERROR_CODE_CLOSE = 3351;			//!< 対象ラインナップが重複
		public const int ERROR_CODE_MAX_OVER_ = 3352;		//!< ラインナップの購入数が上限を超える
		public const int ERROR_CODE_DISCOUNT = 3353;		//!< ラインナップの割引意志が違う
		public const int ERROR_CODE_COST = 3354;			//!< ラインナップのコストが違う
		public const int ERROR_CODE_ITEM_NOT_ENOUGH = 3355;	//!< 購入の素材が不足（ジュエル等）
		public const int ERROR_CODE_ITEM_MAX_OVER = 3356;	//!< 上限で購入不可
		public const int ERROR_CODE_NO_RELEASE = 3357;		//!< ラインナップがリリースされていない

		/// <summary>
		/// ドレスショップのタブ区分定義
		/// </summary>
		public enum eTabId : int
		{
			/// <summary>
			/// None = -1 marks an unset tab. NotPurchased and Purchased take 0 and 1, so Max equals
			/// 2, the number of real tabs.
			/// </summary>
			None = -1,			//!< 未取得
			NotPurchased,		//!< 未購入
			Purchased,			//!< 購入済み
			Max,				//!< MAX
		}
	}
}
