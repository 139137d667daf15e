/*
 * Acts as the host that the report code resolves its services from. It is a ServiceContainer that
 * registers itself for the path, read-only and descriptor interfaces, next to an undo policy and a
 * ReportManager. The logger and the reporting assembly initializer run only for the first instance
 * in the process, under a static lock. Each instance owns a temporary folder; the project path
 * points into it, and Dispose deletes it. The read-only state is always false, the descriptor
 * collections start empty, and their change events drop every handler.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using Ralvatix.Reporting.Core;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Tests.ReportingCore
{
    // The services a host hands to the report model (032's ReportPresentation and ReportManager do it in the program):
    // undo, the project path, the data-source/parameter descriptors and the report manager.
    internal sealed class ReportingServices : ServiceContainer, IPathProvider, IDataSourcesAndParametersDescriptorsProvider, IReadOnlyState, IDisposable
    {
        /// <summary>
        /// The lock guards s_initialized, so tests that build instances in parallel still run the
        /// initializer only once.
        /// </summary>
        private static readonly object InitializerLock = new object();
        private static bool s_initialized;
        /// <summary>
        /// Keys the undo policy. Tests pass this id to UndoManager to undo changes made through
        /// these services.
        /// </summary>
        public readonly Guid EditorId = Guid.NewGuid();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "reporting-" + Guid.NewGuid().ToString("N"));
        private readonly DataSourceDescriptorsCollection m_dataSources = new DataSourceDescriptorsCollection(new System.Collections.Generic.List<DataSourceDescriptor>());
        private readonly ParameterDescriptorsCollection m_parameters = new ParameterDescriptorsCollection(new System.Collections.Generic.List<IParameterDescriptor>());

        public ReportingServices()
        {
            Directory.CreateDirectory(Folder);
            lock (InitializerLock)
            {
                if (!s_initialized)
                {
                    // The host runs the assembly's initializer once per process.
                    Ralvatix.Tools.Logging.Log.Create();
                    new Ralvatix.Reporting.Core.AssemblyInitializer().Initialize();
                    s_initialized = true;
                }
            }
            // The undo policy is created before the services are added, so that it is registered
            // before anything asks for UndoPolicy.
            Undo = new UndoPolicyNormal(EditorId);
            AddService(typeof(UndoPolicy), Undo);
            AddService(typeof(IPathProvider), this);
            AddService(typeof(IReadOnlyState), this);
            AddService(typeof(IDataSourcesAndParametersDescriptorsProvider), this);
            // The manager resolves the host services through this container, so it must be
            // registered after the services it needs.
            Manager = new ReportManager { ExternalServices = this };
            AddService(typeof(ReportManager), Manager);
        }

        public UndoPolicy Undo { get; private set; }

        public ReportManager Manager { get; private set; }

        /// <summary>
        /// The project file need not exist. Only its path, inside this instance's folder, is handed
        /// out.
        /// </summary>
        public string FullFileName
        {
            get { return Path.Combine(Folder, "Project.rpj"); }
        }

        /// <summary>
        /// The accessors have empty bodies, so subscribers are never stored and the event never
        /// fires.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler IsReadOnlyChanged { add { } remove { } }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            return false;
        }

        public IDataSourceDescriptorsCollection DataSourceDescriptors
        {
            get { return m_dataSources; }
        }

        public IParameterDescriptorsCollection ParameterDescriptors
        {
            get { return m_parameters; }
        }

        public event EventHandler DataSourceDescriptorsChanged { add { } remove { } }

        public event EventHandler ParametersDescriptorsChanged { add { } remove { } }

        public DataSource CreateDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            return dataSourceDescriptor.CreateDataSource(dataRuntimeProvider);
        }

        /// <summary>
        /// Returns null, so this host supplies no runtime data provider.
        /// </summary>
        public IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider()
        {
            return null;
        }

        public void AdviceToDataProvider()
        {
        }

        /// <summary>
        /// Because the class lists IDisposable itself, calls through that interface, as in the
        /// tests' Dispose, reach this method rather than the hidden base one. The manager is
        /// disposed first, then the container, then the folder is deleted with its contents.
        /// </summary>
        public new void Dispose()
        {
            Manager.Dispose();
            base.Dispose();
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}
