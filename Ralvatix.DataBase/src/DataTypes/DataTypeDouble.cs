namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.Double"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeDouble: DataType {
    /// <summary>
    /// The type id of the the DataTypeDouble DataBase
    /// </summary>
    public static readonly Guid TypeId = new Guid("{0BD6AE0C-EF6F-4811-8E1A-B43D28EFAB9B}");
    /// <summary>
    /// Written by Serialize and read back by Create; both must agree on the format.
    /// </summary>
    readonly double _defaultValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDouble"/> class.
    /// </summary>
    public DataTypeDouble() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDouble"/> class.
    /// </summary>
    /// <param name="defaultValue"></param>
    public DataTypeDouble(double defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDouble"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    public static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      // Must mirror Serialize, which writes only the default value.
      return new DataTypeDouble(deserializer.ReadDouble());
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
      // Eight bytes per cell; used to size skipped sections when saving.
      get { return 8; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    /// <param name="description">The description of the column</param>
    /// <param name="table">The table/parent of the column</param>
    /// <returns>The column object</returns>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      // The default fills every cell of the new column.
      return new Ralvatix.DataBase.ColumnTypes.ColumnDouble(table, description, _defaultValue);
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
      return new DataTypeDouble(_defaultValue);
    }
  }
}
