using System.Collections.Generic;

namespace Spine {
/// <summary>
/// Implementations add any events fired between lastTime and time to the events list.
/// </summary>
public interface Timeline {
	/// <param name="time">The time within the animation. May contain mix.duration for triggering events near the end of the mix.</param>
	void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
}
}
