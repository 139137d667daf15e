/*
 * Base state of a trend curve: identity, visibility, the data-source binding, the drawing start
 * time, and three values that can be either constants or bindings (legend name, unit, and whether
 * the pen loads). Name, Visible and PenBind go through UndoHelper; the other settable properties
 * are assigned directly through SetValue. Every change passes through NotifyPropertyChanged, which
 * marks the pen dirty and raises AsyncPropertyChanged before PropertyChanged. AdvisePenBindings
 * connects the binders to the owner trend's context and stores the bound values the getters read,
 * and UnadvisePenBindings disconnects them and clears those values. Subclasses extend locator
 * collection and replacement through GetLocatorsForPen and ReplaceLocatorForPen.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// A curve of a trend: the history pen (<see cref="PenTrend"/>) or the alarm/event pen
    /// (<see cref="PenAlarm"/>). Holds what both share: identity, owner, visibility, the data
    /// source binding, the drawing start time and the visible name and unit shown in the legend.
    /// </summary>
    [Serializable]
    public abstract class Pen : IDeserializationCallback, IDisposable, ICloneable, IReadOnlyState, IDirtyState, INotifyPropertyChanged
    {
        /// <summary>
        /// Serialized with the pen, so the Id survives save and load; Clone gives the copy a new
        /// one.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _name;
        [NonSerialized]
        private Trend _owner;
        private bool _visible = true;
        /// <summary>
        /// Restored in OnDeserialization if the stored data has none.
        /// </summary>
        private DrawingTime _drawingTime = new DrawingTime();
        private PenSourceInfo _penBind;
        private bool _useVisibleName;
        private ConstBindedValueMode _visibleNameMode = ConstBindedValueMode.Constant;
        private string _visibleNameConst;
        private ObjectBinder _visibleNameBinder;
        private ConstBindedValueMode _useUnitMode;
        private string _unitConst;
        private ObjectBinder _unitBinder;
        private PenLoadMode _penLoadMode;
        /// <summary>
        /// Starts true so a pen in constant load mode is loaded unless switched off.
        /// </summary>
        private bool _penLoadConst = true;
        private ObjectBinder _penLoadBinder;
        /// <summary>
        /// The three bound values exist only while connected: AdvisePenBindings sets them and
        /// UnadvisePenBindings clears them, and while null the getters fall back.
        /// </summary>
        [NonSerialized]
        private BoundValue _penLoadBoundValue;
        [NonSerialized]
        private BoundValue _visibleNameBoundValue;
        [NonSerialized]
        private BoundValue _unitBoundValue;
        [NonSerialized]
        private bool _isDirty;
        [NonSerialized]
        private object _syncObject = new object();

        protected Pen()
        {
        }

        protected Pen(Trend trend, string name)
        {
            _owner = trend;
            _name = name;
        }

        /// <summary>
        /// Chains to the two-argument constructor, which sets owner and name, before storing the
        /// binding.
        /// </summary>
        protected Pen(Trend trend, string name, PenSourceInfo penBinding)
            : this(trend, name)
        {
            _penBind = penBinding;
        }

        #region Events

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with every property change, also from threads other than the UI one.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler AsyncPropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        #endregion

        #region Properties

        [Browsable(false)]
        public Guid Id
        {
            get { return _id; }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Pen_Name_Name")]
        [LDescription("Pen_Desc_Name")]
        [SortIndex(0)]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                // SetName is the setter handed to UndoHelper, so applying the change also raises
                // PropertyChanged.
                UndoHelper.SetUndoProperty("Name", Strings.Pen_Name_Name, this, _name, value, SetName);
            }
        }

        [Browsable(false)]
        public string FullName
        {
            get { return _name; }
        }

        [Browsable(false)]
        public Trend Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Pen_Name_Visible")]
        [LDescription("Pen_Desc_Visible")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;
                // The lambda assigns the field and notifies, which marks the pen dirty.
                UndoHelper.SetUndoProperty("Visible", Strings.Pen_Name_Visible, this, _visible, value, v => { _visible = v; NotifyPropertyChanged(this, new PropertyChangedEventArgs("Visible")); });
            }
        }

        [Browsable(false)]
        public DrawingTime DrawingTime
        {
            get { return _drawingTime; }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Pen_Name_PenBind")]
        [LDescription("Pen_Desc_PenBind")]
        public PenSourceInfo PenBind
        {
            get { return _penBind; }
            set
            {
                // There is no equality check, so assigning the current binding still goes through
                // UndoHelper and notifies.
                UndoHelper.SetUndoProperty("PenBind", Strings.Pen_Name_PenBind, this, _penBind, value, v => { _penBind = v; NotifyPropertyChanged(this, new PropertyChangedEventArgs("PenBind")); });
            }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_UseVisibleName")]
        [LDescription("Desc_UseVisibleName")]
        [TypeConverter(typeof(LBooleanConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseVisibleName
        {
            get { return _useVisibleName; }
            // SetValue bypasses UndoHelper, unlike Name, Visible and PenBind.
            set { SetValue(ref _useVisibleName, value, "UseVisibleName"); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_VisibleNameMode")]
        [LDescription("Desc_VisibleNameMode")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ConstBindedValueMode VisibleNameMode
        {
            get { return _visibleNameMode; }
            set { SetValue(ref _visibleNameMode, value, "VisibleNameMode"); }
        }

        /// <summary>
        /// The name shown in the legend: the constant, or the value of the bound attribute.
        /// Empty when the visible name is not used.
        /// </summary>
        [Browsable(false)]
        public string VisibleNameValue
        {
            // Returns null whenever UseVisibleName is false, whatever the mode and constant hold.
            get { return _useVisibleName ? GetConstOrBound(_visibleNameMode, _visibleNameConst, _visibleNameBoundValue) : null; }
            // Writes the same field as VisibleNameConst but reports the change under the name
            // VisibleNameValue.
            set { SetValue(ref _visibleNameConst, value, "VisibleNameValue"); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_VisibleNameConst")]
        [LDescription("Desc_VisibleNameConst")]
        public string VisibleNameConst
        {
            get { return _visibleNameConst; }
            set { SetValue(ref _visibleNameConst, value, "VisibleNameConst"); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_VisibleNameBinder")]
        [LDescription("Desc_VisibleNameBinder")]
        public ObjectBinder VisibleNameBinder
        {
            get { return _visibleNameBinder; }
            set { SetValue(ref _visibleNameBinder, value, "VisibleNameBinder"); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_UseUnitMode")]
        [LDescription("Desc_UseUnitMode")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ConstBindedValueMode UseUnitMode
        {
            get { return _useUnitMode; }
            set { SetValue(ref _useUnitMode, value, "UseUnitMode"); }
        }

        /// <summary>
        /// The unit shown after the name: the constant, or the value of the bound attribute.
        /// </summary>
        [Browsable(false)]
        public string UnitValue
        {
            // Unlike the visible name there is no on/off flag; only the mode selects the result.
            get { return GetConstOrBound(_useUnitMode, _unitConst, _unitBoundValue); }
            // Writes the unit constant and reports the change as UnitValue.
            set { SetValue(ref _unitConst, value, "UnitValue"); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_UnitConst")]
        [LDescription("Desc_UnitConst")]
        public string UnitConst
        {
            get { return _unitConst; }
            set { SetValue(ref _unitConst, value, "UnitConst"); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Name_UnitBinder")]
        [LDescription("Desc_UnitBinder")]
        public ObjectBinder UnitBinder
        {
            get { return _unitBinder; }
            set { SetValue(ref _unitBinder, value, "UnitBinder"); }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Name_PenLoadMode")]
        [LDescription("Desc_PenLoadMode")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public PenLoadMode PenLoadMode
        {
            get { return _penLoadMode; }
            set { SetValue(ref _penLoadMode, value, "PenLoadMode"); }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Name_PenLoadConst")]
        [LDescription("Desc_PenLoadConst")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool PenLoadConst
        {
            get { return _penLoadConst; }
            set { SetValue(ref _penLoadConst, value, "PenLoadConst"); }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Name_PenLoadBinder")]
        [LDescription("Desc_PenLoadBinder")]
        [Editor(typeof(UITypeEditors.PenLoadBinderEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ObjectBinder PenLoadBinder
        {
            get { return _penLoadBinder; }
            set { SetValue(ref _penLoadBinder, value, "PenLoadBinder"); }
        }

        /// <summary>
        /// Whether the pen is loaded into the chart: the constant, or the bound attribute's value
        /// (loaded while the binding has no value yet).
        /// </summary>
        [Browsable(false)]
        public bool IsLoadable
        {
            get
            {
                // Any mode other than Constant reads the binding.
                if (_penLoadMode == PenLoadMode.Constant)
                    return _penLoadConst;
                // Example: in binding mode before AdvisePenBindings the bound value is null and
                // the pen counts as loadable; once connected, the value is converted to bool and
                // unboxed.
                return _penLoadBoundValue == null || (bool)_penLoadBoundValue.GetValue().GetValue(typeof(bool));
            }
        }

        [Browsable(false)]
        public UndoPolicy UndoPolicy
        {
            get { return UndoPolicy.Current; }
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            // Read-only state follows the owner trend; a pen without an owner is always editable.
            get { return _owner != null && _owner.IsReadOnly; }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        protected object SyncObject
        {
            get { return _syncObject; }
        }

        #endregion

        #region Methods

        public bool CanUndo()
        {
            return UndoPolicy.CanUndo();
        }

        public void SetName(string name)
        {
            // Bypasses undo and the equality check, so it always notifies and marks the pen dirty.
            _name = name;
            NotifyPropertyChanged(this, new PropertyChangedEventArgs("Name"));
        }

        /// <summary>
        /// Collects the locators the pen binds to (its data source and the legend bindings).
        /// </summary>
        public void GetLocators(LocatorWithContextBag locators)
        {
            // The data source is collected only when it is an attribute binding whose IsBinding is
            // true; the legend binders are collected whenever set, whatever their mode.
            if (_penBind != null && _penBind.Binding is BindingToAttribute && ((BindingToAttribute)_penBind.Binding).IsBinding)
                locators.Add(((BindingToAttribute)_penBind.Binding).AttributeLocator, this);
            if (_visibleNameBinder != null)
                locators.Add(_visibleNameBinder.Locator, this);
            if (_unitBinder != null)
                locators.Add(_unitBinder.Locator, this);
            GetLocatorsForPen(locators);
        }

        public bool ReplaceLocator(Locator locator, Locator prototype)
        {
            // Only the data-source locator is compared here, using Equals; other locators go to
            // ReplaceLocatorForPen.
            if (_penBind != null && _penBind.Binding is BindingToAttribute && ((BindingToAttribute)_penBind.Binding).IsBinding
                && ((BindingToAttribute)_penBind.Binding).AttributeLocator.Equals(locator))
            {
                // The prototype is cast to AttributeDescriptorLocator, so a prototype of another
                // type throws InvalidCastException, and a new PenSourceInfo replaces the old
                // object.
                _penBind = new PenSourceInfo(new BindingToAttribute((AttributeDescriptorLocator)prototype));
                return true;
            }
            return ReplaceLocatorForPen(locator, prototype);
        }

        public virtual void OnDeserialization(object sender)
        {
            // The formatter leaves the sync object null, so a fresh one is created here.
            _syncObject = new object();
            if (_drawingTime == null)
                _drawingTime = new DrawingTime();
        }

        public virtual void Dispose()
        {
        }

        public virtual object Clone()
        {
            // MemberwiseClone shares the binders, bound values and owner with the source; only the
            // drawing time and pen binding are copied, and the copy gets a new Id and sync object.
            Pen clone = (Pen)MemberwiseClone();
            clone._id = Guid.NewGuid();
            clone._syncObject = new object();
            clone._drawingTime = (DrawingTime)_drawingTime.Clone();
            clone._penBind = _penBind == null ? null : (PenSourceInfo)_penBind.Clone();
            // Handlers are cleared so the copy's changes do not reach the source's subscribers.
            clone.PropertyChanged = null;
            clone.AsyncPropertyChanged = null;
            clone.IsReadOnlyChanged = null;
            return clone;
        }

        /// <summary>
        /// Empty by default; subclasses add locators for their own bindings.
        /// </summary>
        protected virtual void GetLocatorsForPen(LocatorWithContextBag locators)
        {
        }

        /// <summary>
        /// Default reports that nothing was replaced.
        /// </summary>
        protected virtual bool ReplaceLocatorForPen(Locator locator, Locator prototype)
        {
            return false;
        }

        /// <summary>
        /// Connects the legend bindings (visible name and unit) to the project.
        /// </summary>
        public virtual void AdvisePenBindings()
        {
            // Without an owner or a context nothing is connected and the getters keep returning
            // constants.
            object context = _owner == null ? null : _owner.Context;
            if (context == null)
                return;
            // Each binder is connected only when its mode is Binding; for example, a unit binder
            // set while the unit mode is Constant stays disconnected and UnitValue returns the
            // constant.
            if (_visibleNameBinder != null && _visibleNameMode == ConstBindedValueMode.Binding)
                _visibleNameBoundValue = _visibleNameBinder.ConnectToBindManager(context);
            if (_unitBinder != null && _useUnitMode == ConstBindedValueMode.Binding)
                _unitBoundValue = _unitBinder.ConnectToBindManager(context);
            if (_penLoadBinder != null && _penLoadMode == PenLoadMode.Binding)
                _penLoadBoundValue = _penLoadBinder.ConnectToBindManager(context);
        }

        public virtual void UnadvisePenBindings()
        {
            object context = _owner == null ? null : _owner.Context;
            if (context == null)
                return;
            // Only binders that produced a bound value are disconnected.
            if (_visibleNameBoundValue != null)
                _visibleNameBinder.DisconnectFromBindManager(context);
            if (_unitBoundValue != null)
                _unitBinder.DisconnectFromBindManager(context);
            if (_penLoadBoundValue != null)
                _penLoadBinder.DisconnectFromBindManager(context);
            // Cleared after disconnecting so the getters fall back to their constants and
            // IsLoadable to true.
            _visibleNameBoundValue = null;
            _unitBoundValue = null;
            _penLoadBoundValue = null;
        }

        public virtual bool GetPropertyReadOnlyState(string propertyName)
        {
            // By default every property shares the pen's read-only state; subclasses may override
            // this per property.
            return IsReadOnly;
        }

        protected void NotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The dirty flag is set before any handler runs, and async subscribers are called
            // before the ordinary ones.
            _isDirty = true;
            PropertyChangedEventHandler async = AsyncPropertyChanged;
            if (async != null)
                async(sender, e);
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(sender, e);
        }

        internal void OnIsReadOnlyChanged()
        {
            // Internal, so only code in this assembly raises it; the event argument always names
            // IsReadOnly.
            PropertyChangedEventHandler handler = IsReadOnlyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("IsReadOnly"));
        }

        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            // Static Equals handles null on either side and compares strings and enums by value,
            // so assigning an equal value neither notifies nor marks the pen dirty.
            if (Equals(field, value))
                return;
            T old = field;
            field = value;
            NotifyPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private static string GetConstOrBound(ConstBindedValueMode mode, string constant, BoundValue boundValue)
        {
            // Constant returns the constant; Binding returns the bound value as a string, or the
            // constant while not connected; any other mode returns null.
            switch (mode)
            {
                case ConstBindedValueMode.Constant:
                    return constant;
                case ConstBindedValueMode.Binding:
                    return boundValue == null ? constant : (string)boundValue.GetValue().GetValue(typeof(string));
                default:
                    return null;
            }
        }

        #endregion
    }
}
