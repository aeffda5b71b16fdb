using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The event's visibility status.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Numbering starts at 1, so a zero value names no visibility.
        /// </summary>
        Hidden = 1,
        Revealed = 2
    }

    /// <summary>
    /// Results arrive through callbacks with a ResponseStatus, which should be checked before the
    /// event or list is used. IncrementEvent takes a uint, so negative steps cannot be passed, and
    /// it has no completion callback.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetchs the full set a events visible to the current user, and this will
        /// override the cached copy of the events on the device.
        /// </summary>
        /// <param name="source">Whether or not we want to allow the
        /// copy of the events stored on the device to be returned.</param>
        /// <param name="callback">The callback to invoke when the all of the events
        /// are returned.</param>
        void FetchAllEvents(DataSource source,
                            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetchs the event with the given id, and this will
        /// override the cached copy of the event on the device.
        /// </summary>
        /// <param name="source">Whether or not we want to allow the
        /// copy of the event stored on the device to be returned.</param>
        /// <param name="eventId">The id of the event to retrieve.</param>
        /// <param name="callback">The callback to invoke when the event is
        /// returned.</param>
        void FetchEvent(DataSource source, string eventId,
                        Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments an event, the current player must be a
        /// member of the game.
        /// </summary>
        /// <param name="eventId">Event id.</param>
        /// <param name="stepsToIncrement">Step increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
