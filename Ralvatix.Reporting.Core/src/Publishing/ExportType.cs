/*
 * Lists report output formats, numbered from zero with Pdf first.
 */
using Microsoft.Reporting.WinForms;

namespace Ralvatix.Reporting.Core.Publishing
{
    public enum ExportType
    {
        Pdf = 0,
        Excel,
        Png,
        Jpeg,
        Tiff,
        Gif,
        Emf,
        Xml
    }
}
