/*
 * Binds a trend pen to an attribute of a node in the object tree so its live value can be read.
 * TryBind validates the binding for the owner, finds the node and checks the attribute type.
 * CurrentValue reads from the node on every access, replacing Object, Guid and Expression values
 * with 0.0.
 */
using System;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
	internal class BoundPenValue
	{
		#region Fields

		private BindingToAttributeInfo _penBinding;
		private ITaggedObjectTreeNode _objectTreeNode;
		private AttributeValue.TypeCode _attributeType;

		#endregion

		#region BoundPenValue implementation

		public bool IsBinding
		{
			get { return _objectTreeNode != null; }
		}

		public AttributeValue CurrentValue
		{
			get
			{
				if (_objectTreeNode == null)
				{
					// Throws until a TryBind has succeeded.
					throw new InvalidOperationException();
				}

				AttributeValue newValue = _objectTreeNode.DataAccess.GetValue(_penBinding.Tag, _penBinding.Attribute);
				// An Undefined type from bind time is replaced by the type of the first value
				// read, and that type then decides all later reads.
				if (_attributeType == AttributeValue.TypeCode.Undefined)
				{
					_attributeType = newValue.ValueType;
				}

				if (IsAttributeTypeValid(_attributeType))
				{
					return newValue;
				}

				return new AttributeValue(0.0);
			}
		}

		public bool TryBind(BindingToAttributeInfo penBinding, object owner)
		{
			Constraints.CheckNotNull(penBinding, "penBinding");
			Constraints.CheckNotNull(owner, "owner");

			if (!penBinding.IsValidForContext(owner))
			{
				return false;
			}

			// The binding is kept even if the node lookup below fails; only the node decides
			// IsBinding.
			_penBinding = penBinding;
			_objectTreeNode = (ITaggedObjectTreeNode)penBinding.AttributeLocator.ObjectLocator.Find(owner);
			if (_objectTreeNode == null)
			{
				return false;
			}

			_attributeType = AttributeBindingHelper.DetermineAttributeType(penBinding.AttributeLocator, owner);
			if(!IsAttributeTypeValid(_attributeType))
			{
			    // An unsupported type leaves the pen unbound.
			    _objectTreeNode = null;
				return false;
			}

			return true;
		}

		private static bool IsAttributeTypeValid(AttributeValue.TypeCode attributeType)
		{
			return attributeType != AttributeValue.TypeCode.Object &&
				   attributeType != AttributeValue.TypeCode.Guid &&
				   attributeType != AttributeValue.TypeCode.Expression;
		}

		#endregion
	}
}
