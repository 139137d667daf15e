using System;
using System.ComponentModel;
using Ralvatix.Tools.DateTimeTools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// The time window of a trend: Value units of Type (for example 10 minutes).
    /// </summary>
    [Serializable]
    public sealed class TimeInterval : INotifyPropertyChanged, ICloneable
    {
        private int _value = 10;
        private DateTimeUnit _type = DateTimeUnit.Minute;
        [NonSerialized]
        private bool _isDirty;

        public int Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }

        public DateTimeUnit Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Length of the window that starts at <paramref name="start"/>; months and years are
        /// counted in calendar units, so their length depends on the start.
        /// </summary>
        public TimeSpan GetTimeSpan(DateTime start, DateTimeRounding rounding)
        {
            var interval = new DateTimeInterval(_value, _type, rounding, _value, _type);
            return interval.GetNextInterval(start) - start;
        }

        /// <summary>
        /// As above; without alignment the window is not rounded.
        /// </summary>
        public TimeSpan GetTimeSpan(DateTime start, DateTimeRounding rounding, bool useAlignment)
        {
            return GetTimeSpan(start, useAlignment ? rounding : DateTimeRounding.None);
        }

        public object Clone()
        {
            var clone = (TimeInterval)MemberwiseClone();
            clone.PropertyChanged = null;
            return clone;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            _isDirty = true;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
