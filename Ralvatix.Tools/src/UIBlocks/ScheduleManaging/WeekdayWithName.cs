namespace Ralvatix.Tools.UIBlocks.ScheduleManaging
{
    using System.Collections.Generic;
    using System.IO;
    using Ralvatix.Tools.Resources;

    /// <summary>
    /// День недели индивидуализированный
    /// </summary>
    internal class WeekdayWithName
    {
        /// <summary>
        /// день недели
        /// </summary>
        private readonly System.DayOfWeek _dayOfWeek;

        /// <summary>
        /// Инициализировать экземпляр типа <see cref="WeekdayWithName"/>
        /// </summary>
        /// <param name="dayOfWeek">День недели</param>
        public WeekdayWithName(System.DayOfWeek dayOfWeek)
        {
            // The value is stored as given; an undefined day only fails later, when its gender is
            // read.
            this._dayOfWeek = dayOfWeek;
        }

        /// <summary>
        /// Получить день недели
        /// </summary>
        public System.DayOfWeek DayOfWeek
        {
            get
            {
                return this._dayOfWeek;
            }
        }

        /// <summary>
        /// Получить наименование дня недели
        /// </summary>
        public string Name
        {
            get
            {
                // The name is computed on each read, not cached, so it follows the current
                // culture.
                return GetWeekdayName(this._dayOfWeek);
            }
        }

        /// <summary>
        /// Получить грамматический род русского наименования дня недели
        /// </summary>
        public GrammaticalGender RussianLangugeGender
        {
            get
            {
                return GetWeekdayRussianGender(this._dayOfWeek);
            }
        }

        /// <summary>
        /// Получить дни недели
        /// </summary>
        /// <returns>Список позиций: день недели - его наименоваие</returns>
        public static List<WeekdayWithName> GetDaysOfWeek()
        {
            // The order is Monday first, unlike the enum, where Sunday is 0; callers that index
            // this list must not use the enum value as the index.
            var result = new List<WeekdayWithName>(7);

            result.Add(new WeekdayWithName(System.DayOfWeek.Monday));
            result.Add(new WeekdayWithName(System.DayOfWeek.Tuesday));
            result.Add(new WeekdayWithName(System.DayOfWeek.Wednesday));
            result.Add(new WeekdayWithName(System.DayOfWeek.Thursday));
            result.Add(new WeekdayWithName(System.DayOfWeek.Friday));
            result.Add(new WeekdayWithName(System.DayOfWeek.Saturday));
            result.Add(new WeekdayWithName(System.DayOfWeek.Sunday));

            return result;
        }

        /// <summary>
        /// Получить наименование дня недели
        /// </summary>
        /// <param name="dayOfWeek">День недели</param>
        public static string GetWeekdayName(System.DayOfWeek dayOfWeek)
        {
            // Uses the current thread culture on every call, so the same day can yield different
            // names if the culture changes, while its Russian gender stays fixed.
            return System.Globalization.DateTimeFormatInfo.CurrentInfo.GetDayName(dayOfWeek);
        }

        /// <summary>
        /// Получить грамматический род русского наименования дня недели
        /// </summary>
        /// <param name="dayOfWeek">День недели</param>
        public static GrammaticalGender GetWeekdayRussianGender(System.DayOfWeek dayOfWeek)
        {
            // Russian day names split by gender: понедельник, вторник, четверг are masculine;
            // среда, пятница, суббота feminine; воскресенье neuter.
            switch (dayOfWeek)
            {
                case System.DayOfWeek.Monday:
                case System.DayOfWeek.Tuesday:
                case System.DayOfWeek.Thursday:
                    return GrammaticalGender.Male;

                case System.DayOfWeek.Wednesday:
                case System.DayOfWeek.Friday:
                case System.DayOfWeek.Saturday:
                    return GrammaticalGender.Female;

                case System.DayOfWeek.Sunday:
                    return GrammaticalGender.Neutral;

                // Reached only for a value outside the seven defined days, such as an int cast to
                // DayOfWeek; it throws rather than guessing a gender.
                default:
                    throw new InvalidDataException(Strings.InvalidDayOfWeek);
            }
        }
    }
}
