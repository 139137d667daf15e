/*
 * Hides the MIMEType property of a ReportBackgroundImage in property listings while its Source is
 * 0. The provider wraps the descriptor supplied by the base provider in a custom descriptor that
 * holds the instance. That descriptor filters the unfiltered property query using the instance's
 * current Source.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using System;
using System.Collections.Generic;
using System.ComponentModel;

internal class ReportBackgroundImageTypeDescriptionProvider : TypeDescriptionProvider
{
	public class ReportBackgroundImageCustomTypeDescriptor : CustomTypeDescriptor
	{
		private readonly ReportBackgroundImage _instance;

		public ReportBackgroundImageCustomTypeDescriptor(ICustomTypeDescriptor descriptor, ReportBackgroundImage instance)
			: base(descriptor)
		{
			_instance = instance;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			if (_instance != null)
			{
				PropertyDescriptorCollection properties = base.GetProperties();
				List<PropertyDescriptor> list = new List<PropertyDescriptor>(properties.Count);
				foreach (PropertyDescriptor item in properties)
				{
					// Keeps every property when Source is non-zero. When Source is 0, it drops
					// only the one named MIMEType.
					if (_instance.Source != 0 || !(item.Name == "MIMEType"))
					{
						list.Add(item);
					}
				}
				return new PropertyDescriptorCollection(list.ToArray());
			}
			return base.GetProperties();
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (_instance != null)
			{
				// Ignores the attribute filter and asks TypeDescriptor for the instance's
				// properties. It then copies them into a new collection that is not read-only.
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(_instance);
				PropertyDescriptor[] descriptors = new PropertyDescriptor[properties.Count];
				properties.CopyTo(descriptors, 0);
				return new PropertyDescriptorCollection(descriptors, readOnly: false);
			}
			return base.GetProperties(attributes);
		}
	}

	private readonly TypeDescriptionProvider _baseProvider;

	public ReportBackgroundImageTypeDescriptionProvider()
	{
		// Captures the provider registered for ReportBackgroundImage when this object is
		// constructed, and delegates every wrapped descriptor request to it.
		_baseProvider = TypeDescriptor.GetProvider(typeof(ReportBackgroundImage));
	}

	public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
	{
		if (objectType == typeof(ReportBackgroundImage))
		{
			return new ReportBackgroundImageCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType, instance), (ReportBackgroundImage)instance);
		}
		// Types other than ReportBackgroundImage fall through to the default
		// TypeDescriptionProvider behavior without any filtering.
		return base.GetTypeDescriptor(objectType, instance);
	}
}
