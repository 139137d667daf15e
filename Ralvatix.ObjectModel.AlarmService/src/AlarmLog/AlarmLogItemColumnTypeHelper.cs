/*
 * Turns an alarm log item into display text or a raw value for a chosen column, and maps column
 * names back to column types. The string and object getters switch on the same ten column types.
 * Where a name is wanted, they resolve category and group ids through the alarm manager's type and
 * group dictionaries, and an unhandled column type throws ArgumentOutOfRangeException. Name lookup
 * works two ways: by enum name ignoring case, or by the localized display name, which also decides
 * the .NET type a column holds. Private helpers resolve severities and categories from
 * sub-condition descriptors, falling back to dictionary lookups by id or name.
 */
namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    using System;
    using System.Globalization;
    using Ralvatix.Tools.Alarms;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.ObjectModel.ConditionManaging;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.AlarmService.Resources;
    using Ralvatix.ObjectModel.AlarmServiceInterfaces;

    /// <summary>
    /// Вспомогательные методы для типов столбцов журнала аварий.
    /// </summary>
    public static class AlarmLogItemColumnTypeHelper
    {
        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="columnType">Type of the column.</param>
        /// <param name="alarmManager">The alarmManager.</param>
        /// <returns>Возвращает строковое представление значения в виде System.String.</returns>
        public static string GetStringValue(this IAlarmLogItem alarm, AlarmLogItemColumnType columnType, IAlarmManager alarmManager)
        {
            // Passes a null format, so every column comes back in its default text form.
            return GetStringValue(alarm, columnType, null, alarmManager);
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="columnType">Type of the column.</param>
        /// <param name="formatString">The format string.</param>
        /// <param name="alarmManager">The alarmManager.</param>
        /// <returns>Возвращает строковое представление значения в виде System.String.</returns>
        public static string GetStringValue(this IAlarmLogItem alarm, AlarmLogItemColumnType columnType, string formatString, IAlarmManager alarmManager)
        {
            Constraints.ParameterNotNull(alarm, "alarm");

            // Text columns go through GetTextValue, so a non-empty format wraps the value as
            // composite argument {0}; the two time columns instead treat the format as a DateTime
            // format string.
            switch (columnType)
            {
                case AlarmLogItemColumnType.Acked:
                    // Boolean columns become the localized yes/no resource strings before any
                    // format is applied.
                    return GetTextValue(alarm.Acked ? Strings.Yes : Strings.No, formatString);
                case AlarmLogItemColumnType.AcknowledgerId:
                    // A null id becomes an empty string, so the result is never null and
                    // string.Format gets a value.
                    return GetTextValue(alarm.AcknowledgerId ?? string.Empty, formatString);
                case AlarmLogItemColumnType.Active:
                    return GetTextValue(alarm.Active ? Strings.Yes : Strings.No, formatString);
                case AlarmLogItemColumnType.Category:
                    // Category holds a type id and is shown by the type's name; an id the
                    // dictionary does not resolve yields an empty string, and the format is not
                    // applied to it.
                    var eventType = alarmManager.TypesDictionary.GetType(alarm.Category);
                    if (eventType != null)
                        return GetTextValue(eventType.Name, formatString);
                    else
                        return string.Empty;
                case AlarmLogItemColumnType.Comment:
                    return GetTextValue(alarm.Comment ?? string.Empty, formatString);
                case AlarmLogItemColumnType.EventGroup:
                    // Same rule as Category: the group id is shown by the group's name, or as an
                    // empty string when the dictionary has no such group.
                    var group = alarmManager.GroupsDictionary.GetEventGroup(alarm.GroupId);
                    if (group != null)
                        return GetTextValue(group.Name, formatString);
                    else
                        return string.Empty;
                case AlarmLogItemColumnType.LastAckTime:
                    // DateTime.MinValue is treated as no acknowledgement, so the cell is empty
                    // rather than showing a year-one date.
                    if (alarm.LastAckTime != DateTime.MinValue)
                    {
                        // The time is converted to local time; with no format it is written
                        // day-first down to milliseconds, otherwise the caller's string is used as
                        // a DateTime format, not a composite one.
                        if (string.IsNullOrEmpty(formatString))
                            return alarm.LastAckTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                        else
                            return alarm.LastAckTime.ToLocalTime().ToString(formatString);
                    }
                    else
                        return string.Empty;
                case AlarmLogItemColumnType.LastChangingTime:
                    // Unlike LastAckTime, DateTime.MinValue gets no special case here and is
                    // formatted like any other time.
                    if (string.IsNullOrEmpty(formatString))
                        return alarm.LastChangingTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                    else
                        return alarm.LastChangingTime.ToLocalTime().ToString(formatString);
                case AlarmLogItemColumnType.Message:
                    return GetTextValue(alarm.Message ?? string.Empty, formatString);
                case AlarmLogItemColumnType.SourceId:
                    return GetTextValue(alarm.SourceId ?? string.Empty, formatString);
                default:
                    // A column type added to the enum must also be handled here, or this throws
                    // for it.
                    throw new ArgumentOutOfRangeException("columnType");
            }
        }

        /// <summary>
        /// Gets the object value.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="columnType">Type of the column.</param>
        /// <returns>Возвращает значение в виде System.Object.</returns>
        public static object GetObjectValue(this IAlarmLogItem alarm, AlarmLogItemColumnType columnType, IAlarmManager manager)
        {
            Constraints.ParameterNotNull(alarm, "alarm");
            // Unlike the overload without a manager, this one requires the manager, because
            // Category and EventGroup are resolved to names.
            Constraints.ParameterNotNull(manager, "manager");

            // Returns typed values, with bools and DateTimes kept as they are, while Category and
            // EventGroup become the strings produced by GetEventCategoryAsString and
            // GetGroupAsString.
            switch (columnType)
            {
                case AlarmLogItemColumnType.Acked:
                    return alarm.Acked;
                case AlarmLogItemColumnType.AcknowledgerId:
                    return alarm.AcknowledgerId;
                case AlarmLogItemColumnType.Active:
                    return alarm.Active;
                case AlarmLogItemColumnType.Category:
                    return alarm.GetEventCategoryAsString(manager.TypesDictionary);
                case AlarmLogItemColumnType.Comment:
                    return alarm.Comment;
                case AlarmLogItemColumnType.EventGroup:
                    return alarm.GetGroupAsString(manager.GroupsDictionary);
                case AlarmLogItemColumnType.LastAckTime:
                    // LastAckTime is returned even when it is DateTime.MinValue, converted to
                    // local time.
                    return alarm.LastAckTime.ToLocalTime();
                case AlarmLogItemColumnType.LastChangingTime:
                    return alarm.LastChangingTime.ToLocalTime();
                case AlarmLogItemColumnType.Message:
                    return alarm.Message;
                case AlarmLogItemColumnType.SourceId:
                    return alarm.SourceId;
                default:
                    throw new ArgumentOutOfRangeException("columnType");
            }
        }

        /// <summary>
        /// Gets the object value.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="columnType">Type of the column.</param>
        /// <returns>Возвращает значение в виде System.Object.</returns>
        public static object GetObjectValue(this IAlarmLogItem alarm, AlarmLogItemColumnType columnType)
        {
            Constraints.ParameterNotNull(alarm, "alarm");

            // With no manager available, Category and EventGroup are returned as their raw ids
            // instead of names.
            switch (columnType)
            {
                case AlarmLogItemColumnType.Acked:
                    return alarm.Acked;
                case AlarmLogItemColumnType.AcknowledgerId:
                    return alarm.AcknowledgerId;
                case AlarmLogItemColumnType.Active:
                    return alarm.Active;
                case AlarmLogItemColumnType.Category:
                    return alarm.Category;
                case AlarmLogItemColumnType.Comment:
                    return alarm.Comment;
                case AlarmLogItemColumnType.EventGroup:
                    return alarm.GroupId;
                case AlarmLogItemColumnType.LastAckTime:
                    return alarm.LastAckTime.ToLocalTime();
                case AlarmLogItemColumnType.LastChangingTime:
                    return alarm.LastChangingTime.ToLocalTime();
                case AlarmLogItemColumnType.Message:
                    return alarm.Message;
                case AlarmLogItemColumnType.SourceId:
                    return alarm.SourceId;
                default:
                    throw new ArgumentOutOfRangeException("columnType");
            }
        }

        /// <summary>
        /// Gets the text value.
        /// </summary>
        /// <param name="textValue">The text value.</param>
        /// <param name="formatString">The format string.</param>
        /// <returns>Возвращает системное представление строкового значения.</returns>
        private static string GetTextValue(string textValue, string formatString)
        {
            // A null or empty format returns the text unchanged; otherwise the text is substituted
            // as {0}, so the format "[{0}]" with the text "abc" gives "[abc]".
            if (string.IsNullOrEmpty(formatString))
                return textValue;
            else
                return string.Format(formatString, textValue);
        }

        /// <summary>
        /// Возвращает отображааемое в заголовке столбца имя.
        /// </summary>
        /// <param name="columnType">Тип столбца.</param>
        public static string GetDisplayName(this AlarmLogItemColumnType columnType)
        {
            // The header name comes from the display-name metadata on the enum member, read
            // through TypeUtilities.
            return TypeUtilities.GetEnumValueDisplayName(columnType, typeof(AlarmLogItemColumnType));
        }

        public static string GetCLSColumnName(this string localizeName)
        {
            // Replaces every space with an underscore, so "Last ack" becomes "Last_ack";
            // GetLocalizeColumnName reverses this, so a name that already held underscores comes
            // back with spaces in their place.
            return localizeName.Replace(' ', '_');
        }
        public static string GetLocalizeColumnName(this string CLSColumnName)
        {
            return CLSColumnName.Replace('_', ' ');
        }

        /// <summary>
        /// Пытается определить тип столбца по его имени.
        /// </summary>
        /// <param name="name">Имя.</param>
        /// <param name="columnType">Тип столбца.</param>
        /// <returns><c>True</c> - тип определен, иначе <c>False</c>.</returns>
        public static bool TryGetColumnType(string name, out AlarmLogItemColumnType columnType)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");

            // Не реагируем на служебные столбцы.
            if (name.Equals("m_colStateImage") || name.Equals("Id"))
            {
                // An out value must be assigned on every path; LastChangingTime is assigned here
                // and on the other failure paths, and carries no meaning when false is returned.
                columnType = AlarmLogItemColumnType.LastChangingTime;
                return false;
            }

            try
            {
                // Matches enum member names ignoring case; Enum.Parse also accepts numeric
                // strings, so a digit string is converted to the enum by its value.
                columnType = (AlarmLogItemColumnType)Enum.Parse(typeof(AlarmLogItemColumnType), name, true);
                return true;
            }
            catch (ArgumentException)
            {
                // Enum.Parse reports an unknown name with ArgumentException, which is turned into
                // a false result.
                columnType = AlarmLogItemColumnType.LastChangingTime;
                return false;
            }
        }
        public static bool TryGetColumnTypeL(this string name, out AlarmLogItemColumnType columnType)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");

            // Compares the name with each member's localized display name using exact,
            // case-sensitive equality; Enum.GetValues lists members in value order and the first
            // match wins.
            var values = Enum.GetValues(typeof(AlarmLogItemColumnType));
            foreach (AlarmLogItemColumnType value in values)
            {
                var localName = value.GetDisplayName();
                if (localName == name)
                {
                    columnType = value;
                    return true;
                }
            }
            columnType = AlarmLogItemColumnType.LastChangingTime;

            return false;
        }
        public static bool TryGetAlarmLogItemFiledsType(this string name, out Type type)
        {
            type = null;

            // Only localized display names are recognised here, not enum member names.
            if (!TryGetColumnTypeL(name, out var columnType))
                return false;

            // The types mirror GetObjectValue with a manager: Category and EventGroup are strings
            // because they are resolved to names, and both time columns are DateTime.
            switch (columnType)
            {
                case AlarmLogItemColumnType.Acked:
                    type = typeof(bool);
                    break;
                case AlarmLogItemColumnType.AcknowledgerId:
                    type = typeof(string);
                    break;
                case AlarmLogItemColumnType.Active:
                    type = typeof(bool);
                    break;
                case AlarmLogItemColumnType.Category:
                    type = typeof(string);
                    break;
                case AlarmLogItemColumnType.Comment:
                    type = typeof(string);
                    break;
                case AlarmLogItemColumnType.EventGroup:
                    type = typeof(string);
                    break;
                case AlarmLogItemColumnType.LastAckTime:
                    type = typeof(DateTime);
                    break;
                case AlarmLogItemColumnType.LastChangingTime:
                    type = typeof(DateTime);
                    break;
                case AlarmLogItemColumnType.Message:
                    type = typeof(string);
                    break;
                case AlarmLogItemColumnType.SourceId:
                    type = typeof(string);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("columnType");
            }
            return true;
        }
        public static string GetEventCategoryAsString(this IAlarmLogItem alarm, ITypesDictionary typesDictionary)
        {
            // With no dictionary, the raw category value is returned as text instead of a name.
            if (typesDictionary == null)
                return alarm.Category.ToString();

            // An id the dictionary does not know gives an empty string rather than the raw id.
            var eventType = typesDictionary.GetType(alarm.Category);
            if (eventType != null)
                return eventType.Name;
            else
                return string.Empty;
        }

        public static string GetGroupAsString(this IAlarmLogItem alarm, IGroupsDictionary groupsDictionary)
        {
            // The group id is formatted with the invariant culture, so the text does not depend on
            // the current culture.
            if (groupsDictionary == null)
                return alarm.GroupId.ToString(CultureInfo.InvariantCulture);

            // An unknown group id gives an empty string, as in the Category case of
            // GetStringValue.
            var group = groupsDictionary.GetEventGroup(alarm.GroupId);
            if (group != null)
                return group.Name;
            else
                return string.Empty;
        }

        private static string GetEventCategory(IAlarmManager manager, int categoryId)
        {
            // Takes the name of the event type that the manager's types dictionary returns for the
            // id.
            return manager.TypesDictionary.GetType(categoryId).Name;
        }

        private static int GetSeverity(IAlarmManager manager, int severityId)
        {
            // Returns the severity level of the dictionary entry found for the id.
            return manager.SeverityDictionary.GetSeverity(severityId).SeverityLevel;
        }

        /// <summary>
        /// Resolution order: a DictionaryId other than -1 wins; otherwise a Value of 1 or more is
        /// used directly; otherwise the name is searched among dictionary severities; if none
        /// matches, 1000 is returned. For example, DictionaryId -1, Value 0 and an unknown name
        /// give 1000.
        /// </summary>
        private static int GetSeverity(IAlarmManager manager, SubConditionSeverity severity)
        {
            // Для дискретных аварий важность вычисляется из значения.
            //
            if (severity.DictionaryId != -1)
                return GetSeverity(manager, severity.DictionaryId);
            else if (severity.Value >= 1)
                return severity.Value;

            // Получаем важность из словаря по имени.
            //
            var severityObj = GetSeverityFromDictionary(manager, severity.Name);
            if (severityObj != null)
                return severityObj.SeverityLevel;

            // Возвращаем значение по умолчанию.
            //
            return 1000;
        }

        private static IEventSeverity GetSeverityFromDictionary(IAlarmManager manager, string name)
        {
            // Linear scan over all dictionary severities by exact, case-sensitive name; the first
            // match is returned.
            foreach (var severity in manager.SeverityDictionary.Severites.Values)
            {
                if (severity.Name == name)
                    return severity;
            }

            return null;
        }

        private static string GetEventCategory(IAlarmManager manager, SubConditionEventCategory eventCategory)
        {
            // A DictionaryId of -1 means the descriptor carries its own category name, so that
            // name is used without a dictionary lookup.
            if (eventCategory.DictionaryId == -1)
                return eventCategory.Name;
            else
                return GetEventCategory(manager, eventCategory.DictionaryId);
        }

        private static string GetEventGroupName(IAlarmManager manager, int groupId)
        {
            // Takes the name of the group that the manager's groups dictionary returns for the id.
            return manager.GroupsDictionary.GetEventGroup(groupId).Name;
        }

    }
}
