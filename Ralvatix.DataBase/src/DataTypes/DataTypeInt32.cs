namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.Int32"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeInt32: DataType {
    /// <summary>
    /// The type id of the DataTypeInt32 DataBase.
    /// </summary>
    public static readonly Guid TypeId = new Guid("{2469C717-0CCD-4539-AEED-E94158FB94B3}");
    /// <summary>
    /// Written by Serialize and read back by Create; both must agree on the format.
    /// </summary>
    readonly int _defaultValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeInt32"/> class.
    /// </summary>
    public DataTypeInt32() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeInt32"/> class.
    /// </summary>
    /// <param name="defaultValue">Default value.</param>
    public DataTypeInt32(int defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeInt32"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      // Must mirror Serialize, which writes only the default value.
      return new DataTypeInt32(deserializer.ReadInt32());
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
      // Four bytes per cell; used to size skipped sections when saving.
      get { return 4; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    /// <param name="description">The description of the column</param>
    /// <param name="table">The table/parent of the column</param>
    /// <returns>The column object</returns>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      // The default fills every cell of the new column.
      return new Ralvatix.DataBase.ColumnTypes.ColumnInt32(table, description, _defaultValue);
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
      return new DataTypeInt32(_defaultValue);
    }
  }
}
