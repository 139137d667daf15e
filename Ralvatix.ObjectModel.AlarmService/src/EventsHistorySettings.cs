using System;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Where and how many events the alarm manager keeps: the folder of the events store (relative
    /// paths are taken from the project file's folder), the largest number of stored events, and
    /// the optional reserve store.
    /// </summary>
    [Serializable]
    public sealed class EventsHistorySettings : ICloneable
    {
        public EventsHistorySettings()
        {
            FilePath = "Events";
            MaxEventsCount = 100000;
            ReservedEventsHistoryFolder = string.Empty;
        }

        public string FilePath { get; set; }

        public int MaxEventsCount { get; set; }

        public bool UseReservationForEventsHistory { get; set; }

        public string ReservedEventsHistoryFolder { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
