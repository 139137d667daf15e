/*
 * Plugs the mnemoscheme data source wizard into the reporting wizard with its icon, name and
 * description. On Create it registers a single page, whose key FirstPage returns as the start.
 * DataSource reads and writes through the host wizard stored by Create, so it needs Create to have
 * run first.
 */
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Reporting.Core;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	internal class MnemoschemeDataSourceWizard : ReportDataSourceWizard
	{
		protected DataSourceWizard m_owner;

		public override Icon Icon
		{
			get
			{
				return LR.GetIcon("Presentation.ico");
			}
		}

		public override string Name
		{
			get
			{
				return Strings.MnemoschemeDataSourceWizardName;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.MnemoschemeDataSourceWizardDescription;
			}
		}

		/// <summary>
		/// The cast throws if the host holds a data source of another type.
		/// </summary>
		internal MnemoschemeDataSource DataSource
		{
			get
			{
				return (MnemoschemeDataSource)m_owner.DataSource;
			}
			set
			{
				m_owner.DataSource = value;
			}
		}

		public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
		{
			m_owner = wizardUI;

			Dictionary<string, WizardBase.PageInfo> pages = new Dictionary<string, WizardBase.PageInfo>();

			// Back is enabled only when the host has no data source yet. The key must match
			// FirstPage and the page's WizardPageName.
			pages.Add("MnemoschemeDataSourceWizardPage", new MnemoschemeDataSourceWizardPage(this, template, wizardUI.DataSource == null).GetPageInfo());

			wizardUI.AddPages(pages);
		}

		public override string FirstPage()
		{
			return "MnemoschemeDataSourceWizardPage";
		}

		public override void EndedPage(string endedPageID)
		{
		}
	}
}
