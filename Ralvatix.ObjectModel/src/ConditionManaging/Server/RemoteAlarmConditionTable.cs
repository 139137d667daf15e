/*
 * Writes and reads the binary exchange of alarm condition data between a client-side object tree
 * and the server. The static Format methods walk the non-folder RemoteTaggedObjectTreeNode entries
 * of the tree, let each node write its own record, and close the stream with an empty Guid.
 * ParseGetAnswer reads node records back until that same empty Guid. Each node's table writes the
 * enabled state of changed conditions for a set query and fills itself from the server's condition
 * lists on a get answer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using static Ralvatix.ObjectModel.ProjectManaging.RemoteProjectItem;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
	internal sealed class RemoteAlarmConditionTable : AlarmConditionTable
	{
		public RemoteAlarmConditionTable(RemoteTaggedObjectTreeNode owner)
			: base(owner)
		{
			m_owner = owner;
		}

		public static bool FormatSetQuery(ObjectTree tree, BinaryWriter writer)
		{
			bool valueChanged = false;
			// The set query starts with exchange version 3, the highest version ParseGetAnswer
			// accepts.
			writer.Write(3);
			foreach (System.Collections.DictionaryEntry childEntry in tree.NodeMap)
			{
				RemoteTaggedObjectTreeNode childNode = childEntry.Value as RemoteTaggedObjectTreeNode;

				if ((childNode != null) && !childNode.IsFolder && childNode.FormatConditionsSetQuery(writer))
				{
					valueChanged = true;
				}
			}

			// Guid.Empty ends the node list, so the reader stops at the first empty id.
			StreamUtilities.Write(writer, Guid.Empty);
			return valueChanged;
		}

		/// <summary>
		/// Unlike the set query, no version number is written here; the answer read by
		/// ParseGetAnswer starts with one.
		/// </summary>
		public static bool FormatGetQuery(ObjectTree tree, BinaryWriter writer)
		{
			bool valueChanged = false;
			foreach (System.Collections.DictionaryEntry childEntry in tree.NodeMap)
			{
				RemoteTaggedObjectTreeNode childNode = childEntry.Value as RemoteTaggedObjectTreeNode;

				if ((childNode != null) && !childNode.IsFolder && childNode.FormatConditionsGetQuery(writer))
				{
					valueChanged = true;
				}
			}

			StreamUtilities.Write(writer, Guid.Empty);
			return valueChanged;
		}

		public static DateTime ParseGetAnswer(ObjectTree tree, BinaryReader reader)
		{
			int exchangeVersion = reader.ReadInt32();
			// Versions above 3 are rejected; lower ones are handed on to each node's parser.
			if (exchangeVersion > 3)
			{
				throw new ObjectModelServerException(string.Format(CultureInfo.CurrentUICulture, Strings.ErrorInvalidAttributeValueExchangeVersion,
				                                                    exchangeVersion, 3));
			}

			DateTime lastUpdateTime = StreamUtilities.ReadDateTime(reader);
			while (true)
			{
				Guid id = StreamUtilities.ReadGuid(reader);
				if (id == Guid.Empty)
				{
					break;
				}

				// Ids missing from the tree, non-remote nodes and folders are not parsed.
				RemoteTaggedObjectTreeNode node = tree.NodeMap[id] as RemoteTaggedObjectTreeNode;
				if (node != null)
				{
					if (!node.IsFolder)
					{
						node.ParseConditionsGetAnswer(exchangeVersion, reader);
					}
				}
			}

			return lastUpdateTime;
		}

		#region Overrides

		private readonly RemoteTaggedObjectTreeNode m_owner;

		/// <summary>
		/// Writes this node's record: its id, then a tag name, condition name and enabled flag for
		/// each condition changed since the last query, then two empty strings as terminator. An
		/// empty index writes nothing and returns false, so the node does not appear in the query.
		/// </summary>
		internal bool InternalFormatSetQuery(BinaryWriter writer)
		{
			bool valueChanged = false;
			lock (this)
			{
				if (Index.Count== 0)
				{
					return false;
				}

				StreamUtilities.Write(writer, m_owner.Id);
				foreach (KeyValuePair<StringPair, int> valueEntry in Index)
				{
					// QueryConditionChangedAndReset clears the change flag, so each change is sent
					// once.
					if (QueryConditionChangedAndReset(valueEntry.Value))
					{
						valueChanged = true;

						writer.Write(valueEntry.Key.First);
						writer.Write(valueEntry.Key.Second);

						IAlarmCondition alarmCondition = GetCondition(valueEntry.Key.First, valueEntry.Key.Second);
						writer.Write(alarmCondition.Enabled);
					}
				}
			}

			// Written even when no condition changed, so a node with entries always sends its id
			// and this terminator.
			writer.Write(string.Empty);  // TagName
			writer.Write(string.Empty);  // Condition

			return valueChanged;
		}

		internal bool InternalFormatGetQuery(BinaryWriter writer)
		{
			// Writes nothing and always reports true.
			return true;
		}

		internal void InternalParseGetAnswer(int version, BinaryReader reader)
		{
			// The answer lists tag names, each followed by a count and its conditions.
			int valueCount = reader.ReadInt32();
			for (int i = 0; i < valueCount; ++i)
			{
				string tagName = reader.ReadString();
				int conditionCount = reader.ReadInt32();
				for (int j = 0; j < conditionCount; ++j)
				{
					ClientAlarmCondition alarmCondition = ClientAlarmCondition.Read(reader);

					alarmCondition.TagName = tagName;
					alarmCondition.OwnerTreeNode = m_owner;

					// A condition already present is updated in place; when SetCondition finds no
					// matching entry, a new one is added for that tag and name.
					if (!SetCondition(false, tagName, alarmCondition.Name, alarmCondition))
					{
						AddConditionEntry(tagName, alarmCondition.Name, alarmCondition);
					}
				}
			}
		}

		#endregion
	}
}
