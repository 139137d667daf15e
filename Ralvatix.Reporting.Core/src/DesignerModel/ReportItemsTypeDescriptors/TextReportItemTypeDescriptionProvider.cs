/*
 * Routes requests for exactly TextReportItem to TextReportItemCustomTypeDescriptor, wrapping the
 * descriptor from the provider captured at construction; other types use the base behavior.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class TextReportItemTypeDescriptionProvider : TypeDescriptionProvider 
	{
		private readonly TypeDescriptionProvider m_baseProvider;
		public TextReportItemTypeDescriptionProvider()
		{
			m_baseProvider = TypeDescriptor.GetProvider(typeof (TextReportItem));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			if (objectType==typeof(TextReportItem))
			{
				// The instance may be null for type-level requests; the cast passes null through.
				return new TextReportItemCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance),(TextReportItem) instance);
			}
			return base.GetTypeDescriptor(objectType, instance);
		}
	}	
}
