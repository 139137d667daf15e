using System.ComponentModel;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>An export of the report in the format of a rendering extension.</summary>
    public sealed class ReportExportEventArgs : CancelEventArgs
    {
        public ReportExportEventArgs(RenderingExtension extension)
        {
            Extension = extension;
        }

        public RenderingExtension Extension { get; private set; }
    }
}
