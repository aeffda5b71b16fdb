namespace Stage
{
	/// <summary>
	/// ガチャワーク関連データ
	/// </summary>
	public class WorkGachaData
	{
		/// <summary>
		/// ガチャ種別 (GachaSelectDefine.eGachaType)
		/// </summary>
		public enum eGachaType
		{
			PICKUP = (int)GachaSelectDefine.eGachaType.PlatinumGacha,	// value not shown by the code
		}
	}
}
