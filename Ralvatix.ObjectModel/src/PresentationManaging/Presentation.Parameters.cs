/*
 * Describes one value parameter of a presentation as an Id, a kind (default, constant, argument or
 * data source field), a binding string and a locator. It offers versioned custom serialization,
 * value equality over all four properties, and cloning with a separate copy of the locator. A
 * collection of these parameters belongs to a provider of run-time data sources and parameters.
 * The collection converts the whole list to and from a Base64 string laid out as a header written
 * by serializing null, then an item count, then each item in turn.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.PresentationManaging
{
	[Serializable]
	public sealed class PresentationValueParameters : ICustomSerializable, ICloneable
	{
		/// <summary>
		/// Written first by Serialize and checked by Deserialize, so stored data from a different
		/// version is refused.
		/// </summary>
		private const int Version = 1;

		public enum ValueParameterType
		{
			[LDisplayName("Default")]
			Default = 0,
			[LDisplayName("Constant")]
			Constant = 1,
			[LDisplayName("Argument")]
			Argument = 2,
			[LDisplayName("DataSourceField")]
			DataSourceField = 3
		}

		public PresentationValueParameters()
		{
			Type = ValueParameterType.Default;
		}

		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");
			// The field order here (Version, Id, Type, Binding, Locator) must match the read order
			// in Deserialize.
			serializer.Write(Version);
			CustomSerializerHelper.WriteGuid(serializer, Id);
			serializer.Write((Int32)Type);
			serializer.Write(Binding);
			CustomSerializerHelper.WriteObject(serializer, Locator);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			Int32 storedVersion = deserializer.ReadInt32();
			Constraints.CheckVersion(storedVersion, Version);
			Id = CustomSerializerHelper.ReadGuid(deserializer);
			// The stored Int32 is cast to the enum without a range check.
			Type = (ValueParameterType)deserializer.ReadInt32();
			Binding = deserializer.ReadString();
			Locator = (PresentationLocator)PresentationLocator.Create(deserializer);
		}

		public Guid Id { get; set; }

		public ValueParameterType Type { get; set; }

		public string Binding { get; set; }

		public PresentationLocator Locator { get; set; }

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != typeof(PresentationValueParameters))
			{
				return false;
			}
			return Equals((PresentationValueParameters) obj);
		}

		public bool Equals(PresentationValueParameters obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// The Locator is compared through its own Equals, so two separate locators with equal
			// content count as equal.
			return Equals(obj.Id, Id) && Equals(obj.Type, Type) && Equals(obj.Binding, Binding) &&
			       Equals(obj.Locator, Locator);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Unchecked arithmetic lets overflow wrap. For example, Type Constant hashes to 1,
				// which then becomes 1 * 397 = 397 XOR the Id's hash, and so on for the remaining
				// properties.
				Int32 result = Type.GetHashCode();
				result = (result * 397) ^ Id.GetHashCode();
				result = (result * 397) ^ (Binding != null ? Binding.GetHashCode() : 0);
				result = (result * 397) ^ (Locator != null ? Locator.GetHashCode() : 0);
				return result;
			}
		}

		public object Clone()
		{
			// MemberwiseClone shares Id, Type and the immutable Binding string, and the Locator is
			// cloned separately so that editing the copy's locator leaves the original alone.
			PresentationValueParameters clone = (PresentationValueParameters) MemberwiseClone();
			clone.Locator = Locator == null ? null : (PresentationLocator) Locator.Clone();
			return clone;
		}
	}

	[Editor(typeof(ParametersEditor), typeof(UITypeEditor))]
	public sealed class ValueParametersCollection : OwnedCollection<PresentationValueParameters, SingleThreadSynchronizer, IDataSourcesAndParametersRuntimeProvider>
	{
		public ValueParametersCollection(IDataSourcesAndParametersRuntimeProvider owner, 
			IList<PresentationValueParameters> items) 
            : base(owner, items)
		{
		}

		public static ValueParametersCollection ConvertFromString(string data, object context)
		{
			// A null or empty string gives null rather than an empty collection.
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}
			CustomSerializer serializer = new CustomSerializer();
			// The input must be valid Base64; Convert.FromBase64String throws FormatException
			// otherwise.
			MemoryStream stream = new MemoryStream(Convert.FromBase64String(data));
			// Reads and discards the header that ConvertToString writes by serializing null.
			serializer.Deserialize<PresentationValueParameters>(stream);
			IList<PresentationValueParameters> items = new List<PresentationValueParameters>();
			int count = serializer.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				items.Add(serializer.Deserialize<PresentationValueParameters>(stream));
			}
			// If the adjusted context is not a provider, the owner is null and the collection is
			// built without one.
			object contextInstance = Locator.AdjustContext(typeof (IDataSourcesAndParametersRuntimeProvider), context);
			IDataSourcesAndParametersRuntimeProvider dataProvider = contextInstance as IDataSourcesAndParametersRuntimeProvider;
			return new ValueParametersCollection(dataProvider, items);
		}

		public static string ConvertToString(ValueParametersCollection collection)
		{
			var stream = new MemoryStream();
			var serializer = new CustomSerializer();
			// Writes the header that ConvertFromString skips; the two sides must stay in step.
			serializer.Serialize(stream, null);
			serializer.Write(collection.InnerList.Count);
			foreach (PresentationValueParameters item in collection.InnerList)
			{
				serializer.Serialize(stream, item);
			}
			// GetBuffer returns the whole backing array including unused capacity, so only
			// stream.Length bytes are encoded.
			return Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
		}
	}
}
