/*
 * Property descriptor wrapper that ignores the component passed in and reads and writes the Owner
 * object instead.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class NestedItemPropertyDescriptorWrapper : PropertyDescriptorWrapper
	{
		public NestedItemPropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly, Attribute[] attributes) : base(property, owner, isReadOnly, attributes)
		{
		}

		public NestedItemPropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly) : base(property, owner, isReadOnly)
		{
		}
		public NestedItemPropertyDescriptorWrapper(PropertyDescriptor property, object owner) : base(property, owner)
		{
		}
		/// <summary>
		/// The grid passes the report item as the component; using Owner sends the call to the
		/// nested object, such as the ReportStyle that the descriptors here pass in.
		/// </summary>
		public override object GetValue(object component)
		{
			return base.GetValue(Owner);
		}

		public override void SetValue(object component, object value)
		{
			base.SetValue(Owner, value);
		}
	}
}
