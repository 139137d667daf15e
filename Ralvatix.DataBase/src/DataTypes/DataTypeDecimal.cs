namespace Ralvatix.DataBase.DataTypes {
  using System;
  using Ralvatix.Tools;

  /// <summary>
  /// Represents <see cref="DataType"/> that represents <see cref="System.Decimal"/>.
  /// </summary>
  [Serializable]
  public sealed class DataTypeDecimal: DataType {
    /// <summary>
    /// Type ID decimal data type
    /// </summary>
    public static readonly Guid TypeId = new Guid("{D7F76FA8-B532-4886-8C33-8C0751D0551C}");
    /// <summary>
    /// Written by Serialize and read back by Create; both must agree on the format.
    /// </summary>
    readonly decimal _defaultValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDecimal"/> class.
    /// </summary>
    public DataTypeDecimal() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDecimal"/> class.
    /// </summary>
    /// <param name="defaultValue">Default value.</param>
    public DataTypeDecimal(decimal defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTypeDecimal"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer that contains definition of the data type</param>
    internal static object Create(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
      // Must mirror Serialize, which writes only the default value.
      return new DataTypeDecimal(deserializer.ReadDecimal());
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
      // Sixteen bytes per cell, the width of a decimal; used to size skipped sections.
      get { return 16; }
    }

    /// <summary>
    /// Create a column fits to the type of the object
    /// </summary>
    /// <param name="description">The description of the column</param>
    /// <param name="table">The table/parent of the column</param>
    /// <returns>The column object</returns>
    protected internal override Column CreateColumn(ColumnDescription description, Table table) {
      // The default fills every cell of the new column.
      return new Ralvatix.DataBase.ColumnTypes.ColumnDecimal(table, description, _defaultValue);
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
      return new DataTypeDecimal(_defaultValue);
    }
  }
}
