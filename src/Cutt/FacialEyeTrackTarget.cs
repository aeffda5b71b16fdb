namespace Cutt
{
	/// <summary>
	/// Where a character's eyes are turned: nowhere in particular, or to one side of the stage.
	/// </summary>
	public enum FacialEyeTrackTarget
	{
		None,
		StageLeftSide,
		StageRightSide,
	}
}
