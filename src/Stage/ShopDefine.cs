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
			IMAGE = 1,	// guess: no number in the code; not 0 or 2, the view types the jewel shop code names (LoadTask, GachaInfoPlate)
		}
	}
}
