namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Names of objects.
    /// </summary>
    public static class NameUtilities
    {
        /// <summary>
        /// Full name of a named object; otherwise its text; empty for null.
        /// </summary>
        public static string GetFullName(object item)
        {
            INamed named = item as INamed;
            if (named != null)
                return named.FullName;
            return item == null ? string.Empty : item.ToString();
        }
    }
}
