/*
 * Returns the table descriptor for the exact TableReportItem type and the base provider's result
 * for anything else.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Table;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class TableReportItemTypeDescriptionProvider : TypeDescriptionProvider 
	{
		private readonly TypeDescriptionProvider m_baseProvider;
		public TableReportItemTypeDescriptionProvider()
		{
			// Taken once at construction; each descriptor this provider supplies wraps the
			// descriptor that this captured provider gives for the type and instance.
			m_baseProvider = TypeDescriptor.GetProvider(typeof (TableReportItem));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			if (objectType==typeof(TableReportItem))
			{
				return new TableReportItemCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance), (TableReportItem) instance);
			}
			return base.GetTypeDescriptor(objectType, instance);
		}
	}	
}
