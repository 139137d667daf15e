using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Designer.Designer;
using Ralvatix.Tests.ReportingCore;

namespace Ralvatix.Tests.ReportingDesigner
{
    // The host side of the designer tests: the report services of 045's tests, this assembly's
    // initializer run once as the host runs it, and a report opened on a design surface as 032's
    // ReportPresentationEditorControl does (HostSurfaceManager.GetHostControl inside a form).
    internal sealed class DesignerServices : IDisposable
    {
        private static bool s_initialized;
        public readonly ReportingServices Services = new ReportingServices();

        public DesignerServices()
        {
            if (!s_initialized)
            {
                new Ralvatix.Reporting.Designer.AssemblyInitializer().Initialize();
                s_initialized = true;
            }
            Report = new Report(Services);
        }

        public Report Report { get; private set; }

        public HostSurfaceManager Manager { get; private set; }

        public HostControl Host { get; private set; }

        public Form Form { get; private set; }

        public ReportTemplate Template
        {
            get { return Host.HostSurface.ReportTemplate; }
        }

        public Control Root
        {
            get { return (Control)Host.DesignerHost.RootComponent; }
        }

        /// <summary>
        /// Runs a test with the report open on the surface and closes the window after it. It runs on the
        /// test's thread, not on UiThread: under Mono the second design surface made on a UiThread in one
        /// process never receives the BeginInvoke that starts the test (the thread waits in its message loop).
        /// </summary>
        public void Run(Action test)
        {
            Open();
            try
            {
                test();
            }
            finally
            {
                Manager.Dispose();
                Form.Dispose();
                Form = null;
            }
        }

        private HostControl Open()
        {
            Manager = new HostSurfaceManager();
            Host = Manager.GetHostControl(Report);
            Form = new Form { Width = 900, Height = 700 };
            Host.Dock = DockStyle.Fill;
            Form.Controls.Add(Host);
            Form.Show();
            Application.DoEvents();
            return Host;
        }

        public Control Section(string name)
        {
            return Root.Controls.Cast<Control>().Single(c => c.Name == name);
        }

        public void Dispose()
        {
            if (Form != null)
            {
                Form.Dispose();
            }
            Services.Dispose();
        }
    }
}
