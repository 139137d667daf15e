namespace Ralvatix.ObjectModel.AlarmService.Helpers
{
    /// <summary>
    /// Event groups of the events the alarm service sends about itself.
    /// </summary>
    internal static class EventSource
    {
        /// <summary>
        /// The group of simple events (the group the events store gives simple events).
        /// </summary>
        public const int Manager = 4;
    }
}
