/*
 * Converts an alarm condition's fields into values for a grid column of a given type, and maps
 * column names back to column types. GetStringValue gives formatted text and GetObjectValue gives
 * raw values. TryGetAlarmFiledsType gives each column's value type, and all three cover the same
 * set of column cases. Time fields are converted to local time in both value methods.
 * TryGetColumnType matches enum names, while TryGetColumnTypeL matches localized display names.
 * TryGetAlarmFiledsType relies on TryGetColumnTypeL to resolve a display name before choosing a
 * type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
	/// <summary>
	/// Turns alarm fields into display text or raw values for each column type, and maps column
	/// names back to types.
	/// </summary>
	public static class ActiveAlarmColumnTypeHelper
	{
		#region Public Methods

		public static string GetStringValue(this IAlarmCondition alarm, ActiveAlarmColumnType columnType)
		{
			// Passing a null format makes every column return its plain text, with no
			// string.Format call.
			return GetStringValue(alarm, columnType, null);
		}

		/// <summary>
		/// Times are shown in local time. When formatString is given, the value is passed as
		/// argument {0}. Null text fields become empty strings.
		/// </summary>
		public static string GetStringValue(this IAlarmCondition alarm, ActiveAlarmColumnType columnType, string formatString)
		{
			// The alarm is checked before the switch, so every column case can read its members
			// directly.
			Constraints.ParameterNotNull(alarm, "alarm");

			switch (columnType)
			{
				case ActiveAlarmColumnType.ConditionName:
					return GetTextValue(alarm.Name, formatString);
				case ActiveAlarmColumnType.Active:
					// The Yes and No texts come from localized resources, so this column's text
					// depends on the UI culture.
					string active = alarm.Active ? Resources.Strings.Yes : Resources.Strings.No;
					return GetTextValue(active, formatString);
				case ActiveAlarmColumnType.Quality:
					// Quality text is built by the event column helper, so alarm and event columns
					// show quality the same way.
					string quality = EventColumnTypeHelper.GetQualityAsString(alarm.Quality);
					return GetTextValue(quality, formatString);
				case ActiveAlarmColumnType.Acked:
					string acked = alarm.Acked ? Resources.Strings.Yes : Resources.Strings.No;
					return GetTextValue(acked, formatString);
				case ActiveAlarmColumnType.LastAckTime:
					// Time columns format the DateTime itself rather than a string, so a format
					// such as "{0:HH:mm}" turns a local time of 14:05 into "14:05". Without a
					// format, the current culture's default date and time pattern is used.
					return string.IsNullOrEmpty(formatString) ? alarm.LastAckTime.ToLocalTime().ToString() : string.Format(formatString, alarm.LastAckTime.ToLocalTime());
				case ActiveAlarmColumnType.SubCondLastActive:
					return string.IsNullOrEmpty(formatString) ? alarm.SubCondLastActive.ToLocalTime().ToString() : string.Format(formatString, alarm.SubCondLastActive.ToLocalTime());
				case ActiveAlarmColumnType.CondLastActive:
					return string.IsNullOrEmpty(formatString) ? alarm.CondLastActive.ToLocalTime().ToString() : string.Format(formatString, alarm.CondLastActive.ToLocalTime());
				case ActiveAlarmColumnType.LastInactive:
					return string.IsNullOrEmpty(formatString) ? alarm.LastInactive.ToLocalTime().ToString() : string.Format(formatString, alarm.LastInactive.ToLocalTime());
				case ActiveAlarmColumnType.AcknowledgerId:
					// A null acknowledger becomes empty text, so with the format "By {0}" the
					// result is "By ".
					string acknowledgerId = alarm.AcknowledgerID ?? string.Empty;
					return GetTextValue(acknowledgerId, formatString);
				case ActiveAlarmColumnType.Comment:
					string comment = alarm.Comment ?? string.Empty;
					return GetTextValue(comment, formatString);
				case ActiveAlarmColumnType.SubConditionName:
					if (alarm.ActiveSubCondition != null)
					{
						return GetTextValue(alarm.ActiveSubCondition.Name, formatString);
					}
					// With no active subcondition, the subcondition columns show empty text.
					return string.Empty;
				case ActiveAlarmColumnType.SubConditionSeverity:
					if (alarm.ActiveSubCondition == null)
					{
						return string.Empty;
					}
					// Severity is turned into text before formatting, so a numeric specifier such
					// as "{0:D4}" has no effect on it.
					string val = alarm.ActiveSubCondition.Severity.ToString();
					return GetTextValue(val, formatString);
				case ActiveAlarmColumnType.SubConditionDefinition:
					if (alarm.ActiveSubCondition != null)
					{
						return GetTextValue(alarm.ActiveSubCondition.Definition, formatString);
					}
					return string.Empty;
				case ActiveAlarmColumnType.SubConditionDescription:
					if (alarm.ActiveSubCondition != null)
					{
						return GetTextValue(alarm.ActiveSubCondition.Description, formatString);
					}
					return string.Empty;
				case ActiveAlarmColumnType.Message:
					string message = alarm.Message ?? string.Empty;
					return GetTextValue(message, formatString);
				case ActiveAlarmColumnType.EventGroup:
					if (alarm.ActiveSubCondition != null)
					{
						// The group name is read through the active subcondition, so it is empty
						// whenever no subcondition is active.
						return GetTextValue(alarm.ActiveSubCondition.GetGroupName(), formatString);
					}
					return string.Empty;
				default:
					// A new column type must be added to this switch, GetObjectValue and
					// TryGetAlarmFiledsType, or it throws here.
					throw new ArgumentOutOfRangeException("columnType");
			}
		}

		/// <summary>
		/// Raw values are returned for sorting and filtering. Unlike GetStringValue, null text
		/// fields stay null here.
		/// </summary>
		public static object GetObjectValue(this IAlarmCondition alarm, ActiveAlarmColumnType columnType)
		{
			Constraints.ParameterNotNull(alarm, "alarm");
			switch (columnType)
			{
				case ActiveAlarmColumnType.ConditionName:
					// Values are returned boxed in their own types, so sorting compares booleans,
					// numbers and times by value rather than by text.
					return alarm.Name;
				case ActiveAlarmColumnType.Active:
					return alarm.Active;
				case ActiveAlarmColumnType.Quality:
					return alarm.Quality;
				case ActiveAlarmColumnType.Acked:
					return alarm.Acked;
				case ActiveAlarmColumnType.LastAckTime:
					// Times are local here as in GetStringValue, so a raw value matches the text
					// shown in the same column.
					return alarm.LastAckTime.ToLocalTime();
				case ActiveAlarmColumnType.SubCondLastActive:
					return alarm.SubCondLastActive.ToLocalTime();
				case ActiveAlarmColumnType.CondLastActive:
					return alarm.CondLastActive.ToLocalTime();
				case ActiveAlarmColumnType.LastInactive:
					return alarm.LastInactive.ToLocalTime();
				case ActiveAlarmColumnType.AcknowledgerId:
					return alarm.AcknowledgerID;
				case ActiveAlarmColumnType.Comment:
					return alarm.Comment;
				case ActiveAlarmColumnType.Message:
					return alarm.Message;
				case ActiveAlarmColumnType.SubConditionName:
					if (alarm.ActiveSubCondition != null)
					{
						return alarm.ActiveSubCondition.Name;
					}
					// Subcondition text columns give an empty string, not null, when no
					// subcondition is active, even though other text fields may return null.
					return string.Empty;
				case ActiveAlarmColumnType.SubConditionSeverity:
					// -1 stands for no active subcondition, so the result stays an int.
					return alarm.ActiveSubCondition == null ? -1 : alarm.ActiveSubCondition.Severity;
				case ActiveAlarmColumnType.SubConditionDefinition:
					if (alarm.ActiveSubCondition != null)
					{
						return alarm.ActiveSubCondition.Definition;
					}
					return string.Empty;
				case ActiveAlarmColumnType.SubConditionDescription:
					if (alarm.ActiveSubCondition != null)
					{
						return alarm.ActiveSubCondition.Description;
					}
					return string.Empty;
				case ActiveAlarmColumnType.EventGroup:
					if (alarm.ActiveSubCondition != null)
					{
						return alarm.ActiveSubCondition.GetGroupName();
					}
					return string.Empty;
				default:
					throw new ArgumentOutOfRangeException("columnType");
			}
		}

        #endregion

        #region Private Methods

        private static string GetTextValue(string textValue, string formatString)
        {
            // With no format the text is returned unchanged. Otherwise it fills {0}, so "Name:
            // {0}" with "Pump1" gives "Name: Pump1".
            return string.IsNullOrEmpty(formatString) ? textValue : string.Format(formatString, textValue);
        }

        #endregion

        #region Public Methods

        public static string GetDisplayName(this ActiveAlarmColumnType columnType)
		{
			// TryGetColumnTypeL compares names against this text, so both must resolve display
			// names the same way.
			return TypeUtilities.GetEnumValueDisplayName(columnType, typeof(ActiveAlarmColumnType));
		}

		/// <summary>
		/// Swaps spaces for underscores, so for example "Last Ack Time" becomes "Last_Ack_Time";
		/// GetLocalizeColumnName reverses this.
		/// </summary>
		public static string GetCLSColumnName(this string localizeName)
		{
			return localizeName.Replace(' ', '_');
		}

		public static string GetLocalizeColumnName(this string CLSColumnName)
		{
			// Every underscore becomes a space, so "Sub_Cond" gives "Sub Cond". A round trip
			// through GetCLSColumnName restores the original only for names that had no
			// underscores.
			return CLSColumnName.Replace('_', ' ');
		}

		/// <summary>
		/// Case-insensitive parse of an enum member name. When it fails, columnType is set to
		/// Active but must not be used.
		/// </summary>
		public static bool TryGetColumnType(string name, out ActiveAlarmColumnType columnType)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			try
			{
				// Matching ignores case, so "acked" gives Acked. A name that is not a member makes
				// Enum.Parse throw ArgumentException, which is caught below.
				columnType = (ActiveAlarmColumnType)Enum.Parse(typeof(ActiveAlarmColumnType), name, true);
				return true;
			}
			catch (ArgumentException)
			{
				columnType = ActiveAlarmColumnType.Active;
				return false;
			}
		}

		/// <summary>
		/// Matches the localized display name exactly, including case, unlike TryGetColumnType.
		/// </summary>
		public static bool TryGetColumnTypeL(this string name, out ActiveAlarmColumnType columnType)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			// Members are scanned in declaration order and the first match is returned, so if two
			// members shared a display name, the later one could never be found.
			foreach (ActiveAlarmColumnType colType in Enum.GetValues(typeof(ActiveAlarmColumnType)))
			{
				if (GetDisplayName(colType) == name)
				{
					columnType = colType;
					return true;
				}
			}
			columnType = ActiveAlarmColumnType.Active;
			return false;
		}

		/// <summary>
		/// Takes a display name, not an enum name, and gives the value type used for the column.
		/// </summary>
		public static bool TryGetAlarmFiledsType(this string name, out Type type)
		{
			// The type is cleared first so that it is null whenever false is returned.
			type = null;
			ActiveAlarmColumnType columnType;
			// For example, the display name of SubConditionSeverity resolves here and then yields
			// typeof(int) below.
			if (!TryGetColumnTypeL(name, out columnType))
			{
				return false;
			}

			switch (columnType)
			{
				case ActiveAlarmColumnType.ConditionName:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.Active:
					type = typeof(bool);
					break;
				case ActiveAlarmColumnType.Quality:
					type = typeof(int);
					break;
				case ActiveAlarmColumnType.Acked:
					type = typeof(bool);
					break;
				case ActiveAlarmColumnType.LastAckTime:
					type = typeof(DateTime);
					break;
				case ActiveAlarmColumnType.SubCondLastActive:
					type = typeof(DateTime);
					break;
				case ActiveAlarmColumnType.CondLastActive:
					type = typeof(DateTime);
					break;
				case ActiveAlarmColumnType.LastInactive:
					type = typeof(DateTime);
					break;
				case ActiveAlarmColumnType.AcknowledgerId:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.Comment:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.SubConditionName:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.SubConditionSeverity:
					type = typeof(int);
					break;
				case ActiveAlarmColumnType.SubConditionDefinition:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.SubConditionDescription:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.Message:
					type = typeof(string);
					break;
				case ActiveAlarmColumnType.EventGroup:
					type = typeof(string);
					break;
				default:
					// TryGetColumnTypeL only yields declared members, so this is reached only for
					// a member that has no case in this switch.
					throw new ArgumentOutOfRangeException("name");
			}
			return true;
		}
		#endregion

	}
}
