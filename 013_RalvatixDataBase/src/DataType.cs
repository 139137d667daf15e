using System;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.DataBase {

	/// <summary>
	/// Base class of a column data type
	/// </summary>
	[Serializable]
	public abstract class DataType: ICustomSerializable, ICloneable {
        /// <summary>
        /// Id of datatype
        /// </summary>
        public abstract Guid Id {get;}

		/// <summary>
		/// Returns a size of a value of a datatype.
		/// </summary>
		public abstract Int32 Size {get;}

		/// <summary>
        /// Creates column.
		/// </summary>
        protected internal abstract Column CreateColumn(ColumnDescription description, Table table);

        /// <summary>
        /// Each concrete type must write exactly what its Deserialize reads back, in the same
        /// order.
        /// </summary>
        public abstract void Serialize(ICustomSerializer serializer);
        public abstract void Deserialize(ICustomDeserializer deserializer);
        public abstract Object Clone();
	}
}
