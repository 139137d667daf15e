/*
 * A wizard page where the user picks a mnemoscheme in a project browser, and the choice is stored
 * as a presentation locator. Initialize builds the browser for the report's object-provider
 * context and preselects what the current data source's locator resolves to. Each selection change
 * recomputes whether moving forward is allowed and marks the page dirty when that flag flips.
 * Verify blocks Next when nothing is selected. ApplyChanges on Ok writes the locator into the
 * existing data source or adds a new one to the report.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	internal class MnemoschemeDataSourceWizardPage : DataSourceWizardPage
	{
		public const string WizardPageName = "MnemoschemeDataSourceWizardPage";

		private readonly MnemoschemeDataSourceWizard m_owner;
		private readonly bool m_canBack;
		/// <summary>
		/// Starts false, so forward stays disabled until a supported mnemoscheme is selected.
		/// </summary>
		private bool m_canForward;
		private ProjectBrowserControlEx m_control;

		public MnemoschemeDataSourceWizardPage(MnemoschemeDataSourceWizard owner, Report report, bool canBack)
			: base(report, WizardPageName)
		{
			m_owner = owner;
			m_canBack = canBack;
		}

		public override Control Control
		{
			get
			{
				return m_control;
			}
		}

		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
			// Browser state is saved for every action, not only Ok.
			m_control.SaveState();
			if (action == WizardAction.Ok)
			{
				MnemoSchemePresentation tag = m_control.SelectedElement as MnemoSchemePresentation;
				// A selection that is not a MnemoSchemePresentation stores a null locator.
				PresentationLocator locator = tag == null ? null : CreateLocator(tag);

				// Editing updates the existing source in place; otherwise a new source named by
				// the owner's DataSourceName is added.
				if (m_owner.DataSource != null)
				{
					MnemoschemeDataSource dataSource = m_owner.DataSource;
					dataSource.MnemoschemeLocator = locator;
				}
				else
				{
					m_report.DataSources.Add(new MnemoschemeDataSource(m_owner.DataSourceName) { MnemoschemeLocator = locator });
				}
			}
		}

		public override bool Verify(WizardAction action)
		{
			if (action == WizardAction.Next)
			{
				MnemoSchemePresentation tag = m_control.SelectedElement as MnemoSchemePresentation;
				string message = String.Empty;

				if (tag == null)
				{
					message = Strings.SelectMnemoscheme;
				}

				if (message.Length != 0)
				{
					using (MessageDialog dialog = new MessageDialog(message))
					{
						dialog.ShowDialog();
					}
				}

				// Only a missing selection produces a message, so Next passes exactly when a
				// MnemoSchemePresentation is selected.
				return message.Length == 0;
			}
			return true;
		}

		protected override void Initialize()
		{
			object context = m_report.GetService(typeof(IObjectProvider));

			m_control = new ProjectBrowserControlEx();
			m_control.Caption = Strings.SelectMnemoscheme;
			// A TaggedObjectLibraryTreeNode context browses the library; any other context, null
			// included, browses the project.
			m_control.CurrentPeekStyle = context is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
			m_control.TypeToSelect = typeof(ObjectModel.PresentationManaging.Presentation);
			// Subscribed before the preselection below, so if setting SelectedElement raises the
			// event, forward is enabled for a restored choice.
			m_control.SelectedItemChanged += new EventHandler(SelectedItemChanged);

			MnemoSchemePresentation inner = null;
			if (m_owner.DataSource != null && m_owner.DataSource.MnemoschemeLocator != null)
			{
				// An existing data source may carry no locator; if it has none or Find returns nothing,
				// no element is preselected.
				inner = (MnemoSchemePresentation)m_owner.DataSource.MnemoschemeLocator.Find(m_report.GetService(typeof(IObjectProvider)));
			}
			if (inner != null)
			{
				m_control.SelectedElement = inner;
			}

		}

		public override void Dispose()
		{
			// A new delegate over the same instance method compares equal, so this detaches the
			// handler added in Initialize.
			m_control.SelectedItemChanged -= new EventHandler(SelectedItemChanged);
		}

		protected override Ralvatix.Tools.UIBlocks.Wizard.WizardBase.ButtonsState GetButtonState()
		{
			WizardBase.ButtonStateEnum state = WizardBase.ButtonStateEnum.Enable;
			WizardBase.ButtonStateEnum back = WizardBase.ButtonStateEnum.Enable;
			if (!m_canForward)
			{
				state = WizardBase.ButtonStateEnum.Disable;
			}

			if (!m_canBack)
			{
				back = WizardBase.ButtonStateEnum.Disable;
			}

			// Only the first and third states vary, driven by m_canBack and m_canForward; the
			// second is always disabled and the fourth always enabled.
			return new WizardBase.ButtonsState(back, WizardBase.ButtonStateEnum.Disable, state, WizardBase.ButtonStateEnum.Enable);
		}

		private void SelectedItemChanged(object sender, EventArgs e)
		{
			// Keeping the old value means the dirty event fires only when the flag actually
			// changes.
			bool oldForward = m_canForward;

			m_canForward = false;

			MnemoSchemePresentation tag = m_control.SelectedElement as MnemoSchemePresentation;

			if (tag != null)
			{
				object context = m_report.GetService(typeof(IObjectProvider));
				// Forward needs a MnemoSchemePresentation whose preferred path type is supported
				// in the report's context, the same test the factory applies to dragged objects.
				m_canForward = PresentationLocator.IsPathTypeSupported(tag, context, PresentationLocator.GetPreferredPathType(tag, context));
			}

			if (oldForward != m_canForward)
			{
				OnSetDirtyEvent();
			}
		}

		private PresentationLocator CreateLocator(IPresentation tag)
		{
			object context = m_report.GetService(typeof(IObjectProvider));

			// Uses the same context and preferred path type as SelectedItemChanged, so the locator
			// matches what enabled forward.
			return PresentationLocator.Create(tag, context, PresentationLocator.GetPreferredPathType(tag, context));
		}
	}
}
