using System;
using System.Data;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
	/// <summary>
	/// Represents dialog for editing value of chart.
	/// </summary>
	public partial class ChartValueDialog : Form
	{
		/// <summary>
		/// Identifier for help topic.
		/// </summary>
		private const string HelpTopicID = "ReportDataGroups";
		/// <summary>
		/// Represents host service provider.
		/// </summary>
		private readonly IServiceProvider m_reportData;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartValueDialog"/> class.
		/// </summary>
		/// <param name="chartSeries">The chart series.</param>
		/// <param name="staticMember">The static member.</param>
		/// <param name="dataValue">The data value.</param>
		/// <param name="provider">The provider.</param>
		public ChartValueDialog(
			Core.DesignerModel.Chart.ChartSeries chartSeries,
			Core.DesignerModel.Chart.StaticMember staticMember, 
			Core.DesignerModel.Chart.DataValue dataValue, 
			IServiceProvider provider)
		{
			InitializeComponent();

			ChartSeries = chartSeries;
			StaticMember = staticMember;
			DataValue = dataValue;
			m_reportData = provider;

			// Binds F1 help on this form to the same topic that the Help button opens.
			Tools.Utilities.HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicID);
		}

		/// <summary>
		/// Gets or sets the type of the chart.
		/// </summary>
		/// <value>The type of the chart.</value>
		public Core.DesignerModel.Chart.ChartType ChartType { get; set; }

		/// <summary>
		/// Gets or sets the table.
		/// </summary>
		/// <value>The table.</value>
		public DataTable Table { get; set; }

		/// <summary>
		/// Gets the chart series.
		/// </summary>
		/// <value>The chart series.</value>
		public Core.DesignerModel.Chart.ChartSeries ChartSeries { get; private set; }

		/// <summary>
		/// Gets the static member.
		/// </summary>
		/// <value>The static member.</value>
		public Core.DesignerModel.Chart.StaticMember StaticMember { get; private set; }

		/// <summary>
		/// Gets the data value.
		/// </summary>
		/// <value>The data value.</value>
		public Core.DesignerModel.Chart.DataValue DataValue { get; private set; }

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Load"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			InitControls();
		}

		/// <summary>
		/// Initializes the controls.
		/// </summary>
		private void InitControls()
		{
			InitLabelComboBox();
			InitValueComboBox();

			// The dialog reads and writes only the first data point, so the series must hold at
			// least one point before the dialog loads.
			m_chShowMarkers.Checked = ChartSeries.DataPoints[0].Marker.Type != Core.DesignerModel.Chart.MarkerType.None;
            _textBoxMarkerSize.Text = ChartSeries.DataPoints[0].Marker.Size.AsString;
			InitMarkerTypeComboBox();

			// ChartType and Table are read here, so they must be set before the dialog is shown.
			// The constructor does not take them.
			if (ChartType == Core.DesignerModel.Chart.ChartType.Bar)
			{
				m_chbAsLine.Enabled = true;
				
				m_chbAsLine.Checked = ChartSeries.PlotType == Core.DesignerModel.Chart.PlotType.Line;
			}
			else
			{
				m_chbAsLine.Enabled = false;
			}
			// CheckedChanged fires only when the value changes. If the box stays unchecked, the
			// handler never runs, so the enabled state is set explicitly.
			UpdateMarkerControlsUI();


			m_chbShowPointLabels.Checked = ChartSeries.DataPoints[0].DataLabel.Visible;
			InitDataLabelComboBox();
			m_tbFormatCode.Text = ChartSeries.DataPoints[0].DataLabel.Style.Format;
			m_tbAngle.Value = ChartSeries.DataPoints[0].DataLabel.Rotation;
			// TrackBar.Scroll fires only on user movement, not when Value is set in code, so the
			// readout is filled here as well.
			m_lblAngle.Text = m_tbAngle.Value.ToString(
				System.Globalization.CultureInfo.CurrentCulture);

			// The handler is attached before Position is assigned, so a change of the Auto state
			// during that assignment also updates the angle bar.
			m_ctrlLabelPosition.AutoChanged += OnAutoChanged;
			m_ctrlLabelPosition.Position = ChartSeries.DataPoints[0].DataLabel.Position;

			// Called for the same reason as UpdateMarkerControlsUI. It also combines the labels
			// checkbox with the Auto state for the angle bar.
			UpdatePointLabelsControlUI();
		}

		/// <summary>
		/// Called when [auto changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnAutoChanged(object sender, EventArgs e)
		{
			m_tbAngle.Enabled = !m_ctrlLabelPosition.Auto;
		}

		/// <summary>
		/// Initializes the data label combo box.
		/// </summary>
		private void InitDataLabelComboBox()
		{
			m_cbDataLabel.Text = ChartSeries.DataPoints[0].DataLabel.Value;

			if (Table == null)
			{
				return;
			}

			foreach (DataColumn column in Table.Columns)
			{
				m_cbDataLabel.Items.Add(
					Utils.ExpressionUtils.CreateFieldValueExpression(column.ColumnName));
			}
		}

		/// <summary>
		/// Initializes the marker type combo box.
		/// </summary>
		private void InitMarkerTypeComboBox()
		{
			foreach (string value in Utils.Utilites.GetLocalizeList<Core.DesignerModel.Chart.MarkerType>())
			{
				// None is left out because "no marker" is expressed by the checkbox. GetMarkerType
				// returns None whenever it is unchecked.
				if (value ==
                    Tools.Utilities.TypeUtilities.GetEnumValueDisplayName(Core.DesignerModel.Chart.MarkerType.None, typeof(Core.DesignerModel.Chart.MarkerType)))
				{
					continue;
				}

				m_cbMarkerType.Items.Add(value);
			}

            // With no marker stored, Circle is preselected, so ticking the checkbox yields a real
            // marker type.
            m_cbMarkerType.Text = ChartSeries.DataPoints[0].Marker.Type == Core.DesignerModel.Chart.MarkerType.None
                                      ? Utils.Utilites.GetLocalize<Core.DesignerModel.Chart.MarkerType>(Core.DesignerModel.Chart.MarkerType.Circle)
                                      : Utils.Utilites.GetLocalize<Core.DesignerModel.Chart.MarkerType>(ChartSeries.DataPoints[0].Marker.Type);
		}

		/// <summary>
		/// Initializes the label combo box.
		/// </summary>
		private void InitLabelComboBox()
		{
			cbLabel.Text = StaticMember.Label;

			cbLabel.Items.AddRange(Utils.Utilites.GetFieldExpressionList(Table));
		}

		/// <summary>
		/// Initializes the value combo box.
		/// </summary>
		private void InitValueComboBox()
		{
			m_cbValue.Text = DataValue.Value;

			if (Table == null)
			{
				return;
			}

			// Numeric columns get a sum expression first, then every column gets a count
			// expression. For columns Name (string) and Amount (decimal) the list is: sum of
			// Amount, count of Name, count of Amount.
			foreach (DataColumn column in Table.Columns)
			{
				if (Utils.ExpressionUtils.IsNumericType(column.DataType))
				{
					m_cbValue.Items.Add(
						Utils.ExpressionUtils.CreateSumValueExpressionForChart(column.ColumnName, column.DataType));
				}
			}

			foreach (DataColumn column in Table.Columns)
			{
				m_cbValue.Items.Add(
					Utils.ExpressionUtils.CreateCountValueExpressionForChart(column.ColumnName, column.DataType));
			}
		}

		/// <summary>
		/// Updates the marker controls UI.
		/// </summary>
		private void UpdateMarkerControlsUI()
		{
            _textBoxMarkerSize.Enabled = m_chShowMarkers.Checked;
			m_cbMarkerType.Enabled = m_chShowMarkers.Checked;
		}


		/// <summary>
		/// Updates the point labels control UI.
		/// </summary>
		private void UpdatePointLabelsControlUI()
		{
			bool bEnabled = m_chbShowPointLabels.Checked;

			m_cbDataLabel.Enabled = bEnabled;
			m_tbFormatCode.Enabled = bEnabled;
			m_btnExpressionDataLabel.Enabled = bEnabled;
			m_tbAngle.Enabled = bEnabled && !m_ctrlLabelPosition.Auto;
			m_btnLabelStyle.Enabled = bEnabled;
			m_ctrlLabelPosition.Enabled = bEnabled;
		}

		/// <summary>
		/// Accepts the changes.
		/// </summary>
		private void AcceptChanges()
		{
			StaticMember.Label = cbLabel.Text;


			Core.DesignerModel.Chart.DataPoint dataPoint = ChartSeries.DataPoints[0];

			DataValue.Value = m_cbValue.Text;

			dataPoint.Marker.Type = GetMarkerType();
            // The size is written even when markers are off, so it is kept if markers are switched
            // on again.
            dataPoint.Marker.Size = new Core.DesignerModel.Dimension(_textBoxMarkerSize.Text);

			// The plot type is written only for bar charts. Other chart types keep whatever
			// PlotType the series already has.
			if (ChartType == Core.DesignerModel.Chart.ChartType.Bar)
			{
				ChartSeries.PlotType = m_chbAsLine.Checked ? Core.DesignerModel.Chart.PlotType.Line : Core.DesignerModel.Chart.PlotType.Auto;
			}

			// The label text, format, angle and position are saved even when point labels are
			// hidden. This keeps them for later re-enabling.
			dataPoint.DataLabel.Visible = m_chbShowPointLabels.Checked;
			dataPoint.DataLabel.Value = m_cbDataLabel.Text;
			dataPoint.DataLabel.Style.Format = m_tbFormatCode.Text;
			// The value lies between -90 and 90, the range set on the track bar.
			dataPoint.DataLabel.Rotation = m_tbAngle.Value;
			dataPoint.DataLabel.Position = m_ctrlLabelPosition.Position;
		}

		/// <summary>
		/// Validates the data.
		/// </summary>
		/// <param name="_errors">The _errors.</param>
		/// <returns></returns>
		private bool ValidateData(out string _errors)
		{
			// Only the marker size is checked, even when markers are hidden. On success the built
			// message is discarded. On failure it is the header, the exception message and the
			// footer.
			_errors = global::Ralvatix.Reporting.Designer.Resources.Strings.CannotSaveBecauseErrors + Environment.NewLine;

            try
            {
                new Core.DesignerModel.Dimension(_textBoxMarkerSize.Text);
                return true;
            }
            catch (Exception ex)
            {
                _errors += ex.Message;
            }

			_errors += Environment.NewLine + global::Ralvatix.Reporting.Designer.Resources.Strings.FixErrorsAndSave;

			return false;
		}

		/// <summary>
		/// Gets the type of the marker.
		/// </summary>
		/// <returns></returns>
		private Core.DesignerModel.Chart.MarkerType GetMarkerType()
		{
			if (!m_chShowMarkers.Checked)
			{
                return Core.DesignerModel.Chart.MarkerType.None;
			}

            // Maps the localized display text back to the enum. The text must match one of the
            // localized names.
            return (Core.DesignerModel.Chart.MarkerType)Utils.Utilites.GetEnumValue<Core.DesignerModel.Chart.MarkerType>(m_cbMarkerType.Text);
		}

		/// <summary>
		/// Handles the Click event of the m_btnOk control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			string _errors = null;
			if (!ValidateData(out _errors))
			{
				MessageBox.Show(_errors, Tools.HostFramework.HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Validation runs first because AcceptChanges writes the model field by field. If the
			// Dimension constructor threw there, the label, value and marker type would already be
			// overwritten.
			AcceptChanges();

			// The OK button has no DialogResult of its own, so the dialog stays open when
			// validation fails. Setting it here closes the modal dialog.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Handles the Click event of the m_btnValueExpression control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_btnValueExpression_Click(object sender, EventArgs e)
		{
			m_cbValue.Text = Utils.ExpressionUtils.EditExpression(m_cbValue.Text, m_reportData);
		}

		/// <summary>
		/// Handles the Click event of the m_btnExpressionDataLabel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_btnExpressionDataLabel_Click(object sender, EventArgs e)
		{
			m_cbDataLabel.Text = Utils.ExpressionUtils.EditExpression(m_cbDataLabel.Text, m_reportData);
		}

		/// <summary>
		/// Handles the Scroll event of the m_tbAngle control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_tbAngle_Scroll(object sender, EventArgs e)
		{
			m_lblAngle.Text = m_tbAngle.Value.ToString(
				System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Handles the CheckedChanged event of the m_chbShowPointLabels control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_chbShowPointLabels_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePointLabelsControlUI();
		}

		/// <summary>
		/// Handles the CheckedChanged event of the m_chShowMarkers control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_chShowMarkers_CheckedChanged(object sender, EventArgs e)
		{
			UpdateMarkerControlsUI();
		}

		/// <summary>
		/// Handles the Click event of the m_btnSeriesStyle control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_btnSeriesStyle_Click(object sender, EventArgs e)
		{
			using (SeriesStyleDialog ssDlg = new SeriesStyleDialog(ChartSeries.DataPoints[0].Style, m_reportData))
			{
				ssDlg.ShowDialog(this);
			}
		}

		/// <summary>
		/// Handles the Click event of the m_btnLabelStyle control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_btnLabelStyle_Click(object sender, EventArgs e)
		{
			// The label font dialog receives the data label Style object of the first data point.
			using (FontPropertyDialog fpDlg = new FontPropertyDialog(ChartSeries.DataPoints[0].DataLabel.Style, m_reportData))
			{
				fpDlg.ShowDialog(this);
			}
		}

		/// <summary>
		/// Handles the Click event of the m_btnHelp control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_btnHelp_Click(object sender, EventArgs e)
		{
			Tools.Utilities.HelpUtilities.ShowTopic(this, HelpTopicID);
		}

		/// <summary>
		/// Handles the Click event of the m_btnLabelExpression control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void m_btnLabelExpression_Click(object sender, EventArgs e)
		{
			cbLabel.Text = Utils.ExpressionUtils.EditExpression(cbLabel.Text, m_reportData);
		}
	}
}
