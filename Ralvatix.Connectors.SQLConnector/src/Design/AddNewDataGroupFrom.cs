/*
 * A modal editor loads a DataGroup's name, select and update command text, their parameter lists,
 * pooling period and data flow direction into controls, and writes them back to the group only
 * when it closes with OK. Each public constructor runs InitializeComponent through the private
 * one, sets m_dataGroup, then calls Initialize, which copies the group's parameter lists into
 * working lists and begins an edit on a writable group. Typing in either query box rebuilds that
 * box's working list from the parameter names the provider finds and refills its list box.
 * Selecting a list entry shows that parameter in the property grid. On OK, EndCurrentEdit
 * validates the input, copies every value into the group and ends the edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

using Ralvatix.Connectors.SQLConnector.DataAccess;
using Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector.Design
{
	/// <summary>
	/// DataGroup editor dialog: name, select and update commands with their parameters, pooling period and
	/// data flow direction. OK commits the edit (the group then rebuilds its row tags); the caller cancels it
	/// through CancelCurrentEdit.
	/// </summary>
	internal class AddNewDataGroupFrom : Form
	{
		/// <summary>
		/// Set by each public constructor before Initialize reads it, so the controls already exist
		/// when they are filled.
		/// </summary>
		private readonly DataGroup m_dataGroup;
		/// <summary>
		/// Follows the name box through NameTextBox_TextChanged; for a new group it stays empty, so
		/// the name box starts blank.
		/// </summary>
		private string m_name = String.Empty;
		/// <summary>
		/// Working lists; the group's own lists are replaced only when EndCurrentEdit assigns
		/// these.
		/// </summary>
		private List<IDataParameter> m_selectParameters;
		private List<IDataParameter> m_updateParameters;

		private TextBox m_nameTextBox;
		private NumericUpDown m_poolingPeriodControl;
		private ComboBox m_dataFlowDirectionComboBox;
		private TabControl m_queryTabControl;
		private TextBox m_selectQueryTextBox;
		private TextBox m_updateQueryTextBox;
		private ListBox m_selectParametersListBox;
		private ListBox m_updateParametersListBox;
		private PropertyGrid m_parameterPropertyGrid;
		private Button m_OKbutton;
		private Button m_cancelButton;

		#region Construction
		private AddNewDataGroupFrom()
		{
			InitializeComponent();
		}

		public AddNewDataGroupFrom(SQLConnector connector)
			: this()
		{
			m_dataGroup = DataGroup.Create(connector);
			Initialize();
		}

		public AddNewDataGroupFrom(DataGroup dataGroup)
			: this()
		{
			m_dataGroup = dataGroup;
			m_name = dataGroup.Name;
			Initialize();
		}
		#endregion Construction

		#region Properties
		public DataGroup DataGroup
		{
			get { return m_dataGroup; }
		}

		public string DataGroupName
		{
			get { return m_name; }
			set
			{
				// The setter writes the group's name at once, without waiting for OK, and after
				// Initialize has run, setting the box text also fires NameTextBox_TextChanged.
				m_name = value;
				m_nameTextBox.Text = m_name;
				m_dataGroup.Name = value;
			}
		}
		#endregion Properties

		#region Implementation
		private void InitializeComponent()
		{
			m_nameTextBox = new TextBox { Name = "m_nameTextBox", Dock = DockStyle.Top };
			m_poolingPeriodControl = new NumericUpDown { Name = "m_poolingPeriodControl", Dock = DockStyle.Top, Minimum = DataGroup.MinPoolingPeriod, Maximum = DataGroup.MaxPoolingPeriod };
			m_dataFlowDirectionComboBox = new ComboBox { Name = "m_dataFlowDirectionComboBox", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
			m_selectQueryTextBox = new TextBox { Name = "m_selectQueryTextBox", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
			m_updateQueryTextBox = new TextBox { Name = "m_updateQueryTextBox", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
			m_selectParametersListBox = new ListBox { Name = "m_selectParametersListBox", Dock = DockStyle.Bottom, Height = 60 };
			m_updateParametersListBox = new ListBox { Name = "m_updateParametersListBox", Dock = DockStyle.Bottom, Height = 60 };
			m_parameterPropertyGrid = new PropertyGrid { Name = "m_parameterPropertyGrid", Dock = DockStyle.Right, Width = 240, ToolbarVisible = false, HelpVisible = false };

			TabPage selectPage = new TabPage(Strings.SelectCommandText);
			selectPage.Controls.Add(m_selectQueryTextBox);
			selectPage.Controls.Add(m_selectParametersListBox);
			TabPage updatePage = new TabPage(Strings.UpdateCommandText);
			updatePage.Controls.Add(m_updateQueryTextBox);
			updatePage.Controls.Add(m_updateParametersListBox);
			m_queryTabControl = new TabControl { Name = "m_queryTabControl", Dock = DockStyle.Fill };
			m_queryTabControl.TabPages.Add(selectPage);
			m_queryTabControl.TabPages.Add(updatePage);

			m_OKbutton = new Button { Name = "m_OKbutton", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
			m_cancelButton = new Button { Name = "m_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
			Panel buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };
			buttonsPanel.Controls.Add(m_OKbutton);
			buttonsPanel.Controls.Add(m_cancelButton);

			Controls.Add(m_queryTabControl);
			Controls.Add(m_parameterPropertyGrid);
			Controls.Add(m_dataFlowDirectionComboBox);
			Controls.Add(new Label { Text = Strings.DataFlowDirection, Dock = DockStyle.Top, AutoSize = true });
			Controls.Add(m_poolingPeriodControl);
			Controls.Add(new Label { Text = Strings.PoolingPeriod, Dock = DockStyle.Top, AutoSize = true });
			Controls.Add(m_nameTextBox);
			Controls.Add(buttonsPanel);

			AcceptButton = m_OKbutton;
			CancelButton = m_cancelButton;
			Text = Strings.Edit_DataGroup_desc;
			Width = 640;
			Height = 480;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		private void Initialize()
		{
			// A null list on the group becomes an empty working list, and a new list is made so
			// that SyncParameters never changes the group's list.
			m_selectParameters = new List<IDataParameter>(m_dataGroup.SelectCommandParameters ?? new List<IDataParameter>());
			m_updateParameters = new List<IDataParameter>(m_dataGroup.UpdateCommandParameters ?? new List<IDataParameter>());

			m_nameTextBox.Text = m_name;
			m_selectQueryTextBox.Text = m_dataGroup.SelectCommandText;
			m_updateQueryTextBox.Text = m_dataGroup.UpdateCommandText;
			m_poolingPeriodControl.Value = m_dataGroup.PoolingPeriod;
			m_dataFlowDirectionComboBox.DisplayMember = "DisplayValue";
			m_dataFlowDirectionComboBox.ValueMember = "Value";
			m_dataFlowDirectionComboBox.DataSource = EnumBinder.GetCollection(typeof(DataFlowDirection));
			m_dataFlowDirectionComboBox.SelectedItem = new EnumBinder(m_dataGroup.DataFlowDirection);
			FillParametersListBox(m_selectParametersListBox, m_selectParameters);
			FillParametersListBox(m_updateParametersListBox, m_updateParameters);

			// The edit is begun here and ended on OK; a read-only group is never committed.
			if (!m_dataGroup.IsReadOnly)
			{
				m_dataGroup.BeginEdit();
			}
			else
			{
				m_OKbutton.Enabled = false;
			}

			// Handlers are attached only after the controls are filled, so loading the query text
			// does not run SyncParameters.
			m_nameTextBox.TextChanged += NameTextBox_TextChanged;
			m_selectQueryTextBox.TextChanged += SelectQueryTextBox_TextChanged;
			m_updateQueryTextBox.TextChanged += UpdateQueryTextBox_TextChanged;
			m_selectParametersListBox.SelectedIndexChanged += ParametersListBox_SelectedIndexChanged;
			m_updateParametersListBox.SelectedIndexChanged += ParametersListBox_SelectedIndexChanged;
			FormClosing += AddNewDataGroupFrom_FormClosing;
		}

		/// <summary>
		/// Keeps one parameter per parameter the provider finds in the command text: a parameter already
		/// given under that name is kept, any other one is made by the provider's command.
		/// </summary>
		private List<IDataParameter> SyncParameters(string commandText, List<IDataParameter> parameters)
		{
			DataProviderBase provider = m_dataGroup.Connector.DataProvider;
			List<IDataParameter> result = new List<IDataParameter>();
			// For example, if the provider finds @id and @name while the list holds @id and @old,
			// the result keeps the existing @id, adds a new @name and drops @old.
			foreach (string parameterName in provider.GetParameters(commandText))
			{
				IDataParameter parameter = parameters.Find(delegate(IDataParameter p) { return p.ParameterName == parameterName; });
				if (parameter == null)
				{
					// The connection and command are made here only so the provider can create a
					// parameter of its own type.
					IDbDataParameter newParameter = provider.CreateParameter(provider.CreateCommand(provider.CreateConnection()));
					newParameter.ParameterName = parameterName;
					parameter = new DbDataParameter(newParameter);
				}
				result.Add(parameter);
			}
			return result;
		}

		private void FillParametersListBox(ListBox listBox, List<IDataParameter> parameters)
		{
			listBox.Items.Clear();
			foreach (IDataParameter parameter in parameters)
			{
				listBox.Items.Add(parameter.ParameterName);
			}
			// The grid is cleared because the old selection no longer refers to an entry in the
			// refilled list.
			m_parameterPropertyGrid.SelectedObject = null;
		}

		public void CancelCurrentEdit()
		{
			m_dataGroup.CancelEdit();
		}

		private void EndCurrentEdit()
		{
			// All three checks throw before any value is written to the group.
			if (String.IsNullOrEmpty(m_nameTextBox.Text))
			{
				throw new SQLConnectorException(Strings.NameEmpty);
			}
			if (!PathUtilities.IsValidNameForOpcPathPart(m_nameTextBox.Text))
			{
				throw new SQLConnectorException(StringUtilities.Format(Strings.NameNotValid, m_nameTextBox.Text));
			}
			if (String.IsNullOrEmpty(m_selectQueryTextBox.Text))
			{
				throw new SQLConnectorException(Strings.QueryMustBeNotEmpty);
			}
			if (m_dataGroup.Name != m_nameTextBox.Text)
			{
				m_dataGroup.Name = m_nameTextBox.Text;
			}
			m_dataGroup.SelectCommandText = m_selectQueryTextBox.Text;
			m_dataGroup.SelectCommandParameters = m_selectParameters;
			m_dataGroup.UpdateCommandText = m_updateQueryTextBox.Text;
			m_dataGroup.UpdateCommandParameters = m_updateParameters;
			// The NumericUpDown limits keep this value between DataGroup.MinPoolingPeriod and
			// MaxPoolingPeriod.
			m_dataGroup.PoolingPeriod = (int)m_poolingPeriodControl.Value;
			m_dataGroup.DataFlowDirection = (DataFlowDirection)m_dataFlowDirectionComboBox.SelectedValue;
			m_dataGroup.EndEdit();
		}
		#endregion Implementation

		#region Control's handlers
		private void NameTextBox_TextChanged(object sender, EventArgs e)
		{
			m_name = m_nameTextBox.Text;
		}

		private void SelectQueryTextBox_TextChanged(object sender, EventArgs e)
		{
			m_selectParameters = SyncParameters(m_selectQueryTextBox.Text, m_selectParameters);
			FillParametersListBox(m_selectParametersListBox, m_selectParameters);
		}

		private void UpdateQueryTextBox_TextChanged(object sender, EventArgs e)
		{
			m_updateParameters = SyncParameters(m_updateQueryTextBox.Text, m_updateParameters);
			FillParametersListBox(m_updateParametersListBox, m_updateParameters);
		}

		private void ParametersListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBox listBox = (ListBox)sender;
			// One handler serves both list boxes. The selected index matches the working list
			// because FillParametersListBox adds the names in list order.
			List<IDataParameter> parameters = listBox == m_selectParametersListBox ? m_selectParameters : m_updateParameters;
			m_parameterPropertyGrid.SelectedObject = listBox.SelectedIndex < 0 ? null
				: new DBDataParameterCustomTypeDescriptorWrapper(parameters[listBox.SelectedIndex], m_dataGroup.IsReadOnly);
		}

		/// <summary>
		/// OK commits the edit; a failure (an invalid name, a parameter list that does not match its command,
		/// a query that does not run) is traced, shown and keeps the dialog open.
		/// </summary>
		private void AddNewDataGroupFrom_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel, or a read-only group whose edit was never begun, closes without writing
			// anything.
			if (DialogResult != DialogResult.OK || m_dataGroup.IsReadOnly)
			{
				return;
			}
			try
			{
				EndCurrentEdit();
			}
			catch (Exception exception)
			{
				Log.TraceWarning(SQLConnector.Trace, exception, this);
				// The edit stays open, so a later OK runs EndCurrentEdit again, or the caller can
				// cancel it.
				e.Cancel = true;
			}
		}
		#endregion Control's handlers
	}
}
