/*
 * Holds a chart's nine 3D display settings as an editable designer object. Each public setter
 * ignores a value equal to the current one. Otherwise it opens an undo transaction carrying the
 * old value, stores the new value, sets IsDirty, raises that property's own change event and then
 * commits. XML persistence uses descriptors registered by the constructor, whose delegates read
 * and write the backing fields directly, so loading goes around the setters and raises no events.
 * Services come from the owning chart item, and Clone yields a copy with no owner and no
 * subscribers.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
  [TypeConverter(typeof(ExpandablePropertiesConverter))]
  public class ThreeDProperties : ModelItem, IOwnedObject<ChartReportItem>
  {
    #region Fields

    /// <summary>
    /// Each backing field below is written by its public setter and also directly by its XML
    /// deserialize delegate; writing the field directly skips the dirty flag, the change event and
    /// undo recording.
    /// </summary>
    private bool _Enabled;

    private ThreeDProjectionMode _ProjectionMode;

    /// <summary>
    /// No range is enforced on the int settings: any int, negative or large, is stored and
    /// serialized as given.
    /// </summary>
    private int _Perspective;

    private int _Rotation;

    private int _Inclination;

    private ThreeDShadingType _Shading;

    private int _WallThickness;

    private ChartThreeDDrawingStyle _DrawingStyle;

    private bool _Clustered;

    /// <summary>
    /// The owner is not among the registered XML members, so it is not persisted; ExternalServices
    /// resolves through it, and Clone clears it.
    /// </summary>
    private ChartReportItem _owner;

    #endregion Fields

    #region Events

    public event PropertyChangedEventHandler EnabledChanged;

    private void OnEnabledChanged()
    {
      // The handler is copied to a local first so that a subscriber removing itself between the
      // null check and the call cannot cause a null invocation.
      PropertyChangedEventHandler handler = EnabledChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("Enabled"));
    }

    public event PropertyChangedEventHandler ProjectionModeChanged;

    private void OnProjectionModeChanged()
    {
      PropertyChangedEventHandler handler = ProjectionModeChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("ProjectionMode"));
    }

    public event PropertyChangedEventHandler PerspectiveChanged;

    private void OnPerspectiveChanged()
    {
      PropertyChangedEventHandler handler = PerspectiveChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("Perspective"));
    }

    public event PropertyChangedEventHandler RotationChanged;

    private void OnRotationChanged()
    {
      PropertyChangedEventHandler handler = RotationChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("Rotation"));
    }

    public event PropertyChangedEventHandler InclinationChanged;

    private void OnInclinationChanged()
    {
      PropertyChangedEventHandler handler = InclinationChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("Inclination"));
    }

    public event PropertyChangedEventHandler ShadingChanged;

    private void OnShadingChanged()
    {
      PropertyChangedEventHandler handler = ShadingChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("Shading"));
    }

    public event PropertyChangedEventHandler WallThicknessChanged;

    private void OnWallThicknessChanged()
    {
      PropertyChangedEventHandler handler = WallThicknessChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("WallThickness"));
    }

    public event PropertyChangedEventHandler DrawingStyleChanged;

    private void OnDrawingStyleChanged()
    {
      PropertyChangedEventHandler handler = DrawingStyleChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("DrawingStyle"));
    }

    public event PropertyChangedEventHandler ClusteredChanged;

    private void OnClusteredChanged()
    {
      PropertyChangedEventHandler handler = ClusteredChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("Clustered"));
    }

    #endregion Events

    #region Public properties

    /// <summary>
    /// The nine setters below share one pattern, so changes made to this one should be mirrored in
    /// the rest.
    /// </summary>
    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesEnabled"),
    LDescription("ChartThreeDPropertiesEnabledDesc")]
    public bool Enabled
    {
      get { return _Enabled; }
      set
      {
        // Equals compares boxed values, so for bool, int and enum fields this is a value
        // comparison, and reassigning the current value creates no undo step and fires no event.
        if (Equals(_Enabled, value)) return;
        // The old value is passed before the assignment below so the transaction can record what
        // to restore; moving the assignment above this call would record the new value instead.
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.EnabledSet, "Enabled", _Enabled))
        {
          _Enabled = value;
          // Dirty is set before the event so handlers already see the object as modified.
          IsDirty = true;
          OnEnabledChanged();
          // A null transaction still lets the change and event go through, only without an undo
          // step; if an event handler throws, Commit is skipped and the transaction is only
          // disposed by the using block.
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesProjectionMode"),
    LDescription("ChartThreeDPropertiesProjectionModeDesc")]
    public ThreeDProjectionMode ProjectionMode
    {
      get { return _ProjectionMode; }
      set
      {
        if (Equals(_ProjectionMode, value)) return;
        // The enum value is boxed into the object parameter the same way the bool is for Enabled.
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.ProjectionModeSet, "ProjectionMode", _ProjectionMode))
        {
          _ProjectionMode = value;
          IsDirty = true;
          OnProjectionModeChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesPerspective"),
    LDescription("ChartThreeDPropertiesPerspectiveDesc")]
    public int Perspective
    {
      get { return _Perspective; }
      set
      {
        if (Equals(_Perspective, value)) return;
        // For example, changing Perspective from 0 to 30 records 0 as the value to go back to,
        // then stores 30 and raises PerspectiveChanged.
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.PerspectiveSet, "Perspective", _Perspective))
        {
          _Perspective = value;
          IsDirty = true;
          OnPerspectiveChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesRotation"),
    LDescription("ChartThreeDPropertiesRotationDesc")]
    public int Rotation
    {
      get { return _Rotation; }
      set
      {
        if (Equals(_Rotation, value)) return;
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.RotationSet, "Rotation", _Rotation))
        {
          _Rotation = value;
          IsDirty = true;
          OnRotationChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesInclination"),
    LDescription("ChartThreeDPropertiesInclinationDesc")]
    public int Inclination
    {
      get { return _Inclination; }
      set
      {
        if (Equals(_Inclination, value)) return;
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.InclinationSet, "Inclination", _Inclination))
        {
          _Inclination = value;
          IsDirty = true;
          OnInclinationChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesShading"),
    LDescription("ChartThreeDPropertiesShadingDesc")]
    public ThreeDShadingType Shading
    {
      get { return _Shading; }
      set
      {
        if (Equals(_Shading, value)) return;
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.ShadingSet, "Shading", _Shading))
        {
          _Shading = value;
          IsDirty = true;
          OnShadingChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesWallThickness"),
    LDescription("ChartThreeDPropertiesWallThicknessDesc")]
    public int WallThickness
    {
      get { return _WallThickness; }
      set
      {
        if (Equals(_WallThickness, value)) return;
        // Same order as the other setters: record old value, assign, mark dirty, notify, commit.
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.WallThicknessSet, "WallThickness", _WallThickness))
        {
          _WallThickness = value;
          IsDirty = true;
          OnWallThicknessChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesDrawingStyle"),
    LDescription("ChartThreeDPropertiesDrawingStyleDesc")]
    public ChartThreeDDrawingStyle DrawingStyle
    {
      get { return _DrawingStyle; }
      set
      {
        if (Equals(_DrawingStyle, value)) return;
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.DrawingStyleSet, "DrawingStyle", _DrawingStyle))
        {
          _DrawingStyle = value;
          IsDirty = true;
          OnDrawingStyleChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    [LCategory("Appearance"), LDisplayName("ChartThreeDPropertiesClustered"),
    LDescription("ChartThreeDPropertiesClusteredDesc")]
    public bool Clustered
    {
      get { return _Clustered; }
      set
      {
        if (Equals(_Clustered, value)) return;
        // Clustered is the last setting; IsOverridden treats true as differing from its default.
        using (Transaction t = CreatePropertyChangeUndoTransaction(Strings.ClusteredSet, "Clustered", _Clustered))
        {
          _Clustered = value;
          IsDirty = true;
          OnClusteredChanged();
          if (t != null)
            t.Commit();
        }
      }
    }

    #endregion Public properties
    #region IOwnedObject Members

    /// <summary>
    /// Hidden from the property grid; the chart item sets it, and it is the only link back to the
    /// owner's services.
    /// </summary>
    [Browsable(false)]
    public ChartReportItem Owner
    {
      get { return _owner; }
      set { _owner = value; }
    }

    #endregion

    /// <summary>
    /// Registration runs once per construction; Clone repeats it for the copy because each delegate
    /// closes over the instance that created it.
    /// </summary>
    public ThreeDProperties()
    {
      RegisterXmlSerializableMembers();
    }

    /// <summary>
    /// Returns null while no owner is attached, so callers of these services must cope with a
    /// detached or freshly cloned instance.
    /// </summary>
    public override IServiceProvider ExternalServices
    {
      get
      {
        // Since our data is storaged objects inside of ReportItem we need to get
        // ExternalServices from owner.
        if (_owner == null)
          return null;
        return _owner.ExternalServices;
      }
    }

    #region Public methods

    /// <summary>
    /// True when any field differs from its default: false for the flags, zero for the ints,
    /// Orthographic, Real and Cube for the enums. For example, all defaults except Rotation = 30
    /// gives true, and all defaults gives false.
    /// </summary>
    [Browsable(false)]
    public bool IsOverridden
    {
      get
      {
        // The terms are ORed, so evaluation stops at the first non-default field found.
        return
          _Enabled ||
          _ProjectionMode != ThreeDProjectionMode.Orthographic ||
          _Perspective != 0 ||
          _Rotation != 0 ||
          _Inclination != 0 ||
          _Shading != ThreeDShadingType.Real ||
          _WallThickness != 0 ||
          _DrawingStyle != ChartThreeDDrawingStyle.Cube ||
          _Clustered;
      }
    }

    public override object Clone()
    {
      // The copy comes from the base clone and is then detached below so it stays independent of
      // this instance.
      ThreeDProperties copy = (ThreeDProperties)base.Clone();
      // Clearing the owner and every change event keeps edits on the copy from reaching this
      // instance's owner or its subscribers.
      copy.Owner =
      null; copy.ClusteredChanged = null; copy.DrawingStyleChanged = null; copy.EnabledChanged = null; copy.InclinationChanged = null; copy.PerspectiveChanged = null; copy.ProjectionModeChanged = null; copy.RotationChanged = null; copy.ShadingChanged = null; copy.WallThicknessChanged = null;
      // Without this call the copy's registered delegates would read and write this instance's
      // fields, not the copy's.
      copy.RegisterXmlSerializableMembers();
      return copy;
    }
    #endregion Public methods
    #region IPersist Members

    /// <summary>
    /// Registers one descriptor per setting, nine in all, each pairing an XML name with a getter
    /// for saving and a delegate that parses a reader into the field.
    /// </summary>
    void RegisterXmlSerializableMembers()
    {
      // Bool members use the plain generic descriptor; enum members below use the enum-specific
      // descriptor type.
      RegisterXmlSerializableMember(
        new XmlSerializableMemberDescriptor<bool>(
          "Enabled",
          delegate { return _Enabled; },
          new XmlSerializableMemberDescriptor<bool>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              // Assigning the field directly means loading never opens an undo transaction and
              // never marks the object dirty.
              _Enabled = XmlDeserializationUtils.DeserializeBoolMember(reader);
            })));
      RegisterXmlSerializableMember(
        new EnumXmlSerializableMemberDescriptor<ThreeDProjectionMode>(
          "ProjectionMode",
          delegate { return _ProjectionMode; },
          new XmlSerializableMemberDescriptor<ThreeDProjectionMode>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              // Enum members are parsed through the generic enum helper with the field's own enum
              // type.
              _ProjectionMode = XmlDeserializationUtils.DeserializeEnumMember<ThreeDProjectionMode>(reader);
            })));
      RegisterXmlSerializableMember(
        new XmlSerializableMemberDescriptor<int>(
          "Perspective",
          delegate { return _Perspective; },
          new XmlSerializableMemberDescriptor<int>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              // The int members Perspective, Rotation, Inclination and WallThickness share this
              // parsing helper, and none of them is range-checked after loading.
              _Perspective = XmlDeserializationUtils.DeserializeIntMember(reader);
            })));
      RegisterXmlSerializableMember(
        new XmlSerializableMemberDescriptor<int>(
          "Rotation",
          delegate { return _Rotation; },
          new XmlSerializableMemberDescriptor<int>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              _Rotation = XmlDeserializationUtils.DeserializeIntMember(reader);
            })));
      RegisterXmlSerializableMember(
        new XmlSerializableMemberDescriptor<int>(
          "Inclination",
          delegate { return _Inclination; },
          new XmlSerializableMemberDescriptor<int>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              _Inclination = XmlDeserializationUtils.DeserializeIntMember(reader);
            })));
      RegisterXmlSerializableMember(
        new EnumXmlSerializableMemberDescriptor<ThreeDShadingType>(
          "Shading",
          delegate { return _Shading; },
          new XmlSerializableMemberDescriptor<ThreeDShadingType>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              // The XML name registered here must stay "Shading" for saved reports to load back
              // into this field.
              _Shading = XmlDeserializationUtils.DeserializeEnumMember<ThreeDShadingType>(reader);
            })));
      RegisterXmlSerializableMember(
        new XmlSerializableMemberDescriptor<int>(
          "WallThickness",
          delegate { return _WallThickness; },
          new XmlSerializableMemberDescriptor<int>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              _WallThickness = XmlDeserializationUtils.DeserializeIntMember(reader);
            })));
      RegisterXmlSerializableMember(
        new EnumXmlSerializableMemberDescriptor<ChartThreeDDrawingStyle>(
          "DrawingStyle",
          delegate { return _DrawingStyle; },
          new XmlSerializableMemberDescriptor<ChartThreeDDrawingStyle>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              // DrawingStyle is parsed as ChartThreeDDrawingStyle, the same type as its backing
              // field.
              _DrawingStyle = XmlDeserializationUtils.DeserializeEnumMember<ChartThreeDDrawingStyle>(reader);
            })));
      RegisterXmlSerializableMember(
        new XmlSerializableMemberDescriptor<bool>(
          "Clustered",
          delegate { return _Clustered; },
          new XmlSerializableMemberDescriptor<bool>.DeserializeSimpleMemberDelegate(
            delegate(XmlReader reader)
            {
              // This is the last registered member, and like the others it writes the field
              // without raising ClusteredChanged.
              _Clustered = XmlDeserializationUtils.DeserializeBoolMember(reader);
            })));
    }
    #endregion IPersist Members
  }
}
