/*
 * Collection editor for table columns. It registers TableColumn as its only item type, and each
 * new column takes the width of the current last column.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    /// <summary>
    /// Редактор коллекции колонок.
    /// </summary>
    public class TableColumnCollectionEditor : TableItemCollectionEditor
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public TableColumnCollectionEditor()
            : base(1)
        {
        }


        /// <summary>
        /// Получить подпись формы.
        /// </summary>
        public override string FormCaption
        {
            get { return Resources.Strings.Table_ColumnCollection_FormCaption; }
        }
        /// <summary>
        /// Собственная инициализация редактора.
        /// </summary>
        public override void InitializeInfo()
        {
            // Registers TableColumn with its display name and with Create_TableColumn as the
            // factory for new items.
            this.ItemTypes.Add(new TableItemInfo(this.Table, typeof(TableColumn),
                Resources.Strings.TableColumn_TypeName, Create_TableColumn));
        }

        /// <summary>
        /// A new column copies the width of the current last column, or uses the table's
        /// ColumnWidth if there are no columns. With widths 40 and 60, the new column gets 60.
        /// </summary>
        private TableItem Create_TableColumn()
        {
            var col = new TableColumn(Table);
            col.Width = this.Table.Columns.Count > 0 ? this.Table.Columns[this.Table.Columns.Count - 1].Width : this.Table.ColumnWidth;
            return col;
        }
    }
}
