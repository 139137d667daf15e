/*
 * Bound value that reads and writes one named public property of the combined condition by
 * reflection. It raises value changes when a condition state change touches that property.
 */
using System;
using System.Reflection;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
	public sealed class CombinedConditionPropertyBoundValue : CombinedConditionBoundValue
	{
		readonly string m_propertyName;

		/// <summary>
		/// Changes pass only for conditions accepted by IsValidTagAndCondition. A bound
		/// LastChangingTime property reacts to every change mask, and other properties react only
		/// when the mask reports their own name.
		/// </summary>
		public override void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
		{
			if (IsValidTagAndCondition(condition))
			{
				if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, m_propertyName)
					|| "LastChangingTime".Equals(this.PropertyName)
					)
				{
					base.OnValueChanged(sender);
				}
			}
		}

		public CombinedConditionPropertyBoundValue(ObjectBinder binder, Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode ownerNode, ITaggedObjectTreeNode contextNode, System.Collections.Generic.IList<AlarmConditionLocator> conditionLocators, string propertyName)
			: base(binder, ownerNode, contextNode, conditionLocators)
		{
			Constraints.CheckNotNullOrEmpty(propertyName, "propertyName");

			this.m_propertyName = propertyName;
		}

		public override void SetValue(AttributeValue value)
		{
			// The lookup is by name on the condition's runtime type; an unknown name makes
			// SetValue do nothing.
			PropertyInfo pi = this.CombinedCondition.GetType().GetProperty(m_propertyName);
			if (pi == null)
			{
				return;
			}
			// The AttributeValue is converted to the property's declared type before it is
			// assigned.
			pi.SetValue(this.CombinedCondition, value.GetValue(pi.PropertyType), new object[] { });
		}
		public override AttributeValue GetValue()
		{
			PropertyInfo pi = this.CombinedCondition.GetType().GetProperty(m_propertyName);
			if (pi == null)
			{
				// An unknown property name yields a default AttributeValue instead of throwing.
				return new AttributeValue();
			}
			object val;
			// ActiveSubCondition is exposed as the sub-condition's name, or as an empty string
			// when there is none, rather than as the object.
			if (this.m_propertyName == "ActiveSubCondition")
			{
				IAlarmSubCondition alarmSubCondition = (IAlarmSubCondition)pi.GetValue(this.CombinedCondition, new object[] { });
				return new AttributeValue(alarmSubCondition != null ? alarmSubCondition.Name : string.Empty);
			}
			val = pi.GetValue(this.CombinedCondition, new object[] { });
			return new AttributeValue(val);
		}

		public string PropertyName
		{
			get
			{
				return this.m_propertyName;
			}
		}
	}
}
