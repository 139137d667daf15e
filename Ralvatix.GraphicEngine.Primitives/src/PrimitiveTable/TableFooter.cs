// Missing from the first commit (the table draws its Headers/Footers as this type, and
// TableFooterCollectionEditor creates it): written after TableCell and TableColumn.
using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// A footer row of the table: a full-width row below the data rows, with its own text.
    /// </summary>
    [Serializable]
    public class TableFooter : TableItem
    {
        protected TableFooter() {}
        public TableFooter(Table table) : base(table) {}

        protected TableFooter(SerializationInfo info, StreamingContext context)
            : base(info, context) {}

        public override string ToString()
        {
            return Strings.TableFooter_TypeName;
        }
    }
}
