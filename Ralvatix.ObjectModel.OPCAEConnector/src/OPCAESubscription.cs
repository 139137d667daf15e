/*
 * Defines a serializable tagged object for an OPC AE subscription that holds a filter, a state,
 * and a map from event category to the event attributes to read. It round-trips through .NET
 * ISerializable and through a versioned custom serializer whose read order mirrors the write
 * order. Once attached to a project item it adds a single System tag descriptor with server and
 * error attributes. SetOPCItems rebuilds the OPC source tag descriptors and the filter's sources
 * and areas inside an undo transaction, and runtime objects are created as
 * OPCAESubscriptionRuntime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.OPCAEConnector.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.OPCAEConnector
{
	/// <summary>
	/// Attributes are keyed by event category id; each list entry carries an attribute id, name and
	/// data type.
	/// </summary>
	[Serializable]
	internal class OPCAESubscription : TaggedObject
	{
		#region Поля

		/// <summary>
		/// Written by Serialize right after the base data; the custom-deserializing constructor
		/// checks it with CheckVersion.
		/// </summary>
		private const int Version = 1;

		/// <summary>
		/// Keys shared by GetObjectData and the SerializationInfo constructor; renaming one breaks
		/// reading of data already written under the old key.
		/// </summary>
		private const string FilterProperty = "Filter";
		private const string StateProperty = "State";
		private const string AttributesProperty = "Attributes";

		private SubscriptionFilter m_filter;
		private SubscriptionState m_state;
		private IDictionary<int, IList<EventAttribute>> m_attributes;

		#endregion

		/// <summary>
		/// Starts with a state carrying only the name and an empty filter; Attributes stays null
		/// until it is set.
		/// </summary>
		protected OPCAESubscription(string name)
		{
			State = new SubscriptionState{Name = name};
			Filter = new SubscriptionFilter();
		}

		protected OPCAESubscription(SubscriptionState state, SubscriptionFilter filter, IDictionary<int, IList<EventAttribute>> attributes)
		{
			State = state;
			Filter = filter;
			Attributes = attributes;
		}

		/// <summary>
		/// Restores the three fields under the same keys GetObjectData writes, after the base part
		/// has been restored.
		/// </summary>
		protected OPCAESubscription(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Constraints.CheckNotNull(info, "info");

			m_filter = (SubscriptionFilter)info.GetValue(FilterProperty, typeof(SubscriptionFilter));
			m_state = (SubscriptionState)info.GetValue(StateProperty, typeof(SubscriptionState));
			m_attributes = (IDictionary<int, IList<EventAttribute>>)info.GetValue(AttributesProperty, 
				typeof(IDictionary<int, IList<EventAttribute>>));
		}

		/// <summary>
		/// Reads in exactly the order Serialize writes: version, filter, state, category count,
		/// then per category its id, attribute count and each attribute's type, id and name. A
		/// category id that occurs twice keeps the later list.
		/// </summary>
		protected OPCAESubscription(ICustomDeserializer deserializer) : base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			m_filter = new SubscriptionFilter(deserializer);
			m_state = new SubscriptionState(deserializer);

			var count = deserializer.ReadInt32();
			m_attributes = new Dictionary<int, IList<EventAttribute>>(count);
			for (var i = 0; i < count; i++)
			{
				var eventCategory = deserializer.ReadInt32();
				var attributeCount = deserializer.ReadInt32();
				var attributes = new List<EventAttribute>(attributeCount);
				for (var j = 0; j < attributeCount; j++)
				{
					attributes.Add(new EventAttribute
					{
						DataType = deserializer.ReadType(),
						ID = deserializer.ReadInt32(),
						Name = deserializer.ReadString()
					});
				}
				m_attributes[eventCategory] = attributes;
			}
		}

		#region Свойства

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			base.GetObjectData(info, context);
			info.AddValue(FilterProperty, m_filter);
			info.AddValue(StateProperty, m_state);
			info.AddValue(AttributesProperty, m_attributes);
		}

		/// <summary>
		/// Example: attributes {5: [a, b]} write 1, 5, 2, then the type, id and name of a and then
		/// of b.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
			m_filter.Serialize(serializer);
			m_state.Serialize(serializer);

			serializer.Write(m_attributes.Count);
			foreach (var eventCategory in m_attributes)
			{
				serializer.Write(eventCategory.Key);
				serializer.Write(eventCategory.Value.Count);
				foreach (var attribute in eventCategory.Value)
				{
					serializer.Write(attribute.DataType);
					serializer.Write(attribute.ID);
					serializer.Write(attribute.Name);
				}
			}
		}

		[Browsable(false)]
		public IDictionary<int, IList<EventAttribute>> Attributes
		{
			get { return m_attributes; }
			protected internal set { m_attributes = value; }
		}

		[Browsable(false)]
		public SubscriptionState State
		{
			get { return m_state; }
			protected internal set { m_state = value; }
		}

		[Browsable(false)]
		public SubscriptionFilter Filter
		{
			get { return m_filter; }
			protected internal set { m_filter = value; }
		}

		/// <summary>
		/// Counts only OPCAETagDescriptor instances; descriptors of other types in TagDescriptors
		/// are not counted.
		/// </summary>
		[Browsable(false)]
		public int OPCTagsCount
		{
			get
			{
				var count = 0;
				foreach (TagDescriptor tagDescriptor in TagDescriptors)
				{
					if (tagDescriptor is OPCAETagDescriptor) count++;
				}

				return count;
			}
		}

		#endregion

		#region Методы

		/// <summary>
		/// The initializer assigns the given state, filter and attributes before AfterCreate runs;
		/// attributes are not null-checked.
		/// </summary>
		public static OPCAESubscription Create(string name, SubscriptionState state, SubscriptionFilter filter,
			IDictionary<int, IList<EventAttribute>> attributes)
		{
			Constraints.CheckNotNull(name, "name");
			Constraints.CheckNotNull(state, "state");
			Constraints.CheckNotNull(filter, "filter");

			var item = new OPCAESubscription(name)
			{
				m_filter = filter,
				m_state = state,
				m_attributes = attributes
			};
			item.AfterCreate();
			return item;
		}

		/// <summary>
		/// Entry point for the custom deserializer; new hides the base Load.
		/// </summary>
		public static new object Load(ICustomDeserializer deserializer)
		{
			return new OPCAESubscription(deserializer);
		}

		public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
		{
			return new OPCAESubscriptionRuntime(node);
		}

		#endregion
		
		#region OnProjectItemChanged

		/// <summary>
		/// Without a project item, or when a descriptor named System already exists, nothing
		/// happens, so repeated calls add it at most once.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();
			if (ProjectItem == null) return;

			if (TagDescriptors["System"] != null) return;

			// The system type gets six attributes: ServerId, ServerName, ComputerName,
			// IsRefreshEnabled, ErrorMessage and IsError.
			var systemTagType = new TagDescriptorType();
			systemTagType.AttributeDescriptors.Add(new AttributeDescriptor(
				"ServerId", Strings.ServerId, Tools.AttributeValue.TypeCode.String, 512,
				new Tools.AttributeValue(Tools.AttributeValue.TypeCode.String), true));
			systemTagType.AttributeDescriptors.Add(new AttributeDescriptor(
				"ServerName", Strings.ServerName, Tools.AttributeValue.TypeCode.String, 512,
				new Tools.AttributeValue(Tools.AttributeValue.TypeCode.String), true));
			systemTagType.AttributeDescriptors.Add(new AttributeDescriptor(
				"ComputerName", Strings.Computer, Tools.AttributeValue.TypeCode.String, 512,
				new Tools.AttributeValue(Tools.AttributeValue.TypeCode.String), true));
			systemTagType.AttributeDescriptors.Add(new AttributeDescriptor(
				"IsRefreshEnabled", Strings.IsRefreshEnabled, Tools.AttributeValue.TypeCode.Boolean));
			systemTagType.AttributeDescriptors.Add(new AttributeDescriptor(
				"ErrorMessage", Strings.ErrorMessage, Tools.AttributeValue.TypeCode.String, 1024,
				new Tools.AttributeValue(Tools.AttributeValue.TypeCode.String), true));
			systemTagType.AttributeDescriptors.Add(new AttributeDescriptor(
				"IsError", Strings.IsError, Tools.AttributeValue.TypeCode.Boolean,
				new Tools.AttributeValue(Tools.AttributeValue.TypeCode.Boolean), true));

			// Undo is off while the type and descriptor are added, so this automatic setup isn't
			// recorded as a user step; finally turns undo back on even if adding fails.
			UndoPolicy.DisableUndo();
			try
			{
				// создаём/получаем системный тип тега
				// ReSharper disable once RedundantCast
				systemTagType = (TagDescriptorType)Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, systemTagType);

				// The descriptor uses the type returned by the library helper rather than the
				// locally built one.
				TagDescriptors.Add(new OPCAESystemTagDescriptor(
					"System", systemTagType));
			}
			finally
			{
				UndoPolicy.EnableUndo();
			}
		}
		#endregion

		#region Доп методы

		/// <summary>
		/// A connector object returns itself; otherwise the connector is the object stored two
		/// Owner steps up the tree.
		/// </summary>
		public OPCAEConnectorObject FindOwner()
		{
			var conobj = this as OPCAEConnectorObject;
			if (conobj != null) return conobj;
			return (OPCAEConnectorObject)((ITaggedObjectTreeNode)Owner.Owner).StoredObject;
		}

		/// <summary>
		/// Both name getters walk TagDescriptors in order with the same filter, so their arrays
		/// line up index by index.
		/// </summary>
		public string[] GetOPCSourcesFullNames()
		{
			var items = new List<string>(TagDescriptors.Count);
			foreach (TagDescriptor tag in TagDescriptors)
			{
				var opcTag = tag as OPCAETagDescriptor;
				if (opcTag != null) items.Add(opcTag.OPCFullName);
			}
			return items.ToArray();
		}

		public string[] GetOPCSourcesNames()
		{
			var items = new List<string>(TagDescriptors.Count);
			foreach (TagDescriptor tag in TagDescriptors)
			{
				var opcTag = tag as OPCAETagDescriptor;
				if (opcTag != null) items.Add(opcTag.OPCName);
			}
			return items.ToArray();
		}

		/// <summary>
		/// Returns the filter's area list as an array.
		/// </summary>
		public string[] GetOPCAreas()
		{
			return Filter.Areas.ToArray();
		}

		/// <summary>
		/// Each pair holds an OPC source path as Key and an area as Value; either may be empty.
		/// </summary>
		public void SetOPCItems(IList<KeyValuePair<string, string>> sources)
		{
			// Имя тега в таблице симоволов может не совпадать с OPC именем, так что вполне возможно что удалится все
			Constraints.CheckNotNull(sources, "sources");
			
			object token = null;
			// A transaction opens only when undo is possible; otherwise the token stays null and
			// is still passed to Rollback and Commit.
			if (UndoPolicy.CanUndo()) token = UndoPolicy.BeginTransactionSequence(String.Format(CultureInfo.CurrentUICulture, Strings.OPCAEConnectorUpdateTags, Name));
			try
			{
				// The progress total is one step per source plus one per current descriptor.
				// Example: 3 OPC descriptors, the System descriptor and 2 sources give 6, made up
				// of 3 removals, 1 step for the remaining descriptor and 2 added tags.
				using (new LongProcessUI(sources.Count + TagDescriptors.Count, Strings.ApplyDataToConnector))
				{
					this.RemoveAllTagDescriptors();
					this.AddNewTagsDescriptors(sources);
				}
			}
			catch
			{
				// Any failure rolls back the partial removal and addition before rethrowing.
				this.UndoPolicy.RollbackTransactionSequence(token);
				throw;
			}
			this.UndoPolicy.CommitTransactionSequence(token);
		}

		// Удаляем все источники
		private void RemoveAllTagDescriptors()
		{
			// One descriptor is removed per pass because the collection can't change while it is
			// enumerated; each pass picks the last OPC descriptor found, and the loop ends when
			// none remain.
			while (true)
			{ // Удаляем по одному 
				TagDescriptor toDelete = null;
				foreach (TagDescriptor tag in TagDescriptors)
				{
					if (tag is OPCAETagDescriptor)
					{
						toDelete = tag;
					}
				}
				if (toDelete == null) break;

				TagDescriptors.Remove(toDelete);
				LongProcessUI.DoStep(toDelete.Name);
			}

			// Sources and areas are cleared so the add step rebuilds them from the new pairs
			// alone; the loop below only advances progress for descriptors that stay.
			Filter.Areas.Clear();
			Filter.Sources.Clear();
			foreach (TagDescriptor tagDescriptor in TagDescriptors)
			{
				LongProcessUI.DoStep(tagDescriptor.Name);
			}
		}

		// добавляем новый источник
		private void AddNewTagsDescriptors(IList<KeyValuePair<string, string>> sources)
		{
			// Server id and computer come from the owning connector, so every new tag refers to
			// the connector's server.
			var owner = this.FindOwner();
			foreach (KeyValuePair<string, string> source in sources)
			{
				if (!String.IsNullOrEmpty(source.Key)) // добавляем тег
				{
					LongProcessUI.DoStep(source.Key);
					// The tag name is the last path segment, e.g. key Plant/Line1/Pump gives Pump,
					// while the full key is passed on to AddToConnector; the short name is what
					// goes into the filter's sources.
					string name = Path.GetFileName(source.Key);

					OPCAETagDescriptor.AddToConnector(this, name, source.Key, owner.ServerId, owner.Computer);
					Filter.Sources.Add(name);
				}

				// An area is added even when the key is empty, so a pair with only a Value adds an
				// area and no tag.
				if (!String.IsNullOrEmpty(source.Value))
				{
					Filter.Areas.Add(source.Value);
				}
			}
		}

		/// <summary>
		/// Returns the category's attribute ids in list order; a category missing from Attributes
		/// makes the IDictionary indexer throw KeyNotFoundException.
		/// </summary>
		public int[] GetAttributeIds(int eventCategory)
		{
			var list = new List<int>();
			foreach (var attribute in Attributes[eventCategory])
			{
				list.Add(attribute.ID);
			}
			return list.ToArray();
		}

		#endregion
	}
}
