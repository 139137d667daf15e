/*
 * Holds the display settings of a chart's time (X) axis: the time interval, intervals per shift,
 * grid line and label counts, label colour and font, orientation, two time formats and an offset.
 * Each setter returns early on an unchanged value and otherwise stores the value and calls
 * NotifyPropertyChanged, which sets the dirty flag and raises PropertyChanged. The nested
 * TimeInterval's PropertyChanged is forwarded through that same handler, so its edits also mark
 * this axis dirty. The link is made in the constructor and made again in OnDeserialization, since
 * formatter deserialization runs neither constructors nor field initializers. Clone relinks a
 * copied interval to the copy, and Dispose removes the link.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Параметры отображения оси X на аналитической диаграмме
    /// </summary>
    [Serializable]
    public sealed class AxisTime : IDeserializationCallback, INotifyPropertyChanged, IDisposable, IDirtyState, ICloneable
    {
		#region Методы сериализации/десериализации

		/// <summary>
		/// Restores the forwarding link from _timeInterval that the constructor would have made.
		/// Without it, edits to the interval would neither reach PropertyChanged subscribers nor
		/// set _isDirty, although IsDirty would still read the interval's own flag.
		/// </summary>
		public void OnDeserialization(Object sender)
        {
            _timeInterval.PropertyChanged += NotifyPropertyChanged;
		}

		#endregion

        #region Конструкторы

        public AxisTime()
        {
            // The field initializer has already created _timeInterval when this runs, so it can be
            // subscribed to directly.
            _timeInterval.PropertyChanged += NotifyPropertyChanged;
        }

        #endregion

        #region Параметры

        /// <summary>
        /// Not serialized, so a deserialized axis starts with this flag false.
        /// </summary>
        [NonSerialized]
        private bool _isDirty;

        private bool _isAlignment;

        private TimeInterval _timeInterval = new TimeInterval();

        private int _intervalPerShift = 2;

        private int _gridLinesCount = 3;

        private int _labelsCount = 3;

        private Color _labelsColor = Color.Black;

        /// <summary>
        /// Each instance creates its own Font, and Clone copies it, so two axes never share one
        /// Font object.
        /// </summary>
        private Font _labelsFont = FontHelper.CreateFont("Arial", 12f);

        private AxisXOrientation _axisTimeOrientation = AxisXOrientation.Bottom;

        private TrendTimeFormat _timeFormatOne = TrendTimeFormat.LongTime;

        private TrendTimeFormat _timeFormatTwo = TrendTimeFormat.ShortDate;

		/// <summary>
		/// Kept between 0 and 100 by the Offset setter; the default is 0.
		/// </summary>
		private int _offset;

        #endregion

        #region Безымянное

		[Browsable(false)]
		public bool IsDirty
		{
			// True if this object or its interval is dirty. The setter only writes the local flag,
			// so setting false can still read true while the interval is dirty;
			// RecursiveResetDirty clears both flags.
			get { return _isDirty || _timeInterval.IsDirty; }
			set { _isDirty = value; }
		}
		
		public TimeInterval TimeInterval
        {
            get { return _timeInterval; }
            set
            {
                // Compared by reference, so assigning the same instance again raises no event. The
                // value must not be null, because the handler is attached to it directly.
                if (ReferenceEquals(_timeInterval, value))
                {
                    return;
                }

                // Detaches from the outgoing interval so that its later edits no longer mark this
                // axis dirty.
                _timeInterval.PropertyChanged -= NotifyPropertyChanged;
                _timeInterval = value;
                _timeInterval.PropertyChanged += NotifyPropertyChanged;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("TimeInterval"));
            }
        }

        public int IntervalsPerShift
        {
            get { return _intervalPerShift; }
            set
            {
                if (_intervalPerShift == value)
                {
                    return;
                }

                _intervalPerShift = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("IntervalsPerShift"));
            }
        }

        public Boolean IsAlignment
        {
            get { return _isAlignment; }
            set
            {
                if (_isAlignment == value)
                {
                    return;
                }

                _isAlignment = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("IsAlignment"));
            }
        }

        public int GridLinesCount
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

        public int LabelsCount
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

        /// <summary>
        /// Color equality also compares the colour's name and known-colour state, so Color.Black
        /// and an unnamed colour with the same ARGB values count as different and raise a change.
        /// </summary>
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
                // Compared by reference only, so a distinct Font with identical settings is still
                // treated as a change.
                if (ReferenceEquals(_labelsFont, value))
                {
                    return;
                }

                _labelsFont = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LabelsFont"));
            }
        }
			
        public AxisXOrientation Orientation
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

        public TrendTimeFormat TimeFormatOne
        {
            get { return _timeFormatOne; }
            set
            {
                if (_timeFormatOne == value)
                {
                    return;
                }

                _timeFormatOne = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("TimeFormatOne"));
            }
        }

        public TrendTimeFormat TimeFormatTwo
        {
            get { return _timeFormatTwo; }
            set
            {
                if (_timeFormatTwo == value)
                {
                    return;
                }

                _timeFormatTwo = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("TimeFormatTwo"));
            }
        }

        public int Offset
        {
            get
            {
                return _offset;
            }

            set
            {
                if (_offset == value)
                {
                    return;
                }

                // The range check comes after the equality test, so it only runs for a real
                // change. It happens before the value is stored or announced.
                Constraints.CheckBounds(value, 0, 100, "value");

                _offset = value;

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("Offset"));
            }
        }

        #endregion

        #region Реализация ICloneable

        /// <summary>
        /// MemberwiseClone copies every field, including the event delegate and the interval and
        /// font references, so the steps below separate the copy from the original. The dirty flag
        /// is copied as is.
        /// </summary>
        public object Clone()
        {
            var resultObject = (AxisTime) MemberwiseClone();

            // Without this, the copy would raise events to the original's subscribers.
            resultObject.PropertyChanged = null;
            resultObject._timeInterval = (TimeInterval) _timeInterval.Clone();
            // Subscribes the copy's own handler, so that edits to the copied interval mark the
            // copy dirty and not the original.
            resultObject._timeInterval.PropertyChanged += resultObject.NotifyPropertyChanged;
            resultObject._labelsFont = (Font)_labelsFont.Clone();
          
            return resultObject;
        }

        #endregion

        #region  Реализация IDisposable

        /// <summary>
        /// Only detaches this axis from its interval's event; the font is not disposed here.
        /// </summary>
        public void Dispose()
        {
            _timeInterval.PropertyChanged -= NotifyPropertyChanged;
        }

        #endregion

        #region Реализация IDirtyState
        /// <summary>
        /// Clears both flags, so IsDirty reads false until the next change.
        /// </summary>
        public void RecursiveResetDirty()
        {
            _isDirty = false;
            _timeInterval.IsDirty = false;
        }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Subscribers are not serialized, so after deserialization this event has no handlers
        /// until clients subscribe again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the dirty flag even when no one is subscribed. The sender is passed through
        /// unchanged, so forwarded interval changes arrive with whatever sender TimeInterval
        /// supplies, not this axis.
        /// </summary>
        private void NotifyPropertyChanged(Object sender, PropertyChangedEventArgs e)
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
