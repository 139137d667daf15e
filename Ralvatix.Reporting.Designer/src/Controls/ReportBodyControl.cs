using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// The body section of the report; unlike the header and footer it is always shown.
    /// </summary>
    internal class ReportBodyControl : ReportSectionControl, IReportBodyView
    {
        public ReportBodyControl(ReportControl owner) : base(owner)
        {
        }
    }
}
