using System;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.PathValidators
{
    /// <summary>
    /// Checks a network path \\computer\share\folder: the computer and share names and each
    /// folder name.
    /// </summary>
    public class UNCPathValidator : PathValidator
    {
        public override string Sample
        {
            get { return @"\\Computer\Share\Folder"; }
        }

        protected override void ValidatePath(string path)
        {
            CanRightPath = path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal);
            if (!CanRightPath)
            {
                AddError(string.Format(Strings.InvalidPath, path));
                return;
            }

            string[] parts = path.Substring(2).Split(new[] { '\\', '/' });
            // The computer and share names make the form complete.
            CompletePathFormat = parts.Length >= 2;
            if (parts[0].Trim().Length == 0)
            {
                AddError(Strings.ComputerNameIsEmpty);
                return;
            }

            for (int i = 0; i < parts.Length; i++)
            {
                // An empty last part is a trailing separator.
                if (parts[i].Length == 0 && i == parts.Length - 1)
                    continue;
                if (!PathUtilities.IsValidFileName(parts[i]))
                    AddError(string.Format(Strings.InvalidNameForPath, parts[i]));
            }
        }
    }
}
