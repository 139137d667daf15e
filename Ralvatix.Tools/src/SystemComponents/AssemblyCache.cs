using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Ralvatix.Tools.SystemComponents
{
    /// <summary>
    /// Location of the global assembly cache.
    /// </summary>
    public static class AssemblyCache
    {
        /// <summary>
        /// Folder of the global assembly cache: Mono's "gac" beside its framework folder, or the
        /// Windows one.
        /// </summary>
        public static string GetGACPath()
        {
            string monoGac = Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "..", "gac"));
            if (Directory.Exists(monoGac))
                return monoGac;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "assembly", "GAC_MSIL");
        }
    }
}
