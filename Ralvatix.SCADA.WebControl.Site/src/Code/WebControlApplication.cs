/*
 * Runs the site's ASP.NET application: at start it registers hot-spot builders and client-side
 * presentation handlers and hooks assembly resolution for Ralvatix libraries. It also lazily
 * creates two shared objects, the settings section and a .NET Remoting proxy to the application
 * server. Both are built under the one lock s_syncRoot, and the proxy's creation reads Settings.
 * Failures are recorded on the current HttpContext and the request is sent to Error.aspx.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Reflection;
using System.Web.UI;
using System.IO;
using System.Web.Routing;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	public class WebControlApplication : HttpApplication
	{
		#region Fields
		
		public static string DataSourceSection = "DataSource";
		/// <summary>
		/// Created once per application domain by the static initializer, so every request in that
		/// domain shares the same value until the domain restarts.
		/// </summary>
		public static Guid ClientId = Guid.NewGuid();

		#endregion

		#region Properties

        /// <summary>
        /// Connects to the first entry of Settings.ApplicationServerList with double-checked
        /// locking. Settings takes s_syncRoot again while it is already held here; Monitor locks
        /// are reentrant on the same thread, so this does not deadlock.
        /// </summary>
        public static Lib.IApplicationServerManager ApplicationServer
        {
            get
            {
                try
                {
                    if (s_applicationServer == null)
                    {
                        lock (s_syncRoot)
                        {
                            if (s_applicationServer == null)
                            {
                                s_applicationServer = (Lib.IApplicationServerManager)RemotingServices.Connect
                                    (typeof(Lib.IApplicationServerManager),
                                    Settings.ApplicationServerList[0].ServerUri);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure lands here, including a null Settings, which makes
                    // ApplicationServerList throw. The error is recorded and the request is
                    // transferred; the field stays null, so the next call tries to connect again.
                    HttpContext.Current.AddError(ex);
                    HttpContext.Current.Server.Transfer("~/Error.aspx");
                }
                
                return s_applicationServer;
            }
        }

        public static Lib.IApplicationServerManager2 ApplicationServer2
        {
            get
            {
                // The cast also yields null when ApplicationServer itself returned null, so both
                // cases end in the exception below.
                var extendedServer = ApplicationServer as Lib.IApplicationServerManager2;

                if (extendedServer == null)
                {
                    throw new InvalidOperationException("Сервер приложений недоступен.");
                }

                return extendedServer;
            }
        }

        public static WebControlSiteCommonSection Settings
        {
            get
            {
                if (s_settings == null)
                {
                    lock (s_syncRoot)
                    {
                        if (s_settings == null)
                        {

                            // The section is read from the "commonSettings" element of the
                            // configuration.
                            if (!(ConfigurationManager.GetSection("commonSettings") is WebControlSiteCommonSection ss))
                            {
                                // A missing or wrongly typed section is not cached: the error is
                                // added and null returned, so each later call repeats the lookup.
                                HttpContext.Current.AddError(new ConfigurationErrorsException(Strings.ThereIsNoInformationAboutDataRateWebControlApplicationServer));

                                return null;
                            }
                            else
                            {
                                s_settings = ss;
                            }
                        }
                    }
                }

                return s_settings;
            }
        }

        #endregion

        #region Methods

        private static readonly object s_syncRoot = new object();
        private static Lib.IApplicationServerManager s_applicationServer;
        private static WebControlSiteCommonSection s_settings;

        public void Application_Start(object sender, EventArgs e)
        {
            // The resolve hook is attached last, after both registrations, and is removed again in
            // Application_End.
            RegisterHotSpotTypes();
            RegisterPresentationHandlers();
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private static void RegisterPresentationHandlers()
        {
            // Each handler type is registered under its own SPresentationTypeCodeId.
            Lib.ClientSideServiceHandler.Register(MnemoschemePresentationHandler.SPresentationTypeCodeId,
                typeof(MnemoschemePresentationHandler));
            Lib.ClientSideServiceHandler.Register(ReportPresentationHandler.SPresentationTypeCodeId,
                typeof(ReportPresentationHandler));
            Lib.ClientSideServiceHandler.Register(DesktopServiceHandler.SPresentationTypeCodeId,
                typeof(DesktopServiceHandler));
            Lib.ClientSideServiceHandler.Register(AnalyticalChartPresentationHandler.SPresentationTypeCodeId,
                typeof(AnalyticalChartPresentationHandler));
			Lib.ClientSideServiceHandler.Register(AnalyticalChartHandler.SPresentationTypeCodeId,
				typeof(AnalyticalChartHandler));
			Lib.ClientSideServiceHandler.Register(AnalyticalChartParametersHandler.SPresentationTypeCodeId,
				typeof(AnalyticalChartParametersHandler));
		}


        public void Application_End(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
        }

        public void Application_Error(object sender, EventArgs e)
        {
            // Logs the unhandled error to Trace, keeps it on the context for Error.aspx and
            // transfers there; nothing happens when no last error exists.
            Exception lastError = Server.GetLastError();

            if (lastError != null)
            {
                Trace.TraceError(lastError.ToString());
                HttpContext.Current.AddError(lastError);
                Server.Transfer("~/Error.aspx");
            }
        }

        public void Session_Start(object sender, EventArgs e) { }

        public void Session_End(object sender, EventArgs e) { }

        /// <summary>
        /// Resolves assemblies the runtime could not bind. Ralvatix.* libraries are loaded from the
        /// folder holding the library that defines IApplicationServerManager.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string[] compo = args.Name.Split(',');
            string assemlyFileName = compo[0];

            // Сначала пробуем искать среди загруженных сборок.
            var asm = FindLoadedAssembly(assemlyFileName);

            // An already loaded assembly is returned whenever its simple name matches, whatever
            // its version or culture.
            if (asm != null)
            {
                return asm;
            }

            // Не Ralvatix.SCADA, не обрабатываем.
            if (!assemlyFileName.StartsWith("Ralvatix."))
            {
                return null;
            }

            // A specific culture turns the name into a subfolder path, for example
            // "ru\Ralvatix.X", where satellite assemblies live. Neutral culture keeps the plain
            // name.
            for (int i = 1; i < compo.Length; i++)
            {
                if (compo[i].Trim().StartsWith("Culture="))
                {
                    string[] l = compo[i].Split('=');

                    if (l.Length > 1 && !l[1].StartsWith("neutral"))
                    {

                        // This is applied inside the loop over every part, so only a part that
                        // starts with "Culture=" changes the name.
                        assemlyFileName = Path.Combine(l[1].Trim(), assemlyFileName);
                    }
                }
            }

            Assembly asss = null;

            // Candidate files are looked up beside the library that defines
            // IApplicationServerManager, not beside the site's own binaries.
            string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(Lib.IApplicationServerManager)).Location);

            // With the example above this probes "<that folder>\ru\Ralvatix.Foo.dll". A file that
            // does not exist leaves the result null, so the runtime reports the load failure.
            if (File.Exists(Path.Combine(path, assemlyFileName + ".dll")))
            {
                asss = Assembly.LoadFrom(Path.Combine(path, assemlyFileName + ".dll"));
            }

            return asss;

        }

        private static Assembly FindLoadedAssembly(string assemlyFileName)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The match is on the simple name only and is case-sensitive.
                if (a.GetName().Name.Equals(assemlyFileName))
                {
                    return a;
                }
            }

            return null;
        }

        public static string GetVersion()
        {
            // Reports the version of the assembly that contains this class.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private static void RegisterHotSpotTypes()
        {
            // Three builders are registered: rectangle, circle and polygon.
            HotSpotBuilderBase.RegisterHotSpotBuilder(new RectangleHotSpotBuilder());
            HotSpotBuilderBase.RegisterHotSpotBuilder(new CircleHotSpotBuilder());
            HotSpotBuilderBase.RegisterHotSpotBuilder(new PolygonHotSpotBuilder());
        }
        
        #endregion
    }
}
