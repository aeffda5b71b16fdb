namespace Stage
{
	/// <summary>
	/// A live detail's difficulty type, as LiveDefine.eLiveDifficulty numbers it.
	/// </summary>
	public enum LiveDifficultyType
	{
		MASTER_PLUS = (int)LiveDefine.eLiveDifficulty.MasterPlus,
	}
}
