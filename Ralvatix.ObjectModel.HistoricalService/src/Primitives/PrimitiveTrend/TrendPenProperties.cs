/*
 * Wraps one trend pen model as an editable primitive whose properties read and write the pen's
 * style, drawing and coefficient settings, with grid attributes that pick the categories, editors
 * and sort order. The constructor wraps the pen's source, coefficient and limit bindings in child
 * objects and forwards their change events as changes to this object. It also subscribes to the
 * pen's data source, and light-pen calls look up the nearest stored point and publish its time and
 * value as read-only properties. Dispose detaches what the constructor attached. A small converter
 * shows the whole object as the localized pen caption in string form.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Design;
  using System.Linq;
  using Ralvatix.GraphicEngine;
  using Ralvatix.GraphicEngine.BasePrimitives;
  using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
  using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData;
  using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.Tools;
  using Ralvatix.Tools.Colors;
  using Ralvatix.Tools.PropertyGridCustomize;
  using Ralvatix.Tools.Utilities;
  using Properties;
  using Resources;
  using PenBindingProperties = Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties.PenBindingProperties;

  [TypeConverter(typeof(TrendPenPropertiesConverter))]
  [TypeDescriptionProvider(typeof(TrendPenPropertiesTypeDescriptionProvider))]
  [Editor(typeof(TrendPenPropertiesEditor), typeof(UITypeEditor))]
  public class TrendPenProperties : ReducedPrimitive
  {
    /// <summary>
    /// Bounds the Coefficient setter passes to Constraints.CheckBounds: for example 0.5 lies inside
    /// the range, while 0 lies below MinCoeffValue and 200000 above MaxCoeffValue.
    /// </summary>
    public const double MinCoeffValue = 0.00001;
    public const double MaxCoeffValue = 100000;

    /// <summary>
    /// The pen model behind almost every property here; getters read it directly and setters write
    /// it from inside the lambda handed to SetUndoHoldProperty.
    /// </summary>
    private readonly TrendPenInfo m_pen;
    private readonly Trend m_owner;
    private PenBindingProperties m_penBinding;
    private LimitBindingPropertiesSet m_limitBindings;
    /// <summary>
    /// Whether the light-pen point may be shown; unsetting clears only this flag and leaves the
    /// last value in m_nearestToLightPenPoint, so the getters test the flag first.
    /// </summary>
    private bool m_isNearestToLightPenPointSet;
    private AttributeValue m_nearestToLightPenPoint;
    /// <summary>
    /// Created lazily by Items over InternalItems and then reused on later reads.
    /// </summary>
    private PrimitiveCollection m_childPrimitives;
    private PenPointStyleProperties m_penPointStyleProperties;
    private PenBindingProperties m_coefficientBinding;

    public TrendPenProperties(TrendPenInfo pen, Trend owner)
    {
      m_sName = pen.Name;
      m_pen = pen;
      m_owner = owner;

      // Keeps a Mnemoscheme that is already set and otherwise takes the owner's; this must come
      // before AddChildPrimitive, which copies Mnemoscheme into each child.
      if (Mnemoscheme == null)
      {
        Mnemoscheme = owner.Mnemoscheme;
      }

      // The child list must exist before AddChildPrimitive runs, since that method appends to it.
      InternalItems = new List<Primitive>();

      m_penBinding = new PenBindingProperties(pen.Source);
      m_penBinding.PrimitiveChanged += OnEmbeddedPrimitiveChanged;
      m_penBinding.PropertyChanging += OnBindingPropertyChanging;
      m_penBinding.PropertyChanged += OnBindingPropertyChanged;

      // The coefficient binding gets the same change relays as the pen binding but is never passed
      // to AddChildPrimitive, so it does not appear in Items.
      m_coefficientBinding = new PenBindingProperties(pen.CoefficientBinding);
      m_coefficientBinding.PrimitiveChanged += OnEmbeddedPrimitiveChanged;
      m_coefficientBinding.PropertyChanging += OnCoefficientBindingPropertyChanging;
      m_coefficientBinding.PropertyChanged += OnCoefficientBindingPropertyChanged;

      AddChildPrimitive(m_penBinding);

      // Each limit binding is built from the pen's own limit set and is then wired and added as a
      // child, in enumeration order.
      m_limitBindings = new LimitBindingPropertiesSet(pen.LimitBindings, this);

      foreach (LimitBindingProperties limitBinding in m_limitBindings)
      {
        limitBinding.PrimitiveChanged += OnEmbeddedPrimitiveChanged;
        limitBinding.PropertyChanging += OnLimitBindingPropertyChanging;
        limitBinding.PropertyChanged += OnLimitBindingPropertyChanged;

        AddChildPrimitive(limitBinding);
      }

      // Starts as an empty list; OnDataReceived never adds to it and only raises a change
      // notification for Data.
      Data = new List<AttributeValue>(0);
      m_pen.DataSource.DataReceived += OnDataReceived;

      m_penPointStyleProperties = new PenPointStyleProperties(m_pen.Style);
    }

    /// <summary>
    /// Setting the name updates both the primitive's name and the pen model, so the two stay the
    /// same.
    /// </summary>
    public override string Name
    {
      get
      {
        return base.Name;
      }

      set
      {
        base.Name = value;
        m_pen.Name = value;
      }
    }

    [Browsable(false)]
    internal TrendPenInfo Source
    {
      get
      {
        return m_pen;
      }
    }

    internal Trend Owner
    {
      get
      {
        return m_owner;
      }
    }

    [Browsable(false)]
    public override PrimitiveCollection Items
    {
      get
      {
        if (InternalItems == null)
        {
          return null;
        }

        return m_childPrimitives ?? (m_childPrimitives = new PrimitiveCollection(this, InternalItems));
      }
    }

    [Browsable(false)]
    public string PrimitiveType
    {
      get
      {
        return GetType().Name;
      }
    }

    public override System.Drawing.Icon Icon
    {
      get
      {
        return Resources.Pen;
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_LineColor")]
    [LDescription("Description_Pen_LineColor")]
    [SortIndex(1)]
    [Ralvatix.GraphicEngine.Transform]
    public Color LineColor
    {
      get
      {
        return m_pen.Style.Line.Color;
      }

      // Like the other style setters, this passes the property name, a localized caption, the old
      // and new values, and a lambda that writes the pen, instead of assigning the pen directly.
      set
      {
        SetUndoHoldProperty(nameof(LineColor), Strings.Property_Pen_LineColor, LineColor, value, newValue =>
       {
         m_pen.Style.Line.Color = newValue;
       });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_LineWidth")]
    [LDescription("Description_Pen_LineWidth")]
    [Editor(typeof(UILineWidthTypeEditor), typeof(UITypeEditor))]
    [SortIndex(2)]
    [Ralvatix.GraphicEngine.Transform]
    public float LineWidth
    {
      get
      {
        return m_pen.Style.Line.Width;
      }

      set
      {
        // Zero or negative widths are dropped silently: setting 0 or -1.5 leaves the width as it
        // was and reaches no SetUndoHoldProperty call.
        if (value <= 0)
        {
          return;
        }

        SetUndoHoldProperty(nameof(LineWidth), Strings.Property_Pen_LineWidth, LineWidth, value, newValue =>
       {
         m_pen.Style.Line.Width = newValue;
       });
      }
    }
    [LCategory("General")]
    [LDisplayName("Property_Pen_DashStyle")]
    [LDescription("Description_Pen_DashStyle")]
    [Editor(typeof(UIDashStyleTypeEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(DashStyleTypeConverter))]
    [SortIndex(3)]
    [Ralvatix.GraphicEngine.Transform]
    public System.Drawing.Drawing2D.DashStyle DashStyle
    {
      get
      {
        return m_pen.Style.Line.DashStyle;
      }

      set
      {
        SetUndoHoldProperty(nameof(DashStyle), Strings.Property_Pen_DashStyle, DashStyle, value, newValue =>
      {
        m_pen.Style.Line.DashStyle = newValue;
      });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_IsFilled")]
    [LDescription("Description_Pen_IsFilled")]
    [DefaultValue(false)]
    [SortIndex(4)]
    [Ralvatix.GraphicEngine.Transform]
    public bool IsFilled
    {
      get
      {
        return m_pen.Style.IsFilled;
      }

      set
      {
        SetUndoHoldProperty(nameof(IsFilled), Strings.Property_Pen_IsFilled, IsFilled, value, newValue =>
        {
          m_pen.Style.IsFilled = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_FillBrush")]
    [LDescription("Description_Pen_FillBrush")]
    [SortIndex(5)]
    [Ralvatix.GraphicEngine.Transform]
    public BrushX FillBrush
    {
      get
      {
        return m_pen.Style.FillBrush;
      }

      set
      {
        SetUndoHoldProperty(nameof(FillBrush), Strings.Property_Pen_FillBrush, FillBrush, value, newValue =>
        {
          m_pen.Style.FillBrush = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_DrawingMode")]
    [LDescription("Description_Pen_DrawingMode")]
    [SortIndex(6)]
    [Ralvatix.GraphicEngine.Transform]
    public PenDrawingMode DrawingMode
    {
      get
      {
        return m_pen.DrawingMode;
      }

      set
      {
        SetUndoHoldProperty(nameof(DrawingMode), Strings.Property_Pen_DrawingMode, DrawingMode, value, newValue =>
        {
          m_pen.DrawingMode = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_CompleteStraightLine")]
    [LDescription("Description_Pen_CompleteStraightLine")]
    [SortIndex(7)]
    [Ralvatix.GraphicEngine.Transform]
    public bool CompleteStraightLine
    {
      get
      {
        return m_pen.Style.CompleteStraightLine;
      }

      set
      {
        SetUndoHoldProperty(nameof(CompleteStraightLine), Strings.Property_Pen_CompleteStraightLine, CompleteStraightLine, value, newValue =>
       {
         m_pen.Style.CompleteStraightLine = newValue;
       });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_Visible")]
    [LDescription("Description_Pen_Visible")]
    [DefaultValue(true)]
    [SortIndex(8)]
    [Ralvatix.GraphicEngine.Transform]
    public bool PenVisible
    {
      get
      {
        return m_pen.Style.Visible;
      }

      set
      {
        SetUndoHoldProperty(nameof(PenVisible), Strings.Property_Pen_Visible, PenVisible, value, newValue =>
        {
          m_pen.Style.Visible = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_CacheData")]
    [LDescription("Description_Pen_CacheData")]
    [SortIndex(9)]
    [Ralvatix.GraphicEngine.Transform]
    public bool CacheData
    {
      get
      {
        return m_pen.CacheData;
      }

      set
      {
        SetUndoHoldProperty(nameof(CacheData), Strings.Property_Pen_CacheData, CacheData, value, newValue =>
        {
          m_pen.CacheData = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_IncludeBounds")]
    [LDescription("Description_Pen_IncludeBounds")]
    [SortIndex(10)]
    [Ralvatix.GraphicEngine.Transform]
    [DefaultValue(true)]
    public bool IncludeBounds
    {
      get
      {
        return m_pen.IncludeBounds;
      }

      set
      {
        SetUndoHoldProperty(nameof(IncludeBounds), Strings.Property_Pen_IncludeBounds, IncludeBounds, value, newValue =>
        {
          m_pen.IncludeBounds = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_Interpolate")]
    [LDescription("Description_Pen_Interpolate")]
    [SortIndex(11)]
    [Ralvatix.GraphicEngine.Transform]
    public bool Interpolate
    {
      get
      {
        return m_pen.Style.IsInterpolate;
      }

      set
      {
        // The name passed here is "IsInterpolate", the pen style's member, rather than the name of
        // this property.
        SetUndoHoldProperty("IsInterpolate", Strings.Property_Pen_Interpolate, Interpolate, value, newValue =>
        {
          m_pen.Style.IsInterpolate = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Trend_NearestToLightPenPointTime")]
    [LDescription("Description_Trend_NearestToLightPenPointTime")]
    [SortIndex(12)]
    public string NearestToLightPenPointTime
    {
      // Empty while no light-pen point is set; otherwise the point's change time converted to
      // local time and formatted with the current culture.
      get
      {
        if (!m_isNearestToLightPenPointSet)
        {
          return string.Empty;
        }

        return m_nearestToLightPenPoint.LastChangingDateTime.ToLocalTime().ToString(System.Globalization.CultureInfo.CurrentCulture);
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Trend_NearestToLightPenPointValue")]
    [LDescription("Description_Trend_NearestToLightPenPointValue")]
    [SortIndex(13)]
    public string NearestToLightPenPointValue
    {
      // Empty while no light-pen point is set; otherwise the point's value as text in the current
      // locale.
      get
      {
        if (!m_isNearestToLightPenPointSet)
        {
          return string.Empty;
        }

        return m_nearestToLightPenPoint.AsStringCurrentLocale;
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Trend_NearestToLightPenPoint")]
    [LDescription("Description_Trend_NearestToLightPenPoint")]
    [SortIndex(14)]
    public AttributeValue NearestToLightPenPoint
    {
      // When no point is set this returns a new default AttributeValue on each call rather than
      // the stale stored one.
      get
      {
        if (!m_isNearestToLightPenPointSet)
        {
          return new AttributeValue();
        }

        return m_nearestToLightPenPoint;
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_Binding")]
    [LDescription("Description_Pen_Binding")]
    [Editor(typeof(PenBindingEditor), typeof(UITypeEditor))]
    [SortIndex(15)]
    public PenBindingProperties PenBinding
    {
      get
      {
        return m_penBinding;
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_LimitBindings")]
    [LDescription("Description_Pen_LimitBindings")]
    [Editor(typeof(LimitBindingSetEditor), typeof(UITypeEditor))]
    [SortIndex(16)]
    public LimitBindingPropertiesSet LimitBindings
    {
      get
      {
        return m_limitBindings;
      }
    }

    [LDisplayName("Property_Pen_Data")]
    [TypeConverter(typeof(DataPropertyConverter))]
    public IList<AttributeValue> Data { get; private set; }

    [LCategory("Trend_Progress")]
    [LDisplayName("Property_Pen_ShowProgress")]
    [LDescription("Description_Pen_ShowProgress")]
    [SortIndex(17)]
    public bool ShowProgress
    {
      get
      {
        return m_pen.Style.ShowProgress;
      }

      set
      {
        SetUndoHoldProperty(nameof(ShowProgress), Strings.Property_Pen_ShowProgress, ShowProgress, value, newValue =>
        {
          m_pen.Style.ShowProgress = newValue;
        });
      }
    }

    [LCategory("Trend_Progress")]
    [LDisplayName("Property_Pen_ProgressOpacity")]
    [LDescription("Description_Pen_ProgressOpacity")]
    [SortIndex(18)]
    public int ProgressOpacity
    {
      get
      {
        return m_pen.Style.ProgressOpacity;
      }

      // The check and the write both run inside the lambda given to SetUndoHoldProperty; the
      // accepted range is 0 to 100.
      set
      {
        SetUndoHoldProperty(nameof(ProgressOpacity), Strings.Property_Pen_ProgressOpacity, ProgressOpacity, value, newValue =>
        {
          Constraints.CheckBounds(value, 0, 100, nameof(value));

          m_pen.Style.ProgressOpacity = newValue;
        });
      }
    }

    [LCategory("Trend_Progress")]
    [LDisplayName("Property_Pen_ProgressDelay")]
    [LDescription("Description_Pen_ProgressDelay")]
    [SortIndex(19)]
    public int ProgressDelay
    {
      get
      {
        return m_pen.Style.ProgressDelay;
      }

      set
      {
        SetUndoHoldProperty(nameof(ProgressDelay), Strings.Property_Pen_ProgressDelay, ProgressDelay, value, newValue =>
        {
          // Accepted range is 0 to 100000; the check runs inside the lambda, before the style is
          // written.
          Constraints.CheckBounds(value, 0, 100000, nameof(value));

          m_pen.Style.ProgressDelay = newValue;
        });
      }
    }

    [LCategory("General")]
    [LDisplayName("Property_Pen_Points")]
    [LDescription("Description_Pen_Points")]
    [SortIndex(20)]
    public PenPointStyleProperties Points
    {
      get
      {
        return m_penPointStyleProperties;
      }

      // The setter is empty, so assignments have no effect; the point style is changed through the
      // returned object.
      set
      {

      }
    }

    [LCategory("Category_Coefficient")]
    [LDisplayName("Property_Coefficient")]
    [LDescription("Description_Coefficient")]
    [SortIndex(24)]
    [TypeConverter(typeof(DoubleConverter))]
    [DefaultValue(1.0)]
    [RefreshProperties(RefreshProperties.All)]
    public double Coefficient
    {
      get
      {
        return m_pen.Coefficient;
      }

      set
      {
        // The lambda checks and writes the value captured from the setter.
        SetUndoHoldProperty(nameof(Coefficient), Strings.Property_Coefficient, Coefficient, value, newValue =>
        {
          Constraints.CheckBounds(value, MinCoeffValue, MaxCoeffValue, nameof(value));
          m_pen.Coefficient = value;
        });
      }
    }

    [LCategory("Category_Coefficient")]
    [LDisplayName("Property_Coefficient_Source")]
    [LDescription("Description_Coefficient_Source")]
    [SortIndex(22)]
    [RefreshProperties(RefreshProperties.All)]
    public CoefficientBindedValueMode CoefficientBindingMode
    {
      get
      {
        return m_pen.CoefficientBindingMode;
      }

      set
      {
        SetUndoHoldProperty(nameof(CoefficientBindingMode), Strings.Property_Coefficient_Source, CoefficientBindingMode, value, newValue =>
        {
          m_pen.CoefficientBindingMode = value;
        });
      }
    }

    [LCategory("Category_Coefficient")]
    [LDisplayName("Property_Coefficient_Binding")]
    [LDescription("Description_Coefficient_Binding")]
    [Editor(typeof(CoefficientBindingEditor), typeof(UITypeEditor))]
    [SortIndex(24)]
    public PenBindingProperties CoefficientBinding
    {
      get
      {
        return m_coefficientBinding;
      }
    }

    /// <summary>
    /// Entering light-pen mode reads the point nearest the given time; leaving it unsets the point,
    /// and both paths refresh the two read-only display properties.
    /// </summary>
    public void LightPenModeSwitched(bool isLightPenMode, DateTime lightPenDrawingTime)
    {
      if (isLightPenMode)
      {
        ReadNearestToLightPenPoint(lightPenDrawingTime);
      }
      else
      {
        UnsetNearestToLightPenPoint();
      }
    }

    /// <summary>
    /// A time later than the current UTC time counts as having no point, as does a failed lookup in
    /// the pen; both unset the point. DateTime comparison ignores Kind, so the caller's time is
    /// compared as if it were UTC.
    /// </summary>
    public void ReadNearestToLightPenPoint(DateTime lightPenDrawingTime)
    {
      AttributeValue value;

      if (lightPenDrawingTime <= DateTime.UtcNow && m_pen.ReadNearestPoint(lightPenDrawingTime, out value))
      {
        SetNearestToLightPenPoint(value);
      }
      else
      {
        UnsetNearestToLightPenPoint();
      }
    }

    /// <summary>
    /// Passes straight to the pen model; this object keeps no cache of its own.
    /// </summary>
    public void ClearCache()
    {
      m_pen.ClearCache();
    }

    public override string ToString()
    {
      // Returns the localized pen caption whatever the pen's name is.
      return Strings.Pen;
    }

    public sealed override void Dispose()
    {
      // Handlers are detached and children removed inside try, so base.Dispose always runs and the
      // fields are nulled even if a step throws. The null checks guard a second call, since the
      // finally block nulls these fields.
      try
      {
        // Detached first, so no data notification reaches this object while its bindings are taken
        // apart.
        m_pen.DataSource.DataReceived -= OnDataReceived;

        if (m_penBinding != null)
        {
          // Only the change relays are detached here; the child is then removed from Items, which
          // raises a Remove notification, and disposed.
          m_penBinding.PropertyChanging -= OnBindingPropertyChanging;
          m_penBinding.PropertyChanged -= OnBindingPropertyChanged;
          RemoveChildPrimitive(m_penBinding);

          m_penBinding.Dispose();
        }

        if (m_coefficientBinding != null)
        {
          // The coefficient binding was never added as a child, so it is only detached and
          // disposed, with no RemoveChildPrimitive call.
          m_coefficientBinding.PrimitiveChanged -= OnEmbeddedPrimitiveChanged;
          m_coefficientBinding.PropertyChanging -= OnCoefficientBindingPropertyChanging;
          m_coefficientBinding.PropertyChanged -= OnCoefficientBindingPropertyChanged;
          m_coefficientBinding.Dispose();
        }

        if (m_limitBindings != null)
        {
          // Each limit binding is detached and removed from Items one by one before the whole set
          // is disposed.
          foreach (LimitBindingProperties limitBinding in m_limitBindings)
          {
            limitBinding.PropertyChanging -= OnLimitBindingPropertyChanging;
            limitBinding.PropertyChanged -= OnLimitBindingPropertyChanged;
            RemoveChildPrimitive(limitBinding);
          }

          m_limitBindings.Dispose();
        }
      }
      finally
      {
        base.Dispose();
        m_penBinding = null;
        m_limitBindings = null;
        m_coefficientBinding = null;
      }
    }

    /// <summary>
    /// Batches with no values raise nothing; any non-empty batch raises a change for Data so bound
    /// views re-read it.
    /// </summary>
    private void OnDataReceived(object sender, TrendDataReceivedEventArgs e)
    {
      if (e.Data.Count > 0)
      {
        OnPropertyChanged(nameof(Data));
      }
    }

    /// <summary>
    /// Any change inside a pen, coefficient or limit binding is reported as a change of this pen
    /// primitive.
    /// </summary>
    private void OnEmbeddedPrimitiveChanged(object sender, EventArgs e)
    {
      OnPrimitiveChanged();
    }

    /// <summary>
    /// These relays re-raise a child's property events under the name of the property on this
    /// object that holds the child, so a grid bound to the pen sees PenBinding, LimitBindings or
    /// CoefficientBinding change.
    /// </summary>
    private void OnBindingPropertyChanging(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanging(nameof(PenBinding));
    }

    private void OnBindingPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged(nameof(PenBinding));
    }

    private void OnLimitBindingPropertyChanging(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      OnPropertyChanging(nameof(LimitBindings));
    }

    private void OnCoefficientBindingPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged(nameof(CoefficientBinding));
    }

    private void OnCoefficientBindingPropertyChanging(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanging(nameof(CoefficientBinding));
    }

    private void OnLimitBindingPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged(nameof(LimitBindings));
    }

    /// <summary>
    /// Sets the child's parent and Mnemoscheme before adding it, so listeners on the Add
    /// notification see a fully linked child.
    /// </summary>
    private void AddChildPrimitive(Primitive child)
    {
      child.Parent = this;
      child.Mnemoscheme = Mnemoscheme;

      InternalItems.Add(child);
      RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, child));
    }

    /// <summary>
    /// Removes the child and announces the removal; the child's Parent and Mnemoscheme are left as
    /// they were.
    /// </summary>
    private void RemoveChildPrimitive(Primitive child)
    {
      InternalItems.Remove(child);
      RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, child));
    }

    /// <summary>
    /// Stores the point, raises the flag, then refreshes both display properties so the new time
    /// and value appear.
    /// </summary>
    private void SetNearestToLightPenPoint(AttributeValue value)
    {
      m_isNearestToLightPenPointSet = true;
      m_nearestToLightPenPoint = value;

      UpdateReadonlyProperty(nameof(NearestToLightPenPointTime));
      UpdateReadonlyProperty(nameof(NearestToLightPenPointValue));
    }

    /// <summary>
    /// Only the flag is cleared; both display properties are refreshed so they turn empty.
    /// </summary>
    private void UnsetNearestToLightPenPoint()
    {
      m_isNearestToLightPenPointSet = false;

      UpdateReadonlyProperty(nameof(NearestToLightPenPointTime));
      UpdateReadonlyProperty(nameof(NearestToLightPenPointValue));
    }

    /// <summary>
    /// When Mnemoscheme is still null it is taken from Parent, so Parent must be set in that case.
    /// The four calls then announce a change and its completion for a property that has no setter,
    /// so views re-read it.
    /// </summary>
    private void UpdateReadonlyProperty(string propertyName)
    {
      if (Mnemoscheme == null)
      {
        Mnemoscheme = Parent.Mnemoscheme;
      }

      OnPrimitiveChanging();
      PropertyBeforeChange(propertyName);
      PropertyAfterChange(propertyName);
      OnPrimitiveChanged();
    }
  }

  internal class TrendPenPropertiesConverter : ExpandableReadonlyPropertiesConverter
  {
    /// <summary>
    /// A null destination type throws ArgumentNullException; a string destination always gives the
    /// localized pen caption whatever value is passed, and every other type goes to the base
    /// converter.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == null)
      {
        throw new ArgumentNullException("destinationType");
      }

      if (destinationType == typeof(string))
      {
        return Strings.Pen;
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
