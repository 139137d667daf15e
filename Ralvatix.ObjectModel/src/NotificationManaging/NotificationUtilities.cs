using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.ObjectModel.NotificationManaging
{
    /// <summary>
    /// Defines utility functions for <see cref="Notification"/>.
    /// </summary>
    public static class NotificationUtilities
    {
        /// <summary>
        /// Returns array of valid name template parts.
        /// </summary>
        public static string[] NameTemplateParts
        {
            get
            {
                return new string[]
                {
                    Strings.PartName,
                    Strings.PartFullName,
                    Strings.PartFullDate,
                    Strings.PartDate,
                    Strings.PartTime,
                    Strings.PartYear,
                    Strings.PartFullMonth,
                    Strings.PartMonth,
                    Strings.PartDay,
                    Strings.PartDayOfWeekFull,
                    Strings.PartHour,
                    Strings.PartMinute,
                    Strings.PartSecond,
                    Strings.PartMillisecond
                };
            }
        }

        /// <summary>
        /// Returns array of valid body template parts.
        /// </summary>
        public static string[] BodyTemplateParts
        {
            get
            {
                return new string[]
                {
                    Strings.PartObjName,
                    Strings.PartObjFullName,
                    Strings.PartTag,
                    Strings.PartCondition,
                    Strings.PartEnabled,
                    Strings.PartAcked,
                    Strings.PartActive,
                    Strings.PartComment,
                    Strings.PartMessage,
                    Strings.PartCondLastActive,
                    Strings.PartLastAckTime,
                    Strings.PartLastInactive,
                    Strings.PartQuality,
                    Strings.PartSubConditionName,
                    Strings.PartSubConditionEnabled,
                    Strings.PartSubConditionSeverity,
                    Strings.PartSubConditionDescription,
                    Strings.PartSubConditionDefinition,
                    Strings.PartTime
                };
            }
        }        

        /// <summary>
        /// Returns first part of template part.
        /// Should be used to unify selection, replacing and some other operations with template parts 
        /// since template parts can have different descriptions.
        /// </summary>
        /// <param name="description">Description to extract part from.</param>
        /// <returns>First part of description.</returns>
        public static string GetTemplatePartFormDescription(string description)
        {
            // Only the text before the first space or '-' is the token, so "{Name} - short name"
            // and "{Name}" both give "{Name}". An empty description yields one empty word, never
            // zero.
            string[] words = description.Split(new char[] { ' ', '-' });

            // Split always returns at least one element, so this branch is defensive only.
            if (words.Length == 0)
            {
                return string.Empty;
            }

            return words[0];
        }

        #region Name template

        /// <summary>
        /// Generates notificaton name from name template.
        /// </summary>
        /// <param name="template">Template to use.</param>
        /// <param name="name">Unique name of notification.</param>
        /// <param name="date">Date occured.</param>
        /// <returns>Generated name.</returns>
        public static string GenerateNameFromTemplate(string template, string name, DateTime date)
        {
            // Check input
            Constraints.CheckNotNull(name, "name");
            Constraints.CheckNotNull(date, "date");

            if (string.IsNullOrEmpty(template))
            {
                return string.Empty;
            }

            // Use local time to convert name.
            DateTime localDate = date;

            // Unspecified and Local kinds are used as they are; only UTC values are shifted to
            // local time.
            if (date.Kind == DateTimeKind.Utc)
            {
                localDate = date.ToLocalTime();
            }

            // Convert template into string and make a copy of it.
            StringBuilder nameBuilder = new StringBuilder(template);

            // Name parts
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartFullName), name);
            // The short name is the part after the first '.'; with no '.' IndexOf gives -1, so the
            // whole name is kept (e.g. "Area.Pump1" gives "Pump1", "Pump1" stays "Pump1").
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartName), name.Substring(name.IndexOf('.') + 1));

            // Date Time parts.
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartFullDate), localDate.ToLongDateString());
            // Full date goes first for the same reason: each longer token must be replaced before
            // any shorter token it may contain.
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartDate), localDate.ToShortDateString());
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartTime), localDate.ToLongTimeString());
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartYear), localDate.Year.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartFullMonth), localDate.ToString("MMMM", CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartMonth), localDate.Month.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartDay), localDate.Day.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartHour), localDate.Hour.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartMinute), localDate.Minute.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartSecond), localDate.Second.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartMillisecond), localDate.Millisecond.ToString(CultureInfo.CurrentUICulture));
            nameBuilder.Replace(GetTemplatePartFormDescription(Strings.PartDayOfWeekFull), localDate.ToString("dddd", CultureInfo.CurrentUICulture));

            // Check whether there is at least one symbol which is prohibited for file names.
            // Most common is <<:>>.
            foreach (char invalidChar in Path.GetInvalidPathChars())
            {
                nameBuilder.Replace(invalidChar, '.');
            }

            // Need to do this because of <<:>> is legal char for path name.
            nameBuilder.Replace(':', '.');
            nameBuilder.Replace('*', '.');
            nameBuilder.Replace('?', '.');
            nameBuilder.Replace('/', '.');
            nameBuilder.Replace(';', '.');

            return nameBuilder.ToString();
        }

        #endregion

        #region Body template

        /// <summary>
        /// Converts DateTime object to string of specified format.
        /// </summary>
        /// <param name="dateTime">Source object.</param>
        /// <returns>Converted object.</returns>
        private static string DateTimeToString(DateTime dateTime)
        {
            // Hours are not padded, minutes and seconds always have two digits, e.g. "Monday, 3
            // June 2024 7:05:09".
            return string.Format("{0} {1}:{2}:{3}", dateTime.ToLongDateString(), dateTime.Hour, dateTime.Minute.ToString("D2"), dateTime.Second.ToString("D2"));
        }

        /// <summary>
        /// Generates notificaton body from body template.
        /// </summary>
        /// <param name="template">Template to use.</param>
        /// <param name="alarmCondition">Alarm condition.</param>
        /// <param name="name">Name of condition.</param>
        /// <param name="tag">Tag full name.</param>
        /// <param name="condition">Condition expression.</param>
        /// <param name="changeMask">Change mask describing what changed since last call.</param>
        /// <returns>Generated body.</returns>
        public static string GenerateBodyFromTemplate(string template, IAlarmCondition alarmCondition, string name, string tag, string condition, ChangeMask changeMask)
        {
            // Check input data.
            Constraints.CheckNotNull(template, "template");
            Constraints.CheckNotNull(name, "name");
            Constraints.CheckNotNull(tag, "tag");
            Constraints.CheckNotNull(condition, "condition");

            // Read once so every use of the time part in this body shows the same moment.
            DateTime now = DateTime.Now;

            // Convert template into string and make a copy of it.
            StringBuilder bodyBuilder = new StringBuilder(template);

            // Alarm condition parts
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartObjName), name.Substring(name.IndexOf('.') + 1));
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartObjFullName), name);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartTag), tag);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartCondition), condition);
            // Boolean states are written as "1" or "0", not as localized words.
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartEnabled), alarmCondition.Enabled ? "1" : "0");
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartAcked), alarmCondition.Acked ? "1" : "0");
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartActive), alarmCondition.Active ? "1" : "0");
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartComment), alarmCondition.Comment);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartMessage), alarmCondition.Message);

            // Convert to string for all DateTimes.
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartCondLastActive), DateTimeToString(alarmCondition.CondLastActive.ToLocalTime()));
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartLastAckTime), DateTimeToString(alarmCondition.LastAckTime.ToLocalTime()));
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartLastInactive), DateTimeToString(alarmCondition.LastInactive.ToLocalTime()));
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartQuality), alarmCondition.Quality.ToString( CultureInfo.CurrentCulture));
            
            // The time part here is the moment the body is built, not the time the alarm occurred.
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartTime), DateTimeToString(now.ToLocalTime()));

            IAlarmSubCondition subCondition = alarmCondition.ActiveSubCondition;

            // Subcondition parts.
            // Replaced with empty strings when there is no active subcondition.

            string scName = string.Empty;
            string scEnabled = string.Empty;
            string scSeverity = string.Empty;
            string scDescription = string.Empty;
            string scDefinition = string.Empty;

            // With no active sub-condition all five sub-condition parts are still replaced, with
            // empty text, so their tokens never stay in the body.
            if (subCondition != null)
            {
                scName = subCondition.Name;
                scEnabled = subCondition.Enabled ? "1" : "0";
                scSeverity = subCondition.Severity.ToString(CultureInfo.CurrentCulture);
                scDescription = subCondition.Description;
                scDefinition = subCondition.Definition;
            }

            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionName), scName);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionEnabled), scEnabled);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionSeverity), scSeverity);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionDescription), scDescription);
            bodyBuilder.Replace(GetTemplatePartFormDescription(Strings.PartSubConditionDefinition), scDefinition);

            return bodyBuilder.ToString();
        }
        #endregion

        #region Arguments values generation

        /// <summary>
        /// Generates notification body from arguments (of <see cref="AttributeBinder"/> type) values.
        /// </summary>
        /// <param name="template">Template to generate body from.</param>
        /// <param name="notification">Notification (<see cref="IArgumentHolder"/>).</param>
        /// <returns>Result of generation.</returns>
        public static string GenerateBodyFromArgumentsValues(string template, Notification notification)
        {
            Constraints.ParameterNotNull(notification, "notification");

            // A null or empty template gives an empty body without reading any argument.
            if (string.IsNullOrEmpty(template))
            {
                return string.Empty;
            }

            Argument[] arguments = GetValidArguments(notification).ToArray();

            // With no valid arguments the template comes back unchanged.
            if (arguments.Length == 0)
            {
                return template;
            }

            StringBuilder bodyBuilder = new StringBuilder(template);

            foreach (Argument argument in arguments)
            {
                // The casts hold because GetValidArguments keeps only arguments bound through an
                // AttributeBinder.
                AttributeDescriptorLocator locator = (AttributeDescriptorLocator)argument.ObjectBinder.Locator;
                // The locator resolves the bound node relative to this notification.
                ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)locator.AdjustContext(notification);
                AttributeValue value = node.DataAccess.GetValue(locator.TagDescriptorName, locator.AttributeDescriptorName);
                // Each argument is written as "{ArgumentName}"; every occurrence is replaced with
                // the current value as text.
                bodyBuilder.Replace("{" + argument.Name + "}", value.AsString);
            }

            return bodyBuilder.ToString();
        }

        /// <summary>
        /// Returns templates for all valid arguments of a specified <see cref="IArgumentHolder"/>.
        /// </summary>
        /// <param name="notification">Notification (<see cref="IArgumentHolder"/>) to get templates for.</param>
        /// <returns>List of generated templates.</returns>
        public static ICollection<string> GetArgumentsValuesTemplates(IArgumentHolder notification)
        {
            Constraints.ParameterNotNull(notification, "notification");

            Argument[] arguments = GetValidArguments(notification).ToArray();
            List<string> templates = new List<string>(arguments.Length);
            // Each entry reads "{ArgumentName} - " followed by the localized description and the
            // argument name in quotes, matching the tokens that GenerateBodyFromArgumentsValues
            // replaces.
            templates.AddRange(arguments.Select(argument => "{" + argument.Name + "} - " + Strings.NotificationSMSArgumentValueTemplate + " '" + argument.Name + "'"));

            return templates;
        }
        #endregion

        /// <summary>
        /// Returns notification priority accordingly to its <see cref="IAlarmCondition"/> active <see cref="IAlarmSubCondition"/>.
        /// </summary>
        /// <param name="alarmCondition">Condition to get priority from.</param>
        /// <returns>Priority value.</returns>
        public static int GetNotificationPriority(IAlarmCondition alarmCondition)
        {
            // Lower numbers mean higher priority. 2 is the default when there is no condition or
            // no active sub-condition.
            int priority = 2;

            if (alarmCondition != null && alarmCondition.ActiveSubCondition != null)
            {
                // Severity below 400 gives 1 and above 700 gives 0; 400 through 700 keep 2. For
                // example, 300 gives 1, 500 gives 2 and 800 gives 0.
                if (alarmCondition.ActiveSubCondition.Severity < 400)
                {
                    priority = 1;
                }
                else if (alarmCondition.ActiveSubCondition.Severity > 700)
                {
                    priority = 0;
                }
            }

            return priority;
        }

        /// <summary>
        /// Returns valid (and checked) <see cref="Argument"/>s from <see cref="IArgumentHolder"/> (if any).
        /// </summary>
        /// <param name="notification">Argument holder to get valid arguments from.</param>
        /// <returns>Valid arguments.</returns>
        private static IEnumerable<Argument> GetValidArguments(IArgumentHolder notification)
        {
            // Only arguments bound through an AttributeBinder whose locator is valid for this
            // holder are kept. This is the only place that filter is defined, and both body
            // generation and the template list rely on it.
            return notification.ArgumentEngine.Arguments.Where(arg => (arg.ObjectBinder is AttributeBinder) && arg.ObjectBinder.Locator.CheckValid(notification));
        }
    }
}
