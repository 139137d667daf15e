namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.Object"/>. Its cells live
  /// in memory only, so the type carries no default value and writes nothing.
  /// </summary>
  [Serializable]
  public sealed class DataTypeObject: DataType {
    /// <summary>
    /// The type id of the DataTypeObject DataBase.
    /// </summary>
    public static readonly Guid TypeId = new Guid("{3E8A6C21-5B7D-4F90-A1C3-D2E4F6081B9A}");

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeObject"/> class.
    /// </summary>
    public DataTypeObject() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeObject"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      return new DataTypeObject();
    }

    /// <summary>
    /// Gets Id of the type.
    /// </summary>
    public override Guid Id {
      get { return TypeId; }
    }

    /// <summary>
    /// Nothing of an object cell is stored.
    /// </summary>
    public override int Size {
      get { return 0; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      return new Ralvatix.DataBase.ColumnTypes.ColumnObject(table, description);
    }

    /// <summary>
    /// Serialize implementation of the DataType object, writes class content to the serializer.
    /// </summary>
    public override void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer) {
    }

    /// <summary>
    /// Clone the current object.
    /// </summary>
    public override object Clone() {
      return new DataTypeObject();
    }
  }
}
