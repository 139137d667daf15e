/*
 * Pairs an OrdinalNumber with a grammatical gender and turns it into display text chosen by the
 * current thread's UI culture. Russian gets a digit plus a gender suffix, or a gendered word for
 * Last. Every other language gets English abbreviations that ignore gender. GetOrdinalNumbersList
 * wraps every enum value with Gender left at its default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Ralvatix.Tools.ScheduleManaging;


namespace Ralvatix.Tools.UIBlocks.ScheduleManaging
{
    internal class OrdinalNumberWithName
    {
        private readonly OrdinalNumber _ordinal;
        
        /// <summary>
        /// Unlike the ordinal, the gender can change after construction, and LocalizedName reads it
        /// on every access.
        /// </summary>
        private GrammaticalGender _gender;
        
        public OrdinalNumberWithName(OrdinalNumber ordinal)
        {
            _ordinal = ordinal;
        }
        
        public OrdinalNumber Ordinal
        {
            get { return _ordinal; }
        }
        
        public GrammaticalGender Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        
        public string LocalizedName
        {
            // The text is recomputed on each read, so it follows the UI culture in effect when it
            // is read, not when the object was created.
            get { return GetLocalizedName(_ordinal, _gender); }
        }

        public static string GetLocalizedName(OrdinalNumber ordinal)
        {
            // Male is the gender used when the caller gives none.
            return GetLocalizedName(ordinal, GrammaticalGender.Male);
        }
        
        public static string GetLocalizedName(OrdinalNumber ordinal, GrammaticalGender gender)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            // Only the language part of the culture is compared, so any Russian regional culture
            // takes the Russian path and all others fall back to English.
            if (culture.TwoLetterISOLanguageName == "ru")
            {
                return OrdinalToRussianName(ordinal, gender);
            }
            else
            {
                return OrdinalToEnglishName(ordinal);
            }
        }

        public static List<OrdinalNumberWithName> GetOrdinalNumbersList()
        {
            List<OrdinalNumberWithName> ordinalNumberList = new List<OrdinalNumberWithName>();
            // Enum.GetValues returns values sorted by their underlying numbers, so the list order
            // follows the enum's numeric order.
            Array ordinalArray = Enum.GetValues(typeof(OrdinalNumber));
            foreach (OrdinalNumber ordinal in ordinalArray)
            {
                ordinalNumberList.Add(new OrdinalNumberWithName(ordinal));
            }
            return ordinalNumberList;
        }
        
        private static string OrdinalToRussianName(OrdinalNumber ordinal, GrammaticalGender gender)
        {
            // Digit ordinals build a prefix that gets the gender suffix appended, so Second with
            // Female gives "2-" plus "я", which is "2-я".
            string result = null;
            switch (ordinal)
            {
                case OrdinalNumber.First:
                    result = "1-";
                    break;
                case OrdinalNumber.Second:
                    result = "2-";
                    break;
                case OrdinalNumber.Third:
                    result = "3-";
                    break;
                case OrdinalNumber.Fourth:
                    result = "4-";
                    break;
                case OrdinalNumber.Last:
                    // Last returns a complete gendered word, skipping the suffix step below.
                    return GetRussianForLastWithGender(gender);
            }
            result += GetRussianOrdinalGenderPostfix(gender);
            return result;
        }

        private static string GetRussianForLastWithGender(GrammaticalGender gender)
        {
            switch (gender)
            {
                case GrammaticalGender.Male:
                    return "последний";
                case GrammaticalGender.Female:
                    return "последняя";
                case GrammaticalGender.Neutral:
                    return "последнее";
            }
            return null;
        }
        
        private static string GetRussianOrdinalGenderPostfix(GrammaticalGender gender)
        {
            switch (gender)
            {
                case GrammaticalGender.Male:
                    return "й";
                case GrammaticalGender.Female:
                    return "я";
                case GrammaticalGender.Neutral:
                    return "е";
            }
            // A gender outside the three listed cases yields null, so a digit ordinal then ends up
            // as just its prefix.
            return null;
        }
        
        private static string OrdinalToEnglishName(OrdinalNumber ordinal)
        {
            switch (ordinal)
            {
                case OrdinalNumber.First:
                    return "1st";
                case OrdinalNumber.Second:
                    return "2nd";
                case OrdinalNumber.Third:
                    return "3rd";
                case OrdinalNumber.Fourth:
                    return "4th";
                case OrdinalNumber.Last:
                    return "last";
            }
            // An ordinal outside the listed cases yields null here.
            return null;
        }
    }
}
