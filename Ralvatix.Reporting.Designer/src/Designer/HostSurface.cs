/*
 * Extends the design surface with a menu command service added at construction, a selection
 * wrapper built on first use, and a slot for the report template loader, through which the loaded
 * template is exposed.
 */
using System;
using System.ComponentModel.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Designer
{
	public class HostSurface: DesignSurface
	{
		private SelectionServiceForPropertyGrid m_selectionService;
		
		public HostSurface(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			Constraints.CheckNotNull(serviceProvider, "serviceProvider");
			AddService(typeof(IMenuCommandService), new ReportMenuCommandService(this));
		}

		public void AddService(Type type, object serviceInstance)
		{
			ServiceContainer.AddService(type, serviceInstance);
		}

		public ISelectionService SelectionService
		{
			get
			{
				if (m_selectionService == null)
				{
					// Built once, with whatever loader is set at the first read. Setting Loader
					// later does not reach the wrapper.
					m_selectionService = new SelectionServiceForPropertyGrid((ISelectionService) GetService(typeof (ISelectionService)), m_loader);
				}
				return m_selectionService;
			}
		}

		private ReportTemplateDesignerLoader m_loader;
		
		public ReportTemplate ReportTemplate
		{
			// Throws NullReferenceException until Loader has been set.
			get { return m_loader.ReportTemplate; }
		}

		internal ReportTemplateDesignerLoader Loader
		{ 
			get
			{
				return m_loader;
			}
			set
			{
				m_loader = value;
			}
		}
	}
}
