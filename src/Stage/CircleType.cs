namespace Stage
{
	/// <summary>
	/// Look of the note circles, the number in the note sprite names ("notes_1_05"). Swing is the
	/// look used when the note type is not changed, type 1 as Note and NoteLine use then.
	/// </summary>
	public enum CircleType
	{
		Swing = 1,
	}
}
