using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{

	/// <summary>
	/// Wizard for a history group data source; all settings are edited on a single page.
	/// </summary>
	internal class HistoryGroupDataSourceWizard : ReportDataSourceWizard
	{
		#region Fields

		/// <summary>
		///  ласс владелец
		/// </summary>
		protected DataSourceWizard m_owner;

		#endregion

		#region Properties

		/// <summary>
		///  ќзвращает иконку визарда
		/// </summary>
		public override Icon Icon
		{
			get { return LR.GetIcon("PrimitiveTrend.ico"); }
		}

		/// <summary>
		///  ќбъект вызывающий визард Create
		/// </summary>
		internal HistoryGroupDataSource GroupDataSource
		{
			// The data source lives on the owning DataSourceWizard, so Create must set m_owner
			// before this property is used.
			get { return (HistoryGroupDataSource)m_owner.DataSource; }
			set { m_owner.DataSource = value; }
		}

		/// <summary>
		///  ќзвращает им€ визарда
		/// </summary>
		public override string Name
		{
			get { return Strings.TagGroupDataSourceWizardName; }
		}

		/// <summary>
		///  ќзвращает описание визарда
		/// </summary>
		public override string Description
		{
			get { return Strings.TagGroupDataSourceWizardDescription; }
		}

		#endregion

		#region Members

		/// <summary>
		/// —оздает источник данных
		/// </summary>
		/// <param name="manager">Ёкземпл€р отчетного менеджера</param>
		/// <param name="template">ўелкнутый шаблон</param>
		public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
		{
			// Must come first: the page and the GroupDataSource property both read through
			// m_owner.
			m_owner = wizardUI;

			var pages = new Dictionary<string, WizardBase.PageInfo>
			            {
			            	{
			            		"HistoryGroupDataSourceWizardPage",
			            		new HistoryGroupDataSourceWizardPage(this, template, wizardUI.DataSource == null).GetPageInfo()
			            		}
			            };

			wizardUI.AddPages(pages);
			// For a new data source this assigns null; the page then creates the instance on
			// Finish.
			GroupDataSource = (HistoryGroupDataSource)wizardUI.DataSource;
		}

		/// <summary>
		/// ѕервна€ страница мастера
		/// </summary>
		/// <returns>»дентификатор первой страницы</returns>
		public override string FirstPage()
		{
			// Must match the key used in Create and the page's WizardPageName.
			return "HistoryGroupDataSourceWizardPage";
		}

		/// <summary>
		/// ¬ызываетс€ при окончании визарда
		/// </summary>
		/// <param name="endedPageID">Ќомер окончательной страницы</param>
		public override void EndedPage(string endedPageID)
		{
		}

		#endregion
	}
}
