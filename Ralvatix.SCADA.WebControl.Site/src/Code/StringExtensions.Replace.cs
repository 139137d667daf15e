using System.IO;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public static partial class StringExtensions
    {
        /// <summary>
        /// Replaces each character that a file name may not hold with <paramref name="replacement"/>.
        /// </summary>
        public static string ReplaceInvalidFileNameChars(this string source, char replacement)
        {
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                source = source.Replace(invalid, replacement);
            }
            return source;
        }
    }
}
