namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// Service that handles the tracking of the application
    /// </summary>
    public interface ITrackService
    {
        /// <summary>
        /// Tracks the view.
        /// </summary>
        /// <param name="viewName">View name.</param>
        void TrackView(string viewName);

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Value.</param>
        void TrackEvent(string eventName, string propertyName, string value);
    }
}
