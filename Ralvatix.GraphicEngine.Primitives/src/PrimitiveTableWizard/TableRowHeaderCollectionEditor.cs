/*
 * Edits a table's row headers, offering one header type with no minimum count, and gives each new
 * header the table's ColumnWidth as its width.
 */
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableRowHeaderCollectionEditor : TableItemCollectionEditor
    {
        public override string FormCaption
        {
            get
            {
                return Strings.Table_TableRowHeaderCollection_FormCaption;
            }
        }

        /// <summary>
        /// Called by EditValue after the type list is cleared, so this entry is the only type
        /// offered.
        /// </summary>
        public override void InitializeInfo()
        {
            ItemTypes.Add(
                new TableItemCollectionEditor.TableItemInfo(  Table, 
                                            typeof(TableRowHeader), 
                                            Strings.TableRowHeader_TypeName, 
                                            new CreateTableItem(Create_TableRowHeader)));
        }
        /// <summary>
        /// Reads Table when the item is created, and EditValue sets it before the dialog is shown.
        /// </summary>
        private TableItem Create_TableRowHeader()
        {
            TableRowHeader TableItem = new TableRowHeader(Table);
            TableItem.Width = Table.ColumnWidth;
            return TableItem;
        }
    }
}
