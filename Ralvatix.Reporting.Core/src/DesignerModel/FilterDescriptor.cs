/*
 * Model items for filters. FilterValue holds one compared value as element text, FilterDescriptor
 * combines an expression, an operator and an owned list of FilterValue items, and
 * FiltersCollection is an owned, XML-serializable list of descriptors. Each item reaches external
 * services through its owner, so a detached item returns null. FilterDescriptor serializes through
 * member descriptors registered in its constructor and again in Clone, because the registered
 * delegates capture the instance that created them.
 */
using System.Collections.Generic;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// One value a filter compares with (RDL FilterValue).
	/// </summary>
	public class FilterValue : ModelItem, Utils.IOwnedObject<ModelItem>, IXmlNameProvider
	{
		private string _value;
		private ModelItem _owner;

		public FilterValue()
		{
		}

		public FilterValue(string value)
		{
			_value = value;
		}

		public string AsString
		{
			get { return _value; }
		}

		public override System.IServiceProvider ExternalServices
		{
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public ModelItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string RdlName
		{
			get { return "FilterValue"; }
		}

		public override void ReadXml(XmlReader reader)
		{
			_value = reader.ReadString();
		}

		public override void WriteXml(XmlWriter writer)
		{
			// A null value is written as empty text, so it reads back as an empty string rather
			// than null.
			writer.WriteString(_value ?? string.Empty);
		}

		public override object Clone()
		{
			var ret = (FilterValue)base.Clone();
			// The copy starts detached, with a null Owner, until it is given an owner again.
			ret._owner = null;
			return ret;
		}
	}

	/// <summary>
	/// A filter of a data region or a grouping: expression, operator and values (RDL Filter).
	/// </summary>
	public class FilterDescriptor : ModelItem, Utils.IOwnedObject<ModelItem>, IXmlNameProvider
	{
		/// <summary>
		/// Never null: the setter and the XML reader both build an Expression, and Expression
		/// itself turns null text into an empty string.
		/// </summary>
		private Expression _filterExpression = new Expression(string.Empty);
		private Operator _operator;
		private XmlSerializableOwnedItemsCollection<ModelItem, FilterValue, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer> _filterValues;
		private ModelItem _owner;

		public FilterDescriptor()
		{
			_filterValues = new XmlSerializableOwnedItemsCollection<ModelItem, FilterValue, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>(this);
			RegisterXmlSerializableMembers();
		}

		public Expression FilterExpression
		{
			get { return _filterExpression; }
			// Setting any property of the filter marks it dirty.
			set { _filterExpression = value ?? new Expression(string.Empty); IsDirty = true; }
		}

		public Operator Operator
		{
			get { return _operator; }
			set { _operator = value; IsDirty = true; }
		}

		public IList<FilterValue> FilterValues
		{
			get { return _filterValues; }
		}

		public override System.IServiceProvider ExternalServices
		{
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public ModelItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string RdlName
		{
			get { return "Filter"; }
		}

		public override object Clone()
		{
			var ret = (FilterDescriptor)base.Clone();
			ret._owner = null;
			// The values are deep-cloned into a new collection owned by the copy, so the copy and
			// the original share no FilterValue instances.
			ret._filterValues = new XmlSerializableOwnedItemsCollection<ModelItem, FilterValue, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>(ret, Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<FilterValue>(_filterValues));
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			// FilterExpression is written as its raw text and read back into a new Expression.
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"FilterExpression",
				() => _filterExpression.ToString(),
				reader => _filterExpression = new Expression(XmlDeserializationUtils.DeserializeStringMember(reader))));
			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<Operator>(
				"Operator",
				() => _operator,
				reader => _operator = XmlDeserializationUtils.DeserializeEnumMember<Operator>(reader)));
			RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor(
				"FilterValues",
				() => _filterValues,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _filterValues)));
		}
	}

	/// <summary>
	/// The filters of a data region or a grouping (RDL Filters).
	/// </summary>
	public class FiltersCollection : XmlSerializableOwnedItemsCollection<ModelItem, FilterDescriptor, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
	{
		public FiltersCollection()
		{
		}

		public FiltersCollection(IList<FilterDescriptor> items)
			: base(items)
		{
		}

		public FiltersCollection(ModelItem owner)
			: base(owner)
		{
		}
	}
}
