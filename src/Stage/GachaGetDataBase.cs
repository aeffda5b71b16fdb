namespace Stage
{
	/// <summary>
	/// ガチャ提供データ基底クラス.
	/// </summary>
	public abstract class GachaGetDataBase
	{
		/// <summary>
		/// ガチャ報酬種類.
		/// </summary>
		public abstract GameDefine.eRewardType getRewardType{ get; }
	}
}
