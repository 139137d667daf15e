/*
 * Binds one limit type of a trend to an attribute in the object tree and reads its current value
 * on demand. TryBind resolves the tree node for the owner and checks the attribute's type.
 * CurrentValue then reads a fresh value from that node on every access. Object, Guid and
 * Expression attribute types are rejected at bind time and read back as 0.0.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Diag = System.Diagnostics;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
	internal class BoundLimitValue
	{
		#region Fields

		private readonly LimitType _limitType;
		private BindingToAttributeInfo _limitBinding;
		private ITaggedObjectTreeNode _objectTreeNode;
		private AttributeValue.TypeCode _attributeType;

		#endregion

		#region Ctor

		public BoundLimitValue(LimitType limitType)
		{
			if (!LimitTypeHelper.IsLimitTypeValid(limitType))
			{
				// Every instance therefore holds a limit type that LimitTypeHelper accepts.
				throw new InvalidEnumArgumentException("limitType", (int)limitType, typeof(LimitType));
			}

			_limitType = limitType;
		}

		#endregion

		#region Methods

		public LimitType LimitType
		{
			get { return _limitType; }
		}

		public bool IsBinding
		{
			// True only after a TryBind that found a node and an acceptable attribute type.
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

				AttributeValue newValue = _objectTreeNode.DataAccess.GetValue(_limitBinding.Tag, _limitBinding.Attribute);
				// If the type could not be determined at bind time, the first value read fixes it
				// for all later reads. For example, if the first value is a Guid, every later read
				// returns 0.0.
				if(_attributeType == AttributeValue.TypeCode.Undefined)
				{
					_attributeType = newValue.ValueType;
				}

				if(IsAttributeTypeValid(_attributeType))
				{
					return newValue;
				}

				return new AttributeValue(0.0);
			}
		}

		public bool TryBind(BindingToAttributeInfo limitBinding, object owner)
		{
			Constraints.CheckNotNull(limitBinding, "limitBinding");
			Constraints.CheckNotNull(owner, "owner");

			if (!limitBinding.IsValidForContext(owner))
			{
				return false;
			}

			_limitBinding = limitBinding;
			// _limitBinding is stored even when this lookup fails; IsBinding goes only by the
			// node.
			_objectTreeNode = (ITaggedObjectTreeNode)limitBinding.AttributeLocator.ObjectLocator.Find(owner);
			if(_objectTreeNode == null)
			{
				return false;
			}

			_attributeType = AttributeBindingHelper.DetermineAttributeType(limitBinding.AttributeLocator, owner);
			if(!IsAttributeTypeValid(_attributeType))
			{
			    // Clearing the node makes IsBinding report false and makes CurrentValue throw for
			    // an unsupported type.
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
