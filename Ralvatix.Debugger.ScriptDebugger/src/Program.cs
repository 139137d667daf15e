using System;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.DebugScript;
using System.IO;
using System.Reflection;

namespace Ralvatix.Debugger.ScriptDebugger
{
    static class Program
    {
        private static string m_codeLocationFolder;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //
            // let us use the feature to prevent using factory
            // dependency injecting on each component
            // but using Asembly.Load(...) api's
            //
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
            // Must be set before the form is created, since resolving assemblies while building
            // the form may already need this folder.
            m_codeLocationFolder =
                Path.GetDirectoryName(
                    Assembly.GetAssembly(typeof(Program)).Location
                );

            using (ScriptDebuggerForm debugForm = new ScriptDebuggerForm())
            {
                ScriptDebuggerPresenter debugPresenter = new ScriptDebuggerPresenter(debugForm);
                // Fewer than four arguments skips configuration and never shows the form; the
                // program just exits.
                if (args != null && args.Length > 3)
                {
                    debugPresenter.LoadConfigInfo(args);
                    Application.Run(debugForm);
                }
                    
                Application.Exit();
            }
                
        }

        private static Assembly FindLoadedAssembly(String assemlyFileName)
        {
            AppDomain appDomain = AppDomain.CurrentDomain;
            Assembly[] loadedAssemblies = appDomain.GetAssemblies();
            foreach (Assembly loadedAssembly in loadedAssemblies)
            {

                // Matches on simple name only, so a loaded assembly of any version or culture
                // satisfies the request.
                if (loadedAssembly.GetName().Name.Equals(assemlyFileName))
                {
                    return loadedAssembly;
                }
            }

            return null;
        }

        private static Assembly OnAssemblyResolve(Object sender, ResolveEventArgs args)
        {
            String[] assemblyParts = args.Name.Split(',');
            String assemlyFileName = assemblyParts[0];

            // first try the assemblies that are already loaded
            Assembly loadedAssembly = FindLoadedAssembly(assemlyFileName);
            if (loadedAssembly != null)
            {
                return loadedAssembly;
            }

            // Only names starting with "Ralvatix." are probed on disk; all other unresolved names
            // return null.
            if (assemlyFileName.StartsWith("Ralvatix."))
            {
                for (int i = 1; i < assemblyParts.Length; ++i)
                {
                    String assemblyPart = assemblyParts[i].Trim();
                    if (assemblyPart.StartsWith("Culture="))
                    {
                        // Now load the language satellite assemblies from language specific folders.
                        // Culture=en-US
                        String[] cultureParts = assemblyPart.Split('=');
                        // A "neutral" culture keeps the main folder; any other culture turns the
                        // name into a subfolder path, e.g. "de-DE\Ralvatix.Foo", so the file
                        // probed is "<program folder>\de-DE\Ralvatix.Foo.dll".
                        if (cultureParts.Length > 1 && !cultureParts[1].StartsWith("neutral"))
                        {
                            assemlyFileName = Path.Combine(
                                cultureParts[1].Trim(),
                                assemlyFileName
                        );
                        }
                    }
                }
                String assemblyFilePath = 
                    Path.Combine(m_codeLocationFolder,  assemlyFileName + ".dll");

                if (File.Exists(assemblyFilePath))
                {
                    return Assembly.LoadFrom(assemblyFilePath);
                }
            }

            return null;   //Return null if not found
        }
    }
}
