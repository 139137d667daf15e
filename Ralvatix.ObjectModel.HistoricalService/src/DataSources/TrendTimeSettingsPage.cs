/*
 * Wizard page that shows a period-settings control built from the owning wizard's time settings.
 * When the wizard finishes with Ok, it writes the wizard's choices into the report. Initialize
 * must run before Control or ApplyChanges, because both use the control it creates. An existing
 * trend data source is updated in place; otherwise a TrendDataSource is added for each selected
 * attribute.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	internal class TrendTimeSettingsPage :	DataSourceWizardPage
	{
		public const string Name = "TrendTimeSettingsPage";

		private readonly TrendDataSourceWizard	m_owner;
		private			TrendPeriodSettingsControl	m_control;
		
		public TrendTimeSettingsPage(Report report, string pageName, TrendDataSourceWizard owner)
			: base(report, pageName)
		{
			m_owner = owner;
		}

		public override Control Control
		{
			get { return m_control; }
		}


		public override void ApplyChanges(
			IWizardPage page, WizardAction action)
		{
			// The control's edits are applied on every action, but only Ok goes on to change the
			// report.
			m_control.ApplyChanges();

			if (action != WizardAction.Ok)
			{
				return;
			}

			if (m_owner.DataSource != null)
			{
				TrendDataSource tds =(TrendDataSource)m_owner.DataSource;
				tds.TagLocator = m_owner.TagLocator;
				// Editing an existing source keeps only the first selected attribute.
				tds.Attribute = m_owner.Attributes[0];
				tds.TimeSettings = m_owner.TimeSettings;
				tds.SettingsGroupName = m_owner.SettingsGroupName;
			}
			else
			{
				// A single attribute uses the wizard's data source name as is. With several
				// attributes, each source gets a name built by CreateNewName so the names differ.
				if (m_owner.Attributes.Length == 1)
				{
					m_report.DataSources.Add(new TrendDataSource(
						m_owner.DataSourceName, m_owner.SettingsGroupName, 
						m_owner.TagLocator, m_owner.Attributes[0], m_owner.TimeSettings));
				}
				else
				{
					foreach (string attribute in m_owner.Attributes)
					{
						m_report.DataSources.Add(new TrendDataSource(
							CreateNewName(attribute), m_owner.SettingsGroupName,
							m_owner.TagLocator, attribute, m_owner.TimeSettings));
					}
				}
			}
		}

		protected override void Initialize()
		{
			m_control = new TrendPeriodSettingsControl(m_owner.TimeSettings);
		}

		protected override WizardBase.ButtonsState GetButtonState()
		{
			return new WizardBase.ButtonsState(
				WizardBase.ButtonStateEnum.Disabled,
				WizardBase.ButtonStateEnum.Enabled,
				WizardBase.ButtonStateEnum.Disabled,
				WizardBase.ButtonStateEnum.Disabled);
		}

		#region Private methods

		/// <summary>
		/// The parts are joined without a separator: for example "Src" + "Tank1" + "Level" gives
		/// "SrcTank1Level". If the report already holds that name, the collection's CreateNewName
		/// derives another one from it.
		/// </summary>
		private string CreateNewName(string attribute)
		{
			string name = m_owner.DataSourceName + m_owner.TagLocator.TagDescriptorName + attribute;

			if (!m_report.DataSources.Contains(name))
			{
				return name;
			}

			return m_report.DataSources.CreateNewName(name);
		}

		#endregion
	}
}
