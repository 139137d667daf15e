using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// One end of a value scale: automatic, or a custom value that the owner's validator accepts.
    /// </summary>
    [Serializable]
    public sealed class LimitScale : INotifyPropertyChanged, ICloneable
    {
        private double _value;
        private LimitMode _limitMode;
        [NonSerialized]
        private bool _isDirty;
        [NonSerialized]
        private Predicate<LimitScale> _isValidationDelegate;

        public LimitScale()
        {
        }

        public LimitScale(double value)
        {
            _value = value;
        }

        public double Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;
                Change(scale => scale._value = value, "Value");
            }
        }

        public LimitMode LimitMode
        {
            get { return _limitMode; }
            set
            {
                if (_limitMode == value)
                    return;
                Change(scale => scale._limitMode = value, "LimitMode");
            }
        }

        /// <summary>
        /// Checks a changed copy of this scale before the change is taken; a rejected value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Predicate<LimitScale> IsValidationDelegate
        {
            get { return _isValidationDelegate; }
            set { _isValidationDelegate = value; }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public object Clone()
        {
            var clone = (LimitScale)MemberwiseClone();
            clone.PropertyChanged = null;
            clone._isValidationDelegate = null;
            return clone;
        }

        private void Change(Action<LimitScale> apply, string propertyName)
        {
            // The validator sees a copy that already holds the new value; a rejected value leaves
            // this scale unchanged.
            if (_isValidationDelegate != null)
            {
                var candidate = (LimitScale)MemberwiseClone();
                apply(candidate);
                if (!_isValidationDelegate(candidate))
                    throw new ArgumentOutOfRangeException(propertyName, Resources.Strings.InvalidLimits);
            }
            apply(this);
            _isDirty = true;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
