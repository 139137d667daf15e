/*
 * Holds one alarm subcondition definition: name, severity, definition text, description, enabled
 * flag and event category, all set only through a constructor. Instances are serialized by hand
 * through ISerializable under six named entries, and the private deserialization constructor reads
 * the same keys back. A dirty flag tracks unsaved state: new and cloned instances start dirty,
 * deserialized ones start clean, and outside code can reset the flag.
 */
namespace Ralvatix.ObjectModel.ConditionManaging
{
	using System;
	using System.ComponentModel;
	using System.Runtime.Serialization;

	using Ralvatix.Tools;
	using Ralvatix.Tools.PropertyGridCustomize;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.Synchronization;

	using Ralvatix.ObjectModel.Resources;
	using Ralvatix.ObjectModel.TagManaging;


	[Serializable]
	[TypeConverter(typeof(Design.AlarmSubConditionPropertiesConverter))]
	public sealed class AlarmSubConditionType : ISerializable, ICloneable, IDirtyState
	{
		private bool m_isDirty;

		/// <summary>
		/// SortIndex values across the properties run Name 0, Severity 1, Description 2, Enabled 3,
		/// Definition 4, EventCategory 6.
		/// </summary>
		[UniqueMemberAttribute]
		[SortIndex(0)]
		[LCategory("Basic")]
		[LDisplayName("Name")]
		[LDescription("ConditionSubType_name")]
		[RefreshProperties(RefreshProperties.All)]
		public string Name { get; private set; }

		[SortIndex(1)]
		[LCategory("Basic")]
		[LDisplayName("Severity")]
		[LDescription("ConditionSubType_severity")]
		public SubConditionSeverity Severity { get; private set; }

		[SortIndex(4)]
		[LCategory("Basic")]
		[LDisplayName("Definition")]
		[LDescription("ConditionSubType_definition")]
		public string Definition { get; private set; }

		[SortIndex(2)]
		[LCategory("Basic")]
		[LDisplayName("Description")]
		[LDescription("ConditionSubType_description")]
		public SubConditionDescription Description { get; private set; }

		[SortIndex(3)]
		[LCategory("Basic")]
		[LDisplayName("SubTypeEnabled")]
		[LDescription("ConditionSubType_enabled")]
		public bool Enabled { get; private set; }

		[SortIndex(6)]
		[LCategory("Basic")]
		[LDisplayName("EventCategory")]
		[LDescription("ConditionType_eventCategory")]
		public SubConditionEventCategory EventCategory { get; private set; }

		/// <summary>
		/// Creates an enabled subcondition with default severity, description and event category
		/// and an empty definition.
		/// </summary>
		public AlarmSubConditionType(string name)
			: this(name, SubConditionSeverity.Default, String.Empty, SubConditionDescription.Default, SubConditionEventCategory.Default, true)
		{
		}

		/// <summary>
		/// Wraps the plain description string in a SubConditionDescription whose second argument is
		/// null.
		/// </summary>
		public AlarmSubConditionType(
			string name,
			SubConditionSeverity severity,
			string definition,
			string description,
			SubConditionEventCategory category,
			bool enabled
		)
			: this(name, severity, definition, new SubConditionDescription(description, null), category, enabled)
		{
		}

		public AlarmSubConditionType(
			string name,
			SubConditionSeverity severity,
			string definition,
			SubConditionDescription description,
			SubConditionEventCategory category,
			bool enabled
		)
		{
			// Only the name must be non-empty; definition and description are not checked and may
			// be null.
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(severity, "severity");
			Constraints.CheckNotNull(category, "category");
			this.Name = name;
			this.Severity = severity;
			this.Definition = definition;
			this.Description = description;
			this.EventCategory = category;
			this.Enabled = enabled;
			// A freshly built instance counts as unsaved.
			this.m_isDirty = true;
		}

		/// <summary>
		/// Keys must match those written by GetObjectData; SerializationInfo throws when a
		/// requested key is missing.
		/// </summary>
		private AlarmSubConditionType(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			this.Name = info.GetString("Name");
			this.Severity = (SubConditionSeverity)info.GetValue("Severity", typeof(SubConditionSeverity));
			this.Definition = info.GetString("Definition");
			this.Description = (SubConditionDescription)info.GetValue("Description", typeof(SubConditionDescription));
			this.EventCategory = (SubConditionEventCategory)info.GetValue("EventCategory", typeof(SubConditionEventCategory));
			this.Enabled = info.GetBoolean("Enabled");
			// State loaded from a stream starts clean.
			m_isDirty = false;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			info.AddValue("Name", this.Name);
			info.AddValue("Severity", this.Severity);
			info.AddValue("Definition", this.Definition);
			info.AddValue("Description", this.Description);
			info.AddValue("EventCategory", this.EventCategory);
			info.AddValue("Enabled", this.Enabled);
		}

		public object Clone()
		{
			// MemberwiseClone copies every field, including the dirty flag, which is then forced
			// to true whatever the source's state.
			AlarmSubConditionType a = (AlarmSubConditionType)this.MemberwiseClone();
			a.IsDirty = true;
			return a;
		}

		/// <summary>
		/// Hidden from the property grid; the public setter lets outside code set or clear the
		/// flag.
		/// </summary>
		[Browsable(false)]
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}
	}
}
