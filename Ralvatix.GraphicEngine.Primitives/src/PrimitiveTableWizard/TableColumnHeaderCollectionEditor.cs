/*
 * Collection editor for column headers that offers TableColumnHeader as its only item type,
 * created at the table's row height.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public class TableColumnHeaderCollectionEditor : TableItemCollectionEditor
    {
        public override string FormCaption
        {
            get { return Resources.Strings.Table_TableColumnHeaderCollection_FormCaption; }
        }

        public override void InitializeInfo()
        {
            this.ItemTypes.Add(new TableItemInfo(this.Table, typeof(TableColumnHeader),
                Resources.Strings.TableColumnHeader_TypeName, Create_TableColumnHeader));
        }

        /// <summary>
        /// Only the height is set, to the table's RowHeight; the width stays as the
        /// TableColumnHeader constructor leaves it.
        /// </summary>
        private TableItem Create_TableColumnHeader()
        {
            var th = new TableColumnHeader(Table);
            th.Height = this.Table.RowHeight;
            return th;
        }
    }
}
