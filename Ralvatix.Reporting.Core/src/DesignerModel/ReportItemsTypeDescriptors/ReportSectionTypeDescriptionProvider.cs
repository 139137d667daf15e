using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	/// <summary>
	/// Supplies the custom descriptor for ReportSection and its subclasses, unlike the other
	/// providers, which match only the exact type.
	/// </summary>
	class ReportSectionTypeDescriptionProvider : TypeDescriptionProvider
	{
		private readonly TypeDescriptionProvider m_baseProvider;
		public ReportSectionTypeDescriptionProvider()
		{
			// The provider registered before this one is captured so base property discovery can
			// still go through it.
			m_baseProvider = TypeDescriptor.GetProvider(typeof (ReportSection));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			if (typeof(ReportSection).IsAssignableFrom(objectType))
			{
				// The instance may be null when only the type is described; the descriptor then
				// returns the base properties.
				return new ReportSectionCustomTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance),(ReportSection)instance);
			}
			return base.GetTypeDescriptor(objectType, instance);
		}
	} 
}
