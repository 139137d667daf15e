/*
 * Covers the output paths of the report manager: storing a snapshot with a folder publish as a
 * follow-up, direct folder publishing, one rendered export per format, and e-mail to a local SMTP
 * sink. Output is produced after the call returns, so each test polls for the file or message for
 * up to about 30 s. CreateSnapshot is shared with the FTP and printing tests, so all of them see
 * the same single row "Pump1" and the parameter Area = "North".
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // A saved snapshot runs the report's follow-ups on the report queue; folder publishing renders
    // the report (in a fresh AppDomain through LocalReport) and writes the file named by the template.
    [Collection("Ralvatix.Tools.Log")]
    public class ReportOutputTests : IDisposable
    {
        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        /// <summary>
        /// Builds one table, "Values", with one row (Tag "Pump1", Value 12.5), plus the parameter
        /// Area = "North" under a new Guid. File-name templates that use {Parameter:Area} therefore
        /// resolve to "North".
        /// </summary>
        internal static ReportDataSnapshot CreateSnapshot()
        {
            var table = new DataTable("Values");
            table.Columns.Add("Tag", typeof(string));
            table.Columns.Add("Value", typeof(double));
            table.Rows.Add("Pump1", 12.5);
            return new ReportDataSnapshot(new[] { table }, new[] { new ParameterValue(Guid.NewGuid(), "Area", "North") });
        }

        /// <summary>
        /// Polls up to 300 times at 100 ms intervals. It then sleeps another 200 ms and returns the
        /// path whether or not the file exists. A file that never appears fails at the caller's
        /// read.
        /// </summary>
        internal static string WaitForFile(string path)
        {
            for (int i = 0; i < 300 && !File.Exists(path); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            return path;
        }

        [Fact]
        public void SavedSnapshotIsStoredAndPublishedToTheReportsFolder()
        {
            string output = Path.Combine(services.Folder, "out");
            services.Manager.FolderPublishOptions.Add(new FolderPublishOptions("Daily", output, "{ReportName} {Parameter:Area}", "", "", ExportType.Xml, 0));
            var report = new Report(services) { IsFolderPublishWhenDataSnapshotSaved = true, FolderPublishOptionsName = "Daily" };

            // With IsFolderPublishWhenDataSnapshotSaved set, storing the snapshot also publishes
            // it through the "Daily" folder set.
            services.Manager.SaveDataSnapshot("r1", "Pumps", report, CreateSnapshot());

            Assert.Equal(1, services.Manager.GetDataSnaphotsCount("r1"));
            string file = WaitForFile(Path.Combine(output, "Pumps North.xml"));
            Assert.Contains("Pump1", File.ReadAllText(file));
        }

        [Fact]
        public void FolderPublishingWritesIntoTheGivenFolderUnderTheTemplateName()
        {
            string output = Path.Combine(services.Folder, "given");
            var report = new Report(services);
            ReportDataSnapshot snapshot = CreateSnapshot();

            services.Manager.FolderPublishReport("Pumps", report, snapshot, output, "{ReportName} {Year}", "Xml");

            // With "{ReportName} {Year}", the name is "Pumps " followed by the year of the
            // snapshot's time, converted to local time.
            string file = WaitForFile(Path.Combine(output, "Pumps " + snapshot.DateTime.ToLocalTime().Year + ".xml"));
            Assert.Contains("North", File.ReadAllText(file));
        }

        // Rendered exports (a printer must be installed: the page size comes from the default printer's settings):
        // each export type is rendered in its own format and written under its own extension.
        [Theory]
        [InlineData("Pdf", ".pdf", 0, "%PDF")]
        [InlineData("Excel", ".xls", -1, "Workbook")]
        [InlineData("Png", ".png", 0, "\u0089PNG")]
        [InlineData("Jpeg", ".jpg", 0, "\u00FF\u00D8")]
        [InlineData("Tiff", ".tiff", 0, "II*")]
        [InlineData("Gif", ".gif", 0, "GIF8")]
        [InlineData("Emf", ".emf", 40, " EMF")]
        public void RenderedExportIsWrittenInItsFormat(string exportTypeName, string extension, int offset, string signature)
        {
            string output = Path.Combine(services.Folder, exportTypeName);

            services.Manager.FolderPublishReport("Pumps", new Report(services), CreateSnapshot(), output, "{ReportName}", exportTypeName);

            // ISO-8859-1 maps each byte to exactly one char, so a binary header can be compared as
            // a string at byte positions.
            string text = System.Text.Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(WaitForFile(Path.Combine(output, "Pumps" + extension))));
            // A negative offset means the signature may appear anywhere in the file. Otherwise it
            // must sit exactly at that offset.
            if (offset < 0)
                Assert.Contains(signature, text);
            else
                Assert.Equal(signature, text.Substring(offset, signature.Length));
        }

        /// <summary>
        /// These are fixed SMTP settings for the test host. Only the port can be set, so that it
        /// matches the SmtpSink's free port.
        /// </summary>
        private sealed class EmailOptions : IEmailOptions
        {
            public string SmtpServerName { get { return "localhost"; } }
            public int SmtpServerPort { get; set; }
            public string SmtpLogin { get { return "report"; } }
            public string SmtpPassword { get { return "secret"; } }
            public string SmtpDomain { get { return string.Empty; } }
            public bool SmtpUseSSL { get { return false; } }
        }

        // The report is mailed to the addresses of the report's e-mailing set through the host's SMTP settings.
        [Fact]
        public void EmailedReportReachesTheSmtpServer()
        {
            using (var sink = new SmtpSink())
            {
                services.AddService(typeof(IEmailOptions), new EmailOptions { SmtpServerPort = sink.Port });
                EmailingOptionsCollection options = services.Manager.EmailingOptions;
                options.FromAddress = "scada@localhost";
                options.Subject = "{ReportName}";
                options.AttacmentName = "{ReportName}";
                options.Add(new EmailingOptions("Staff", new[] { new EmailAddress("chief@localhost", ExportType.Xml) }));
                var report = new Report(services) { EmailingOptionsName = "Staff" };

                services.Manager.EmailReport("Pumps", report, CreateSnapshot());

                // The test waits up to about 30 s for the sink to store a message. Single then
                // requires that exactly one message arrived.
                for (int i = 0; i < 300 && sink.Messages.Count == 0; i++)
                    Thread.Sleep(100);
                string message = sink.Messages.Single();
                Assert.Contains("chief@localhost", message);
                Assert.Contains("Subject: Pumps", message);
                // The attachment name comes from the "{ReportName}" template plus the extension of
                // the address's Xml export type.
                Assert.Contains("Pumps.xml", message);
            }
        }
    }
}
