using System;
using System.Linq;
using System.Reflection;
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
        /// Runs a test (a static method taking the services) with the report open on a design surface, in
        /// an application domain of its own that is unloaded afterwards: under Mono, once a DesignSurface
        /// (or this assembly's data-source tree, viewer or parameter grid) has been shown in a domain,
        /// Application.ExitThread no longer ends the message loop of a later UiThread, so the window tests
        /// that follow would hang. The test's failure comes back as text.
        /// </summary>
        public static void Run(Action<DesignerServices> test)
        {
            RunIsolated(test.Method);
        }

        /// <summary>
        /// Runs a window test (a static method without arguments) in a domain of its own, for the same reason.
        /// </summary>
        public static void RunIsolated(Action test)
        {
            RunIsolated(test.Method);
        }

        private static void RunIsolated(MethodInfo test)
        {
            AppDomain domain = AppDomain.CreateDomain("ReportDesignerTest", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (IsolatedRunner)domain.CreateInstanceAndUnwrap(typeof(IsolatedRunner).Assembly.FullName, typeof(IsolatedRunner).FullName);
                string failure = runner.Run(test.DeclaringType.AssemblyQualifiedName, test.Name);
                if (failure != null)
                {
                    throw new Xunit.Sdk.XunitException(failure);
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private sealed class IsolatedRunner : MarshalByRefObject
        {
            public string Run(string typeName, string methodName)
            {
                MethodInfo test = Type.GetType(typeName).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                try
                {
                    if (test.GetParameters().Length == 0)
                    {
                        test.Invoke(null, null);
                        return null;
                    }
                    using (var designer = new DesignerServices())
                    {
                        designer.Open();
                        try
                        {
                            test.Invoke(null, new object[] { designer });
                        }
                        finally
                        {
                            designer.Manager.Dispose();
                        }
                    }
                    return null;
                }
                catch (TargetInvocationException e)
                {
                    return e.InnerException.ToString();
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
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
