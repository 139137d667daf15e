namespace Ralvatix.Tools.UIBlocks.ScheduleManaging
{
    using System.Globalization;

    /// <summary>
    /// Names of the months, by number from 1 (January) to 12.
    /// </summary>
    internal static class MonthWithName
    {
        private static readonly CultureInfo s_russianCulture = new CultureInfo("ru-RU");

        public static string GetName(int month)
        {
            return DateTimeFormatInfo.CurrentInfo.GetMonthName(month);
        }

        /// <summary>
        /// Russian name in the form that follows a day number, as in "5-го марта".
        /// </summary>
        public static string GetRussianNameInObjective(int month)
        {
            return s_russianCulture.DateTimeFormat.MonthGenitiveNames[month - 1];
        }
    }
}
