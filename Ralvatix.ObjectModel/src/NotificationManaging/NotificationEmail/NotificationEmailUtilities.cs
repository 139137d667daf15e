/*
 * Fills user-written text templates by replacing placeholder tokens with values from an object
 * name, a timestamp or an alarm condition. Each placeholder is the first word of a resource
 * string's description, obtained through GetTemplatePartFormDescription, so templates and the two
 * part lists stay tied to the same resources. GenerateNameFromTemplate then rewrites characters
 * not allowed in paths to dots. GenerateBodyFromTemplate writes alarm state, local times and
 * active sub-condition fields into the template text.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationEmail
{
    public static class NotificationEmailUtilities
    {
        #region Public properties

        /// <summary>
        /// Each read builds a new array, so callers may change the one they get without affecting
        /// later reads.
        /// </summary>
        public static string[] EmailNameTemplateParts
        {
            get
            {
                return new string[]
                {
                    Strings.PartName, Strings.PartFullName, Strings.PartFullDate,
                    Strings.PartDate, Strings.PartTime, Strings.PartYear,
                    Strings.PartFullMonth, Strings.PartMonth, Strings.PartDay,
                    Strings.PartDayOfWeekFull,
                    Strings.PartHour, Strings.PartMinute, Strings.PartSecond,
                    Strings.PartMillisecond
                };
            }
        }

        public static string[] EmailBodyTemplateParts
        {
            get
            {
                return new string[]
                {
                    Strings.PartObjName, Strings.PartObjFullName, Strings.PartTag,
                    Strings.PartCondition, Strings.PartEnabled, Strings.PartAcked, Strings.PartActive,
                    Strings.PartComment, Strings.PartCondLastActive, Strings.PartLastAckTime,
                    Strings.PartLastInactive, Strings.PartQuality,
                    Strings.PartSubConditionName, Strings.PartSubConditionEnabled,
                    Strings.PartSubConditionSeverity, Strings.PartSubConditionDescription, 
                    Strings.PartSubConditionDefinition
                };
            }
        }

        #endregion

        #region Private members
        

        /// <summary>
        /// Joins the culture's long date with an unpadded hour and padded minute, second and
        /// millisecond; 9:05:03.007 ends in "9:05:03.007".
        /// </summary>
        static string DateTimeToString(DateTime dateTime)
        {
            string s = String.Format(@"{0} {1}:{2}:{3}.{4}", dateTime.ToLongDateString(),
                dateTime.Hour, dateTime.Minute.ToString("D2"),
                dateTime.Second.ToString("D2"), dateTime.Millisecond.ToString("D3"));
            return s;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Takes the text before the first space or hyphen, so a description like "{Date} - short
        /// date" yields "{Date}". An empty description yields an empty token, which makes the later
        /// StringBuilder.Replace calls throw ArgumentException.
        /// </summary>
        public static string GetTemplatePartFormDescription(string description)
        {
            string[] split = description.Split(' ', '-');
            if (split.Length <= 0)
            {
                return string.Empty;
            }
            return split[0];
        }

        public static string GenerateNameFromTemplate(string template, string name, DateTime date)
        {
            Constraints.CheckNotNull(template, "template");
            Constraints.CheckNotNull(name, "name");
            Constraints.CheckNotNull(date, "date");
            // Only UTC values are converted; Local and Unspecified values are used as given.
            DateTime localTime = date;
            if (date.Kind == DateTimeKind.Utc)
            {
                localTime = date.ToLocalTime();
            }
                        

            StringBuilder builder = new StringBuilder(template);
            // Replacements run in order, and each one also scans text inserted by earlier ones.
            // Where one token contains another, the longer must go first, which is why the full
            // name and full date come before their short forms.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartFullName), name);
            // Drops everything up to and including the first dot: "Plant.Pump1" gives "Pump1",
            // "A.B.C" gives "B.C", and a name with no dot stays whole because IndexOf returns -1.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartName), name.Substring(name.IndexOf('.') + 1));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartFullDate), localTime.ToLongDateString());
            builder.Replace(GetTemplatePartFormDescription(Strings.PartDate), localTime.ToShortDateString());
            builder.Replace(GetTemplatePartFormDescription(Strings.PartTime), localTime.ToLongTimeString());
            builder.Replace(GetTemplatePartFormDescription(Strings.PartYear), localTime.Year.ToString(CultureInfo.CurrentUICulture));
            // "MMMM" and, below, "dddd" give the month and weekday names in the current UI
            // culture, while the numeric parts are not zero-padded.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartFullMonth), localTime.ToString("MMMM", CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartMonth), localTime.Month.ToString(CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartDay), localTime.Day.ToString(CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartHour), localTime.Hour.ToString(CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartMinute), localTime.Minute.ToString(CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartSecond), localTime.Second.ToString(CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartMillisecond), localTime.Millisecond.ToString(CultureInfo.CurrentUICulture));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartDayOfWeekFull), localTime.ToString("dddd", CultureInfo.CurrentUICulture));
            //need to remove invalid characters 
            char[] par = Path.GetInvalidPathChars();
            // Runs after all substitutions so that separators inside inserted dates and times are
            // cleaned too.
            foreach (char c in par)
                builder.Replace(c, '.');
            // These extra characters are replaced as well, so a long time such as "14:05:09"
            // becomes "14.05.09".
            builder.Replace(':', '.');
            builder.Replace('*', '.');
            builder.Replace('?', '.');
            builder.Replace('/', '.');
            builder.Replace(';', '.');
            string subjectString = builder.ToString();
            return subjectString;
        }

        /// <summary>
        /// Unlike the name method, values here are not cleaned of path characters, and times always
        /// go through DateTimeToString.
        /// </summary>
        public static string GenerateBodyFromTemplate(string template,
            IAlarmCondition alarmCondition, string name, string tag,
            string condition, ChangeMask changeMask)
        {
            Constraints.CheckNotNull(template, "template");
            Constraints.CheckNotNull(name, "name");
            Constraints.CheckNotNull(tag, "tag");
            Constraints.CheckNotNull(condition, "condition");
            StringBuilder builder = new StringBuilder(template);
            // Applies the same first-dot trimming as the name template.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartObjName), name.Substring(name.IndexOf('.') + 1));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartObjFullName), name);
            builder.Replace(GetTemplatePartFormDescription(Strings.PartTag), tag);
            builder.Replace(GetTemplatePartFormDescription(Strings.PartCondition), condition);
            // Boolean states are written as "1" or "0" rather than as words.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartEnabled), alarmCondition.Enabled ? "1" : "0");
            builder.Replace(GetTemplatePartFormDescription(Strings.PartAcked), alarmCondition.Acked ? "1" : "0");
            builder.Replace(GetTemplatePartFormDescription(Strings.PartActive), alarmCondition.Active ? "1" : "0");
            // A null comment removes the token, because StringBuilder.Replace treats a null new
            // value as empty. The same holds for the sub-condition description and definition.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartComment), alarmCondition.Comment);
            // ToLocalTime treats an Unspecified kind as UTC, so these stored times are shifted to
            // local time before formatting.
            builder.Replace(GetTemplatePartFormDescription(Strings.PartCondLastActive), 
                DateTimeToString(alarmCondition.CondLastActive.ToLocalTime()));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartLastAckTime), 
                DateTimeToString(alarmCondition.LastAckTime.ToLocalTime()));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartLastInactive), 
                DateTimeToString(alarmCondition.LastInactive.ToLocalTime()));
            builder.Replace(GetTemplatePartFormDescription(Strings.PartQuality), alarmCondition.Quality.ToString());

            // The empty defaults make sub-condition tokens vanish from the text when no
            // sub-condition is active, instead of remaining in it.
            string subcondName = string.Empty;
            string subcondEnabled = string.Empty;
            string subcondSeverity = string.Empty;
            string subcondDescription = string.Empty;
            string subcondDefinition = string.Empty;
            IAlarmSubCondition subcondition = alarmCondition.ActiveSubCondition;
            if (subcondition != null)
            {
                subcondName = subcondition.Name;
                subcondEnabled = subcondition.Enabled ? "1" : "0";
                subcondSeverity = subcondition.Severity.ToString();
                subcondDescription = subcondition.Description;
                subcondDefinition = subcondition.Definition;
            }
            builder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionName), subcondName);
            builder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionEnabled), subcondEnabled);
            builder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionSeverity), subcondSeverity);
            builder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionDescription), subcondDescription);
            builder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionDefinition), subcondDefinition);
            return builder.ToString();
        }
        #endregion
    }
}
