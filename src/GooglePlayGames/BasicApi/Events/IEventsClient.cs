namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Client for accessing play game's event API
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetchs all events.
        /// </summary>
        /// <param name="source">Data Source to use.</param>
        /// <param name="callback">Callback to invoke on completion.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetchs a single event.
        /// </summary>
        /// <param name="source">Data source to use.</param>
        /// <param name="eventId">Event identifier to fetch.</param>
        /// <param name="callback">Callback on completion.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments an event with the passed event Id
        /// </summary>
        /// <param name="eventId">ID of the event</param>
        /// <param name="stepsToIncrement">Steps to increment, can only increment in positives</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
