/*
 * Registers the reporting core's building blocks when the host framework runs initializers.
 * Initialize first makes sure the shared reporting trace exists. It then registers the file-system
 * snapshot access factory under its TypeId. Last, it registers six report item type names, each
 * with a delegate that builds a new item of the matching class. All registrations go to static
 * managers, so this class keeps no state of its own.
 */
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.SnapshotAccessing;

namespace Ralvatix.Reporting.Core
{
    [Ralvatix.Tools.HostFramework.InitializerAttribute]
    public class AssemblyInitializer : Ralvatix.Tools.IInitializable
    {
        #region IInitializable Members

        #region Методы

        public void Initialize()
        {
            ReportingLog.EnsureCreated();
            RegisterSnapshotAccessTypes();
            RegisterReportItemClasses();
        }

        #endregion

        #endregion

        /// <summary>
        /// Each delegate constructs a new object on every call, so items created under one name
        /// never share an instance.
        /// </summary>
        private static void RegisterReportItemClasses()
        {
            // регистрация элементов отчёта
            ReportItemsCreationManager.RegisterReportItemClass(
                "Textbox",
                delegate { return new TextReportItem(); }
            );

            ReportItemsCreationManager.RegisterReportItemClass(
                "Line",
                delegate { return new LineReportItem(); }
            );

            ReportItemsCreationManager.RegisterReportItemClass(
                "Rectangle",
                delegate { return new RectangleReportItem(); }
            );

            ReportItemsCreationManager.RegisterReportItemClass(
                "Image",
                delegate { return new ImageReportItem(); }
            );

            ReportItemsCreationManager.RegisterReportItemClass(
                "Table",
                delegate { return new DesignerModel.Table.TableReportItem(); }
            );

            ReportItemsCreationManager.RegisterReportItemClass(
                "Chart",
                delegate { return new DesignerModel.Chart.ChartReportItem(); }
            );
        }

        private static void RegisterSnapshotAccessTypes()
        {
            ReportSnapshotAccessManager.RegisterReportSnapshotAccessType(
                ReportSnapshotAccessOnFileSystem.TypeId,
                new ReportSnapshotAccessOnFileSystemFactory()
            );
        }
    }
}
