namespace Stage
{
	/// <summary>
	/// アイドルストーリーのタイプ.
	/// </summary>
	public enum IdolStoryType
	{	
		//思い出.
		Memorial	= 0,	
		//エピソード.
		Episode		,
		//未選択.
		UnSelected	,
	}
}
