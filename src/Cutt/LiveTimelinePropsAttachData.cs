using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track that attaches a prop to a character.
	/// </summary>
	[Serializable]
	public class LiveTimelinePropsAttachData
	{
	}
}
