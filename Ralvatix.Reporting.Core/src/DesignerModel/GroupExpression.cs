/*
 * One grouping expression stored as plain element text, with GroupExpressionsCollection as the
 * owned, XML-serializable list a grouping keeps these expressions in. The expression reaches
 * external services only through its owner. A clone stays detached until it is given a new owner.
 */
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// One expression of a grouping (RDL GroupExpression).
	/// </summary>
	public class GroupExpression : ModelItem, Utils.IOwnedObject<ModelItem>, IXmlNameProvider
	{
		private string _expression;
		private ModelItem _owner;

		public GroupExpression()
		{
		}

		public GroupExpression(string expression)
		{
			_expression = expression;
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
			get { return "GroupExpression"; }
		}

		public override void ReadXml(XmlReader reader)
		{
			_expression = reader.ReadString();
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Null is written as empty text, so after a round trip the expression is empty rather
			// than null.
			writer.WriteString(_expression ?? string.Empty);
		}

		public override object Clone()
		{
			var ret = (GroupExpression)base.Clone();
			ret._owner = null;
			return ret;
		}

		public override string ToString()
		{
			// Returns null for an expression built without text that has not been read from XML.
			return _expression;
		}
	}

	/// <summary>
	/// The expressions of a grouping.
	/// </summary>
	public class GroupExpressionsCollection : XmlSerializableOwnedItemsCollection<ModelItem, GroupExpression, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
	{
		public GroupExpressionsCollection()
		{
		}

		public GroupExpressionsCollection(ModelItem owner)
			: base(owner)
		{
		}

		public GroupExpressionsCollection(ModelItem owner, System.Collections.Generic.IList<GroupExpression> items)
			: base(owner, items)
		{
		}
	}
}
