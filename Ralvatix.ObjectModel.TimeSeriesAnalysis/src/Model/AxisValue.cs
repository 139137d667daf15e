/*
 * Holds the display settings of a chart's value (Y) axis: upper and lower limits as LimitScale
 * objects, grid line and label counts, label colour and font, number format and orientation. Each
 * limit carries a validation delegate that, when both limits are in Customize mode, accepts a
 * value only if low stays strictly below high. Each limit's PropertyChanged is forwarded through
 * NotifyPropertyChanged, which marks the axis dirty and raises its own event. These links are set
 * in the constructor and in OnDeserialization, rebuilt for the copies in Clone, and moved by the
 * limit setters; Dispose removes the event links. IsDirty combines the local flag with the flags
 * of both limits.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.Tools;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Параметры отображения оси Y на аналитической диаграмме
    /// </summary>
    [Serializable]
    public sealed class AxisValue: IDeserializationCallback, INotifyPropertyChanged, IDisposable, ICloneable
    {
        #region Параметры

        /// <summary>
        /// Not serialized, so a deserialized axis starts clean.
        /// </summary>
        [NonSerialized]
        private bool _isDirty;

        /// <summary>
        /// A .NET custom numeric format: at least one integer digit and exactly four decimals, so
        /// 3.14159 shows as "3.1416" and 0.5 as "0.5000".
        /// </summary>
        public const string DefaultValueFormat = "###0.0000";
        
        /// <summary>
        /// May be null after the setter is given null; IsDirty, Clone, Dispose and
        /// RecursiveResetDirty check for that.
        /// </summary>
        private LimitScale _hiLimitScale;

        private LimitScale _loLimitScale;

        private int _gridLinesCount = 3;

        private int _labelsCount = 3;

        private Color _labelsColor = Color.Black;

        private Font _labelsFont = FontHelper.CreateFont("Arial", 12f);

        private String _valueFormat = DefaultValueFormat;

        private AxisYOrientation _axisTimeOrientation = AxisYOrientation.Left;

        #endregion

        #region Это интересно

        public AxisValue()
        {
            // Both limit objects are created before either delegate is assigned, because each
            // check reads the other limit's field.
            _loLimitScale = new LimitScale(-1d);
            _hiLimitScale = new LimitScale(1d);

            _loLimitScale.IsValidationDelegate = IsValidLoLimitValue;
            _hiLimitScale.IsValidationDelegate = IsValidHiLimitValue;

            _hiLimitScale.PropertyChanged += NotifyPropertyChanged;
            _loLimitScale.PropertyChanged += NotifyPropertyChanged;
        }
        #endregion

        #region Методы сериализации/десериализации

        /// <summary>
        /// Formatter deserialization skips the constructor, so the event links and validation
        /// delegates are restored here. A stored pair that breaks the low-below-high rule is also
        /// repaired.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            _hiLimitScale.PropertyChanged += NotifyPropertyChanged;
            _loLimitScale.PropertyChanged += NotifyPropertyChanged;

            if (_loLimitScale.LimitMode == LimitMode.Customize && _hiLimitScale.LimitMode == LimitMode.Customize)
            {
                // Example: stored low 5 and high 5 in Customize mode give a low of 4. This
                // assignment happens before the delegates below are assigned again.
                if (_loLimitScale.Value >= _hiLimitScale.Value)
                {
                    _loLimitScale.Value = _hiLimitScale.Value - 1.0;
                }
            }

            _loLimitScale.IsValidationDelegate = IsValidLoLimitValue;
            _hiLimitScale.IsValidationDelegate = IsValidHiLimitValue;
        }

        #endregion

        /// <summary>
        /// Receives the candidate high limit. It returns false only when both limits are in
        /// Customize mode and the current low is greater than or equal to the candidate; with low
        /// 2, a candidate of 2 fails and 3 passes. Any value passes if either limit is in another
        /// mode.
        /// </summary>
        private Boolean IsValidHiLimitValue(LimitScale scale)
        {
            if (_loLimitScale.LimitMode == LimitMode.Customize && scale.LimitMode == LimitMode.Customize)
            {
                if (_loLimitScale.Value >= scale.Value)
                {
                    return false;
                }
            }

            return true;
        }
	
        /// <summary>
        /// Mirror of IsValidHiLimitValue for a candidate low limit: with high 10 in Customize mode,
        /// a candidate of 10 fails and 9.5 passes, and any value passes unless both limits are in
        /// Customize mode.
        /// </summary>
        private Boolean IsValidLoLimitValue(LimitScale scale)
        {
            if (scale.LimitMode == LimitMode.Customize && _hiLimitScale.LimitMode == LimitMode.Customize)
            {
                if (scale.Value >= _hiLimitScale.Value)
                {
                    return false;
                }
            }

            return true;
        }

        #region Реализация ICloneable

        /// <summary>
        /// After MemberwiseClone the copy would share both limit objects with the original. Each
        /// non-null limit is replaced by its own clone, subscribed to the copy's handler and bound
        /// to the copy's validators, so validation compares against the copy's limits. The font is
        /// cloned, and the copied event field is cleared.
        /// </summary>
        public object Clone()
        {
            var resultObject = (AxisValue)MemberwiseClone();

            resultObject.PropertyChanged = null;
            if (_hiLimitScale != null)
            {
                resultObject._hiLimitScale = (LimitScale) _hiLimitScale.Clone();
                resultObject._hiLimitScale.PropertyChanged += resultObject.NotifyPropertyChanged;
                resultObject._hiLimitScale.IsValidationDelegate = resultObject.IsValidHiLimitValue;
            }

            if (_loLimitScale != null)
            {
                resultObject._loLimitScale = (LimitScale)_loLimitScale.Clone();
                resultObject._loLimitScale.PropertyChanged += resultObject.NotifyPropertyChanged;
                resultObject._loLimitScale.IsValidationDelegate = resultObject.IsValidLoLimitValue;
            }

            resultObject._labelsFont = (Font)_labelsFont.Clone();
            
            return resultObject;
        }

        #endregion

        #region Реализация IDisposable
        /// <summary>
        /// Detaches only the event links; the validation delegates stay assigned to the limits.
        /// </summary>
        public  void Dispose()
        {
            if (_hiLimitScale != null)
            {
                _hiLimitScale.PropertyChanged -= NotifyPropertyChanged;
            }
            if (_loLimitScale != null)
            {
                _loLimitScale.PropertyChanged -= NotifyPropertyChanged;
            }
        }
        #endregion

        #region Реализация IDirtyState
        /// <summary>
        /// Clears the local flag and the flag of each limit present, so IsDirty reads false
        /// afterwards.
        /// </summary>
        public void RecursiveResetDirty()
        {
            _isDirty = false;
            if (_hiLimitScale != null)
            {
                _hiLimitScale.IsDirty = false;
            }
            if (_loLimitScale != null)
            {
                _loLimitScale.IsDirty = false;
            }
        }
        #endregion

        #region Безымянное

        /// <summary>
        /// When replaced, the old limit loses both the event link and its validator, so it no
        /// longer reports to or checks against this axis. The new limit is linked only if it is not
        /// null. The new pair is not checked against the low-below-high rule here.
        /// </summary>
        public LimitScale HiLimitScale
        {
            get { return _hiLimitScale; }
            set
            {
                if (ReferenceEquals(_hiLimitScale, value))
                {
                    return;
                }

                if (_hiLimitScale != null)
                {
                    _hiLimitScale.PropertyChanged -= NotifyPropertyChanged;
                    _hiLimitScale.IsValidationDelegate = null;
                }

                _hiLimitScale = value;

                if (_hiLimitScale != null)
                {
                    _hiLimitScale.PropertyChanged += NotifyPropertyChanged;
                    _hiLimitScale.IsValidationDelegate = IsValidHiLimitValue;
                }

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("HiLimitScale"));
            }
        }

        /// <summary>
        /// Same relinking as HiLimitScale, but with IsValidLoLimitValue as the validator.
        /// </summary>
        public LimitScale LoLimitScale
        {
            get { return _loLimitScale; }
            set
            {
                if (ReferenceEquals(_loLimitScale, value))
                {
                    return;
                }

                if (_loLimitScale != null)
                {
                    _loLimitScale.PropertyChanged -= NotifyPropertyChanged;
                    _loLimitScale.IsValidationDelegate = null;
                }

                _loLimitScale = value;

                if (_loLimitScale != null)
                {
                    _loLimitScale.PropertyChanged += NotifyPropertyChanged;
                    _loLimitScale.IsValidationDelegate = IsValidLoLimitValue;
                }

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LoLimitScale"));
            }
        }

        public Int32 GridLinesCount
        {
            get { return _gridLinesCount; }
            set
            {
                if (_gridLinesCount == value)
                {
                    return;
                }

                _gridLinesCount = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("GridLinesCount"));
            }
        }

        public Int32 LabelsCount
        {
            get { return _labelsCount; }
            set
            {
                if (_labelsCount == value)
                {
                    return;
                }

                _labelsCount = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LabelsCount"));
            }
        }

        public Color LabelsColor
        {
            get { return _labelsColor; }
            set
            {
                if (_labelsColor == value)
                {
                    return;
                }

                _labelsColor = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LabelsColor"));
            }
        }

        public Font LabelsFont
        {
            get { return _labelsFont; }
            set
            {
                if (ReferenceEquals(_labelsFont, value))
                {
                    return;
                }

                _labelsFont = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LabelsFont"));
            }
        }

        /// <summary>
        /// String equality here compares content; the new format string is stored without any
        /// check.
        /// </summary>
        public String ValueFormat
        {
            get { return _valueFormat; }
            set
            {
                if (_valueFormat == value)
                {
                    return;
                }

                _valueFormat = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("ValueFormat"));
            }
        }

        public AxisYOrientation Orientation
        {
            get { return _axisTimeOrientation; }
            set
            {
                if (_axisTimeOrientation == value)
                {
                    return;
                }

                _axisTimeOrientation = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("Orientation"));
            }
        }

		[Browsable(false)]
		public bool IsDirty
		{
			// Null-safe: a missing limit simply adds nothing to the result. The setter writes only
			// the local flag.
			get { return _isDirty || (_hiLimitScale != null && _hiLimitScale.IsDirty) || (_loLimitScale != null && _loLimitScale.IsDirty); }
			set { _isDirty = value; }
		}

		#endregion

		#region INotifyPropertyChanged

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Marks the axis dirty before notifying, and passes the original sender through, so
		/// forwarded limit changes arrive with the limit's sender.
		/// </summary>
		private void NotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_isDirty = true;
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}
		#endregion
	}
}
