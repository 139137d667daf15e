namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
	partial class ChartValueDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartValueDialog));
			this.m_tabControl = new System.Windows.Forms.TabControl();
			this.m_tbAppearance = new System.Windows.Forms.TabPage();
			this._textBoxMarkerSize = new System.Windows.Forms.TextBox();
			this.m_btnLabelExpression = new System.Windows.Forms.Button();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.cbLabel = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_cbValue = new System.Windows.Forms.ComboBox();
			this.m_btnValueExpression = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.m_btnSeriesStyle = new System.Windows.Forms.Button();
			this.m_cbMarkerType = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.m_chbAsLine = new System.Windows.Forms.CheckBox();
			this.m_chShowMarkers = new System.Windows.Forms.CheckBox();
			this.m_tbPointLabels = new System.Windows.Forms.TabPage();
			this.m_ctrlLabelPosition = new LabelPosition();
			this.m_btnLabelStyle = new System.Windows.Forms.Button();
			this.m_lblAngle = new System.Windows.Forms.Label();
			this.m_btnExpressionDataLabel = new System.Windows.Forms.Button();
			this.m_tbFormatCode = new System.Windows.Forms.TextBox();
			this.m_cbDataLabel = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.m_chbShowPointLabels = new System.Windows.Forms.CheckBox();
			this.m_tbAngle = new System.Windows.Forms.TrackBar();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnOk = new System.Windows.Forms.Button();
			this.m_btnHelp = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_tabControl.SuspendLayout();
			this.m_tbAppearance.SuspendLayout();
			this.m_tbPointLabels.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_tbAngle)).BeginInit();
			this.SuspendLayout();
			// 
			// m_tabControl
			// 
			this.m_tabControl.AccessibleDescription = null;
			this.m_tabControl.AccessibleName = null;
			resources.ApplyResources(this.m_tabControl, "m_tabControl");
			this.m_tabControl.BackgroundImage = null;
			this.m_tabControl.Controls.Add(this.m_tbAppearance);
			this.m_tabControl.Controls.Add(this.m_tbPointLabels);
			this.m_tabControl.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_tabControl, null);
			this.helpProvider1.SetHelpNavigator(this.m_tabControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tabControl.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_tabControl, null);
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SelectedIndex = 0;
			this.helpProvider1.SetShowHelp(this.m_tabControl, ((bool)(resources.GetObject("m_tabControl.ShowHelp"))));
			// 
			// m_tbAppearance
			// 
			this.m_tbAppearance.AccessibleDescription = null;
			this.m_tbAppearance.AccessibleName = null;
			resources.ApplyResources(this.m_tbAppearance, "m_tbAppearance");
			this.m_tbAppearance.BackColor = System.Drawing.SystemColors.Control;
			this.m_tbAppearance.BackgroundImage = null;
			this.m_tbAppearance.Controls.Add(this._textBoxMarkerSize);
			this.m_tbAppearance.Controls.Add(this.m_btnLabelExpression);
			this.m_tbAppearance.Controls.Add(this.cbLabel);
			this.m_tbAppearance.Controls.Add(this.label1);
			this.m_tbAppearance.Controls.Add(this.m_cbValue);
			this.m_tbAppearance.Controls.Add(this.m_btnValueExpression);
			this.m_tbAppearance.Controls.Add(this.label8);
			this.m_tbAppearance.Controls.Add(this.m_btnSeriesStyle);
			this.m_tbAppearance.Controls.Add(this.m_cbMarkerType);
			this.m_tbAppearance.Controls.Add(this.label4);
			this.m_tbAppearance.Controls.Add(this.label3);
			this.m_tbAppearance.Controls.Add(this.m_chbAsLine);
			this.m_tbAppearance.Controls.Add(this.m_chShowMarkers);
			this.m_tbAppearance.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_tbAppearance, null);
			this.helpProvider1.SetHelpNavigator(this.m_tbAppearance, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tbAppearance.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_tbAppearance, null);
			this.m_tbAppearance.Name = "m_tbAppearance";
			this.helpProvider1.SetShowHelp(this.m_tbAppearance, ((bool)(resources.GetObject("m_tbAppearance.ShowHelp"))));
			// 
			// _textBoxMarkerSize
			// 
			this._textBoxMarkerSize.AccessibleDescription = null;
			this._textBoxMarkerSize.AccessibleName = null;
			resources.ApplyResources(this._textBoxMarkerSize, "_textBoxMarkerSize");
			this._textBoxMarkerSize.BackgroundImage = null;
			this._textBoxMarkerSize.Font = null;
			this.helpProvider1.SetHelpKeyword(this._textBoxMarkerSize, null);
			this.helpProvider1.SetHelpNavigator(this._textBoxMarkerSize, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_textBoxMarkerSize.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this._textBoxMarkerSize, null);
			this._textBoxMarkerSize.Name = "_textBoxMarkerSize";
			this.helpProvider1.SetShowHelp(this._textBoxMarkerSize, ((bool)(resources.GetObject("_textBoxMarkerSize.ShowHelp"))));
			// 
			// m_btnLabelExpression
			// 
			this.m_btnLabelExpression.AccessibleDescription = null;
			this.m_btnLabelExpression.AccessibleName = null;
			resources.ApplyResources(this.m_btnLabelExpression, "m_btnLabelExpression");
			this.m_btnLabelExpression.BackgroundImage = null;
			this.m_btnLabelExpression.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnLabelExpression, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnLabelExpression, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnLabelExpression.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnLabelExpression, null);
			this.m_btnLabelExpression.ImageList = this.m_imageList;
			this.m_btnLabelExpression.Name = "m_btnLabelExpression";
			this.helpProvider1.SetShowHelp(this.m_btnLabelExpression, ((bool)(resources.GetObject("m_btnLabelExpression.ShowHelp"))));
			this.m_btnLabelExpression.UseVisualStyleBackColor = true;
			this.m_btnLabelExpression.Click += new System.EventHandler(this.m_btnLabelExpression_Click);
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "ChooseColor.ico");
			this.m_imageList.Images.SetKeyName(1, "Expression.ico");
			this.m_imageList.Images.SetKeyName(2, "GroupeEditor.ico");
			this.m_imageList.Images.SetKeyName(3, "Properties.ico");
			// 
			// cbLabel
			// 
			this.cbLabel.AccessibleDescription = null;
			this.cbLabel.AccessibleName = null;
			resources.ApplyResources(this.cbLabel, "cbLabel");
			this.cbLabel.BackgroundImage = null;
			this.cbLabel.Font = null;
			this.cbLabel.FormattingEnabled = true;
			this.helpProvider1.SetHelpKeyword(this.cbLabel, null);
			this.helpProvider1.SetHelpNavigator(this.cbLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cbLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cbLabel, null);
			this.cbLabel.Name = "cbLabel";
			this.helpProvider1.SetShowHelp(this.cbLabel, ((bool)(resources.GetObject("cbLabel.ShowHelp"))));
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label1, null);
			this.helpProvider1.SetHelpNavigator(this.label1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label1.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label1, null);
			this.label1.Name = "label1";
			this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
			// 
			// m_cbValue
			// 
			this.m_cbValue.AccessibleDescription = null;
			this.m_cbValue.AccessibleName = null;
			resources.ApplyResources(this.m_cbValue, "m_cbValue");
			this.m_cbValue.BackgroundImage = null;
			this.m_cbValue.Font = null;
			this.m_cbValue.FormattingEnabled = true;
			this.helpProvider1.SetHelpKeyword(this.m_cbValue, null);
			this.helpProvider1.SetHelpNavigator(this.m_cbValue, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cbValue.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_cbValue, null);
			this.m_cbValue.Name = "m_cbValue";
			this.helpProvider1.SetShowHelp(this.m_cbValue, ((bool)(resources.GetObject("m_cbValue.ShowHelp"))));
			// 
			// m_btnValueExpression
			// 
			this.m_btnValueExpression.AccessibleDescription = null;
			this.m_btnValueExpression.AccessibleName = null;
			resources.ApplyResources(this.m_btnValueExpression, "m_btnValueExpression");
			this.m_btnValueExpression.BackgroundImage = null;
			this.m_btnValueExpression.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnValueExpression, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnValueExpression, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnValueExpression.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnValueExpression, null);
			this.m_btnValueExpression.ImageList = this.m_imageList;
			this.m_btnValueExpression.Name = "m_btnValueExpression";
			this.helpProvider1.SetShowHelp(this.m_btnValueExpression, ((bool)(resources.GetObject("m_btnValueExpression.ShowHelp"))));
			this.m_btnValueExpression.UseVisualStyleBackColor = true;
			this.m_btnValueExpression.Click += new System.EventHandler(this.m_btnValueExpression_Click);
			// 
			// label8
			// 
			this.label8.AccessibleDescription = null;
			this.label8.AccessibleName = null;
			resources.ApplyResources(this.label8, "label8");
			this.label8.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label8, null);
			this.helpProvider1.SetHelpNavigator(this.label8, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label8.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label8, null);
			this.label8.Name = "label8";
			this.helpProvider1.SetShowHelp(this.label8, ((bool)(resources.GetObject("label8.ShowHelp"))));
			// 
			// m_btnSeriesStyle
			// 
			this.m_btnSeriesStyle.AccessibleDescription = null;
			this.m_btnSeriesStyle.AccessibleName = null;
			resources.ApplyResources(this.m_btnSeriesStyle, "m_btnSeriesStyle");
			this.m_btnSeriesStyle.BackgroundImage = null;
			this.m_btnSeriesStyle.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnSeriesStyle, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnSeriesStyle, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnSeriesStyle.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnSeriesStyle, null);
			this.m_btnSeriesStyle.Name = "m_btnSeriesStyle";
			this.helpProvider1.SetShowHelp(this.m_btnSeriesStyle, ((bool)(resources.GetObject("m_btnSeriesStyle.ShowHelp"))));
			this.m_btnSeriesStyle.UseVisualStyleBackColor = true;
			this.m_btnSeriesStyle.Click += new System.EventHandler(this.m_btnSeriesStyle_Click);
			// 
			// m_cbMarkerType
			// 
			this.m_cbMarkerType.AccessibleDescription = null;
			this.m_cbMarkerType.AccessibleName = null;
			resources.ApplyResources(this.m_cbMarkerType, "m_cbMarkerType");
			this.m_cbMarkerType.BackgroundImage = null;
			this.m_cbMarkerType.Font = null;
			this.m_cbMarkerType.FormattingEnabled = true;
			this.helpProvider1.SetHelpKeyword(this.m_cbMarkerType, null);
			this.helpProvider1.SetHelpNavigator(this.m_cbMarkerType, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cbMarkerType.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_cbMarkerType, null);
			this.m_cbMarkerType.Name = "m_cbMarkerType";
			this.helpProvider1.SetShowHelp(this.m_cbMarkerType, ((bool)(resources.GetObject("m_cbMarkerType.ShowHelp"))));
			// 
			// label4
			// 
			this.label4.AccessibleDescription = null;
			this.label4.AccessibleName = null;
			resources.ApplyResources(this.label4, "label4");
			this.label4.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label4, null);
			this.helpProvider1.SetHelpNavigator(this.label4, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label4.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label4, null);
			this.label4.Name = "label4";
			this.helpProvider1.SetShowHelp(this.label4, ((bool)(resources.GetObject("label4.ShowHelp"))));
			// 
			// label3
			// 
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label3, null);
			this.helpProvider1.SetHelpNavigator(this.label3, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label3.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label3, null);
			this.label3.Name = "label3";
			this.helpProvider1.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
			// 
			// m_chbAsLine
			// 
			this.m_chbAsLine.AccessibleDescription = null;
			this.m_chbAsLine.AccessibleName = null;
			resources.ApplyResources(this.m_chbAsLine, "m_chbAsLine");
			this.m_chbAsLine.BackgroundImage = null;
			this.m_chbAsLine.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_chbAsLine, null);
			this.helpProvider1.SetHelpNavigator(this.m_chbAsLine, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_chbAsLine.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_chbAsLine, null);
			this.m_chbAsLine.Name = "m_chbAsLine";
			this.helpProvider1.SetShowHelp(this.m_chbAsLine, ((bool)(resources.GetObject("m_chbAsLine.ShowHelp"))));
			this.m_chbAsLine.UseVisualStyleBackColor = true;
			// 
			// m_chShowMarkers
			// 
			this.m_chShowMarkers.AccessibleDescription = null;
			this.m_chShowMarkers.AccessibleName = null;
			resources.ApplyResources(this.m_chShowMarkers, "m_chShowMarkers");
			this.m_chShowMarkers.BackgroundImage = null;
			this.m_chShowMarkers.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_chShowMarkers, null);
			this.helpProvider1.SetHelpNavigator(this.m_chShowMarkers, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_chShowMarkers.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_chShowMarkers, null);
			this.m_chShowMarkers.Name = "m_chShowMarkers";
			this.helpProvider1.SetShowHelp(this.m_chShowMarkers, ((bool)(resources.GetObject("m_chShowMarkers.ShowHelp"))));
			this.m_chShowMarkers.UseVisualStyleBackColor = true;
			this.m_chShowMarkers.CheckedChanged += new System.EventHandler(this.m_chShowMarkers_CheckedChanged);
			// 
			// m_tbPointLabels
			// 
			this.m_tbPointLabels.AccessibleDescription = null;
			this.m_tbPointLabels.AccessibleName = null;
			resources.ApplyResources(this.m_tbPointLabels, "m_tbPointLabels");
			this.m_tbPointLabels.BackColor = System.Drawing.SystemColors.Control;
			this.m_tbPointLabels.BackgroundImage = null;
			this.m_tbPointLabels.Controls.Add(this.m_ctrlLabelPosition);
			this.m_tbPointLabels.Controls.Add(this.m_btnLabelStyle);
			this.m_tbPointLabels.Controls.Add(this.m_lblAngle);
			this.m_tbPointLabels.Controls.Add(this.m_btnExpressionDataLabel);
			this.m_tbPointLabels.Controls.Add(this.m_tbFormatCode);
			this.m_tbPointLabels.Controls.Add(this.m_cbDataLabel);
			this.m_tbPointLabels.Controls.Add(this.label7);
			this.m_tbPointLabels.Controls.Add(this.label6);
			this.m_tbPointLabels.Controls.Add(this.label5);
			this.m_tbPointLabels.Controls.Add(this.m_chbShowPointLabels);
			this.m_tbPointLabels.Controls.Add(this.m_tbAngle);
			this.m_tbPointLabels.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_tbPointLabels, null);
			this.helpProvider1.SetHelpNavigator(this.m_tbPointLabels, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tbPointLabels.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_tbPointLabels, null);
			this.m_tbPointLabels.Name = "m_tbPointLabels";
			this.helpProvider1.SetShowHelp(this.m_tbPointLabels, ((bool)(resources.GetObject("m_tbPointLabels.ShowHelp"))));
			// 
			// m_ctrlLabelPosition
			// 
			this.m_ctrlLabelPosition.AccessibleDescription = null;
			this.m_ctrlLabelPosition.AccessibleName = null;
			resources.ApplyResources(this.m_ctrlLabelPosition, "m_ctrlLabelPosition");
			this.m_ctrlLabelPosition.BackgroundImage = null;
			this.m_ctrlLabelPosition.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_ctrlLabelPosition, null);
			this.helpProvider1.SetHelpNavigator(this.m_ctrlLabelPosition, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_ctrlLabelPosition.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_ctrlLabelPosition, null);
			this.m_ctrlLabelPosition.MaximumSize = new System.Drawing.Size(120, 126);
			this.m_ctrlLabelPosition.MinimumSize = new System.Drawing.Size(120, 126);
			this.m_ctrlLabelPosition.Name = "m_ctrlLabelPosition";
			this.m_ctrlLabelPosition.Position = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Auto;
			this.helpProvider1.SetShowHelp(this.m_ctrlLabelPosition, ((bool)(resources.GetObject("m_ctrlLabelPosition.ShowHelp"))));
			// 
			// m_btnLabelStyle
			// 
			this.m_btnLabelStyle.AccessibleDescription = null;
			this.m_btnLabelStyle.AccessibleName = null;
			resources.ApplyResources(this.m_btnLabelStyle, "m_btnLabelStyle");
			this.m_btnLabelStyle.BackgroundImage = null;
			this.m_btnLabelStyle.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnLabelStyle, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnLabelStyle, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnLabelStyle.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnLabelStyle, null);
			this.m_btnLabelStyle.Name = "m_btnLabelStyle";
			this.helpProvider1.SetShowHelp(this.m_btnLabelStyle, ((bool)(resources.GetObject("m_btnLabelStyle.ShowHelp"))));
			this.m_btnLabelStyle.UseVisualStyleBackColor = true;
			this.m_btnLabelStyle.Click += new System.EventHandler(this.m_btnLabelStyle_Click);
			// 
			// m_lblAngle
			// 
			this.m_lblAngle.AccessibleDescription = null;
			this.m_lblAngle.AccessibleName = null;
			resources.ApplyResources(this.m_lblAngle, "m_lblAngle");
			this.m_lblAngle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_lblAngle.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_lblAngle, null);
			this.helpProvider1.SetHelpNavigator(this.m_lblAngle, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_lblAngle.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_lblAngle, null);
			this.m_lblAngle.Name = "m_lblAngle";
			this.helpProvider1.SetShowHelp(this.m_lblAngle, ((bool)(resources.GetObject("m_lblAngle.ShowHelp"))));
			// 
			// m_btnExpressionDataLabel
			// 
			this.m_btnExpressionDataLabel.AccessibleDescription = null;
			this.m_btnExpressionDataLabel.AccessibleName = null;
			resources.ApplyResources(this.m_btnExpressionDataLabel, "m_btnExpressionDataLabel");
			this.m_btnExpressionDataLabel.BackgroundImage = null;
			this.m_btnExpressionDataLabel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnExpressionDataLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnExpressionDataLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnExpressionDataLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnExpressionDataLabel, null);
			this.m_btnExpressionDataLabel.ImageList = this.m_imageList;
			this.m_btnExpressionDataLabel.Name = "m_btnExpressionDataLabel";
			this.helpProvider1.SetShowHelp(this.m_btnExpressionDataLabel, ((bool)(resources.GetObject("m_btnExpressionDataLabel.ShowHelp"))));
			this.m_btnExpressionDataLabel.UseVisualStyleBackColor = true;
			this.m_btnExpressionDataLabel.Click += new System.EventHandler(this.m_btnExpressionDataLabel_Click);
			// 
			// m_tbFormatCode
			// 
			this.m_tbFormatCode.AccessibleDescription = null;
			this.m_tbFormatCode.AccessibleName = null;
			resources.ApplyResources(this.m_tbFormatCode, "m_tbFormatCode");
			this.m_tbFormatCode.BackgroundImage = null;
			this.m_tbFormatCode.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_tbFormatCode, null);
			this.helpProvider1.SetHelpNavigator(this.m_tbFormatCode, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tbFormatCode.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_tbFormatCode, null);
			this.m_tbFormatCode.Name = "m_tbFormatCode";
			this.helpProvider1.SetShowHelp(this.m_tbFormatCode, ((bool)(resources.GetObject("m_tbFormatCode.ShowHelp"))));
			// 
			// m_cbDataLabel
			// 
			this.m_cbDataLabel.AccessibleDescription = null;
			this.m_cbDataLabel.AccessibleName = null;
			resources.ApplyResources(this.m_cbDataLabel, "m_cbDataLabel");
			this.m_cbDataLabel.BackgroundImage = null;
			this.m_cbDataLabel.Font = null;
			this.m_cbDataLabel.FormattingEnabled = true;
			this.helpProvider1.SetHelpKeyword(this.m_cbDataLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_cbDataLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cbDataLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_cbDataLabel, null);
			this.m_cbDataLabel.Name = "m_cbDataLabel";
			this.helpProvider1.SetShowHelp(this.m_cbDataLabel, ((bool)(resources.GetObject("m_cbDataLabel.ShowHelp"))));
			// 
			// label7
			// 
			this.label7.AccessibleDescription = null;
			this.label7.AccessibleName = null;
			resources.ApplyResources(this.label7, "label7");
			this.label7.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label7, null);
			this.helpProvider1.SetHelpNavigator(this.label7, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label7.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label7, null);
			this.label7.Name = "label7";
			this.helpProvider1.SetShowHelp(this.label7, ((bool)(resources.GetObject("label7.ShowHelp"))));
			// 
			// label6
			// 
			this.label6.AccessibleDescription = null;
			this.label6.AccessibleName = null;
			resources.ApplyResources(this.label6, "label6");
			this.label6.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label6, null);
			this.helpProvider1.SetHelpNavigator(this.label6, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label6.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label6, null);
			this.label6.Name = "label6";
			this.helpProvider1.SetShowHelp(this.label6, ((bool)(resources.GetObject("label6.ShowHelp"))));
			// 
			// label5
			// 
			this.label5.AccessibleDescription = null;
			this.label5.AccessibleName = null;
			resources.ApplyResources(this.label5, "label5");
			this.label5.Font = null;
			this.helpProvider1.SetHelpKeyword(this.label5, null);
			this.helpProvider1.SetHelpNavigator(this.label5, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label5.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.label5, null);
			this.label5.Name = "label5";
			this.helpProvider1.SetShowHelp(this.label5, ((bool)(resources.GetObject("label5.ShowHelp"))));
			// 
			// m_chbShowPointLabels
			// 
			this.m_chbShowPointLabels.AccessibleDescription = null;
			this.m_chbShowPointLabels.AccessibleName = null;
			resources.ApplyResources(this.m_chbShowPointLabels, "m_chbShowPointLabels");
			this.m_chbShowPointLabels.BackgroundImage = null;
			this.m_chbShowPointLabels.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_chbShowPointLabels, null);
			this.helpProvider1.SetHelpNavigator(this.m_chbShowPointLabels, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_chbShowPointLabels.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_chbShowPointLabels, null);
			this.m_chbShowPointLabels.Name = "m_chbShowPointLabels";
			this.helpProvider1.SetShowHelp(this.m_chbShowPointLabels, ((bool)(resources.GetObject("m_chbShowPointLabels.ShowHelp"))));
			this.m_chbShowPointLabels.UseVisualStyleBackColor = true;
			this.m_chbShowPointLabels.CheckedChanged += new System.EventHandler(this.m_chbShowPointLabels_CheckedChanged);
			// 
			// m_tbAngle
			// 
			this.m_tbAngle.AccessibleDescription = null;
			this.m_tbAngle.AccessibleName = null;
			resources.ApplyResources(this.m_tbAngle, "m_tbAngle");
			this.m_tbAngle.BackgroundImage = null;
			this.m_tbAngle.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_tbAngle, null);
			this.helpProvider1.SetHelpNavigator(this.m_tbAngle, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tbAngle.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_tbAngle, null);
			this.m_tbAngle.LargeChange = 30;
			this.m_tbAngle.Maximum = 90;
			this.m_tbAngle.Minimum = -90;
			this.m_tbAngle.Name = "m_tbAngle";
			this.helpProvider1.SetShowHelp(this.m_tbAngle, ((bool)(resources.GetObject("m_tbAngle.ShowHelp"))));
			this.m_tbAngle.SmallChange = 10;
			this.m_tbAngle.TickFrequency = 10;
			this.m_tbAngle.Scroll += new System.EventHandler(this.m_tbAngle_Scroll);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.AccessibleDescription = null;
			this.m_btnCancel.AccessibleName = null;
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.BackgroundImage = null;
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnCancel, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnCancel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnCancel, null);
			this.m_btnCancel.Name = "m_btnCancel";
			this.helpProvider1.SetShowHelp(this.m_btnCancel, ((bool)(resources.GetObject("m_btnCancel.ShowHelp"))));
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOk
			// 
			this.m_btnOk.AccessibleDescription = null;
			this.m_btnOk.AccessibleName = null;
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.BackgroundImage = null;
			this.m_btnOk.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnOk, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnOk, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnOk.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnOk, null);
			this.m_btnOk.Name = "m_btnOk";
			this.helpProvider1.SetShowHelp(this.m_btnOk, ((bool)(resources.GetObject("m_btnOk.ShowHelp"))));
			this.m_btnOk.UseVisualStyleBackColor = true;
			this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// m_btnHelp
			// 
			this.m_btnHelp.AccessibleDescription = null;
			this.m_btnHelp.AccessibleName = null;
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.BackgroundImage = null;
			this.m_btnHelp.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_btnHelp, null);
			this.helpProvider1.SetHelpNavigator(this.m_btnHelp, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnHelp.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_btnHelp, null);
			this.m_btnHelp.Name = "m_btnHelp";
			this.helpProvider1.SetShowHelp(this.m_btnHelp, ((bool)(resources.GetObject("m_btnHelp.ShowHelp"))));
			this.m_btnHelp.UseVisualStyleBackColor = true;
			this.m_btnHelp.Click += new System.EventHandler(this.m_btnHelp_Click);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = null;
			// 
			// ChartValueDialog
			// 
			this.AcceptButton = this.m_btnOk;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.m_btnCancel;
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_tabControl);
			this.Font = null;
			this.helpProvider1.SetHelpKeyword(this, null);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, null);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChartValueDialog";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.m_tabControl.ResumeLayout(false);
			this.m_tbAppearance.ResumeLayout(false);
			this.m_tbAppearance.PerformLayout();
			this.m_tbPointLabels.ResumeLayout(false);
			this.m_tbPointLabels.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_tbAngle)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabControl m_tabControl;
		private System.Windows.Forms.TabPage m_tbAppearance;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnOk;
		private System.Windows.Forms.Button m_btnHelp;
		private System.Windows.Forms.ImageList m_imageList;
		private System.Windows.Forms.CheckBox m_chShowMarkers;
		private System.Windows.Forms.Button m_btnSeriesStyle;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox m_chbAsLine;
		private System.Windows.Forms.ComboBox m_cbMarkerType;
		private System.Windows.Forms.TabPage m_tbPointLabels;
		private System.Windows.Forms.TextBox m_tbFormatCode;
		private System.Windows.Forms.ComboBox m_cbDataLabel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox m_chbShowPointLabels;
		private System.Windows.Forms.Button m_btnExpressionDataLabel;
		private System.Windows.Forms.Label m_lblAngle;
		private System.Windows.Forms.TrackBar m_tbAngle;
		private System.Windows.Forms.Button m_btnLabelStyle;
		private System.Windows.Forms.Label label7;
		private LabelPosition m_ctrlLabelPosition;
		private System.Windows.Forms.ComboBox m_cbValue;
		private System.Windows.Forms.Button m_btnValueExpression;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Button m_btnLabelExpression;
		private System.Windows.Forms.ComboBox cbLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _textBoxMarkerSize;
	}
}
