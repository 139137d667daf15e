/*
 * Routes descriptor requests for exactly ImageReportItem, not derived types, to the image
 * descriptor; other types fall through to the base implementation.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class ImageReportItemTypeDescriptionProvider : TypeDescriptionProvider 
	{
		private readonly TypeDescriptionProvider m_baseProvider;
		public ImageReportItemTypeDescriptionProvider()
		{
			m_baseProvider = TypeDescriptor.GetProvider(typeof (ImageReportItem));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			if (objectType==typeof(ImageReportItem))
			{
				// The instance may be null for type-only requests; the cast then passes null
				// through.
				return new ImageReportItemCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance),(ImageReportItem) instance);
			}
			return base.GetTypeDescriptor(objectType, instance);
		}
	}	
}
