/*
 * Exposes a ReportDataSourceCollection through one get-only property; implementers decide which
 * collection it returns.
 */
using Ralvatix.Reporting.Core.Model;

namespace Ralvatix.Reporting.Core.DesignerModel.Services
{
    public interface IReportDataSourceService
    {
        ReportDataSourceCollection DataSources { get; }
    }
}
