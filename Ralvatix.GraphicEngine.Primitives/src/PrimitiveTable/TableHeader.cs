// Missing from the first commit (the table draws its Headers/Footers as this type, and
// TableHeaderCollectionEditor creates it): written after TableCell and TableColumn.
using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// A header row of the table: a full-width row above the column headers, with its own text.
    /// </summary>
    [Serializable]
    public class TableHeader : TableItem
    {
        protected TableHeader() {}
        public TableHeader(Table table) : base(table) {}

        protected TableHeader(SerializationInfo info, StreamingContext context)
            : base(info, context) {}

        public override string ToString()
        {
            return Strings.TableHeader_TypeName;
        }
    }
}
