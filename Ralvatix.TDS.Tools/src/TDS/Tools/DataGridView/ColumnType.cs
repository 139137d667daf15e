/*
 * Lists grid column kinds; Unknown is value 0 and the default.
 */
namespace Ralvatix.TDS.Tools.DataGridView
{
    public enum ColumnType
    {
        Unknown,
        ComboBoxDropDownList
    }
}
