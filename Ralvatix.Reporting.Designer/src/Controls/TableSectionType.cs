/*
 * Names a table section: header, details rows, or footer.
 */
namespace Ralvatix.Reporting.Designer.Controls
{
    internal enum TableSectionType
    {
        Header,
        Details,
        Footer
    }
}
