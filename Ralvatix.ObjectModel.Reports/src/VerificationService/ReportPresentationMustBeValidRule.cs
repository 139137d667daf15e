/*
 * Verifies that a report presentation's RDL can be loaded and refreshed in an offscreen
 * ReportViewer, fed with schema tables from the presentation's data source descriptors and with
 * named parameters. Check runs CheckReport up to twice. On the first failure ReSaveReport
 * regenerates the template's RDL and imports it back into the report, and then the load is
 * retried. A second failure adds a ReportPresentationNotValidTrouble whose details are the
 * innermost exception's message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Microsoft.Reporting.WinForms;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class ReportPresentationMustBeValidRule : Ralvatix.Tools.VerificationServices.Rule
    {
        /// <summary>
        /// Parameters get names only, no values; CreationTime and FullName are appended after the
        /// descriptor parameters, so descriptors A and B give the list A, B, CreationTime,
        /// FullName.
        /// </summary>
        private static IEnumerable<ReportParameter> GetLocalReportParams(IDataSourcesAndParametersDescriptorsProvider provider)
        {
            List<ReportParameter> result = provider.ParameterDescriptors.Select(paramDescriptor => new ReportParameter(paramDescriptor.Name)).ToList();
            result.Add(new ReportParameter("CreationTime"));
            result.Add(new ReportParameter("FullName"));
            return result;
        }

        private static IEnumerable<DataTable> GetLocalReportTables(IDataSourcesAndParametersDescriptorsProvider provider)
        {
            // The Select is lazy, so QuerySchema(true) runs for each descriptor only when
            // CheckReport enumerates the sequence.
            return provider.DataSourceDescriptors.Select(item => item.QuerySchema(true));
        }

        /// <summary>
        /// Recurses down InnerException to the deepest exception, so a wrapper around a wrapper
        /// around an XML error yields the XML error's own message.
        /// </summary>
        private static string GetExceptionDetailMessage(System.Exception exception)
        {
            if (exception.InnerException != null)
            {
                return GetExceptionDetailMessage(exception.InnerException);
            }
            return exception.Message;
        }

        private static void ReSaveReport(IReportPresentation reportPresentation)
        {
            // The template is marked dirty before its RDL is read and imported back; Check calls
            // this only after a first failed load, as the step before the retry.
            reportPresentation.Report.ReportTemplate.IsDirty = true;
            var str = reportPresentation.Report.ReportTemplate.GetRdlPresentation();
            reportPresentation.Report.ImportRdl(str, false, false);
        }

        private static void CheckReport(IReportPresentation reportPresentation)
        {
            using (var viewer = new ReportViewer())
            {
                var report = viewer.LocalReport;
                if (report != null)
                {
                    using (var reader = new System.IO.StringReader(reportPresentation.Report.ExportRdl(true)))
                    {
                        report.LoadReportDefinition(reader);
                    }
                    foreach (var local in GetLocalReportTables(reportPresentation))
                    {
                        // Each table is registered under its own TableName, so data sets in the
                        // RDL find their data by that name.
                        report.DataSources.Add(new ReportDataSource(local.TableName, local));
                    }
                    var reportParameters = GetLocalReportParams(reportPresentation);
                    report.SetParameters(reportParameters);
                    report.Refresh();
                }
                // RefreshReport runs on the viewer even when LocalReport is null, and the viewer
                // is disposed when the block ends.
                viewer.RefreshReport();
            }
        }

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");
            // A direct cast, so a target that is not a ReportPresentation throws, unlike the
            // script rules that skip such targets.
            var presentation = (ReportPresentation)target;
           
            // At most two attempts: i is 0 for the first load and 1 for the retry after re-saving.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    CheckReport(presentation);
                    break;
                }
                catch (System.Exception exception)
                {
                    if (i == 0)
                    {
                        ReSaveReport(presentation);
                    }
                    else
                    {
                        // Only the second attempt's exception is reported; the first one is
                        // dropped after it triggers the re-save.
                        group.Troubles.Add(new ReportPresentationNotValidTrouble(exception.Message,
                            Resources.Strings.EditReportItem, GetExceptionDetailMessage(exception),
                            presentation));
                        break;
                    }
                }
            }
        }
    }
}
