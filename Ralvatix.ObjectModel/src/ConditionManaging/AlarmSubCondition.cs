/*
 * Builds alarm sub-condition instances from a sub-condition type. It resolves severity, category,
 * group and message text against the alarm manager's dictionaries, and fills message arguments
 * from tag values on an owner tree node. Create takes one of two paths: when the type's
 * description points at a dictionary event, that event supplies the message, severity, category
 * and group; otherwise the type's own description, severity and category are used. The private
 * constructor receives the resolved values, and the group name is attached afterwards through
 * SetGroupName. After construction only Enabled and GroupId can change, and only Enabled changes
 * raise EnabledChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
	/// <summary>
	/// Represents events and alarms acts through condition alarm type.   
	/// </summary>
	[Serializable]
	internal sealed class AlarmSubCondition : IAlarmSubCondition, ICloneable
	{
		#region Fields

		/// <summary>
		/// Shared with clones, because Clone copies members shallowly.
		/// </summary>
		private readonly AlarmSubConditionType m_subConditionType;
		private bool m_enabled;
		private string m_groupName;
		private int m_groupId;
		#endregion

		#region Static Methods

		/// <summary>
		/// Same as the full overload with enabled set to true.
		/// </summary>
		public static AlarmSubCondition Create(AlarmSubConditionType subConditionType, IAlarmManager manager, ObjectTreeNode ownerTreeNode, string tagName)
		{
			return Create(subConditionType, manager, true, ownerTreeNode, tagName);
		}

		/// <summary>
		/// Returns null, after logging an error, when the description refers to a dictionary event
		/// that the events dictionary lacks, so callers must handle a null result.
		/// </summary>
		public static AlarmSubCondition Create(AlarmSubConditionType subConditionType, IAlarmManager manager, bool enabled, ObjectTreeNode ownerTreeNode, string tagName)
		{
			Constraints.CheckNotNull(subConditionType, "subConditionType ");
			Constraints.CheckNotNull(manager, "manager ");
			if (subConditionType.Description.DictionaryId != -1)
			{
				var evt = manager.EventsDictionary.GetEvent(subConditionType.Description.DictionaryId);
				if (evt == null)
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.DictinaryEventNotFound, subConditionType.Description.DictionaryId));
					return null;
				}

				// Argument values become positional format arguments in the dictionary's
				// enumeration order, so the first argument fills {0}, the second {1}, and so on.
				var arguments = GetArgsValues(subConditionType.Description.Arguments, ownerTreeNode, tagName);
				var arr = new List<string>(arguments.Values).ToArray();
				string message;
				// The success flag is ignored; on a format error the message is the empty string.
				GetFormatedMessage(evt.Message, arr, out message);
				var sc = new AlarmSubCondition(subConditionType, GetSeverity(manager, evt.Severity), message, GetEventCategory(manager, evt.Type), enabled, evt.Group);
				var gName = GetEventGroupName(manager, evt.Group);
				sc.SetGroupName(gName);
				return sc;
			}

			// Without a dictionary event, placeholders are named: each {argName} in the
			// description is replaced by that argument's value. For example, "Level {Max} high"
			// with Max read as "80" becomes "Level 80 high".
			Dictionary<string, string> args = GetArgsValues(subConditionType.Description.Arguments, ownerTreeNode, tagName);

			string descr = subConditionType.Description.Description;
			foreach (KeyValuePair<string, string> keyValue in args)
			{
				descr = descr.Replace("{" + keyValue.Key + "}", keyValue.Value);
			}

			string message1 = descr;
			// Group defaults to 0 and becomes the key of the first event group whose EventType
			// equals 4, in the groups dictionary's enumeration order.
			int group = 0;
			foreach (var keyValue in manager.GroupsDictionary.EventGroups)
			{
				if (keyValue.Value.EventType == 4)
				{
					group = keyValue.Key;
					break;
				}
			}

			var sc1 = new AlarmSubCondition(subConditionType, GetSeverity(manager, subConditionType.Severity), message1, GetEventCategory(manager, subConditionType.EventCategory), enabled, group);
			var gName1 = GetEventGroupName(manager, group);
			sc1.SetGroupName(gName1);
			return sc1;
		}

		private void SetGroupName(string groupName)
		{
			m_groupName = groupName;
		}


		/// <summary>
		/// Wraps StringUtilities.Format so that a FormatException is logged and turned into an
		/// empty string and a false result instead of propagating.
		/// </summary>
		static bool GetFormatedMessage(string message, string[] objects, out string outMessage)
		{
			try
			{
				outMessage = StringUtilities.Format(message, objects);
			}
			catch (FormatException)
			{
				AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.FormatMessageError, message));
				outMessage = string.Empty;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads each named argument from the owner node's data access for the given tag and
		/// returns the values as strings. The node reached through ObjectModelBrowser must
		/// implement ITaggedObjectTreeNode, or the cast throws. When an argument name is repeated,
		/// the first value is kept.
		/// </summary>
		private static Dictionary<string, string> GetArgsValues(IEnumerable<string> arguments, ObjectTreeNode ownerTreeNode, string tagName)
		{
			var browser = new ObjectModelBrowser(ownerTreeNode);
			var taggedNode = (ITaggedObjectTreeNode)browser.Node;
			var dict = new Dictionary<string, string>();
			foreach (string argName in arguments)
			{
				string value = taggedNode.DataAccess.GetValue(tagName, argName).AsString;
				if (!dict.ContainsKey(argName))
				{
					dict.Add(argName, value);
				}
			}
			return dict;
		}


		/// <summary>
		/// Resolves a category id to its type name; an unknown id is logged and falls back to the
		/// default category name.
		/// </summary>
		private static string GetEventCategory(IAlarmManager manager, int categoryId)
		{
			var evtType = manager.TypesDictionary.GetType(categoryId);
			if (evtType == null)
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.DictinaryEventTypeNotFound, categoryId));
				return SubConditionEventCategory.Default.Name;
			}
			return evtType.Name;
		}

		/// <summary>
		/// An unknown severity id is logged and yields 1000.
		/// </summary>
		private static int GetSeverity(IAlarmManager manager, int severityId)
		{
			IEventSeverity severity = manager.SeverityDictionary.GetSeverity(severityId);
			if (severity == null)
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.DictinarySeverityNotFound, severityId));
				return 1000;
			}
			return severity.SeverityLevel;
		}

		/// <summary>
		/// Tries sources in order: a dictionary id other than -1, then an explicit Value of 1 or
		/// more, then a dictionary entry whose Name matches, and finally 1000. For example,
		/// DictionaryId -1, Value 0 and Name "High" looks up "High" by name.
		/// </summary>
		private static int GetSeverity(IAlarmManager manager, SubConditionSeverity severity)
		{
			if (severity.DictionaryId != -1)
			{
				return GetSeverity(manager, severity.DictionaryId);
			}

			if (severity.Value >= 1)
			{
				return severity.Value;
			}

			IEventSeverity sev = GetSeverityFromDictionary(manager, severity.Name);

			if (sev != null)
			{
				return sev.SeverityLevel;
			}

			return 1000;
		}

		/// <summary>
		/// Returns the first severity whose name matches exactly (ordinal, case-sensitive
		/// comparison), or null when none does.
		/// </summary>
		private static IEventSeverity GetSeverityFromDictionary(IAlarmManager manager, string name)
		{
			foreach (IEventSeverity severity in manager.SeverityDictionary.Severites.Values)
			{
				if (severity.Name == name)
				{
					return severity;
				}
			}
			return null;
		}

		/// <summary>
		/// A DictionaryId of -1 means the category's own Name is used without any dictionary
		/// lookup.
		/// </summary>
		private static string GetEventCategory(IAlarmManager manager, SubConditionEventCategory eventCategory)
		{
			if (eventCategory.DictionaryId == -1)
			{
				return eventCategory.Name;
			}
			return GetEventCategory(manager, eventCategory.DictionaryId);
		}

		/// <summary>
		/// A missing group is logged, and the default category name, not a group name, is returned.
		/// </summary>
		private static string GetEventGroupName(IAlarmManager manager, int groupId)
		{
			var evtGroup = manager.GroupsDictionary.GetEventGroup(groupId);
			if (evtGroup == null)
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.DictinaryEventGroupNotFound, groupId));
				return SubConditionEventCategory.Default.Name;
			}
			return evtGroup.Name;
		}
		#endregion

		#region Properties

		public event EventHandler EnabledChanged;

		/// <summary>
		/// Gets the Name of subcondition.
		/// </summary>
		public string Name
		{
			get { return m_subConditionType.Name; }
		}

		public string Definition
		{
			get
			{
				return m_subConditionType.Definition;
			}
		}

		/// <summary>
		/// Gets Severity of subcondition.
		/// </summary>
		public int Severity { get; private set; }

		/// <summary>
		/// Gets the generated description text.
		/// </summary>
		public string Description { get; private set; }

		public string EventCategory { get; private set; }

		/// <summary>
		/// Gets or sets value indicating whether sub condition is enabled.
		/// </summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				// Setting the same value is a no-op, so EnabledChanged fires only on a real
				// change.
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				OnEnabledChanged();
			}
		}

		/// <summary>
		/// Gets or sets groupId of sub condition.
		/// </summary>
		public int GroupId
		{
			get { return m_groupId; }
			set
			{
				if (m_groupId == value)
				{
					return;
				}
				m_groupId = value;
			}
		}

		/// <summary>
		/// Gets the group name.
		/// </summary>
		/// <returns>Name of this group.</returns>
		public string GetGroupName()
		{
			return m_groupName;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmSubCondition"/> class.
		/// </summary>
		/// <param name="subConditionType">Type of the sub condition.</param>
		/// <param name="groupId">GroupId of subcondition.</param>
		/// <param name="description">Description of Event.</param>
		/// <param name="enabled">Sets whether subcondition will be enabled.</param>
		private AlarmSubCondition(AlarmSubConditionType subConditionType, int severity, string description, string category, bool enabled, int groupId)
		{
			Constraints.CheckNotNull(subConditionType, "subConditionType");
			Constraints.CheckNotNull(severity, "severity");
			Constraints.CheckNotNullOrEmpty(description, "description");
			Constraints.CheckNotNullOrEmpty(category, "category");
			Constraints.CheckNotNull(enabled, "enabled");
			Constraints.CheckNotNull(groupId, "groupId");
			m_subConditionType = subConditionType;
			Severity = severity;
			Description = description;
			EventCategory = category;
			m_enabled = enabled;
			m_groupId = groupId;
		}

		private void OnEnabledChanged()
		{
			// Copying the delegate to a local keeps an unsubscribe between the check and the call
			// from causing a null invocation.
			EventHandler handler = EnabledChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// MemberwiseClone copies fields shallowly, including the EnabledChanged delegate, so
			// the clone shares both the sub-condition type and the original's subscribers.
			var clone = (AlarmSubCondition)MemberwiseClone();
			clone.Description = Description;
			return clone;
		}

		#endregion
	}
}
