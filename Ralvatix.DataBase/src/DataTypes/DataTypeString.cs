namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.String"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeString: DataType {
    /// <summary>
    /// Type ID string data type
    /// </summary>
    public static readonly Guid TypeId = new Guid("{B5F3E346-856D-415a-8A73-915F97153E0B}");
    /// <summary>
    /// Fixed cell length in characters, which also serves as Size; char strips are cut into rows of
    /// this length.
    /// </summary>
    readonly int m_size;
    /// <summary>
    /// An empty string unless the two-argument constructor overrides it.
    /// </summary>
    readonly string _defaultValue = "";

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeString"/> class.
    /// </summary>
    /// <param name="size">The capacity of the each cell of the column.</param>
    public DataTypeString(int size) {
      // Rejects a negative size before it becomes the cell length; zero passes the check.
      Ralvatix.Tools.Utilities.Constraints.CheckBounds(size, 0, Int32.MaxValue, "size");
      m_size = size;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeString"/> class.
    /// </summary>
    /// <param name="size">The capacity of the each cell of the column.</param>
    /// <param name="defaultValue"></param>
    public DataTypeString(int size, string defaultValue) : this(size) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeString"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      // Reads size and then default value, the same order Serialize writes them.
      return new DataTypeString(deserializer.ReadInt32(), deserializer.ReadString());
    }


    /// <summary>
    /// Gets Id of the type.
    /// </summary>
    public override Guid Id {
      get { return TypeId; }
    }

    /// <summary>
    /// Get the size of the element of the data type which is represented by the current object, AKA maximum string length.
    /// </summary>
    public override int Size {
      get { return m_size; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    /// <param name="description">The description of the column</param>
    /// <param name="table">The table/parent of the column</param>
    /// <returns>The column object</returns>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      return new Ralvatix.DataBase.ColumnTypes.ColumnString(table, description, _defaultValue);
    }

    /// <summary>
    /// Serialize implementation of the DataType object, writes class content to the serializer.
    /// </summary>
    /// <param name="serializer">The serializer</param>
    public override void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer) {
      // The order matters: Create reads the size first and then the default.
      serializer.Write(m_size);
      serializer.Write(_defaultValue);
    }

    /// <summary>
    /// Clone the current object.
    /// </summary>
    /// <returns>Cloned object</returns>
    public override object Clone() {
      // Goes through the checked constructor, so the clone keeps the same size and default.
      return new DataTypeString(m_size, _defaultValue);
    }
  }
}
