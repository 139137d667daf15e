/*
 * Describes one chart area: its pens, the time axis, value axis and scrollbar parts, title, grid,
 * light pen and legend appearance, and one script module whose client is the trend. Most
 * properties are plain fields or pass through to the axis and scrollbar parts. Every setter goes
 * through SetProperty, which skips equal values, records an undo step with UndoHelper, and raises
 * PropertyChanged while marking the trend dirty. Changes raised by the parts are re-raised as the
 * trend's own PropertyChanged through Subscribe, which runs in the constructor, after
 * deserialization and for each clone. AdviseBindings and UnadviseBindings connect and disconnect
 * the title binding and the pens' bindings against Context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// One chart area of an analytical chart: its pens, time and value axes, grid, legend, light
    /// pen, scroll bar and title. Owned by a <see cref="SettingsGroup"/>; the pens' update scripts
    /// live in its script module.
    /// </summary>
    [Serializable]
    [TypeDescriptionProvider(typeof(TrendTypeDescriptionProvider))]
    public sealed class Trend : IDeserializationCallback, IDisposable, ICloneable, IReadOnlyState, IDirtyState, INotifyPropertyChanged, IServiceProvider, IScriptModuleClient, Ralvatix.Tools.TreeWalking.IVisitable, INamed
    {
        /// <summary>
        /// A new Guid for each instance, and Clone issues another. SettingsGroup's region tree
        /// refers to trends by this id.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _name;
        /// <summary>
        /// Not serialized; it is restored by SettingsGroup.OnDeserialization or OnCompleteLoading.
        /// </summary>
        [NonSerialized]
        private SettingsGroup _owner;
        private List<Pen> _pens = new List<Pen>();
        /// <summary>
        /// Wraps _pens and is rebuilt from it after deserialization and in Clone.
        /// </summary>
        [NonSerialized]
        private PenCollection _penCollection;
        private AxisTime _axisTime = new AxisTime();
        private AxisValue _axisValue = new AxisValue();
        private Scrollbar _scrollbar = new Scrollbar();
        /// <summary>
        /// The module's arguments use bound values; its Client is set to this trend in the
        /// constructor, after deserialization and in Clone.
        /// </summary>
        private EventsBasedScriptModule _scriptModule = new EventsBasedScriptModule(new ArgumentEngineWithBoundValues());
        /// <summary>
        /// Set only by AdviseBindings in attribute mode and cleared by UnadviseBindings; while it
        /// is set, the title is read from it.
        /// </summary>
        [NonSerialized]
        private BoundValue _titleBoundValue;
        [NonSerialized]
        private bool _isDirty;
        /// <summary>
        /// The fallback title text used in attribute mode when no binding is connected; it is
        /// written through the TrendTitleValue setter.
        /// </summary>
        [NonSerialized]
        private string _trendTitleValue;
        private int _periodRefresh = 1;
        private Color _backColor = Color.White;
        private Color _gridColor = Color.White;
        private Color _gridLineColor = Color.LightGray;
        private Color _gridFillingColor = Color.WhiteSmoke;
        private int _gridBorderWidth = 1;
        private int _gridLineWidth = 1;
        private DashStyle _gridLineStyle = DashStyle.Dot;
        private bool _lightPenEnable = false;
        private bool _lightPenZoom = false;
        private Color _lightPenColor = Color.Red;
        /// <summary>
        /// An alpha of 64 out of 255 makes the zoom colour mostly transparent.
        /// </summary>
        private Color _lightPenZoomColor = Color.FromArgb(64, Color.Blue);
        private int _lightPenWidth = 1;
        private DashStyle _lightPenLineStyle = DashStyle.Solid;
        private LightPenStyle _lightPenStyle = LightPenStyle.Line;
        /// <summary>
        /// A standard .NET numeric format: fixed-point with four decimals.
        /// </summary>
        private string _lightPenFormat = "F4";
        private PenLegendDockStyle _penLegendDock = PenLegendDockStyle.Bottom;
        private int _penLegendLength = 200;
        private TrendTitleMode _trendTitleMode = TrendTitleMode.None;
        private string _trendTitleConst = null;
        /// <summary>
        /// Clone does not replace this field, so a cloned trend refers to the same Font object.
        /// </summary>
        private Font _trendTitleFont = FontHelper.CreateFont("Arial", 12f);
        private Color _trendTitleColor = Color.Black;
        private ObjectBinder _trendTitleBinderToAttribute = null;

        /// <summary>
        /// The owner may be null; IsReadOnly, FullName and IsDesigntime all allow for that.
        /// </summary>
        public Trend(SettingsGroup owner, string name)
        {
            _owner = owner;
            _name = name;
            _penCollection = new PenCollection(this, _pens);
            // The script module calls back into the trend through IScriptModuleClient, for example
            // GetEventSourceInstance and OnArgumentsChanged.
            _scriptModule.Client = this;
            // Makes changes in the axis and scrollbar parts show up as this trend's
            // PropertyChanged and dirty state.
            Subscribe();
        }

        #region Events

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        /// <summary>
        /// Raised when the trend is removed from its settings group.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Deleted;

        #endregion

        #region Identity and ownership

        [Browsable(false)]
        public Guid Id
        {
            get { return _id; }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Trend_Name_Name")]
        [LDescription("Trend_Desc_Name")]
        public string Name
        {
            get { return _name; }
            // Renaming is undoable and marks the trend dirty. The name is not checked for
            // uniqueness here; SettingsGroup.CreateTrend and GetNewPenName generate unique
            // defaults.
            set { SetProperty("Name", _name, value, v => _name = v); }
        }

        [Browsable(false)]
        public string FullName
        {
            // Example: group "Default" with trend "Trend1" gives "Default.Trend1"; a detached
            // trend gives just "Trend1".
            get { return _owner == null ? _name : _owner.Name + "." + _name; }
        }

        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }

        [Browsable(false)]
        public SettingsGroup Owner
        {
            get { return _owner; }
            // Assigning the owner records no undo step and raises no event.
            set { _owner = value; }
        }

        /// <summary>
        /// The chart presentation the trend is shown in (the owner of bindings made on it).
        /// </summary>
        [Browsable(false)]
        public object OwnerObject
        {
            // Walks trend to group to chart to the chart's Owner; it is null when any link along
            // the way is missing.
            get { return _owner == null || _owner.Owner == null ? null : _owner.Owner.Owner; }
        }

        /// <summary>
        /// Context in which the trend's and its pens' bindings are found and connected.
        /// </summary>
        [Browsable(false)]
        public object Context
        {
            get { return OwnerObject; }
        }

        [Browsable(false)]
        public PenCollection Pens
        {
            get { return _penCollection; }
        }

        [Browsable(false)]
        public UndoPolicy UndoPolicy
        {
            // The process-wide current policy, not a per-trend one.
            get { return UndoPolicy.Current; }
        }

        [Browsable(false)]
        public ScriptModule ScriptModule
        {
            get { return _scriptModule; }
        }

        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
        {
            get { return _scriptModule.ArgumentEngine; }
        }

        [Browsable(false)]
        public bool HasScripts
        {
            // Asked by SettingsGroup.RemoveTrend to decide whether to remove the module from the
            // assembly.
            get { return _scriptModule.HaveScripts(); }
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return _owner != null && _owner.IsReadOnly; }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            // Dirty when the trend's own flag is set, when the time axis, value axis, scrollbar,
            // any pen or the script module is dirty.
            get { return _isDirty || _axisTime.IsDirty || _axisValue.IsDirty || _scrollbar.IsDirty || _pens.Exists(pen => pen.IsDirty) || _scriptModule.IsDirty; }
            set { _isDirty = value; }
        }

        #endregion

        #region Value axis limits

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_LimitMode")]
        [LDescription("Trend_Desc_LimitMode")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public LimitMode LimitMode
        {
            // Only the high scale's mode is read; the setter writes both scales, so they agree
            // whenever the mode is set through this property.
            get { return _axisValue.HiLimitScale.LimitMode; }
            set
            {
                // Both scales change inside one undo step; the old value passed is the current
                // high-scale mode.
                SetProperty("LimitMode", LimitMode, value, v =>
                {
                    _axisValue.HiLimitScale.LimitMode = v;
                    _axisValue.LoLimitScale.LimitMode = v;
                });
            }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_HiLimitValue")]
        [LDescription("Trend_Desc_HiLimitValue")]
        public double HiLimitValue
        {
            get { return _axisValue.HiLimitScale.Value; }
            // The current scale value is passed as the old value, so assigning the same number
            // records nothing.
            set { SetProperty("HiLimitValue", HiLimitValue, value, v => _axisValue.HiLimitScale.Value = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_LoLimitValue")]
        [LDescription("Trend_Desc_LoLimitValue")]
        public double LoLimitValue
        {
            get { return _axisValue.LoLimitScale.Value; }
            set { SetProperty("LoLimitValue", LoLimitValue, value, v => _axisValue.LoLimitScale.Value = v); }
        }

        #endregion

        #region Title

        /// <summary>
        /// The title text: the constant, or the value of the bound attribute (the last value
        /// received from a remote chart when no binding is connected).
        /// </summary>
        [Browsable(false)]
        public string TrendTitleValue
        {
            get
            {
                // In Constant mode the title is the constant text. In Attribute mode it is the
                // connected bound value converted to string, or the stored fallback when nothing
                // is connected. Any other mode gives null.
                switch (_trendTitleMode)
                {
                    case TrendTitleMode.Constant:
                        return _trendTitleConst;
                    case TrendTitleMode.Attribute:
                        return _titleBoundValue == null ? _trendTitleValue : (string)_titleBoundValue.GetValue().GetValue(typeof(string));
                    default:
                        return null;
                }
            }
            set
            {
                // This setter bypasses SetProperty: it records no undo step, raises no event and
                // leaves the dirty flag alone. In any mode other than Constant, the value goes to
                // the fallback field.
                if (_trendTitleMode == TrendTitleMode.Constant)
                    _trendTitleConst = value;
                else
                    _trendTitleValue = value;
            }
        }

        #endregion

        [LCategory("Category_Basic")]
        [LDisplayName("Trend_Name_PeriodRefresh")]
        [LDescription("Trend_Desc_PeriodRefresh")]
        public int PeriodRefresh
        {
            get { return _periodRefresh; }
            set { SetProperty("PeriodRefresh", _periodRefresh, value, v => _periodRefresh = v); }
        }

        [LCategory("Category_ViewProperties")]
        [LDisplayName("Trend_Name_BackColor")]
        [LDescription("Trend_Desc_BackColor")]
        public Color BackColor
        {
            get { return _backColor; }
            set { SetProperty("BackColor", _backColor, value, v => _backColor = v); }
        }

        [LCategory("Category_Grid")]
        [LDisplayName("Trend_Name_GridColor")]
        [LDescription("Trend_Desc_GridColor")]
        public Color GridColor
        {
            get { return _gridColor; }
            set { SetProperty("GridColor", _gridColor, value, v => _gridColor = v); }
        }

        [LCategory("Category_Grid")]
        [LDisplayName("Trend_Name_GridLineColor")]
        [LDescription("Trend_Desc_GridLineColor")]
        public Color GridLineColor
        {
            get { return _gridLineColor; }
            set { SetProperty("GridLineColor", _gridLineColor, value, v => _gridLineColor = v); }
        }

        [LCategory("Category_Grid")]
        [LDisplayName("Trend_Name_GridFillingColor")]
        [LDescription("Trend_Desc_GridFillingColor")]
        public Color GridFillingColor
        {
            get { return _gridFillingColor; }
            set { SetProperty("GridFillingColor", _gridFillingColor, value, v => _gridFillingColor = v); }
        }

        [LCategory("Category_Grid")]
        [LDisplayName("Trend_Name_GridBorderWidth")]
        [LDescription("Trend_Desc_GridBorderWidth")]
        public int GridBorderWidth
        {
            get { return _gridBorderWidth; }
            set { SetProperty("GridBorderWidth", _gridBorderWidth, value, v => _gridBorderWidth = v); }
        }

        [LCategory("Category_Grid")]
        [LDisplayName("Trend_Name_GridLineWidth")]
        [LDescription("Trend_Desc_GridLineWidth")]
        public int GridLineWidth
        {
            get { return _gridLineWidth; }
            set { SetProperty("GridLineWidth", _gridLineWidth, value, v => _gridLineWidth = v); }
        }

        [LCategory("Category_Grid")]
        [LDisplayName("Trend_Name_GridLineStyle")]
        [LDescription("Trend_Desc_GridLineStyle")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public DashStyle GridLineStyle
        {
            get { return _gridLineStyle; }
            set { SetProperty("GridLineStyle", _gridLineStyle, value, v => _gridLineStyle = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenEnable")]
        [LDescription("Trend_Desc_LightPenEnable")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool LightPenEnable
        {
            get { return _lightPenEnable; }
            // Switched through SetLightPenSwitch, so toggling outside design time does not leave
            // the trend dirty.
            set { SetLightPenSwitch("LightPenEnable", _lightPenEnable, value, v => _lightPenEnable = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenZoom")]
        [LDescription("Trend_Desc_LightPenZoom")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool LightPenZoom
        {
            get { return _lightPenZoom; }
            // Handled the same way as LightPenEnable.
            set { SetLightPenSwitch("LightPenZoom", _lightPenZoom, value, v => _lightPenZoom = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenColor")]
        [LDescription("Trend_Desc_LightPenColor")]
        public Color LightPenColor
        {
            get { return _lightPenColor; }
            set { SetProperty("LightPenColor", _lightPenColor, value, v => _lightPenColor = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenZoomColor")]
        [LDescription("Trend_Desc_LightPenZoomColor")]
        public Color LightPenZoomColor
        {
            get { return _lightPenZoomColor; }
            set { SetProperty("LightPenZoomColor", _lightPenZoomColor, value, v => _lightPenZoomColor = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenWidth")]
        [LDescription("Trend_Desc_LightPenWidth")]
        public int LightPenWidth
        {
            get { return _lightPenWidth; }
            set { SetProperty("LightPenWidth", _lightPenWidth, value, v => _lightPenWidth = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenLineStyle")]
        [LDescription("Trend_Desc_LightPenLineStyle")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public DashStyle LightPenLineStyle
        {
            get { return _lightPenLineStyle; }
            set { SetProperty("LightPenLineStyle", _lightPenLineStyle, value, v => _lightPenLineStyle = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenStyle")]
        [LDescription("Trend_Desc_LightPenStyle")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public LightPenStyle LightPenStyle
        {
            get { return _lightPenStyle; }
            set { SetProperty("LightPenStyle", _lightPenStyle, value, v => _lightPenStyle = v); }
        }

        [LCategory("Category_LightPen")]
        [LDisplayName("Trend_Name_LightPenFormat")]
        [LDescription("Trend_Desc_LightPenFormat")]
        public string LightPenFormat
        {
            get { return _lightPenFormat; }
            set { SetProperty("LightPenFormat", _lightPenFormat, value, v => _lightPenFormat = v); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Trend_Name_PenLegendDock")]
        [LDescription("Trend_Desc_PenLegendDock")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public PenLegendDockStyle PenLegendDock
        {
            get { return _penLegendDock; }
            set { SetProperty("PenLegendDock", _penLegendDock, value, v => _penLegendDock = v); }
        }

        [LCategory("Category_Legend")]
        [LDisplayName("Trend_Name_PenLegendLength")]
        [LDescription("Trend_Desc_PenLegendLength")]
        public int PenLegendLength
        {
            get { return _penLegendLength; }
            set { SetProperty("PenLegendLength", _penLegendLength, value, v => _penLegendLength = v); }
        }

        /// <summary>
        /// RefreshProperties.All asks a PropertyGrid to re-read every property after the title mode
        /// changes.
        /// </summary>
        [LCategory("Category_Title")]
        [LDisplayName("Trend_Name_TrendTitleMode")]
        [LDescription("Trend_Desc_TrendTitleMode")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public TrendTitleMode TrendTitleMode
        {
            get { return _trendTitleMode; }
            set { SetProperty("TrendTitleMode", _trendTitleMode, value, v => _trendTitleMode = v); }
        }

        [LCategory("Category_Title")]
        [LDisplayName("Trend_Name_TrendTitleConst")]
        [LDescription("Trend_Desc_TrendTitleConst")]
        public string TrendTitleConst
        {
            get { return _trendTitleConst; }
            // In Attribute mode GetArgument also uses this text as the script name of the argument
            // to find.
            set { SetProperty("TrendTitleConst", _trendTitleConst, value, v => _trendTitleConst = v); }
        }

        [LCategory("Category_Title")]
        [LDisplayName("Trend_Name_TrendTitleFont")]
        [LDescription("Trend_Desc_TrendTitleFont")]
        public Font TrendTitleFont
        {
            get { return _trendTitleFont; }
            set { SetProperty("TrendTitleFont", _trendTitleFont, value, v => _trendTitleFont = v); }
        }

        [LCategory("Category_Title")]
        [LDisplayName("Trend_Name_TrendTitleColor")]
        [LDescription("Trend_Desc_TrendTitleColor")]
        public Color TrendTitleColor
        {
            get { return _trendTitleColor; }
            set { SetProperty("TrendTitleColor", _trendTitleColor, value, v => _trendTitleColor = v); }
        }

        [LCategory("Category_Title")]
        [LDisplayName("Trend_Name_TrendTitleBinderToAttribute")]
        [LDescription("Trend_Desc_TrendTitleBinderToAttribute")]
        [Editor(typeof(UITypeEditors.AttributeBinderEditor), typeof(UITypeEditor))]
        public ObjectBinder TrendTitleBinderToAttribute
        {
            get { return _trendTitleBinderToAttribute; }
            // Replacing the binder does not reconnect anything; the new binder takes effect at the
            // next AdviseBindings.
            set { SetProperty("TrendTitleBinderToAttribute", _trendTitleBinderToAttribute, value, v => _trendTitleBinderToAttribute = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeInterval")]
        [LDescription("Trend_Desc_AxisTimeInterval")]
        public TimeInterval AxisTimeInterval
        {
            get { return _axisTime.TimeInterval; }
            // TimeInterval does not override Equals, so only assigning a different instance
            // records an undo step. Changing Value or Type on the current instance goes through
            // TimeInterval itself, not through this setter.
            set { SetProperty("AxisTimeInterval", _axisTime.TimeInterval, value, v => _axisTime.TimeInterval = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeIntervalsPerShift")]
        [LDescription("Trend_Desc_AxisTimeIntervalsPerShift")]
        public int AxisTimeIntervalsPerShift
        {
            get { return _axisTime.IntervalsPerShift; }
            set { SetProperty("AxisTimeIntervalsPerShift", _axisTime.IntervalsPerShift, value, v => _axisTime.IntervalsPerShift = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeAlignment")]
        [LDescription("Trend_Desc_AxisTimeAlignment")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool AxisTimeAlignment
        {
            get { return _axisTime.IsAlignment; }
            set { SetProperty("AxisTimeAlignment", _axisTime.IsAlignment, value, v => _axisTime.IsAlignment = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeLinesCount")]
        [LDescription("Trend_Desc_AxisTimeLinesCount")]
        public int AxisTimeLinesCount
        {
            get { return _axisTime.GridLinesCount; }
            set { SetProperty("AxisTimeLinesCount", _axisTime.GridLinesCount, value, v => _axisTime.GridLinesCount = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeLabelsCount")]
        [LDescription("Trend_Desc_AxisTimeLabelsCount")]
        public int AxisTimeLabelsCount
        {
            get { return _axisTime.LabelsCount; }
            set { SetProperty("AxisTimeLabelsCount", _axisTime.LabelsCount, value, v => _axisTime.LabelsCount = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeLabelsColor")]
        [LDescription("Trend_Desc_AxisTimeLabelsColor")]
        public Color AxisTimeLabelsColor
        {
            get { return _axisTime.LabelsColor; }
            set { SetProperty("AxisTimeLabelsColor", _axisTime.LabelsColor, value, v => _axisTime.LabelsColor = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeLabelsFont")]
        [LDescription("Trend_Desc_AxisTimeLabelsFont")]
        public Font AxisTimeLabelsFont
        {
            get { return _axisTime.LabelsFont; }
            set { SetProperty("AxisTimeLabelsFont", _axisTime.LabelsFont, value, v => _axisTime.LabelsFont = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeOrientation")]
        [LDescription("Trend_Desc_AxisTimeOrientation")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public AxisXOrientation AxisTimeOrientation
        {
            get { return _axisTime.Orientation; }
            set { SetProperty("AxisTimeOrientation", _axisTime.Orientation, value, v => _axisTime.Orientation = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeFormatOne")]
        [LDescription("Trend_Desc_AxisTimeFormatOne")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public TrendTimeFormat AxisTimeFormatOne
        {
            get { return _axisTime.TimeFormatOne; }
            set { SetProperty("AxisTimeFormatOne", _axisTime.TimeFormatOne, value, v => _axisTime.TimeFormatOne = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeFormatTwo")]
        [LDescription("Trend_Desc_AxisTimeFormatTwo")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public TrendTimeFormat AxisTimeFormatTwo
        {
            get { return _axisTime.TimeFormatTwo; }
            set { SetProperty("AxisTimeFormatTwo", _axisTime.TimeFormatTwo, value, v => _axisTime.TimeFormatTwo = v); }
        }

        [LCategory("Category_AxisTime")]
        [LDisplayName("Trend_Name_AxisTimeOffset")]
        [LDescription("Trend_Desc_AxisTimeOffset")]
        public int AxisTimeOffset
        {
            get { return _axisTime.Offset; }
            set { SetProperty("AxisTimeOffset", _axisTime.Offset, value, v => _axisTime.Offset = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_AxisValueLinesCount")]
        [LDescription("Trend_Desc_AxisValueLinesCount")]
        public int AxisValueLinesCount
        {
            get { return _axisValue.GridLinesCount; }
            set { SetProperty("AxisValueLinesCount", _axisValue.GridLinesCount, value, v => _axisValue.GridLinesCount = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_AxisValueLabelsCount")]
        [LDescription("Trend_Desc_AxisValueLabelsCount")]
        public int AxisValueLabelsCount
        {
            get { return _axisValue.LabelsCount; }
            set { SetProperty("AxisValueLabelsCount", _axisValue.LabelsCount, value, v => _axisValue.LabelsCount = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_AxisValueLabelsColor")]
        [LDescription("Trend_Desc_AxisValueLabelsColor")]
        public Color AxisValueLabelsColor
        {
            get { return _axisValue.LabelsColor; }
            set { SetProperty("AxisValueLabelsColor", _axisValue.LabelsColor, value, v => _axisValue.LabelsColor = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_AxisValueLabelsFont")]
        [LDescription("Trend_Desc_AxisValueLabelsFont")]
        public Font AxisValueLabelsFont
        {
            get { return _axisValue.LabelsFont; }
            set { SetProperty("AxisValueLabelsFont", _axisValue.LabelsFont, value, v => _axisValue.LabelsFont = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_AxisValueFormat")]
        [LDescription("Trend_Desc_AxisValueFormat")]
        public string AxisValueFormat
        {
            get { return _axisValue.ValueFormat; }
            set { SetProperty("AxisValueFormat", _axisValue.ValueFormat, value, v => _axisValue.ValueFormat = v); }
        }

        [LCategory("Category_AxisValue")]
        [LDisplayName("Trend_Name_AxisValueOrientation")]
        [LDescription("Trend_Desc_AxisValueOrientation")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        public AxisYOrientation AxisValueOrientation
        {
            get { return _axisValue.Orientation; }
            set { SetProperty("AxisValueOrientation", _axisValue.Orientation, value, v => _axisValue.Orientation = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarSize")]
        [LDescription("Trend_Desc_ScrollbarSize")]
        public int ScrollbarSize
        {
            get { return _scrollbar.Size; }
            set { SetProperty("ScrollbarSize", _scrollbar.Size, value, v => _scrollbar.Size = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarBackColor")]
        [LDescription("Trend_Desc_ScrollbarBackColor")]
        public Color ScrollbarBackColor
        {
            get { return _scrollbar.BackColor; }
            set { SetProperty("ScrollbarBackColor", _scrollbar.BackColor, value, v => _scrollbar.BackColor = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarButtonsColor")]
        [LDescription("Trend_Desc_ScrollbarButtonsColor")]
        public Color ScrollbarButtonsColor
        {
            get { return _scrollbar.ButtonsColor; }
            set { SetProperty("ScrollbarButtonsColor", _scrollbar.ButtonsColor, value, v => _scrollbar.ButtonsColor = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarLineColor")]
        [LDescription("Trend_Desc_ScrollbarLineColor")]
        public Color ScrollbarLineColor
        {
            get { return _scrollbar.LineColor; }
            set { SetProperty("ScrollbarLineColor", _scrollbar.LineColor, value, v => _scrollbar.LineColor = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarShowResetButton")]
        [LDescription("Trend_Desc_ScrollbarShowResetButton")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ScrollbarShowResetButton
        {
            get { return _scrollbar.ShowResetButton; }
            set { SetProperty("ScrollbarShowResetButton", _scrollbar.ShowResetButton, value, v => _scrollbar.ShowResetButton = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarShowSmallScrollButton")]
        [LDescription("Trend_Desc_ScrollbarShowSmallScrollButton")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ScrollbarShowSmallScrollButton
        {
            get { return _scrollbar.ShowSmallScrollButton; }
            set { SetProperty("ScrollbarShowSmallScrollButton", _scrollbar.ShowSmallScrollButton, value, v => _scrollbar.ShowSmallScrollButton = v); }
        }

        [LCategory("Category_Scrollbar")]
        [LDisplayName("Trend_Name_ScrollbarPositionInside")]
        [LDescription("Trend_Desc_ScrollbarPositionInside")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ScrollbarPositionInside
        {
            get { return _scrollbar.PositionInside; }
            set { SetProperty("ScrollbarPositionInside", _scrollbar.PositionInside, value, v => _scrollbar.PositionInside = v); }
        }

        #region Methods

        /// <summary>
        /// Pens that are loaded into the chart (see <see cref="Pen.IsLoadable"/>), in order.
        /// </summary>
        public IEnumerable<Pen> GetLoadablePens()
        {
            // Filters in pen order and copies the result to a list, so later changes to the
            // collection do not affect what the caller holds.
            return _penCollection.Where(pen => pen.IsLoadable).ToList();
        }

        /// <summary>
        /// A pen name not yet used in this trend.
        /// </summary>
        public string GetNewPenName()
        {
            // Example: if the generated default is already taken by a pen, CreateUniqueName
            // produces a name not among GetPenNames.
            return ArrayUtilities.CreateUniqueName(_penCollection.GetPenNames(), Strings.NewPenName);
        }

        /// <summary>
        /// The script argument whose name the title shows in attribute mode, or null.
        /// </summary>
        public Argument GetArgument()
        {
            // Only in Attribute mode with a non-empty constant text; that text is matched against
            // each argument's NameForScript, and the first match is returned.
            if (_trendTitleMode != TrendTitleMode.Attribute || string.IsNullOrEmpty(_trendTitleConst))
                return null;
            foreach (Argument argument in _scriptModule.ArgumentEngine.Arguments)
            {
                if (argument.NameForScript == _trendTitleConst)
                    return argument;
            }
            return null;
        }

        /// <summary>
        /// Connects the title and the pens' bindings to the project.
        /// </summary>
        public void AdviseBindings()
        {
            // The title connects only when a binder exists, the mode is Attribute and a context is
            // available. Otherwise _titleBoundValue keeps its earlier value, which is null after
            // UnadviseBindings.
            if (_trendTitleBinderToAttribute != null && _trendTitleMode == TrendTitleMode.Attribute && Context != null)
                _titleBoundValue = _trendTitleBinderToAttribute.ConnectToBindManager(Context);
            // Pens are advised after the title, and UnadviseBindings undoes them in the opposite
            // order.
            foreach (Pen pen in _penCollection)
                pen.AdvisePenBindings();
        }

        public void UnadviseBindings()
        {
            foreach (Pen pen in _penCollection)
                pen.UnadvisePenBindings();
            // The binder is disconnected only if it was connected and a context is still
            // reachable. The field is cleared either way, so the title falls back to
            // _trendTitleValue.
            if (_titleBoundValue != null && Context != null)
                _trendTitleBinderToAttribute.DisconnectFromBindManager(Context);
            _titleBoundValue = null;
        }

        /// <summary>
        /// Collects the locators of the title binding and of the pens' bindings.
        /// </summary>
        public void GetLocators(LocatorWithContextBag locators)
        {
            if (_trendTitleBinderToAttribute != null)
                locators.Add(_trendTitleBinderToAttribute.Locator, this);
            foreach (Pen pen in _penCollection)
                pen.GetLocators(locators);
        }

        /// <summary>
        /// True while the chart is edited in the IDE (no history is read then).
        /// </summary>
        [Browsable(false)]
        public bool IsDesigntime
        {
            // A trend that is not attached to a group and chart counts as design time.
            get { return _owner == null || _owner.Owner == null || _owner.Owner.DesignMode; }
        }

        /// <summary>
        /// Going down: the pens and the script module; going up: the chart.
        /// </summary>
        public void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
        {
            var children = new List<object>();
            // When going to children, the visitor sees the pens in order and then the script
            // module; otherwise it sees the chart, and nothing at all when the trend has no group.
            if (visitor.IsGoChild())
            {
                children.AddRange(_penCollection);
                children.Add(_scriptModule);
            }
            else if (_owner != null)
            {
                children.Add(_owner.Owner);
            }
            visitor.Visit(this, children.ToArray());
        }

        #region IScriptModuleClient

        [Browsable(false)]
        public bool NoScriptInvoke
        {
            // Script invocation is never suppressed for trends.
            get { return false; }
        }

        public string GetPath(Ralvatix.Tools.Scripting.PathType type)
        {
            // The default PathType gives the short name; any other value gives the group-qualified
            // FullName.
            return type != default(Ralvatix.Tools.Scripting.PathType) ? FullName : _name;
        }

        /// <summary>
        /// The history pen whose update script handles the event source <paramref name="itemName"/>.
        /// </summary>
        public object GetEventSourceInstance(string itemName)
        {
            // Only pens that are PenTrend are asked; the first non-null instance wins, and null is
            // returned when no pen claims itemName.
            foreach (Pen pen in _penCollection)
            {
                var penTrend = pen as PenTrend;
                var instance = penTrend == null ? null : penTrend.GetEventSourceInstance(itemName);
                if (instance != null)
                    return instance;
            }
            return null;
        }

        public void OnArgumentsChanged()
        {
            // A change to the script arguments marks the trend dirty without raising
            // PropertyChanged.
            _isDirty = true;
        }

        public bool IsLibraryStatus()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Called by SettingsGroup.RemoveTrend after the trend has left the layout and the
        /// collection.
        /// </summary>
        internal void OnDeleted()
        {
            var handler = Deleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal void OnIsReadOnlyChanged()
        {
            // The trend raises its own event first and then cascades to each pen, as SettingsGroup
            // does for its trends.
            var handler = IsReadOnlyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("IsReadOnly"));
            foreach (Pen pen in _penCollection)
                pen.OnIsReadOnlyChanged();
        }

        /// <summary>
        /// Only the two axes are reset recursively; the scrollbar, each pen and the script module
        /// have just their top-level flag cleared.
        /// </summary>
        public void RecursiveResetDirty()
        {
            _isDirty = false;
            _axisTime.RecursiveResetDirty();
            _axisValue.RecursiveResetDirty();
            _scrollbar.IsDirty = false;
            _pens.ForEach(pen => pen.IsDirty = false);
            _scriptModule.IsDirty = false;
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            return IsReadOnly;
        }

        public object GetService(Type serviceType)
        {
            // Services are asked of the chart directly, skipping SettingsGroup.GetService, so
            // ITrendProvider is found here only if the chart supplies it.
            var provider = _owner == null ? null : _owner.Owner as IServiceProvider;
            return provider == null ? null : provider.GetService(serviceType);
        }

        public void OnDeserialization(object sender)
        {
            // The pen wrapper, the script client link and the part subscriptions are not restored
            // by serialization, so they are rebuilt here. _owner is set later by the group.
            _penCollection = new PenCollection(this, _pens);
            _scriptModule.Client = this;
            Subscribe();
        }

        public void Dispose()
        {
            // Removes the part handlers and disposes each pen; the script module and the title
            // binding are left as they are.
            Unsubscribe();
            _pens.ForEach(pen => pen.Dispose());
        }

        public object Clone()
        {
            var clone = (Trend)MemberwiseClone();
            // A new id lets the original and the copy coexist in one layout; SettingsGroup.Clone
            // maps the old ids to the new ones.
            clone._id = Guid.NewGuid();
            clone.PropertyChanged = null;
            clone.IsReadOnlyChanged = null;
            clone.Deleted = null;
            // The parts are cloned so the copy's settings change independently. Subscribe below
            // attaches the copy's handler to these new parts rather than to the source's.
            clone._axisTime = (AxisTime)_axisTime.Clone();
            clone._axisValue = (AxisValue)_axisValue.Clone();
            clone._scrollbar = (Scrollbar)_scrollbar.Clone();
            // The cloned module must report to the copy, otherwise its callbacks would reach the
            // source trend.
            clone._scriptModule = (EventsBasedScriptModule)_scriptModule.Clone();
            clone._scriptModule.Client = clone;
            // Each pen is cloned one by one and the copy gets its own PenCollection over the new
            // list. _owner is still the source's group after MemberwiseClone.
            clone._pens = _pens.ConvertAll(pen => (Pen)pen.Clone());
            clone._penCollection = new PenCollection(clone, clone._pens);
            clone.Subscribe();
            return clone;
        }

        private void Subscribe()
        {
            // Must be balanced by Unsubscribe; calling it twice on the same parts would forward
            // each change twice.
            _axisTime.PropertyChanged += OnPartPropertyChanged;
            _axisValue.PropertyChanged += OnPartPropertyChanged;
            _scrollbar.PropertyChanged += OnPartPropertyChanged;
        }

        private void Unsubscribe()
        {
            _axisTime.PropertyChanged -= OnPartPropertyChanged;
            _axisValue.PropertyChanged -= OnPartPropertyChanged;
            _scrollbar.PropertyChanged -= OnPartPropertyChanged;
        }

        private void OnPartPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The part's property name is passed on unchanged, so listeners see the name the part
            // raised, not the trend property that wraps it.
            NotifyPropertyChanged(e.PropertyName);
        }

        private void SetProperty<T>(string propertyName, T oldValue, T newValue, Action<T> setter)
        {
            // The static object.Equals handles nulls and compares boxed values by value, so an
            // unchanged value records no undo step.
            if (Equals(oldValue, newValue))
                return;
            // The property name serves both as the undo key and as the undo description text.
            UndoHelper.SetUndoProperty(propertyName, propertyName, this, oldValue, newValue, v =>
            {
                setter(v);
                NotifyPropertyChanged(propertyName);
            });
        }

        /// <summary>
        /// In Play the trend's toolbar switches the light pen and its zoom, and the trend control switches them off again at
        /// Stop (AnaliticalTrendUnitControl.StateChange): outside design time that leaves nothing to save.
        /// </summary>
        private void SetLightPenSwitch(string propertyName, bool oldValue, bool newValue, Action<bool> setter)
        {
            // The undo step and PropertyChanged still happen; only the dirty flag is restored.
            // Example: on a clean trend outside design time, enabling the light pen sets _isDirty
            // to true, and it is then put back to false.
            bool isDirty = _isDirty;
            SetProperty(propertyName, oldValue, newValue, setter);
            if (!IsDesigntime)
                _isDirty = isDirty;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // The trend is marked dirty before listeners run, so a handler that reads IsDirty
            // already sees true.
            _isDirty = true;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
