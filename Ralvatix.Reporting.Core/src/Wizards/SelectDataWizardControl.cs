using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.Wizards
{
	/// <summary>
	/// The first page of the data source wizard: the name of the new data source and the kind of
	/// data source (one of the registered ReportDataSourceWizard) to create.
	/// </summary>
	[Obsolete("Класс устарел и скоро будет удален!!!")]
	internal class SelectDataWizardControl : UserControl
	{
		private readonly TextBox m_nameTextBox = new TextBox { Dock = DockStyle.Top };
		private readonly Label m_errorLabel = new Label { Dock = DockStyle.Bottom, ForeColor = Color.Red, AutoSize = false, Height = 20 };
		private readonly ListView m_wizardsList = new ListView { Dock = DockStyle.Fill, MultiSelect = false, HideSelection = false, View = View.Tile };
		private readonly ImageList m_images = new ImageList { ImageSize = new Size(32, 32) };

		public event EventHandler DataStateChanged;

		/// <summary>
		/// Raised when a kind of data source is chosen by a double click.
		/// </summary>
		public event EventHandler WizardApplied;

		public SelectDataWizardControl()
		{
			m_wizardsList.LargeImageList = m_images;
			foreach (ReportDataSourceWizard wizard in ReportDataSourceWizard.GetWizards())
			{
				if (wizard.Icon != null)
				{
					m_images.Images.Add(wizard.Name, wizard.Icon);
				}
				m_wizardsList.Items.Add(new ListViewItem(new[] { wizard.Name, wizard.Description }, wizard.Name) { Tag = wizard, Name = wizard.Name });
			}
			if (m_wizardsList.Items.Count > 0)
			{
				m_wizardsList.Items[0].Selected = true;
			}
			m_nameTextBox.TextChanged += delegate { OnDataStateChanged(); };
			m_wizardsList.SelectedIndexChanged += delegate { OnDataStateChanged(); };
			m_wizardsList.ItemActivate += delegate
			{
				EventHandler handler = WizardApplied;
				if (handler != null && !IsDataError)
				{
					handler(this, EventArgs.Empty);
				}
			};
			Controls.Add(m_wizardsList);
			Controls.Add(new Label { Dock = DockStyle.Top, Text = Strings.DataSourceName });
			Controls.Add(m_nameTextBox);
			Controls.Add(m_errorLabel);
			DataSourceNames = new List<string>();
		}

		/// <summary>
		/// Names already used by the report's data sources.
		/// </summary>
		public List<string> DataSourceNames { get; set; }

		public string DataName
		{
			get { return m_nameTextBox.Text.Trim(); }
			set { m_nameTextBox.Text = value; }
		}

		public ReportDataSourceWizard SelectedWizard
		{
			get { return m_wizardsList.SelectedItems.Count == 0 ? null : (ReportDataSourceWizard)m_wizardsList.SelectedItems[0].Tag; }
		}

		/// <summary>
		/// True when the name is empty or taken, or no kind of data source is selected.
		/// </summary>
		public bool IsDataError
		{
			get { return GetError() != null; }
		}

		public void SelectWizard(string name)
		{
			ListViewItem item = m_wizardsList.Items[name];
			if (item != null)
			{
				item.Selected = true;
			}
		}

		private string GetError()
		{
			if (DataName.Length == 0)
			{
				return Strings.DataSourceNameIsEmpty;
			}
			if (DataSourceNames.Contains(DataName))
			{
				return Strings.DataSourceNameIsNotUnique;
			}
			return SelectedWizard == null ? Strings.DataSourceTypeIsNotSelected : null;
		}

		private void OnDataStateChanged()
		{
			m_errorLabel.Text = GetError() ?? string.Empty;
			EventHandler handler = DataStateChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
