using System;
using System.Collections.Generic;
using System.Drawing;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector.DataSources
{
	/// <summary>
	/// Defines a wizard for <see cref="SqlDataSource"/> objects.
	/// </summary>
	internal class SqlDataSourceWizard : ReportDataSourceWizard
	{
		/// <summary>
		/// The designer wizard whose DataSource is read and written through this class.
		/// </summary>
		private DataSourceWizard m_owner;
		private ObjectTreeNode m_treeNode;

		#region Implementation of ReportDataSourceWizard
		/// <summary>
		/// Returns an icon for control.
		/// </summary>
		/// <remarks>
		/// This icon uses while data source creation on report designer surface in <b>Data Source</b> tool box
		/// and in principle controls dialog at design time.
		/// </remarks>
		public override Icon Icon
		{
			get { return LR.GetIcon("SqlDatabase.ico"); }
		}

		/// <summary>
		/// Returns a name of wizard, used in report designer UI.
		/// </summary>
		/// <value>
		/// The name of wizard, used in report designer UI.
		/// </value>
		public override string Name
		{
			get { return Strings.SqlDataSourceWizardName; }
		}

		/// <summary>
		/// Returns a short description of wizard, used in report designer UI.
		/// </summary>
		/// <value>
		/// The short description of wizard, used in report designer UI.
		/// </value>
		public override string Description
		{
			get { return Strings.SqlDataSourceWizardDescription; }
		}

		internal ObjectTreeNode TreeNode
		{
			get { return m_treeNode; }
			set { m_treeNode = value; }
		}

		/// <summary>
		/// Null when a new data source is being created, otherwise the source being edited.
		/// </summary>
		internal ReportDataSource DataSource
		{
			get { return m_owner.DataSource; }
			set { m_owner.DataSource = value; }
		}

		/// <summary>
		/// Invokes the wizard and returns the first page name.
		/// </summary>
		/// <returns>Returns the first page name.</returns>
		public override string FirstPage()
		{
			return SelectSqlDataGroupPage.Name;
		}

		public override void EndedPage(string endedPageID)
		{
		}

		/// <summary>
		/// Creates a wizard and binds the controls between the pages.
		/// </summary>
		/// <param name="manager">The report manager instance.</param>
		/// <param name="template">The report template to be modified by the wizard.</param>
		/// <param name="wizardUI">The target instance of the <see cref="DataSourceWizard"/> to be bound.</param>
		public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
		{
			m_owner = wizardUI;

			Dictionary<String, WizardBase.PageInfo> wizardPages = new Dictionary<String, WizardBase.PageInfo>();
			// Back is enabled only when creating a new data source.
			wizardPages.Add(SelectSqlDataGroupPage.Name, new SelectSqlDataGroupPage(template, SelectSqlDataGroupPage.Name, this, (wizardUI.DataSource == null)).GetPageInfo());
			wizardUI.AddPages(wizardPages);

			//
			// evaluate ObjectTreeNode of target data group
			if (wizardUI.DataSource != null)
			{
				SqlDataSource sqlDataSource = (SqlDataSource)wizardUI.DataSource;
				// The node may not be found, in which case TreeNode stays null and no selection is
				// restored.
				m_treeNode = sqlDataSource.TreeNodeLocator.Find(template.GetService(typeof(IObjectProvider))) as ObjectTreeNode;
			}
			else
			{
				m_treeNode = null;
			}
		}

		#endregion
	}
}
