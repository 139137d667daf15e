/*
 * Edits a table's rows, offering one row type and requiring at least one row when the dialog
 * closes with OK.
 */
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableRowCollectionEditor : TableItemCollectionEditor
	{
		public TableRowCollectionEditor( ) : base( 1 )
		{
		}
        public override string FormCaption
        {
            get
            {
                return Strings.Table_TableRowCollection_FormCaption;
            }
        }
        public override void InitializeInfo()
        {
            ItemTypes.Add(
                new TableItemCollectionEditor.TableItemInfo(  Table, 
                                                typeof(TableRow), 
                                                Strings.TableRow_TypeName, 
                                                new CreateTableItem(Create_TableRow)));

        }
        private TableItem Create_TableRow()
        {
            TableRow TableItem = new TableRow(Table);
            // A new row copies the last row's height, or the table's RowHeight when there are no
            // rows; a last row 20 high gives 20. Table is the one EditValue set before the dialog
            // opened.
            if ( Table.Rows.Count > 0 )
                TableItem.Height = Table.Rows[Table.Rows.Count - 1].Height;
            else
                TableItem.Height = Table.RowHeight;
            return TableItem;
        }

    }
}
