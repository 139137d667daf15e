/*
 * Works with the file-system snapshot history, both directly through an access object created by
 * its type id and through the settings page a designer shows. Snapshots are returned newest first,
 * both in the date history and by index, and can be read by index or by date. Each test uses its
 * own services, so histories do not carry over between tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.SnapshotAccessing;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // The snapshot history on disk, registered by the initializer and used through the report manager.
    [Collection("Ralvatix.Tools.Log")]
    public class SnapshotHistoryTests : IDisposable
    {
        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        /// <summary>
        /// The value goes into both the single table cell and the "Limit" parameter, so a snapshot
        /// read back can be identified either way.
        /// </summary>
        private static ReportDataSnapshot CreateSnapshot(int value)
        {
            var table = new DataTable("Values");
            table.Columns.Add("Value", typeof(int));
            table.Rows.Add(value);
            return new ReportDataSnapshot(new[] { table }, new[] { new ParameterValue(Guid.NewGuid(), "Limit", value) });
        }

        /// <summary>
        /// Casts the snapshot to its tables. Single fails unless it holds exactly one table.
        /// </summary>
        private static DataTable Table(ReportDataSnapshot snapshot)
        {
            return ((IEnumerable<DataTable>)snapshot).Single();
        }

        [Fact]
        public void SavedSnapshotsAreReadBackByDateAndIndex()
        {
            IReportSnapshotAccess access = ReportSnapshotAccessManager.CreateObjectByTypeId(ReportSnapshotAccessOnFileSystem.TypeId);
            // The access uses the manager as its external services. This is where the folder of
            // ReportingServices reaches the stored history.
            access.ExternalServices = services.Manager;
            var report = new Report(services);

            access.SaveDataSnapshot("r1", report, CreateSnapshot(1));
            // The pause keeps the two save times more than a second apart, so the two history
            // dates differ and the strict ordering below holds.
            System.Threading.Thread.Sleep(1100);
            access.SaveDataSnapshot("r1", report, CreateSnapshot(2));

            Assert.Equal(2, access.GetDataSnaphotsCount("r1"));
            DateTime[] history = access.GetDataSnapshotHistory("r1", DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal(2, history.Length);
            // The history is newest first, so the second save (value 2) comes before the first.
            Assert.True(history[0] > history[1]);

            // Index 0 is the newest snapshot. Index 1 and the date history[1] both reach the first
            // save, value 1.
            ReportDataSnapshot newest = access.GetDataSnapshot("r1", 0);
            Assert.Equal(2, Table(newest).Rows[0]["Value"]);
            Assert.Equal(2, ((IEnumerable<ParameterValue>)newest).Single().Value);
            Assert.Equal(1, Table(access.GetDataSnapshot("r1", 1)).Rows[0]["Value"]);
            Assert.Equal(1, Table(access.GetDataSnapshot("r1", history[1])).Rows[0]["Value"]);

            // Clearing from DateTime.MinValue to DateTime.MaxValue takes out every snapshot of
            // "r1", so the count falls to 0.
            access.ClearDataSnapshotHistory("r1", DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal(0, access.GetDataSnaphotsCount("r1"));
        }

        /// <summary>The saving page of a host whose services name no report manager still opens the folder editor.</summary>
        [Fact]
        public void SavingPageOfAHostWithoutAReportManagerOpensTheFolderEditor()
        {
            var host = new System.ComponentModel.Design.ServiceContainer();
            // The host holds only the path provider, with no ReportManager, which is the case this
            // test needs.
            host.AddService(typeof(Ralvatix.Tools.IPathProvider), services);
            IReportSnapshotAccess access = ReportSnapshotAccessManager.CreateObjectByTypeId(ReportSnapshotAccessOnFileSystem.TypeId);
            UiThread.Run(delegate
            {
                using (var page = new ReportSnapshotAccessControl { ExternalServices = host })
                {
                    page.SnapshotAccess = access;
                    string message;
                    // The page's message is passed as the assertion text, so a failure shows why
                    // validation refused.
                    Assert.True(page.Validate(out message), message);
                }
            });
        }
    }
}
