namespace Stage
{
	/// <summary>
	/// カードのレアリティ (the values of GameDefine.eCardRarity, which card data rarity holds)
	/// </summary>
	public enum eCardRarityType
	{
		SR = (int)GameDefine.eCardRarity.SRare,
	}
}
