/*
 * Checks that RDL is imported and exported, that malformed text is refused, and that the e-mailing
 * settings page round-trips its settings. Each test gets its own ReportingServices, and so its own
 * manager and temporary folder.
 */
using System;
using System.Linq;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // The report model takes RDL 2005 and gives it back with the provider's data sources and parameters;
    // A settings page of the report manager writes its edits back to the manager's collection.
    [Collection("Ralvatix.Tools.Log")]
    public class ReportModelTests : IDisposable
    {
        /// <summary>
        /// This is a minimal report in the RDL 2005 namespace: an empty body 5 cm high on a page 16
        /// cm wide.
        /// </summary>
        private const string Rdl = @"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems /><Height>5cm</Height></Body><Width>16cm</Width></Report>";

        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        [Fact]
        public void ImportedRdlIsExportedWithTheHiddenParameters()
        {
            var report = new Report(services);
            report.ImportRdl(Rdl, true);

            // The exported text must keep the imported width and also carry the two hidden
            // parameters, which the model adds although the source RDL has none.
            string rdl = report.ExportRdl();
            Assert.Contains("<Width>16cm</Width>", rdl);
            Assert.Contains(Report.CreationTimeParameter, rdl);
            Assert.Contains(Report.FullNameParameter, rdl);
        }

        [Fact]
        public void TextThatIsNoRdlIsRefused()
        {
            var report = new Report(services);
            // "<Report" is not well-formed XML. The parse error must arrive wrapped as the inner
            // exception of a ReportingException.
            var error = Assert.Throws<ReportingException>(() => report.ImportRdl("<Report", false));
            Assert.NotNull(error.InnerException);
        }

        [Fact]
        public void EmailingSettingsPageWritesItsListsBack()
        {
            EmailingOptionsCollection options = services.Manager.EmailingOptions;
            options.FromAddress = "scada@localhost";
            options.Add(new EmailingOptions("Staff", new[] { new EmailAddress("chief@localhost", ExportType.Pdf) }));

            using (var page = new EmailingOptionsCollectionControl(options, false) { Services = services.Manager })
            {
                string message;
                // Validate must pass before ApplyChanges. The page then writes its edited copy
                // back into the manager's collection.
                Assert.True(page.Validate(out message));
                page.ApplyChanges();
            }

            Assert.Equal("scada@localhost", options.FromAddress);
            Assert.Equal("chief@localhost", options["Staff"].Emails.Single().Address);
            // "Staff" is the only set in the collection, so after ApplyChanges it must also be the
            // default.
            Assert.Equal("Staff", options.DefaultItem);
        }
    }
}
