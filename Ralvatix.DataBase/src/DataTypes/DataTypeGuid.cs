namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools.CustomSerialize;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.Guid"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeGuid: DataType {
    /// <summary>
    /// Type id of the DataTypeGuid data base
    /// </summary>
    public static readonly Guid TypeId = new Guid("{86785BBE-03A7-46da-8930-C5E35427A699}");

    /// <summary>
    /// The size of the DataTypeGuid data base type.
    /// </summary>
    public static readonly int TypeSize = Guid.Empty.ToByteArray().Length;
    /// <summary>
    /// Stored through CustomSerializerHelper rather than a direct write, so reading must use the
    /// matching helper.
    /// </summary>
    readonly Guid _defaultValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeGuid"/> class.
    /// </summary>
    public DataTypeGuid() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeGuid"/> class.
    /// </summary>
    /// <param name="defaultValue">Default value.</param>
    public DataTypeGuid(Guid defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeGuid"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(ICustomDeserializer deserializer) {
      // Must use the same helper as Serialize so the bytes line up.
      return new DataTypeGuid(CustomSerializerHelper.ReadGuid(deserializer));
    }

    /// <summary>
    /// Gets Id of the type.
    /// </summary>
    public override Guid Id {
      get { return TypeId; }
    }

    /// <summary>
    /// Gets the size of the element of the data type which is represented by the current object.
    /// </summary>
    public override int Size {
      // Derived from the byte form of a Guid, which is 16 bytes, rather than fixed by hand.
      get { return TypeSize; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    /// <param name="description">The description of the column</param>
    /// <param name="table">The table/parent of the column</param>
    /// <returns>The column object</returns>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      // The default fills every cell of the new column.
      return new Ralvatix.DataBase.ColumnTypes.ColumnGuid(table, description, _defaultValue);
    }

    /// <summary>
    /// Serialize implementation of the DataType object, writes class content to the serializer.
    /// </summary>
    /// <param name="serializer">The serializer</param>
    public override void Serialize(ICustomSerializer serializer) {
      // Paired with ReadGuid in Create.
      CustomSerializerHelper.WriteGuid(serializer, _defaultValue);
    }

    /// <summary>
    /// Clone the current object.
    /// </summary>
    /// <returns>Cloned object</returns>
    public override object Clone() {
      return new DataTypeGuid(_defaultValue);
    }
  }
}
