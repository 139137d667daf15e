/*
 * Hands out the chart descriptor for the exact ChartReportItem type and passes every other type to
 * TypeDescriptionProvider's own handling.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class ChartReportItemTypeDescriptionProvider : TypeDescriptionProvider 
	{
		private readonly TypeDescriptionProvider m_baseProvider;
		public ChartReportItemTypeDescriptionProvider()
		{
			// Captured once here, so the wrapped descriptor comes from whichever provider was
			// registered for the type when this object was constructed.
			m_baseProvider = TypeDescriptor.GetProvider(typeof (ChartReportItem));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			if (objectType==typeof(ChartReportItem))
			{
				return new ChartReportItemCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance),(ChartReportItem) instance);
			}
			return base.GetTypeDescriptor(objectType, instance);
		}
	}
}
