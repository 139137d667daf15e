/*
 * Converts between SourceLevels values and the localized level names shown in the log control's
 * combo box. SourceLevelStrings lists those names from Off to Verbose, GetLevelName maps a level
 * to the most verbose name whose own bit is set, and GetLevelValue maps a name back, with Off as
 * the fallback in both directions.
 */
namespace Ralvatix.Tools.Logging
{
    using System;
    using System.Diagnostics;
    using Ralvatix.Tools.Resources;

    public static class Utilities
    {
        #region Public Methods
        public static string GetLevelName(SourceLevels levels)
        {
            if(levels == SourceLevels.Off)
            {
                return Strings.Off;
            }

            // Each mask isolates the one bit a level adds over the next lower level: Verbose &
            // ~Information is 0x10, then come 0x8, 0x4, 0x2 and Critical's 0x1. Checking from the
            // most verbose down returns the highest level present; for example Warning |
            // ActivityTracing (0xFF07) first hits 0x4 and gives Warnings.
            if((levels & (SourceLevels.Verbose & ~SourceLevels.Information)) != 0)
            {
                return Strings.Verbose;
            }

            if((levels & (SourceLevels.Information & ~SourceLevels.Warning)) != 0)
            {
                return Strings.Information;
            }

            if((levels & (SourceLevels.Warning & ~SourceLevels.Error)) != 0)
            {
                return Strings.Warnings;
            }

            if((levels & (SourceLevels.Error & ~SourceLevels.Critical)) != 0)
            {
                return Strings.Errors;
            }

            if((levels & SourceLevels.Critical) != 0)
            {
                return Strings.CriticalErros;
            }
            // Reached when no severity bit is set, such as ActivityTracing alone (0xFF00), so that
            // value is shown as Off.
            return Strings.Off;
        }

        /// <summary>
        /// Any string that matches none of the names returns Off, so the result is always a plain
        /// severity level without ActivityTracing.
        /// </summary>
        public static SourceLevels GetLevelValue(IEquatable<string> name)
        {
            if(name.Equals(Strings.Off))
            {
                return SourceLevels.Off;
            }
            if(name.Equals(Strings.CriticalErros))
            {
                return SourceLevels.Critical;
            }
            if(name.Equals(Strings.Errors))
            {
                return SourceLevels.Error;
            }
            if(name.Equals(Strings.Warnings))
            {
                return SourceLevels.Warning;
            }
            if(name.Equals(Strings.Information))
            {
                return SourceLevels.Information;
            }
            if(name.Equals(Strings.Verbose))
            {
                return SourceLevels.Verbose;
            }
            return SourceLevels.Off;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// This order sets the order of the combo box entries, and GetLevelName's results are taken
        /// from these same strings.
        /// </summary>
        public static readonly string[] SourceLevelStrings = new[]{
                                                Strings.Off,
                                                Strings.CriticalErros,
                                                Strings.Errors,
                                                Strings.Warnings,
                                                Strings.Information,
                                                Strings.Verbose
    };
        #endregion
    }
}
