namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.Boolean"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeBoolean: DataType {
    /// <summary>
    /// The type id of the DataTypeBoolean DataBase.
    /// </summary>
    public static readonly Guid TypeId = new Guid("{06CEBDA2-390B-43fc-83ED-0E4F8BF3C4DB}");
    /// <summary>
    /// Written by Serialize and read back by Create in the same order, so the stored format depends
    /// on it.
    /// </summary>
    readonly bool _defaultValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeBoolean"/> class.
    /// </summary>
    public DataTypeBoolean() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeBoolean"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      // Reads exactly what Serialize writes; the two must stay in step.
      return new DataTypeBoolean(deserializer.ReadBoolean());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeBoolean"/> class.
    /// </summary>
    /// <param name="defaultValue"></param>
    public DataTypeBoolean(bool defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Gets Id of the type.
    /// </summary>
    public override Guid Id {
      get { return TypeId; }
    }

    /// <summary>
    /// Get the size of the element of the data type which is represented by the current object.
    /// </summary>
    public override int Size {
      // One byte per cell; SeekToNextSection multiplies this by the row count to skip unchanged
      // sections.
      get { return 1; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    /// <param name="description">The description of the column</param>
    /// <param name="table">The table/parent of the column</param>
    /// <returns>The column object</returns>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      // New columns start with every cell set to this default.
      return new Ralvatix.DataBase.ColumnTypes.ColumnBoolean(table, description, _defaultValue);
    }

    /// <summary>
    /// Serialize implementation of the DataType object, writes class content to the serializer.
    /// </summary>
    /// <param name="serializer">The serializer</param>
    public override void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer) {
      serializer.Write(_defaultValue);
    }

    /// <summary>
    /// Clone the current object.
    /// </summary>
    /// <returns>Cloned object</returns>
    public override object Clone() {
      return new DataTypeBoolean(_defaultValue);
    }
  }
}
