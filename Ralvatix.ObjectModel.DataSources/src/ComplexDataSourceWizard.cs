using System.Collections.Generic;
using System.Drawing;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	/// Provides a mechanism for work with complex data sources.
	/// </summary>
	class ComplexDataSourceWizard : ReportDataSourceWizard
	{
		/// <summary>
		/// Owner wizard UI
		/// </summary>
		protected DataSourceWizard m_owner;

		/// <summary>
		/// Returns the icon.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return  LR.GetIcon("ComplexTable.ico");
			}
		}

		/// <summary>
		/// Returns the name.
		/// </summary>
		public override string Name
		{
			get
			{
				return  Strings.ComplexDataSourceWizardName;
			}
		}

		/// <summary>
		/// Returns the description.
		/// </summary>
		public override string Description
		{
			get
			{
				return  Strings.ComplexDataSourceWizardDescription;
			}
		}

		/// <summary>
		/// Сreates the pages.
		/// </summary>
		/// <param name="manager">The manager.</param>
		/// <param name="template">The template.</param>
		/// <param name="wizardUI">The parent.</param>
		public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
		{
			Dictionary<string, WizardBase.PageInfo>  pages = new Dictionary<string, WizardBase.PageInfo>();
			m_owner = wizardUI;

			// Back is allowed only when the wizard starts without a data source, i.e. when a new
			// source is being created rather than an existing one edited.
			var page = new ComplexDataSourceWizardPage(this, template, wizardUI.DataSource == null);
			pages.Add(ComplexDataSourceWizardPage.WizardPageName, page.GetPageInfo());

			wizardUI.AddPages(pages);

			// GroupDataSource reads and writes the owner wizard's DataSource, so m_owner must be
			// set before this line and before any page reads it.
			this.GroupDataSource = (ComplexDataSource)wizardUI.DataSource;
		}

		/// <summary>
		/// Creates and returns the first page's name.
		/// </summary>
		public override string FirstPage()
		{
			return ComplexDataSourceWizardPage.WizardPageName;
		}

		/// <summary>
		/// Endeds the page.
		/// </summary>
		/// <param name="endedPageID">The ended page's id.</param>
		public override void EndedPage(string endedPageID)
		{
		}

		/// <summary>
		/// Not a separate field: this is a typed view over the owner wizard's DataSource, and the
		/// setter replaces what the whole wizard holds.
		/// </summary>
		internal ComplexDataSource GroupDataSource
		{
			get
			{
				return (ComplexDataSource)m_owner.DataSource;
			}
			set
			{
				m_owner.DataSource = (ReportDataSource)value;
			}
		}
	}
}
