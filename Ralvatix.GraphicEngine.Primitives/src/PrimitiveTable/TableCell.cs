using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// A cell of a table row or header, made by CreateCellStrategy.
    /// </summary>
    [Serializable]
    public class TableCell : TableItem
    {
        protected TableCell() {}
        public TableCell(Table table) : base(table) {}

        protected TableCell(SerializationInfo info, StreamingContext context)
            : base(info, context) {}

        public override string ToString()
        {
            return Strings.TableCell_TypeName;
        }
    }
}
