using System;
using System.Collections.Generic;
using System.IO;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Provides path macroses support. Allows to replace standard system macroses with explicit path directories.
    /// </summary>
    public static class PathMacroses
    {
        // Defines macroses and path values.
        private static readonly IDictionary<String, String> s_pathMacroses = new Dictionary<String, String>();

        /// <summary>
        /// Macroses list.
        /// </summary>
        public static IDictionary<String, String> Macroses
        {
            // This returns the live static dictionary, not a copy. Entries added through it take
            // effect at once in every method here, and the plain Dictionary has no locking.
            get { return s_pathMacroses; }
        }

        /// <summary>
        /// Detects if the path is a real path or it contains any macroses.
        /// </summary>
        /// <param name="path">The real path or path with macroses.</param>
        /// <returns>True if path with macroses, false - otherwise.</returns>
        public static bool IsMustProcessPathMacroses(String path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", Resources.Strings.ArgumentNull);
            }

            // Only a leading '%' counts, so a macro later in the path is treated as ordinary text.
            return path.StartsWith("%");
        }

        /// <summary>
        /// Replaces macroses in the path with internal macroses directories.
        /// </summary>
        /// <param name="path">The real path or path with macroses.</param>
        /// <returns>Replaced path.</returns>
        public static String ProcessPathMacroses(String path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", Resources.Strings.ArgumentNull);
            }

            if (path.StartsWith("%")) // macroses must be at the beginning
            {
                // Dictionary enumeration order is not defined. When one key is a prefix of
                // another, such as "%A" and "%AB", either may match "%AB\x".
                foreach (KeyValuePair<String, String> pair in s_pathMacroses)
                {
                    String macros = pair.Key;
                    if (path.StartsWith(macros))
                    {
                        String str = path.Remove(0, macros.Length);
                        // The separator after the macro is dropped because Path.Combine treats a
                        // leading separator as rooted and would discard pair.Value. For example, with
                        // "%DATA%" mapped to "C:\Data", "%DATA%\x.bin" becomes "C:\Data\x.bin".
                        if (str.Length > 0)
                        {
                            // if '\' (or this system's separator) is the first char remove it
                            if (str[0] == '\\' || str[0] == Path.DirectorySeparatorChar)
                            {
                                str = str.Remove(0, 1);
                            }
                        }
                        String result = Path.Combine(pair.Value, str);

                        // Check for replace.
                        result.Replace(@"\\", @"\SPC RALVATIX\");
                        return result;
                    }
                }
            }

            // An unregistered macro, or a path without a leading '%', comes back unchanged and
            // raises no error.
            return path;
        }

        /// <summary>
        /// Gets path macros.
        /// </summary>
        /// <param name="path">Path to get from.</param>
        /// <returns>Macrosed os empty string if macros not exists.</returns>
        public static String GetPathMacros(String path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", Resources.Strings.ArgumentNull);
            }

            if (path.StartsWith("%")) // macroses must be at the beginning
            {
                foreach (KeyValuePair<String, String> pair in s_pathMacroses)
                {
                    if (path.StartsWith(pair.Key))
                    {
                        return pair.Key;
                    }
                }
            }

            // An empty string means no registered key prefixes the path.
            return String.Empty;
        }

        /// <summary>
        /// Tries to replace path parts with path macroses.
        /// </summary>
        /// <param name="path">The path to be tested.</param>
        /// <returns>True if the path was changed, false - otherwise.</returns>
        public static bool TryMakeWithMacros(ref String path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", Resources.Strings.ArgumentNull);
            }
            // returns only if the path was replaced
            foreach (KeyValuePair<String, String> pair in s_pathMacroses)
            {
                // This is the reverse mapping and matches on the stored directory value. Path
                // "C:\Data\x.bin" becomes "%DATA%\x.bin"; the backslash is kept, and
                // ProcessPathMacroses strips it again.
                if (path.StartsWith(pair.Value) && (path.Length == pair.Value.Length ||
                    path[pair.Value.Length] == '\\' || path[pair.Value.Length] == Path.DirectorySeparatorChar ||
                    pair.Value.EndsWith(@"\") || pair.Value.EndsWith(Path.DirectorySeparatorChar.ToString())))
                {
                    String str = path.Remove(0, pair.Value.Length);
                    path = pair.Key + str;
                    return true;
                }
            }
            // The ref argument is only assigned when true is returned, so on false the caller's
            // path is untouched.
            return false;
        }
    }
}
