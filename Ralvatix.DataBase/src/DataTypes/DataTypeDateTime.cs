namespace Ralvatix.DataBase.DataTypes {

  using System;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.DateTime"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeDateTime: DataType {
    /// <summary>
    /// The type of the DataBase DataTypeDateTime
    /// </summary>
    public static readonly Guid TypeId = new Guid("{C0C379F6-C1C6-4f8f-8D65-DF04B2287C58}");
    /// <summary>
    /// Written by Serialize and read back by Create; changing its type changes the stored format.
    /// </summary>
    readonly DateTime _defaultValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDateTime"/> class.
    /// </summary>
    public DataTypeDateTime() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDateTime"/> class.
    /// </summary>
    /// <param name="defaultValue">Default value.</param>
    public DataTypeDateTime(DateTime defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDateTime"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      // Must mirror Serialize, which writes only the default value.
      return new DataTypeDateTime(deserializer.ReadDateTime());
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
      // Eight bytes per cell; saved sections are skipped as Size times their row count.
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
      return new Ralvatix.DataBase.ColumnTypes.ColumnDateTime(table, description, _defaultValue);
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
      return new DataTypeDateTime(_defaultValue);
    }
  }
}
