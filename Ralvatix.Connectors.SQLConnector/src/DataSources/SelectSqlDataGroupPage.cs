/*
 * A wizard page where the user picks a DataGroup in a project browser. Finish is enabled only when
 * the selected node holds a DataGroup whose preferred locator path type is supported. Initialize
 * builds the browser control and reselects the owner's remembered node; m_control exists only
 * after that call, and Control, ApplyChanges and Dispose rely on it. ApplyChanges saves the
 * browser state. On Back it hands the selected node to the owner wizard; on Ok it builds a locator
 * for that node and stores it either in the data source being edited or in a new SqlDataSource
 * added to the report.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;

using SqlResources = Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector.DataSources
{
	/// <summary>
	/// Represents base data source wizard page, that provides ability to select Sql data item.
	/// </summary>
	internal class SelectSqlDataGroupPage : DataSourceWizardPage
	{
		public const string Name = "SelectSqlDataGroupPage";

		private bool m_canForward;
		/// <summary>
		/// Fixed at construction; the owner wizard passes true only when it is creating a new data
		/// source, not editing one.
		/// </summary>
		private readonly bool m_canBack;
		private ProjectBrowserControlEx m_control;
		private readonly SqlDataSourceWizard m_owner;

		public SelectSqlDataGroupPage(Report report, string pageName,SqlDataSourceWizard owner, bool canBack)
			: base(report, pageName)
		{
			m_owner = owner;
			m_canBack = canBack;
		}

		#region Overriden DataSourceWizardPage implementation
		public override Control Control
		{
			get { return m_control; }
		}

		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
			m_control.SaveState();

			// Back stores the selection in the owner, so Initialize can reselect it when the page
			// is shown again.
			if (action == WizardAction.Back)
			{
				m_owner.TreeNode = m_control.SelectedElement as ObjectTreeNode;
			}
			else if (action == WizardAction.Ok)
			{
				// When editing, the existing source's locator is replaced, and its setter records
				// an undo step only if the locator changed. Otherwise a new source is added under
				// the wizard's DataSourceName.
				if (m_owner.DataSource != null)
				{
					((SqlDataSource)m_owner.DataSource).TreeNodeLocator = CreateLocator();
				}
				else
				{
					m_report.DataSources.Add(new SqlDataSource(m_owner.DataSourceName, CreateLocator()));
				}
			}
		}

		protected override WizardBase.ButtonsState GetButtonState()
		{
			WizardBase.ButtonStateEnum nextButtomState = WizardBase.ButtonStateEnum.Enabled;
			WizardBase.ButtonStateEnum backButtomState = WizardBase.ButtonStateEnum.Enabled;

			// Finish is enabled once a data group is selected, and shown disabled until then.
			if (!m_canForward)
			{
				nextButtomState = WizardBase.ButtonStateEnum.Disabled;
			}
			if (!m_canBack)
			{
				backButtomState = WizardBase.ButtonStateEnum.Disabled;
			}

			return new WizardBase.ButtonsState(backButtomState,
				WizardBase.ButtonStateEnum.Disabled,
				nextButtomState,
				WizardBase.ButtonStateEnum.Unvisible);
		}

		protected override void Initialize()
		{
			m_canForward = false;

			IObjectProvider objectProvider = m_report.GetService(typeof(IObjectProvider)) as IObjectProvider;

			// createControl
			m_control = new ProjectBrowserControlEx();
			m_control.Caption = SqlResources.Strings.SelectSqlDataGroup;
			// The peek style follows the type of the report's IObjectProvider: a
			// TaggedObjectLibraryTreeNode browses the library, and anything else, including null,
			// browses the project.
			m_control.CurrentPeekStyle = objectProvider is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
			m_control.SetTypesToSelect(typeof(DataGroup), typeof(TaggedObject));

			m_control.SelectedItemChanged += SelectedItemChanged;

			// Reselects the node remembered from Back, or the node the owner resolved from the
			// edited data source's locator.
			if (m_owner.TreeNode!=null)
				m_control.SelectedElement = m_owner.TreeNode;
		}

		public override void Dispose()
		{
			m_control.SelectedItemChanged -= SelectedItemChanged;
		}
		#endregion

		#region Utilites
		private ObjectTreeNodeLocator CreateLocator()
		{
			ObjectTreeNode treeNode = (ObjectTreeNode)m_control.SelectedElement;
			object objectProvider = m_report.GetService(typeof(IObjectProvider));

			// Uses the preferred path type for this node and provider, the same type that
			// SelectedItemChanged checked before enabling Finish.
			ObjectTreeNodeLocator locator = ObjectTreeNodeLocator.Create(treeNode, objectProvider, ObjectTreeNodeLocator.GetPreferredPathType(treeNode, objectProvider));
			return locator;
		}

		private void SelectedItemChanged(object sender, EventArgs e)
		{
			ITreeNode selectedTreeNode = m_control.SelectedElement as ITreeNode;

			// extract selected Sql data item
			DataGroup dataGroup = null;
			if (selectedTreeNode != null)
			{
				dataGroup = selectedTreeNode.StoredObject as DataGroup;
			}

			// define state of wizard page forwarding button
			m_canForward = false;
			if (dataGroup != null)
			{
				object objectProvider = m_report.GetService(typeof(IObjectProvider));
				m_canForward = ObjectTreeNodeLocator.IsPathTypeSupported((ObjectTreeNode)selectedTreeNode, objectProvider, ObjectTreeNodeLocator.GetPreferredPathType((ObjectTreeNode)selectedTreeNode, objectProvider));
			}

			// Raised after m_canForward is updated, so whatever reacts to it sees the new forward
			// state.
			OnSetDirtyEvent();
		}
		#endregion
	}
}
