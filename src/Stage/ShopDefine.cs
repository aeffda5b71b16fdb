namespace Stage
{
	/// <summary>
	/// ショップDefine
	/// </summary>
	public class ShopDefine
	{
		/// <summary>
		/// How a jewel shop entry is shown (jewel_shop.view_type).
		/// </summary>
		public enum eItemViewType
		{
			IMAGE,
		}
	}
}
