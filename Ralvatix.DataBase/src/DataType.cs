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
        /// <summary>
        /// Data types are read back through the static Create that AssemblyInitializer registers
        /// for each of them; an existing instance is never filled in place.
        /// </summary>
        public virtual void Deserialize(ICustomDeserializer deserializer) {
            throw new NotSupportedException();
        }
        public abstract Object Clone();
	}
}
