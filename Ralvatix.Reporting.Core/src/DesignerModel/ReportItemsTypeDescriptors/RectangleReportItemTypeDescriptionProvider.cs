/*
 * Supplies the rectangle descriptor when the requested type is exactly RectangleReportItem and
 * otherwise uses the base TypeDescriptionProvider behavior.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class RectangleReportItemTypeDescriptionProvider : TypeDescriptionProvider
	{
		private readonly TypeDescriptionProvider m_baseProvider;
		public RectangleReportItemTypeDescriptionProvider()
		{
			m_baseProvider = TypeDescriptor.GetProvider(typeof (RectangleReportItem));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			if (objectType==typeof(RectangleReportItem))
			{
				// Each call creates a new descriptor with its own empty cache.
				return new RectangleReportItemCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance),(RectangleReportItem) instance);
			}
			return base.GetTypeDescriptor(objectType, instance);
		}
	}	
}
