#region

using System;
using System.ComponentModel;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
  /// <summary>
  /// Base class for all widget like report section and report item.
  /// </summary>
  public abstract class ReportWidget : ModelItem, ISupportSizeUnitConversion, IInvokableNotifyPropertyChanged
  {
    #region Fields

    private Dimension _Height;
    private StyleDescriptor _reportStyle;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Gets the report template.
    /// </summary>
    /// <value>The report template.</value>
    [Browsable(false)]
    public abstract ReportTemplate ReportTemplate { get; }

    /// <summary>
    /// Occurs when the height changes.
    /// </summary>
    public event PropertyChangedEventHandler HeightChanged;

    /// <summary>
    /// Raises the <see cref="HeightChanged"/> event.
    /// </summary>
    private void OnHeightChanged()
    {
      HeightChanged?.Invoke(this, new PropertyChangedEventArgs("Height"));
    }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    /// <value>
    /// The height.
    /// </value>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    [Browsable(false)]
    public virtual Dimension Height
    {
      get { return _Height; }
      set
      {
        // An equal value returns early, so no undo entry, dirty flag or HeightChanged event is
        // produced.
        if (Equals(_Height, value)) return;

        // Line items may collapse to zero height; every other widget must be at least
        // SectionHeightMin. The upper limit is SectionHeightMax for all widgets.
        var minValue = this is LineReportItem ? ReportLayoutConstants.ZeroDimension : ReportLayoutConstants.SectionHeightMin;

        // Compared in pixels, so the check holds whatever unit either dimension is expressed in.
        if (value.Pixels > ReportLayoutConstants.SectionHeightMax.Pixels || value.Pixels < minValue.Pixels)
          throw new ArgumentOutOfRangeException(
            string.Format(Strings.ReportItemSizeOutOfRange,
              ReportLayoutConstants.SectionHeightMin.ToString(DimensionUnit.Cm),
              ReportLayoutConstants.SectionHeightMax.ToString(DimensionUnit.Cm),
              ReportLayoutConstants.SectionWidthMin.ToString(DimensionUnit.Cm),
              ReportLayoutConstants.SectionWidthMax.ToString(DimensionUnit.Cm)));

        // The transaction records the old height before assignment so undo can restore it. It may
        // be null, hence the null-conditional commit. Commit runs last, so it is not reached if a
        // HeightChanged handler throws.
        using (var transaction = CreatePropertyChangeUndoTransaction(Strings.HeightSet,
          "Height", _Height))
        {
          _Height = value;
          IsDirty = true;
          OnHeightChanged();
          transaction?.Commit();
        }
      }
    }

    /// <summary>
    /// Gets or sets the report style.
    /// </summary>
    /// <value>The report style.</value>
    [Browsable(false)]
    public StyleDescriptor ReportStyle
    {
      get { return _reportStyle; }
      internal set
      {
        // Null is rejected, and Owner is set so the style refers back to this widget.
        Constraints.CheckNotNull(value, "value");
        _reportStyle = value;
        _reportStyle.Owner = this;
      }
    }

    /// <summary>
    /// Sets a value indicating whether this item is in design mode.
    /// </summary>
    /// <value><c>true</c> if this item is in design mode; otherwise, <c>false</c>.</value>
    public override bool IsDesignMode
    {
      set
      {
        base.IsDesignMode = value;
        _reportStyle.IsDesignMode = value;
      }
    }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportWidget"/> class.
    /// </summary>
    protected ReportWidget()
    {
      _reportStyle = new StyleDescriptor { Owner = this };
      RegisterXmlSerializableMembers();
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Clones this instance sets all public fields and copies all private fields
    /// respectively, public fields are not fully cloned (i.e. not deep cloned).
    /// </summary>
    /// <returns>Copy of this model item.</returns>
    public override object Clone()
    {
      var item = (ReportWidget)base.Clone();
      if (_reportStyle != null)
      {
        // The base clone shares the style reference; a separate copy keeps edits on the clone off
        // the original, and its Owner must point at the clone.
        item._reportStyle = (StyleDescriptor)_reportStyle.Clone();
        item._reportStyle.Owner = item;
      }
      // Clears handlers so subscribers of the original are not notified about changes to the
      // clone.
      item.PropertyChanged = null;
      item.HeightChanged = null;
      item.ViewNotificationLockRequired = null;
      item.ViewNotificationCanBeUnlocked = null;
      // The Style accessors capture this instance; registering again makes the clone serialize and
      // read its own style.
      item.RegisterXmlSerializableMembers();
      return item;
    }

    /// <summary>
    /// Determines whether the information has changed since the last save.
    /// </summary>
    /// <value></value>
    /// <returns>true if the state has changed since the last save; otherwise, false.
    /// </returns>
    public override bool IsDirty
    {
      get
      {
        if (base.IsDirty)
          return true;
        // Unsaved style changes make the widget dirty even when its own fields are clean.
        if (_reportStyle.IsDirty)
          return true;
        return false;
      }
      // Assigning false does not clear the style's dirty state; use ResetDirty for that.
      set { base.IsDirty = value; }
    }

    /// <summary>
    /// Gets the lock view item. Its value is greater than 0 when this item requests
    /// some upper layer views to lock the frequent items layout notification in case
    /// the item's adding, removing or reordering operations result in serious performance
    /// and user interface experience issues.
    /// </summary>
    protected int LockViewUpdateCount { get; private set; }

    /// <summary>
    /// Resets all dirty fields.
    /// </summary>
    public override void ResetDirty()
    {
      base.ResetDirty();
      _reportStyle.ResetDirty();
    }

    /// <summary>
    /// Called when [size unit changed]. The size conversion is also traversed from the
    /// report template level to all items.
    /// </summary>
    /// <param name="newDimensionUnit">New length unit.</param>
    public virtual void OnSizeUnitChanged(DimensionUnit newDimensionUnit)
    {
      // Converts in place, bypassing the Height setter: no range check, undo entry or dirty flag,
      // but listeners are still told.
      _Height.OnSizeUnitChanged(newDimensionUnit);
      OnHeightChanged();
    }

    /// <summary>
    /// Sets the height without validation, undo transaction or change notification.
    /// </summary>
    /// <param name="height">The height.</param>
    protected void SetHeightInternal(Dimension height)
    {
      _Height = height;
    }

    /// <summary>
    /// Registers the XML serializable members.
    /// </summary>
    private void RegisterXmlSerializableMembers()
    {
      // The style is written only when overridden. Reading fills the existing style instance
      // rather than replacing it.
      RegisterXmlSerializableMember(
        new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>("Style",
        () => _reportStyle,
        (XmlReader reader) => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _reportStyle),
        //--------------------- condition lambda -----------------//
        value => value != null && value.IsOverridden));
        //--------------------- end lambda -----------------------//
    }

    #endregion Methods
    #region ViewNotificationPart

    /// <summary>
    /// Occurred when a large number of items are added, removed, or reordered,
    /// in case that such operations may result in serious performance and user
    /// interface experience issues.
    /// </summary>
    /// <param name="sender">Object that commits this notification.</param>
    /// <param name="e">Not used at present.</param>
    public event EventHandler ViewNotificationLockRequired;

    /// <summary>
    /// Occurred when the performance critical and frequent items layout notification can be unlocked.
    /// </summary>
    /// <param name="sender">Object that commits this notification.</param>
    /// <param name="e">Not used at present.</param>
    public event EventHandler ViewNotificationCanBeUnlocked;

    /// <summary>
    /// Locks the view notification. Lock all view update, allow only one notification.
    /// </summary>
    protected internal virtual void LockViewNotification()
    {
      // Only the first of nested locks raises ViewNotificationLockRequired; inner locks just
      // count, so views are asked to lock once per outermost lock/unlock pair.
      if (LockViewUpdateCount++ == 0)
      {
        ViewNotificationLockRequired?.Invoke(this, null);
      }
    }

    /// <summary>
    /// Unlocks the view notification to allow the view controls such as ReportCanvasPanel to
    /// update the miscellaneous layout data.
    /// </summary>
    protected internal virtual void UnlockViewNotification()
    {
      // Decrements and clamps at zero, so an extra unlock never drives the count negative. Each
      // unlock that leaves the count at zero, including an extra one, raises
      // ViewNotificationCanBeUnlocked again.
      LockViewUpdateCount = Math.Max(--LockViewUpdateCount, 0);
      if (LockViewUpdateCount == 0)
      {
        ViewNotificationCanBeUnlocked?.Invoke(this, null);
      }
    }
    #endregion View Notification

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when [property changed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    public void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion INotifyPropertyChanged Members
  }
}
