using System.Collections.Generic;
using System.Resources;
using System.Drawing;
using System.IO;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources
{
    /// <summary>
    /// Localized resource access. Strings come from the resource table beside this namespace, and
    /// icons come from embedded streams.
    /// </summary>
    internal static class LR
    {
        private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
        /// <summary>
        /// Weak references let unused icons be collected. An entry is refilled on the next request
        /// rather than removed.
        /// </summary>
        private static readonly Dictionary<string, System.WeakReference> IconCache = new Dictionary<string, System.WeakReference>();

        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        /// <summary>
        /// Builds the manifest name as namespace.folder.name, for example
        /// "...Resources.Icons.x.ico". The result is null when no resource matches.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Returns the cached icon while it is still alive. Otherwise it reloads from the stream
        /// and reuses the same cache entry.
        /// </summary>
        public static Icon GetIcon(string name)
        {
            Icon icon;
            System.WeakReference reference;
            if (IconCache.TryGetValue(name, out reference))
            {
                icon = reference.Target as Icon;
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    reference.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                reference = new System.WeakReference(icon);
                IconCache[name] = reference;
            }
            return icon;
        }
    }
}
