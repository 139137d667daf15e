using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.Exporters.VerificationService;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020 {
  /// <summary>
  /// Repräsentiert einen Messpunkt, der an einer Konsumenteneinheit angeschlossen ist.
  /// </summary>
  [Serializable]
  public sealed class MeasuringPoint : ISerializable, IDeserializationCallback, ICustomSerializable, INotifyPropertyChanged, IDirtyState, ICloneable 
      , Ralvatix.Tools.IReadOnlyState 
  {
    /// <summary>
    /// Deklaration der aktuellen Versions-Nummer dieser Klasse (serialisierungs- und klassenabhängig).
    /// </summary>
    private const int Version = 1;

    private MeasuringChannelCollection _measuringChannels;
    private string _name;
    private string _code;
    private bool _isDirty;

    /// <summary>
    /// Parameterloser Konstruktor.
    /// </summary>
    public MeasuringPoint()
    {
      // The channel collection is never null after construction.
      _measuringChannels = new MeasuringChannelCollection(this, new List<MeasuringChannel>());
    }

    /// <summary>
    /// Konstruktor für die Deserialisierung.
    /// </summary>
    /// <param name="info">Serialisierungsinformationen.</param>
    /// <param name="context">Streaming-Context.</param>
    public MeasuringPoint(SerializationInfo info, StreamingContext context)
    {
      _name = info.GetValue<string>("Name");
      _code = info.GetValue<string>("Code");
      // Data without a channel entry yields an empty collection rather than null.
      _measuringChannels = new MeasuringChannelCollection(this, info.GetValueOrDefault<List<MeasuringChannel>>("MeasuringChannels", new List<MeasuringChannel>()));
    }

    /// <summary>
    /// Wird aufgerufen, wenn ein Objekt serialisiert werden soll.
    /// </summary>
    /// <param name="info">Serialisierungsinformationen.</param>
    /// <param name="context">Streaming-Context.</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("Name", _name);
      info.AddValue("Code", _code);
      // Stored as a plain list, the same type the deserialization constructor reads back.
      info.AddValue("MeasuringChannels", new List<MeasuringChannel>(_measuringChannels));
    }

    #region ICustomSerializable

    /// <summary>
    /// Serialisiert ein Objekt.
    /// </summary>
    /// <param name="serializer">Klasse zur Serialisierung.</param>
    public void Serialize(ICustomSerializer serializer)
    {
      // Write order must match Deserialize exactly.
      serializer.Write(Version);
      serializer.Write(_name);
      serializer.Write(_code);
      CustomSerializerHelper.WriteCollection(serializer, _measuringChannels);
    }

    /// <summary>
    /// Deserialisiert ein Objekt.
    /// </summary>
    /// <param name="deserializer">Klasse zur Deserialisierung.</param>
    public void Deserialize(ICustomDeserializer deserializer)
    {
      // The version is read first; the remaining reads must follow the write order in Serialize:
      // name, code, channels.
      Constraints.CheckVersion(deserializer.ReadInt32(), Version);
      _name = deserializer.ReadString();
      _code = deserializer.ReadString();
      var list = new List<MeasuringChannel>();
      CustomSerializerHelper.ReadCollection(deserializer, list);
      _measuringChannels = new MeasuringChannelCollection(this, list);
    }
    #endregion

    #region IDirtyState
    /// <summary>
    /// Gibt an, ob das Objekt oder seine Messkanäle geändert wurden.
    /// </summary>
    [Browsable(false)]
    public bool IsDirty
    {
      // Dirty when this point's own fields changed or any channel reports a change; setting true
      // marks only this point, setting false also clears the channels.
      get { return _isDirty || _measuringChannels.IsDirty; }
      set
      {
        _isDirty = value;
        if (!value)
          MeasuringChannels.IsDirty = false;
      }
    }
    #endregion

    #region ICloneable
    /// <summary>
    /// Erstellt eine Kopie des Objekts.
    /// </summary>
    /// <returns>Kopie des Objekts.</returns>
    public object Clone()
    {
      var result = (MeasuringPoint)MemberwiseClone();
      // MemberwiseClone copies the event delegate fields, so the copy would otherwise notify the
      // original's subscribers.
      result.PropertyChanged = null;
      result.IsReadOnlyChanged = null;
      // The channel list is deep-cloned and owned by the copy, so the copy and the original share
      // no channels.
      result._measuringChannels = new MeasuringChannelCollection(result, _measuringChannels.DeepClone());
      result.IsDirty = false;
      return result;
    }
    #endregion

    #region IReadOnlyState

    /// <summary>
    /// Wird ausgelöst, wenn sich das Sperren von Eigenschaften ändert.
    /// </summary>
    public event PropertyChangedEventHandler IsReadOnlyChanged;

    /// <summary>
    /// Gibt an, ob das Objekt schreibgeschützt ist.
    /// </summary>
    [Browsable(false)]
    public bool IsReadOnly
    {
      get
      {
        // Read-only state follows the consumer; a point without a consumer is never read-only.
        return (Consumer != null) && Consumer.IsReadOnly;
      }
    }

    /// <summary>
    /// Gibt den Sperre-Status einer Eigenschaft an.
    /// </summary>
    /// <param name="propertyName">Name der Eigenschaft.</param>
    /// <returns>true, wenn die Eigenschaft gesperrt ist, sonst false.</returns>
    public bool GetPropertyReadOnlyState(string propertyName)
    {
      // No single property is locked; locking goes only through IsReadOnly.
      return false;
    }
    #endregion

    #region Eigenschaften

    /// <summary>
    /// Name des Messpunktes.
    /// </summary>
    [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringPoint_Name)),
      LDescription(nameof(Strings.Property_MeasuringPoint_Name_Description))]
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        Constraints.CheckNotNullOrEmpty(value, Strings.Property_MeasuringPoint_Name);
        // Names are 1 to 250 characters long.
        Constraints.CheckBounds(value.Length, 1, 250, Strings.Property_MeasuringPoint_Name);

        // An unchanged value raises no event and leaves the dirty flag untouched.
        if (_name == value)
          return;
        _name = value;
        OnPropertyChanged(nameof(Name));
      }
    }

    /// <summary>
    /// Messpunktkennung.
    /// </summary>
    [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringPoint_Code)),
      LDescription(nameof(Strings.Property_MeasuringPoint_Code_Description))]
    public string Code
    {
      get
      {
        return _code;
      }
      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        Constraints.CheckNotNullOrEmpty(value, Strings.Property_MeasuringPoint_Code);
        // Validation runs before the equality check, so even reassigning the current code must
        // pass it.
        if (!ExporterVerificationHelper.ValidateMeasuringCode(value))
        {
          throw new ArgumentException(string.Format(Strings.Exporter80020_PointCodeNotValid, Consumer?.Exporter?.Owner?.Name, Consumer?.Name, Name));
        }

        if (_code == value)
          return;
        _code = value;
        OnPropertyChanged(nameof(Code));
      }
    }

    /// <summary>
    /// Konsumententeneinheit des Messpunktes.
    /// </summary>
    [Browsable(false)]
    public Consumer Consumer { get; set; }

    /// <summary>
    /// Liste der verfügbaren Messkanäle für diesen Messpunkt.
    /// </summary>
    [Browsable(false)]
    public MeasuringChannelCollection MeasuringChannels
    {
      get { return _measuringChannels; }
    }
    #endregion

    #region INotifyPropertyChanged
    /// <summary>
    /// Tritt ein, wenn sich ein Property ändert.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      // The handler is copied first so an unsubscribe between the null check and the call cannot
      // cause a null invocation.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));

      // The point becomes dirty even when nobody is listening.
      _isDirty = true;
    }
    #endregion

    #region IDeserializationCallback Member

    /// <summary>
    /// Methode wird nach einer Deserialisierung aufgerufen.
    /// </summary>
    /// <param name="sender">Objekt, von dem die Methode aufgerufen wird.</param>
    public void OnDeserialization(object sender)
    {
      // Runs after the whole object graph is restored, when the channels can be bound to this
      // point again.
      _measuringChannels.UpdateOwner();
    }

    #endregion
  }
}
