/*
 * Accepts a path as local when it starts with a drive letter and a colon, or, where the separator
 * is '/', with a single leading slash. It sets CanRightPath and CompletePathFormat for the base
 * class. It then checks the whole path and each segment with PathUtilities, adding one error for
 * each failure.
 */
using System;
using System.IO;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.PathValidators
{
    /// <summary>
    /// Checks that a path is a well-formed, absolute path on a local drive (not a network share):
    /// a drive path, or on Unix a path from the root.
    /// </summary>
    public class LocalPathValidator : PathValidator
    {
        public LocalPathValidator()
        {
        }

        public LocalPathValidator(string path)
        {
            ThePath = path;
        }

        private static bool IsUnix
        {
            get { return Path.DirectorySeparatorChar == '/'; }
        }

        public override string Sample
        {
            get { return IsUnix ? "/folder/name" : @"C:\Folder\Name"; }
        }

        protected override void ValidatePath(string path)
        {
            // "C:" counts as a drive path; "//server" does not count as a root path, so shares are
            // excluded.
            bool isDrive = path.Length >= 2 && char.IsLetter(path[0]) && path[1] == ':';
            bool isRoot = IsUnix && path.StartsWith("/", StringComparison.Ordinal) && !path.StartsWith("//", StringComparison.Ordinal);
            CanRightPath = isDrive || isRoot;
            // Examples: "C:" gives false, "C:\" or "C:/" gives true, and "/" on Unix gives true.
            CompletePathFormat = isRoot || (isDrive && path.Length >= 3 && (path[2] == '\\' || path[2] == '/'));

            if (!CanRightPath || !PathUtilities.IsValidPath(path))
            {
                AddError(string.Format(Strings.InvalidPath, path));
                // Returning here stops the segment checks once the form itself is wrong.
                return;
            }

            // The drive prefix is removed and empty segments dropped, so "C:\A\\B" yields
            // ["A","B"].
            string[] parts = path.Substring(isDrive ? 2 : 0).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in parts)
            {
                if (!PathUtilities.IsValidFileName(part))
                    AddError(string.Format(Strings.InvalidNameForPath, part));
            }
        }
    }
}
