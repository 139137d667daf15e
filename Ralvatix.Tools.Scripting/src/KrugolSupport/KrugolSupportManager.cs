using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using KLLIBRARIANLib;
using Microsoft.CSharp;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    /// <summary>
    /// Builds the Krugol assembly (Ralvatix.Krugol.dll, referenced by every script) from the function
    /// catalogue at start-up, unless the one already built matches the catalogue.
    /// </summary>
    public class KrugolSupportManager
    {
        /// <summary>
        /// Libraries (by implementation file) that could not be initialized, with the reason; the
        /// generated wrappers refuse to call into them.
        /// </summary>
        public static readonly Dictionary<string, string> NotInitizlizedLibraries = new Dictionary<string, string>();

        /// <summary>
        /// Path of the Krugol assembly; scripts find it in the local settings folder.
        /// </summary>
        public static string KrugolAssemblyPath
        {
            get { return Path.Combine(HostConfiguration.Instance.LocalSettingsPath, KrugolFunctionLibrary.AssemblyFileName); }
        }

        /// <summary>
        /// Reads the catalogue and (re)builds the Krugol assembly. Without a catalogue (the COM
        /// catalogue is not registered) a <see cref="KrugolSupportException"/> is thrown.
        /// </summary>
        public void InitializeKrugolAssembly()
        {
            IEnumerable<IKLLibrary> libraries;
            try
            {
                libraries = new KLLibrarian().Libraries;
            }
            catch (Exception e)
            {
                throw new KrugolSupportException(e.Message, e);
            }

            var library = new KrugolFunctionLibrary(libraries);
            string path = KrugolAssemblyPath;
            string directory = Path.GetDirectoryName(path);
            string version = typeof(KrugolSupportManager).Assembly.GetName().Version.ToString();

            NotInitizlizedLibraries.Clear();
            foreach (KrugolFunctionGroup group in library.Groups)
            {
                group.IsInitialized = !string.IsNullOrEmpty(group.DllName) && File.Exists(Path.Combine(directory, group.DllName));
                if (!group.IsInitialized)
                {
                    NotInitizlizedLibraries[group.DllName ?? group.GroupName] = group.GroupName;
                }
            }

            if (IsUpToDate(path, version, library.GetHashCode()))
            {
                return;
            }

            Directory.CreateDirectory(directory);
            var parameters = new CompilerParameters { OutputAssembly = path, GenerateInMemory = false };
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add(typeof(KrugolSupportManager).Assembly.Location);
            CompilerResults results;
            using (var provider = new CSharpCodeProvider())
            {
                results = provider.CompileAssemblyFromSource(parameters, library.GenerateCode(version));
            }
            if (results.Errors.HasErrors)
            {
                throw new KrugolSupportException(results.Errors[0].ToString());
            }
            ScriptingLog.Trace.TraceData(TraceEventType.Information, 0, "Krugol: " + path + " built, " + library.Groups.Count + " function groups");
        }

        /// <summary>
        /// Reads version and hash of the existing assembly in a separate domain, so the file is
        /// not held open for the rebuild.
        /// </summary>
        private static bool IsUpToDate(string path, string version, int hashCode)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            AppDomain domain = AppDomain.CreateDomain("KrugolAssemblyLoader", null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(KrugolAssemblyLoader).Assembly.Location) });
            try
            {
                var loader = (KrugolAssemblyLoader)domain.CreateInstanceAndUnwrap(
                    typeof(KrugolAssemblyLoader).Assembly.FullName, typeof(KrugolAssemblyLoader).FullName);
                loader.KrugolAssemblyName = path;
                loader.LoadAssemblyInfo();
                return loader.KrugolVersion == version && loader.KrugolHashCode == hashCode;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
