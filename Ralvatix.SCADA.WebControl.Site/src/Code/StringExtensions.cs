/*
 * Shorthand for ReplaceInvalidFileNameChars with '_' as the replacement character.
 */
namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public static partial class StringExtensions
    {
        public static string ReplaceInvalidFileNameChars(this string source)
        {
            return source.ReplaceInvalidFileNameChars('_');
        }
    }
}
