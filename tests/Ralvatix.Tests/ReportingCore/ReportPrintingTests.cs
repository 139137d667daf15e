/*
 * Prints through the report manager and counts the finished jobs in two print queues. Job counts
 * are taken before printing, so earlier jobs do not matter. Each test then waits until the queue
 * holds exactly one more job.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Threading;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // The report is rendered as EMF pages and printed on every printer set the report names, else on the
    // system default printer. Needs CUPS with the queues ReportPrinterA (default destination) and ReportPrinterB
    // (.ci/run adds them); the jobs are counted in the queues' history.
    [Collection("Ralvatix.Tools.Log")]
    public class ReportPrintingTests : IDisposable
    {
        private const string PrinterA = "ReportPrinterA";
        private const string PrinterB = "ReportPrinterB";
        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        /// <summary>
        /// Runs lpstat with "-W all -o" for one queue and counts its non-empty output lines, one
        /// per job.
        /// </summary>
        private static int CountJobs(string printer)
        {
            var info = new ProcessStartInfo("lpstat", "-W all -o " + printer) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
        }

        /// <summary>
        /// Polls for up to about 30 s until the count reaches the expected number. It then asserts
        /// equality, so an extra job also fails.
        /// </summary>
        private static void WaitForJobs(string printer, int count)
        {
            for (int i = 0; i < 300 && CountJobs(printer) < count; i++)
                Thread.Sleep(100);
            Assert.Equal(count, CountJobs(printer));
        }

        [Fact]
        public void ReportIsPrintedOnEveryNamedPrinterSet()
        {
            services.Manager.PrinterOptions.Add(new PrinterOptions("Hall", null, new PrinterSettings { PrinterName = PrinterA }));
            services.Manager.PrinterOptions.Add(new PrinterOptions("Office", null, new PrinterSettings { PrinterName = PrinterB }));
            int jobsA = CountJobs(PrinterA);
            int jobsB = CountJobs(PrinterB);
            // The semicolon-separated list names both printer sets, so one job is expected on each
            // queue.
            var report = new Report(services) { PrinterOptionsName = "Hall;Office" };

            services.Manager.PrintReport("Pumps", report, ReportOutputTests.CreateSnapshot());

            WaitForJobs(PrinterA, jobsA + 1);
            WaitForJobs(PrinterB, jobsB + 1);
        }

        [Fact]
        public void ReportWithNoPrinterSetIsPrintedOnTheDefaultPrinter()
        {
            int jobsA = CountJobs(PrinterA);
            int jobsB = CountJobs(PrinterB);

            services.Manager.PrintReport("Pumps", new Report(services), ReportOutputTests.CreateSnapshot());

            WaitForJobs(PrinterA, jobsA + 1);
            // With no printer set named, only the default queue may gain a job. Queue B must keep
            // its earlier count.
            Assert.Equal(jobsB, CountJobs(PrinterB));
        }
    }
}
