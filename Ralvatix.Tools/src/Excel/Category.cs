namespace Ralvatix.Tools.Excel
{
    /// <summary>
    /// Numeric is 0, so an unset Category selects numeric output.
    /// </summary>
    public enum Category : int
    {
        /// <summary>
        /// группа тэгов, которые возвращают численную строку.
        /// </summary>
        Numeric = 0,

        /// <summary>
        /// группа тэгов, которые возвращает отформатированную строку.
        /// </summary>
        Formatted = 1,
    }
}
