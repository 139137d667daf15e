using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Checks and converts file paths and the dotted paths of object trees.
    /// </summary>
    public static class PathUtilities
    {
        private static readonly char[] s_invalidPathPartChars =
            Path.GetInvalidFileNameChars().Concat(new[] { '.', '/', '\\' }).Distinct().ToArray();

        private static readonly char[] s_invalidOpcPathPartChars =
            s_invalidPathPartChars.Concat(new[] { '[', ']', '!' }).Distinct().ToArray();

        /// <summary>
        /// True when the text is a well-formed path.
        /// </summary>
        public static bool IsValidPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return false;
            try
            {
                Path.GetFullPath(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool CheckPath(string path)
        {
            return CheckPath(path, false);
        }

        /// <summary>
        /// True when the path is well-formed and, if <paramref name="checkExists"/>, names an
        /// existing file or folder.
        /// </summary>
        public static bool CheckPath(string path, bool checkExists)
        {
            if (!IsValidPath(path))
                return false;
            return !checkExists || File.Exists(path) || Directory.Exists(path);
        }

        public static bool IsValidFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// True when the name can be one part of an object path (no separators).
        /// </summary>
        public static bool IsValidNameForPathPart(string name)
        {
            return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(s_invalidPathPartChars) < 0;
        }

        /// <summary>
        /// True when the name can be one part of an OPC item path.
        /// </summary>
        public static bool IsValidNameForOpcPathPart(string name)
        {
            return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(s_invalidOpcPathPartChars) < 0;
        }

        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        /// <summary>
        /// The full name of <paramref name="fileName"/> taken relative to <paramref name="baseDirectory"/>.
        /// </summary>
        public static string GetFullFileName(string fileName, string baseDirectory)
        {
            if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName) || string.IsNullOrEmpty(baseDirectory))
                return fileName;
            return Path.GetFullPath(Path.Combine(baseDirectory, fileName));
        }

        /// <summary>
        /// Path of <paramref name="targetPath"/> relative to the folder <paramref name="basePath"/>.
        /// </summary>
        public static string MakeRelative(string basePath, string targetPath)
        {
            if (string.IsNullOrEmpty(basePath) || string.IsNullOrEmpty(targetPath) || !Path.IsPathRooted(targetPath))
                return targetPath;
            if (!string.Equals(Path.GetPathRoot(basePath), Path.GetPathRoot(targetPath), StringComparison.OrdinalIgnoreCase))
                return targetPath;
            return MakeRelative(Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar),
                Path.GetFullPath(targetPath).TrimEnd(Path.DirectorySeparatorChar), Path.DirectorySeparatorChar, "..");
        }

        /// <summary>
        /// Full path of <paramref name="relativePath"/> taken from the folder <paramref name="basePath"/>.
        /// </summary>
        public static string RestoreFromRelative(string basePath, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath) || string.IsNullOrEmpty(basePath))
                return relativePath;
            return Path.GetFullPath(Path.Combine(basePath, relativePath));
        }

        /// <summary>
        /// Path of <paramref name="targetPath"/> relative to <paramref name="basePath"/>, both made
        /// of parts joined by <paramref name="separator"/>: one <paramref name="parentToken"/> per
        /// step up, then the parts down to the target. For example "A.B.D" to "A.B.C" with '.' and
        /// "." gives "..C".
        /// </summary>
        public static string MakeRelative(string basePath, string targetPath, char separator, string parentToken)
        {
            string[] baseParts = Split(basePath, separator);
            string[] targetParts = Split(targetPath, separator);
            int common = 0;
            while (common < baseParts.Length && common < targetParts.Length && baseParts[common] == targetParts[common])
                common++;

            var result = new StringBuilder();
            for (int i = common; i < baseParts.Length; i++)
                result.Append(parentToken).Append(separator);
            result.Append(string.Join(separator.ToString(), targetParts, common, targetParts.Length - common));
            if (common == targetParts.Length && result.Length > 0)
                result.Length--;
            return result.ToString();
        }

        /// <summary>
        /// Reverses <see cref="MakeRelative(string, string, char, string)"/>.
        /// </summary>
        public static string RestoreFromRelative(string basePath, string relativePath, char separator, string parentToken)
        {
            var parts = new List<string>(Split(basePath, separator));
            string step = parentToken + separator;
            string rest = relativePath ?? string.Empty;
            while (rest.StartsWith(step, StringComparison.Ordinal))
            {
                RemoveLast(parts);
                rest = rest.Substring(step.Length);
            }
            if (rest == parentToken)
            {
                RemoveLast(parts);
                rest = string.Empty;
            }
            parts.AddRange(Split(rest, separator));
            return string.Join(separator.ToString(), parts);
        }

        private static string[] Split(string path, char separator)
        {
            return string.IsNullOrEmpty(path) ? new string[0] : path.Split(separator);
        }

        private static void RemoveLast(List<string> parts)
        {
            if (parts.Count > 0)
                parts.RemoveAt(parts.Count - 1);
        }
    }
}
