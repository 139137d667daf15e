/*
 * Defines an alarm pen on a trend whose editable settings each raise a property-change
 * notification through one Set helper that ignores unchanged values. AlarmSourceMode chooses where
 * its events come from: a constant path string, an attribute binder, or an alarm condition binder.
 * The constructor that takes a history pen copies that pen's source and its hint path. Clone gives
 * the copy its own binders, and GetLocatorsForPen reports the locator of each binder that is set,
 * with this pen as context.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// An alarm/event pen: marks on the time axis the events of a source (a constant source path,
    /// an attribute holding the path, or an alarm condition with its sub-conditions).
    /// </summary>
    [Serializable]
    [TypeDescriptionProvider(typeof(UITypeEditors.PenAlarmTypeDescriptionProvider))]
    public sealed class PenAlarm : Pen
    {
        /// <summary>
        /// Defaults for a new pen: the source comes from the constant path, the colour from
        /// BackEventColor, and the radius is 4.
        /// </summary>
        private ConstBindedValueMode _alarmSourceMode = ConstBindedValueMode.Constant;
        private string _penBindingString;
        private ObjectBinder _penBind;
        private ObjectBinder _penAlarmConditionAlarmBind;
        private ColorSource _colorSource = ColorSource.BackEventColor;
        private int _radius = 4;

        public PenAlarm()
        {
        }

        public PenAlarm(Trend trend, string name, PenSourceInfo penBinding)
            : base(trend, name, penBinding)
        {
        }

        /// <summary>
        /// An alarm pen for the events of the source a history pen shows.
        /// </summary>
        public PenAlarm(PenTrend pen)
            : base(pen.Owner, pen.Owner.GetNewPenName(), pen.PenBind == null ? null : (PenSourceInfo)pen.PenBind.Clone())
        {
            // The base call already allows a null PenBind, so both PenBind and its Binding are
            // checked here. When both are present, the history pen's hint path becomes the
            // constant source path; otherwise the path stays null.
            if (pen.PenBind != null && pen.PenBind.Binding != null)
                _penBindingString = pen.PenBind.Binding.HintPath;
        }

        /// <summary>
        /// Where the event source comes from: the constant path, the bound attribute, or (None)
        /// the alarm condition binding.
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("PenAlarm_Name_AlarmSourceMode")]
        [LDescription("PenAlarm_Desc_AlarmSourceMode")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ConstBindedValueMode AlarmSourceMode
        {
            get { return _alarmSourceMode; }
            // Set raises a notification only when the value differs. RefreshProperties.All makes a
            // property grid re-read every property after this one changes.
            set { Set(ref _alarmSourceMode, value, "AlarmSourceMode"); }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("PenAlarm_Name_PenBindingString")]
        [LDescription("PenAlarm_Desc_PenBindingString")]
        public string PenBindingString
        {
            get { return _penBindingString; }
            set { Set(ref _penBindingString, value, "PenBindingString"); }
        }

        /// <summary>
        /// The attribute that holds the event source path.
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("PenAlarm_Name_PenBind")]
        [LDescription("PenAlarm_Desc_PenBind")]
        [Editor(typeof(UITypeEditors.AlarmSourceBinderEditor), typeof(UITypeEditor))]
        public new ObjectBinder PenBind
        {
            get { return _penBind; }
            // The new modifier hides the inherited PenBind, so this binder is reached only through
            // a PenAlarm reference, not through a Pen reference.
            set { Set(ref _penBind, value, "PenBind"); }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("PenAlarm_Name_PenAlarmConditionAlarmBind")]
        [LDescription("PenAlarm_Desc_PenAlarmConditionAlarmBind")]
        [Editor(typeof(UITypeEditors.PenAlarmBinderEditor), typeof(UITypeEditor))]
        public ObjectBinder PenAlarmConditionAlarmBind
        {
            get { return _penAlarmConditionAlarmBind; }
            set { Set(ref _penAlarmConditionAlarmBind, value, "PenAlarmConditionAlarmBind"); }
        }

        [LCategory("Category_View")]
        [LDisplayName("PenAlarm_Name_ColorSource")]
        [LDescription("PenAlarm_Desc_ColorSource")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public ColorSource ColorSource
        {
            get { return _colorSource; }
            set { Set(ref _colorSource, value, "ColorSource"); }
        }

        [LCategory("Category_View")]
        [LDisplayName("Limit_Name_Radius")]
        [LDescription("Limit_Desc_Radius")]
        public int Radius
        {
            get { return _radius; }
            set { Set(ref _radius, value, "Radius"); }
        }

        public override object Clone()
        {
            // base.Clone is cast back to PenAlarm, and then both binders are cloned so that edits
            // to the copy's bindings do not reach this pen. The path string is immutable and can
            // be shared.
            var clone = (PenAlarm)base.Clone();
            clone._penBind = _penBind == null ? null : (ObjectBinder)_penBind.Clone();
            clone._penAlarmConditionAlarmBind = _penAlarmConditionAlarmBind == null ? null : (ObjectBinder)_penAlarmConditionAlarmBind.Clone();
            return clone;
        }

        protected override void GetLocatorsForPen(LocatorWithContextBag locators)
        {
            // Each binder that is set is reported, whatever AlarmSourceMode is, and each uses this
            // pen as context. A null binder is skipped.
            if (_penBind != null)
                locators.Add(_penBind.Locator, this);
            if (_penAlarmConditionAlarmBind != null)
                locators.Add(_penAlarmConditionAlarmBind.Locator, this);
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            // object.Equals treats two nulls as equal and otherwise uses the field's Equals. So
            // assigning the current value, for example a Radius of 4 to a pen whose radius is
            // already 4, raises nothing.
            if (Equals(field, value))
                return;
            field = value;
            NotifyPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
