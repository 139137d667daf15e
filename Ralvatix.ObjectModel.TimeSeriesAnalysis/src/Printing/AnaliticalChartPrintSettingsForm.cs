/*
 * Shows a modal dialog that previews or prints either one chart or every chart from a
 * caller-supplied list of chart and rectangle pairs, with an optional footer. The constructor
 * stores the list, name and size and builds the designer controls. Initialize then fills the combo
 * box in list order and creates a landscape print document that the form owns. Preview and OK
 * share that one document: each handler sets the footer flag, document name and chart list, runs
 * the preview or print, then sets the chart list back to null. Printer and page setup dialogs edit
 * the same document, so their choices carry into later runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Printing
{
    /// <summary>
    /// Print settings dialog for analytical charts.
    /// </summary>
    public class AnaliticalChartPrintSettingsForm : Form
    {
        private IContainer components;
        private Button m_cancrlButton;
        private Button m_okButton;
        private Label m_printerLabel;
        private TextBox m_printerTextBox;
        private Button m_previewButton;
        private Button m_pageSetupButton;
        private Label m_viewLabel;
        /// <summary>
        /// List order defines the combo indices. Each pair's Rectangle travels with its chart into
        /// the print document, alone in single mode or as part of the whole list in all mode.
        /// </summary>
        private readonly List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>> m_charts;
        /// <summary>
        /// One document serves preview, print and both setup dialogs for the whole life of the
        /// form, so settings chosen in a setup dialog stay in effect until the form is disposed.
        /// </summary>
        private AnaliticalChartPrintDocument m_printDocument;
        private Button m_helpButton;
        private HelpProvider m_helpProvider;
        /// <summary>
        /// The same topic id feeds both the help provider set up in Initialize and the explicit
        /// help button.
        /// </summary>
        private const string HelpTopicId = "AnaliticalChartPrintSettings" ;
        private ComboBox m_chartsComboBox ;
        private Button m_setupPrinterButton ;
        private CheckBox m_printFooterCheckBox ;
        /// <summary>
        /// Used as the prefix of the footer name in single mode, as the whole document name in all
        /// mode, and in the combo text when there is only one chart.
        /// </summary>
        private readonly string m_name;
        private readonly Size m_size;
        private RadioButton m_singleRadioBtn ;
        private RadioButton m_allRadioBtn ;

        /// <summary>
        /// charts must not be null. The list is stored by reference, and size is later passed as
        /// the view size when all charts are printed.
        /// </summary>
        public AnaliticalChartPrintSettingsForm( List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>> charts, string fullName, Size size)
        {
            Constraints.CheckNotNull(charts, "charts");
            m_charts = charts;
            m_name = fullName;
            m_size = size;
            // Initialize reads and sets designer-created controls, so calling it before this line
            // would find those fields still null.
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            // Runs after InitializeComponent because it sets the icon, the help provider and the
            // controls that the designer created.
            Icon = LR.GetIcon("printer.ico");
            // Passed by ref so the helper may assign a different provider to the field, not only
            // configure the one InitializeComponent created.
            HelpUtilities.InitHelpProvider(ref m_helpProvider, this, HelpTopicId);
            if (m_charts.Count > 0)
            {
                // With exactly one chart, both radio buttons and the combo are disabled. The combo
                // gets no items, only display text made of the full name and the trend name.
                if (m_charts.Count == 1)
                {
                    m_singleRadioBtn.Checked = true;
                    m_allRadioBtn.Checked = false;
                    m_singleRadioBtn.Enabled = false;
                    m_allRadioBtn.Enabled = false;
                    m_chartsComboBox.Enabled = false;
                    string name = m_charts[0].Key.GetTrendName();
                    m_chartsComboBox.Text = m_name + "." + name;
                }
                else
                {
                    // Items are added in the same order as m_charts, so a combo index is also an
                    // index into m_charts. Any sorting or filtering here would break
                    // GetSelectTrendControl.
                    foreach (var chart in m_charts)
                    {
                        string name = chart.Key.GetTrendName();
                        m_chartsComboBox.Items.Add(name);
                    }
                    // Selects the first chart so that single-chart mode starts with a chart
                    // chosen.
                    if (m_chartsComboBox.Items.Count > 0)
                        m_chartsComboBox.SelectedIndex = 0;
                    m_singleRadioBtn.Checked = true;
                    m_singleRadioBtn.Enabled = true;
                    m_allRadioBtn.Enabled = true;
                    m_chartsComboBox.Enabled = true;
                }
            }
            else
            {
                // With no charts, every selection control is disabled.
                m_chartsComboBox.Enabled = false;
                m_singleRadioBtn.Enabled = false;
                m_allRadioBtn.Enabled = false;
            }
            // A new PrinterSettings reports the system default printer, which is shown read-only.
            m_printerTextBox.Text = new PrinterSettings().PrinterName;
            m_printDocument = new AnaliticalChartPrintDocument();
            // Landscape is set on the document's own default page settings, so later printer and
            // page setup dialogs start from it.
            m_printDocument.DefaultPageSettings.Landscape = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The form creates the print document in Initialize, so it also disposes it here.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The document is only assigned near the end of Initialize, so it is still null if
                // construction failed before that point.
                if (m_printDocument != null)
                    m_printDocument.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns a default pair (null Key, empty Rectangle) when there is no chart or nothing is
        /// selected. With several charts, the combo index maps straight into m_charts because the
        /// items were added in list order.
        /// </summary>
        private KeyValuePair<AnaliticalTrendUnitControl, Rectangle> GetSelectTrendControl()
        {
            KeyValuePair<AnaliticalTrendUnitControl, Rectangle> index = new KeyValuePair<AnaliticalTrendUnitControl, Rectangle>();
            if (m_charts.Count > 1)
            {
                var i = m_chartsComboBox.SelectedIndex;
                // An index of -1 means no selection, which AllRadioBtnCheckedChanged forces while
                // All is checked. Any other index is in range because the combo holds one item per
                // chart.
                if (i > -1)
                {
                    // A pair whose Key is null is not copied, so the caller gets the default pair
                    // instead.
                    if (m_charts[i].Key != null)
                        index = new KeyValuePair<AnaliticalTrendUnitControl, Rectangle>(m_charts[i].Key, m_charts[i].Value);
                }
            }
            else if (m_charts.Count == 1)
            {
                // With one chart the combo has no items, so its selection is ignored and the only
                // pair is used directly.
                if (m_charts[0].Key != null)
                    index = new KeyValuePair<AnaliticalTrendUnitControl, Rectangle>(m_charts[0].Key, m_charts[0].Value);
            }

            return index;
        }

        private void PreviewButton_Click(object sender, EventArgs e)
        {
            var control = this.GetSelectTrendControl();
            // If neither radio button is checked, neither branch runs and no preview appears.
            if (m_singleRadioBtn.Checked)
            {
                if (m_printFooterCheckBox.Checked)
                {
                    // The footer name is the full name, a dot and the trend name. For example,
                    // "Plant" and "Flow" give "Plant.Flow".
                    string name = m_name + "." + control.Key.GetTrendName();
                    // IsPrintFooter is written on every run, but DocumentName only when the footer
                    // is on, so a run without a footer keeps the name from the previous run.
                    m_printDocument.IsPrintFooter = true;
                    m_printDocument.DocumentName = name;
                }
                else
                {
                    m_printDocument.IsPrintFooter = false;
                }
                // Wrapping the one pair in a new list gives the document the same list shape it
                // receives in all mode.
                var charts = new List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>> {control};
                m_printDocument.ChartControls = charts;
                PrintHelper.ShowPrintPreviewDialog(m_printDocument);
                // The chart list is cleared after the preview closes, so the document keeps no
                // chart references between runs. The same reset follows every Print and preview
                // call.
                m_printDocument.ChartControls = null;
            }
            else if (m_allRadioBtn.Checked)
            {
                if (m_printFooterCheckBox.Checked)
                {
                    m_printDocument.IsPrintFooter = true;
                    // In all mode the footer is the full name alone, for example "Plant" instead
                    // of "Plant.Flow".
                    m_printDocument.DocumentName = m_name;
                }
                else
                {
                    m_printDocument.IsPrintFooter = false;
                }
                // The caller's list itself is assigned, so the document sees the pairs in their
                // current order.
                m_printDocument.ChartControls = m_charts;
                // ViewSize is only assigned for the all-charts case. A single-chart run leaves
                // whatever value was set before.
                m_printDocument.ViewSize = m_size;
                PrintHelper.ShowPrintPreviewDialog(m_printDocument);
                m_printDocument.ChartControls = null;
            }
        }

        /// <summary>
        /// Wired to the OK button, which also carries DialogResult.OK, so the modal dialog closes
        /// once this handler returns, whether printing succeeded or not.
        /// </summary>
        private void PrintButton_Click(object sender, EventArgs e)
        {
            // Any exception thrown while printing is logged as a warning and not rethrown.
            try
            {
                // Selection is read inside the try, so a failure while building the footer name is
                // logged the same way as a failure in Print.
                var control = this.GetSelectTrendControl();
                if (m_singleRadioBtn.Checked)
                {
                    if (m_printFooterCheckBox.Checked)
                    {
                        string name = m_name + "." + control.Key.GetTrendName();
                        m_printDocument.IsPrintFooter = true;
                        m_printDocument.DocumentName = name;
                    }
                    else
                    {
                        m_printDocument.IsPrintFooter = false;
                    }
                    var charts = new List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>> { control };
                    m_printDocument.ChartControls = charts;
                    // Print uses the printer and page settings held by the shared document,
                    // including the landscape default and any changes from the setup dialogs.
                    m_printDocument.Print();
                    // When Print throws, control jumps to the catch and this reset does not run,
                    // so the list stays on the document until the next run replaces it.
                    m_printDocument.ChartControls = null;
                }
                else if (m_allRadioBtn.Checked)
                {
                    if (m_printFooterCheckBox.Checked)
                    {
                        m_printDocument.IsPrintFooter = true;
                        m_printDocument.DocumentName = m_name;
                    }
                    else
                    {
                        m_printDocument.IsPrintFooter = false;
                    }
                    m_printDocument.ChartControls = m_charts;
                    m_printDocument.ViewSize = m_size;
                    m_printDocument.Print();
                    m_printDocument.ChartControls = null;
                }
            }
            catch(Exception ex)
            {
                // The exception is logged with the form as context and then dropped, so the click
                // handler returns normally.
                Log.TraceWarning(Ralvatix.Tools.Logging.Log.System, ex, this, true);
            }
        }

        private void AllRadioBtnCheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both when All becomes checked and when checking the single
            // button clears it, so the combo's enabled state ends up as the opposite of All.
            m_chartsComboBox.Enabled = !m_allRadioBtn.Checked;
            // On the way back to single mode, the first item is selected again if nothing is
            // selected. The Items.Count test avoids setting index 0 on a combo with no items,
            // which would throw.
            if (!m_chartsComboBox.Enabled)
            {
                // Clears the selection while All is checked, so GetSelectTrendControl finds no
                // selected index in that mode. Its result is only read in the single-chart
                // branches.
                m_chartsComboBox.SelectedIndex = -1;
            }
            else if (m_chartsComboBox.SelectedIndex < 0 && m_chartsComboBox.Items.Count > 0)
                m_chartsComboBox.SelectedIndex = 0;
        }

        #region Initialization of Controls

        private void SetPrinterButton_Click(object sender, EventArgs e)
        {
            // Edits the shared document's printer settings. The text box showing the default
            // printer is not refreshed here.
            PrintHelper.ShowPrinterSettingsDialog(m_printDocument);
        }

        private void SetPageButton_Click(object sender, EventArgs e)
        {
            // Page setup opens on the shared document, so it starts from the landscape default or
            // from earlier changes.
            PrintHelper.ShowPageSetupDialog(m_printDocument);
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            // Opens the same topic that the help provider uses for F1.
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnaliticalChartPrintSettingsForm));
            this.m_cancrlButton = new System.Windows.Forms.Button();
            this.m_okButton = new System.Windows.Forms.Button();
            this.m_printerLabel = new System.Windows.Forms.Label();
            this.m_printerTextBox = new System.Windows.Forms.TextBox();
            this.m_previewButton = new System.Windows.Forms.Button();
            this.m_pageSetupButton = new System.Windows.Forms.Button();
            this.m_viewLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_helpProvider = new System.Windows.Forms.HelpProvider();
            this.m_setupPrinterButton = new System.Windows.Forms.Button();
            this.m_chartsComboBox = new System.Windows.Forms.ComboBox();
            this.m_printFooterCheckBox = new System.Windows.Forms.CheckBox();
            this.m_singleRadioBtn = new System.Windows.Forms.RadioButton();
            this.m_allRadioBtn = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // m_cancrlButton
            // 
            this.m_cancrlButton.AccessibleDescription = null;
            this.m_cancrlButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancrlButton, "m_cancrlButton");
            this.m_cancrlButton.BackgroundImage = null;
            this.m_cancrlButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancrlButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_cancrlButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_cancrlButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancrlButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_cancrlButton, null);
            this.m_cancrlButton.Name = "m_cancrlButton";
            this.m_helpProvider.SetShowHelp(this.m_cancrlButton, ((bool)(resources.GetObject("m_cancrlButton.ShowHelp"))));
            this.m_cancrlButton.UseVisualStyleBackColor = true;
            // 
            // m_okButton
            // 
            this.m_okButton.AccessibleDescription = null;
            this.m_okButton.AccessibleName = null;
            resources.ApplyResources(this.m_okButton, "m_okButton");
            this.m_okButton.BackgroundImage = null;
            this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_okButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_okButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_okButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_okButton, null);
            this.m_okButton.Name = "m_okButton";
            this.m_helpProvider.SetShowHelp(this.m_okButton, ((bool)(resources.GetObject("m_okButton.ShowHelp"))));
            this.m_okButton.UseVisualStyleBackColor = true;
            this.m_okButton.Click += new System.EventHandler(this.PrintButton_Click);
            // 
            // m_printerLabel
            // 
            this.m_printerLabel.AccessibleDescription = null;
            this.m_printerLabel.AccessibleName = null;
            resources.ApplyResources(this.m_printerLabel, "m_printerLabel");
            this.m_printerLabel.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_printerLabel, null);
            this.m_helpProvider.SetHelpNavigator(this.m_printerLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_printerLabel.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_printerLabel, null);
            this.m_printerLabel.Name = "m_printerLabel";
            this.m_helpProvider.SetShowHelp(this.m_printerLabel, ((bool)(resources.GetObject("m_printerLabel.ShowHelp"))));
            // 
            // m_printerTextBox
            // 
            this.m_printerTextBox.AccessibleDescription = null;
            this.m_printerTextBox.AccessibleName = null;
            resources.ApplyResources(this.m_printerTextBox, "m_printerTextBox");
            this.m_printerTextBox.BackgroundImage = null;
            this.m_printerTextBox.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_printerTextBox, null);
            this.m_helpProvider.SetHelpNavigator(this.m_printerTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_printerTextBox.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_printerTextBox, null);
            this.m_printerTextBox.Name = "m_printerTextBox";
            this.m_printerTextBox.ReadOnly = true;
            this.m_helpProvider.SetShowHelp(this.m_printerTextBox, ((bool)(resources.GetObject("m_printerTextBox.ShowHelp"))));
            // 
            // m_previewButton
            // 
            this.m_previewButton.AccessibleDescription = null;
            this.m_previewButton.AccessibleName = null;
            resources.ApplyResources(this.m_previewButton, "m_previewButton");
            this.m_previewButton.BackgroundImage = null;
            this.m_previewButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_previewButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_previewButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_previewButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_previewButton, null);
            this.m_previewButton.Name = "m_previewButton";
            this.m_helpProvider.SetShowHelp(this.m_previewButton, ((bool)(resources.GetObject("m_previewButton.ShowHelp"))));
            this.m_previewButton.UseVisualStyleBackColor = true;
            this.m_previewButton.Click += new System.EventHandler(this.PreviewButton_Click);
            // 
            // m_pageSetupButton
            // 
            this.m_pageSetupButton.AccessibleDescription = null;
            this.m_pageSetupButton.AccessibleName = null;
            resources.ApplyResources(this.m_pageSetupButton, "m_pageSetupButton");
            this.m_pageSetupButton.BackgroundImage = null;
            this.m_pageSetupButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_pageSetupButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_pageSetupButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_pageSetupButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_pageSetupButton, null);
            this.m_pageSetupButton.Name = "m_pageSetupButton";
            this.m_helpProvider.SetShowHelp(this.m_pageSetupButton, ((bool)(resources.GetObject("m_pageSetupButton.ShowHelp"))));
            this.m_pageSetupButton.UseVisualStyleBackColor = true;
            this.m_pageSetupButton.Click += new System.EventHandler(this.SetPageButton_Click);
            // 
            // m_viewLabel
            // 
            this.m_viewLabel.AccessibleDescription = null;
            this.m_viewLabel.AccessibleName = null;
            resources.ApplyResources(this.m_viewLabel, "m_viewLabel");
            this.m_viewLabel.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_viewLabel, null);
            this.m_helpProvider.SetHelpNavigator(this.m_viewLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_viewLabel.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_viewLabel, null);
            this.m_viewLabel.Name = "m_viewLabel";
            this.m_helpProvider.SetShowHelp(this.m_viewLabel, ((bool)(resources.GetObject("m_viewLabel.ShowHelp"))));
            // 
            // m_helpButton
            // 
            this.m_helpButton.AccessibleDescription = null;
            this.m_helpButton.AccessibleName = null;
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.BackgroundImage = null;
            this.m_helpButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_helpButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_helpButton, null);
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpProvider.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // m_helpProvider
            // 
            this.m_helpProvider.HelpNamespace = null;
            // 
            // m_setupPrinterButton
            // 
            this.m_setupPrinterButton.AccessibleDescription = null;
            this.m_setupPrinterButton.AccessibleName = null;
            resources.ApplyResources(this.m_setupPrinterButton, "m_setupPrinterButton");
            this.m_setupPrinterButton.BackgroundImage = null;
            this.m_setupPrinterButton.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_setupPrinterButton, null);
            this.m_helpProvider.SetHelpNavigator(this.m_setupPrinterButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_setupPrinterButton.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_setupPrinterButton, null);
            this.m_setupPrinterButton.Name = "m_setupPrinterButton";
            this.m_helpProvider.SetShowHelp(this.m_setupPrinterButton, ((bool)(resources.GetObject("m_setupPrinterButton.ShowHelp"))));
            this.m_setupPrinterButton.UseVisualStyleBackColor = true;
            this.m_setupPrinterButton.Click += new System.EventHandler(this.SetPrinterButton_Click);
            // 
            // m_chartsComboBox
            // 
            this.m_chartsComboBox.AccessibleDescription = null;
            this.m_chartsComboBox.AccessibleName = null;
            resources.ApplyResources(this.m_chartsComboBox, "m_chartsComboBox");
            this.m_chartsComboBox.BackgroundImage = null;
            this.m_chartsComboBox.Font = null;
            this.m_chartsComboBox.FormattingEnabled = true;
            this.m_helpProvider.SetHelpKeyword(this.m_chartsComboBox, null);
            this.m_helpProvider.SetHelpNavigator(this.m_chartsComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_chartsComboBox.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_chartsComboBox, null);
            this.m_chartsComboBox.Name = "m_chartsComboBox";
            this.m_helpProvider.SetShowHelp(this.m_chartsComboBox, ((bool)(resources.GetObject("m_chartsComboBox.ShowHelp"))));
            // 
            // m_printFooterCheckBox
            // 
            this.m_printFooterCheckBox.AccessibleDescription = null;
            this.m_printFooterCheckBox.AccessibleName = null;
            resources.ApplyResources(this.m_printFooterCheckBox, "m_printFooterCheckBox");
            this.m_printFooterCheckBox.BackgroundImage = null;
            this.m_printFooterCheckBox.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_printFooterCheckBox, null);
            this.m_helpProvider.SetHelpNavigator(this.m_printFooterCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_printFooterCheckBox.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_printFooterCheckBox, null);
            this.m_printFooterCheckBox.Name = "m_printFooterCheckBox";
            this.m_helpProvider.SetShowHelp(this.m_printFooterCheckBox, ((bool)(resources.GetObject("m_printFooterCheckBox.ShowHelp"))));
            this.m_printFooterCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_singleRadioBtn
            // 
            this.m_singleRadioBtn.AccessibleDescription = null;
            this.m_singleRadioBtn.AccessibleName = null;
            resources.ApplyResources(this.m_singleRadioBtn, "m_singleRadioBtn");
            this.m_singleRadioBtn.BackgroundImage = null;
            this.m_singleRadioBtn.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_singleRadioBtn, null);
            this.m_helpProvider.SetHelpNavigator(this.m_singleRadioBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_singleRadioBtn.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_singleRadioBtn, null);
            this.m_singleRadioBtn.Name = "m_singleRadioBtn";
            this.m_helpProvider.SetShowHelp(this.m_singleRadioBtn, ((bool)(resources.GetObject("m_singleRadioBtn.ShowHelp"))));
            this.m_singleRadioBtn.TabStop = true;
            this.m_singleRadioBtn.UseVisualStyleBackColor = true;
            // 
            // m_allRadioBtn
            // 
            this.m_allRadioBtn.AccessibleDescription = null;
            this.m_allRadioBtn.AccessibleName = null;
            resources.ApplyResources(this.m_allRadioBtn, "m_allRadioBtn");
            this.m_allRadioBtn.BackgroundImage = null;
            this.m_allRadioBtn.Font = null;
            this.m_helpProvider.SetHelpKeyword(this.m_allRadioBtn, null);
            this.m_helpProvider.SetHelpNavigator(this.m_allRadioBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_allRadioBtn.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this.m_allRadioBtn, null);
            this.m_allRadioBtn.Name = "m_allRadioBtn";
            this.m_helpProvider.SetShowHelp(this.m_allRadioBtn, ((bool)(resources.GetObject("m_allRadioBtn.ShowHelp"))));
            this.m_allRadioBtn.TabStop = true;
            this.m_allRadioBtn.UseVisualStyleBackColor = true;
            this.m_allRadioBtn.CheckedChanged += new System.EventHandler(this.AllRadioBtnCheckedChanged);
            // 
            // AnaliticalChartPrintSettingsForm
            // 
            this.AcceptButton = this.m_okButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancrlButton;
            this.Controls.Add(this.m_allRadioBtn);
            this.Controls.Add(this.m_singleRadioBtn);
            this.Controls.Add(this.m_printFooterCheckBox);
            this.Controls.Add(this.m_chartsComboBox);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_viewLabel);
            this.Controls.Add(this.m_pageSetupButton);
            this.Controls.Add(this.m_setupPrinterButton);
            this.Controls.Add(this.m_previewButton);
            this.Controls.Add(this.m_printerTextBox);
            this.Controls.Add(this.m_printerLabel);
            this.Controls.Add(this.m_okButton);
            this.Controls.Add(this.m_cancrlButton);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.m_helpProvider.SetHelpKeyword(this, null);
            this.m_helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.m_helpProvider.SetHelpString(this, null);
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnaliticalChartPrintSettingsForm";
            this.m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
