/*
 * Holds the event filter a subscription sends to the server, and stores it through the custom
 * serializer. A new filter lets everything pass. Clone gives each copy its own three lists.
 * Serialize and Deserialize write and read the fields in one fixed order behind a version number.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.CustomSerialize;

	#endregion

	/// <summary>
	/// The event filter of a subscription: event-type bits (1 simple, 2 tracking, 4 condition),
	/// the severity range (1..1000) and the categories, areas and sources it is limited to
	/// (an empty list limits nothing). By default every type and severity passes, as in
	/// SubscriptionFiltersEditor.SetDefaults.
	/// </summary>
	[Serializable]
	public class SubscriptionFilter : ICloneable, ICustomSerializable
	{
		#region Private Constants

		/// <summary>
		/// Written first by Serialize and checked by Deserialize through Constraints.CheckVersion;
		/// change it together with both methods whenever the field layout changes.
		/// </summary>
		private const int Version = 1;

		#endregion

		#region Public Constructors

		public SubscriptionFilter()
		{
			// All three type bits: 1 | 2 | 4 = 7.
			this.EventTypes = 1 | 2 | 4;
			this.LowSeverity = 1;
			this.HighSeverity = 1000;
			this.Categories = new List<int>();
			this.Areas = new List<string>();
			this.Sources = new List<string>();
		}

		/// <summary>
		/// The default constructor runs first, so every field has a value before Deserialize
		/// overwrites them.
		/// </summary>
		public SubscriptionFilter(ICustomDeserializer deserializer) : this()
		{
			Deserialize(deserializer);
		}

		#endregion

		#region Public Members

		public int EventTypes { get; set; }
		public int LowSeverity { get; set; }
		public int HighSeverity { get; set; }
		/// <summary>
		/// The setters are private, so callers change the lists in place; only Clone and
		/// Deserialize assign new lists.
		/// </summary>
		public List<int> Categories { get; private set; }
		public List<string> Areas { get; private set; }
		public List<string> Sources { get; private set; }

		#endregion

		#region ICloneable Members

		public virtual object Clone()
		{
			// MemberwiseClone copies the three ints; the lists are then replaced with copies, so
			// adding a category to the clone leaves the original unchanged.
			SubscriptionFilter filter = (SubscriptionFilter)this.MemberwiseClone();
			filter.Categories = new List<int>(this.Categories);
			filter.Areas = new List<string>(this.Areas);
			filter.Sources = new List<string>(this.Sources);
			return filter;
		}

		#endregion

		#region ICustomSerializable Members

		public void Serialize(ICustomSerializer serializer)
		{
			// This order must match Deserialize exactly: version, types, low and high severity,
			// categories, areas, sources.
			serializer.Write(Version);
			serializer.Write(this.EventTypes);
			serializer.Write(this.LowSeverity);
			serializer.Write(this.HighSeverity);
			serializer.WriteInts(this.Categories.ToArray());
			serializer.WriteStrings(this.Areas.ToArray());
			serializer.WriteStrings(this.Sources.ToArray());
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			this.EventTypes = deserializer.ReadInt32();
			this.LowSeverity = deserializer.ReadInt32();
			this.HighSeverity = deserializer.ReadInt32();
			this.Categories = new List<int>(deserializer.ReadInts());
			this.Areas = new List<string>(deserializer.ReadStrings());
			this.Sources = new List<string>(deserializer.ReadStrings());
		}

		#endregion
	}
}
