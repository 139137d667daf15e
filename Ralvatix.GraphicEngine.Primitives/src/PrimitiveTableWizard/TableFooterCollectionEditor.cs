/*
 * Collection editor for table footers that offers TableFooter as its only item type, sized from
 * the table defaults.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public class TableFooterCollectionEditor : TableItemCollectionEditor
    {
        public override string FormCaption
        {
            get { return Resources.Strings.Table_TableFooterCollection_FormCaption; }
        }
        public override void InitializeInfo()
        {
            this.ItemTypes.Add(new TableItemInfo(this.Table, typeof(TableFooter),
                Resources.Strings.TableFooter_TypeName, Create_TableFooter));
        }

        /// <summary>
        /// A new footer takes the table's ColumnWidth and RowHeight rather than copying the size of
        /// an existing footer.
        /// </summary>
        private TableItem Create_TableFooter()
        {
            var tf = new TableFooter(Table);
            tf.Width = this.Table.ColumnWidth;
            tf.Height = this.Table.RowHeight;
            return tf;
        }
    }
}
