/*
 * Says whether a table resize acts on a column or a row.
 */
namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal enum TableResizeType
    {
        Column,
        Row
    }
}
