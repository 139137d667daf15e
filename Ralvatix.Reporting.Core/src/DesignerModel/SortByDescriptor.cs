/*
 * One sort key of a report model: an expression and a direction, fixed at construction and
 * otherwise set only by XML deserialization. It is owned by another model item, borrows external
 * services from it, and serializes under the SortBy element name.
 */
using System.ComponentModel;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class SortByDescriptor : ModelItem, Utils.IOwnedObject<ModelItem>, IXmlNameProvider
	{
		private string _sortExpression;
		private SortDirection _direction;

		private ModelItem _owner;

		/// <summary>
		/// Parameterless form used for deserialization; it leaves the expression null, so
		/// IsOverridden is false.
		/// </summary>
		public SortByDescriptor()
		{
			RegisterXmlSerializableMembers();
		}

		public SortByDescriptor(string sortExpression, SortDirection direction)
			: this()
		{
			_sortExpression = sortExpression;
			_direction = direction;
		}

		public string SortExpression
		{
			get { return _sortExpression; }
		}

		public SortDirection Direction
		{
			get { return _direction; }
		}

		/// <summary>
		/// 	Indicates if the descriptor is overriden (has an Expression set)
		/// </summary>
		[Browsable(false)]
		public bool IsOverridden
		{
			get { return !string.IsNullOrEmpty(_sortExpression); }
		}

		public override System.IServiceProvider ExternalServices
		{
			// A descriptor with no owner returns null; otherwise the services come from the owner.
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public ModelItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		#region Implementation of IXmlNameProvider

		public string RdlName
		{
			get { return "SortBy"; }
		}

		#endregion

		public override object Clone()
		{
			var ret = (SortByDescriptor) base.Clone();
			// The copy starts detached from the original's owner. It registers its own member
			// descriptors because their lambdas must read and write the copy's fields rather than
			// the original's.
			ret._owner = null;
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		#region Xml deserialization

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
			                              	"SortExpression",
			                              	() => _sortExpression,
			                              	reader => _sortExpression = XmlDeserializationUtils.DeserializeStringMember(reader)
			                              	));

			// Direction uses the enum-specific descriptor and deserializer rather than the string
			// ones.
			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<SortDirection>(
			                              	"Direction",
			                              	() => _direction,
			                              	reader => _direction = XmlDeserializationUtils.DeserializeEnumMember<SortDirection>(reader)
			                              	));
		}

		#endregion
	}
}
