/*
 * Publishes a report over FTP and checks the result from outside. One test uploads to a local
 * server and downloads the file back. The other points at a closed port and waits for the
 * manager's not-connected event. Publishing does not finish within the call, so both tests wait
 * with a time limit.
 */
using System;
using System.Net;
using System.Threading;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // FTP publishing through Ralvatix.Tools.Ftp.FtpClient into the folder of the report's FTP set.
    // Needs the local FTP server that .ci/run starts (vsftpd on 127.0.0.1:2121, user ralvatixftp).
    [Collection("Ralvatix.Tools.Log")]
    public class FtpPublishingTests : IDisposable
    {
        private const string Server = "127.0.0.1:2121";
        private const string Login = "ralvatixftp";
        private const string Password = "ralvatixftp";
        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        [Fact]
        public void ReportIsUploadedIntoTheFolderOfTheReportsFtpSet()
        {
            // A new folder for each run, named with 32 hex digits from the "N" format, keeps a
            // file left by an earlier run from passing the download check.
            string folder = "reports-" + Guid.NewGuid().ToString("N");
            services.Manager.FtpPublishOptions.Add(new FtpPublishOptions("Site", true, Server, Login, Password, folder, "{ReportName} {Parameter:Area}", ExportType.Xml));
            var report = new Report(services) { FtpPublishOptionsName = "Site" };

            services.Manager.FtpPublishReport("Pumps", report, ReportOutputTests.CreateSnapshot());

            var client = new WebClient { Credentials = new NetworkCredential(Login, Password) };
            string text = null;
            // This makes up to 300 tries 100 ms apart, about 30 s in all. A WebException means the
            // file is not there yet. If it never appears, text stays null and the assertion fails.
            for (int i = 0; i < 300 && text == null; i++)
            {
                try
                {
                    // The template "{ReportName} {Parameter:Area}", with the report "Pumps" and
                    // the snapshot's Area "North", gives "Pumps North.xml". In the URL the space
                    // is escaped as %20.
                    text = client.DownloadString("ftp://" + Server + "/" + folder + "/Pumps%20North.xml");
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
            Assert.Contains("Pump1", text);
        }

        [Fact]
        public void UnreachableServerRaisesFtpNotConnected()
        {
            services.Manager.FtpPublishOptions.Add(new FtpPublishOptions("Site", true, "127.0.0.1:1", Login, Password, "reports", "{ReportName}", ExportType.Xml));
            var raised = new ManualResetEvent(false);
            FtpNotConnectedEventArgs args = null;
            // The handler can run on another thread, so it stores the arguments before it signals
            // the wait below.
            services.Manager.FtpNotConnectedEvent += (sender, e) =>
            {
                args = e;
                raised.Set();
            };

            services.Manager.FtpPublishReport("Pumps", new Report(services) { FtpPublishOptionsName = "Site" }, ReportOutputTests.CreateSnapshot());

            // The test waits up to 30 s for the event before it reads the captured arguments.
            Assert.True(raised.WaitOne(30000));
            Assert.Equal("Pumps", args.FullReportName);
            Assert.Equal("Site", args.FtpPublishOptionName);
        }
    }
}
