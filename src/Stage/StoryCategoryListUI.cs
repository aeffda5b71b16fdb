namespace Stage
{
	/// <summary>
	/// 選択のコールバック.
	/// </summary>
	public delegate void CallbackPlateSelect(StoryListPlateBase plate);

}
