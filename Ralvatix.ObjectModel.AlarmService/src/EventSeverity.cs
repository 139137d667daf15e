/*
 * A named severity level with a sound name; it is shown in lists by its name and copied as a whole
 * by Clone.
 */
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// A severity level of the severity dictionary, with the sound played for its events.
    /// </summary>
    [Serializable]
    internal class EventSeverity : IEventSeverity
    {
        public EventSeverity()
            : this(string.Empty, 0)
        {
        }

        public EventSeverity(string name, int severityLevel)
        {
            Name = name;
            SeverityLevel = severityLevel;
            Sound = string.Empty;
        }

        public string Name { get; set; }

        public int SeverityLevel { get; set; }

        public string Sound { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public object Clone()
        {
            // A shallow copy: the three properties are an int and two strings, so the copy shares
            // no changeable state with the original.
            return MemberwiseClone();
        }
    }
}
