/*
 * Collection editor for table headers, with its own form caption and action name. It offers
 * TableHeader as its only item type, sized from the table defaults.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public class TableHeaderCollectionEditor : TableItemCollectionEditor
    {
        public override string FormCaption
        {
            get { return Resources.Strings.Table_HeaderCollection_FormCaption; }
        }
        public override string ActionName
        {
            get { return Resources.Strings.Table_HeaderCollection_ActionName; }
        }
        public override void InitializeInfo()
        {
            this.ItemTypes.Add(new TableItemInfo(this.Table, typeof(TableHeader),
                Resources.Strings.TableHeader_TypeName, Create_TableHeader));
        }

        /// <summary>
        /// A new header is sized from the table defaults, ColumnWidth by RowHeight, not from
        /// existing headers.
        /// </summary>
        private TableItem Create_TableHeader()
        {
            var th = new TableHeader(Table);
            th.Width = this.Table.ColumnWidth;
            th.Height = this.Table.RowHeight;
            return th;
        }
    }
}
