namespace Ralvatix.Tools.DataSources.Design
{
	partial class DataSourceDescriptorEditor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceDescriptorEditor));
			this._gbGeneral = new System.Windows.Forms.GroupBox();
			this._timeUnitsComboBox = new System.Windows.Forms.ComboBox();
			this._cbUpdatePeriodParam = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this._tbDescription = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._nudUpdatePeriod = new System.Windows.Forms.NumericUpDown();
			this._tbName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._gbSpecial = new System.Windows.Forms.GroupBox();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._gbGeneral.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudUpdatePeriod)).BeginInit();
			this.SuspendLayout();
			// 
			// _gbGeneral
			// 
			resources.ApplyResources(this._gbGeneral, "_gbGeneral");
			this._gbGeneral.Controls.Add(this._timeUnitsComboBox);
			this._gbGeneral.Controls.Add(this._cbUpdatePeriodParam);
			this._gbGeneral.Controls.Add(this.label4);
			this._gbGeneral.Controls.Add(this._tbDescription);
			this._gbGeneral.Controls.Add(this.label2);
			this._gbGeneral.Controls.Add(this._nudUpdatePeriod);
			this._gbGeneral.Controls.Add(this._tbName);
			this._gbGeneral.Controls.Add(this.label3);
			this._gbGeneral.Controls.Add(this.label1);
			this._gbGeneral.Name = "_gbGeneral";
			this._gbGeneral.TabStop = false;
			// 
			// _timeUnitsComboBox
			// 
			this._timeUnitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._timeUnitsComboBox.FormattingEnabled = true;
			this._timeUnitsComboBox.Items.AddRange(new object[] {
            resources.GetString("_timeUnitsComboBox.Items"),
            resources.GetString("_timeUnitsComboBox.Items1"),
            resources.GetString("_timeUnitsComboBox.Items2"),
            resources.GetString("_timeUnitsComboBox.Items3")});
			resources.ApplyResources(this._timeUnitsComboBox, "_timeUnitsComboBox");
			this._timeUnitsComboBox.Name = "_timeUnitsComboBox";
			this._timeUnitsComboBox.SelectedIndexChanged += new System.EventHandler(this.OnTimeUnitsComboBoxSelectedIndexChanged);
			// 
			// _cbUpdatePeriodParam
			// 
			this._cbUpdatePeriodParam.Cursor = System.Windows.Forms.Cursors.Default;
			this._cbUpdatePeriodParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbUpdatePeriodParam.FormattingEnabled = true;
			resources.ApplyResources(this._cbUpdatePeriodParam, "_cbUpdatePeriodParam");
			this._cbUpdatePeriodParam.Name = "_cbUpdatePeriodParam";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _tbDescription
			// 
			resources.ApplyResources(this._tbDescription, "_tbDescription");
			this._tbDescription.Name = "_tbDescription";
			this._tbDescription.Validated += new System.EventHandler(this.OnTbDescriptionValidated);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _nudUpdatePeriod
			// 
			resources.ApplyResources(this._nudUpdatePeriod, "_nudUpdatePeriod");
			this._nudUpdatePeriod.Name = "_nudUpdatePeriod";
			this._nudUpdatePeriod.ValueChanged += new System.EventHandler(this.OnNudUpdatePeriodValueChanged);
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._tbName.Name = "_tbName";
			this._tbName.Validated += new System.EventHandler(this.OnTbNameValidated);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _gbSpecial
			// 
			resources.ApplyResources(this._gbSpecial, "_gbSpecial");
			this._gbSpecial.Name = "_gbSpecial";
			this._gbSpecial.TabStop = false;
			// 
			// DataSourceDescriptorEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._gbSpecial);
			this.Controls.Add(this._gbGeneral);
			this.MinimumSize = new System.Drawing.Size(300, 400);
			this.Name = "DataSourceDescriptorEditor";
			this._gbGeneral.ResumeLayout(false);
			this._gbGeneral.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudUpdatePeriod)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox _gbGeneral;
		private System.Windows.Forms.GroupBox _gbSpecial;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbDescription;
		private System.Windows.Forms.NumericUpDown _nudUpdatePeriod;
		private System.Windows.Forms.TextBox _tbName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox _cbUpdatePeriodParam;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox _timeUnitsComboBox;
		private System.Windows.Forms.ToolTip _toolTip;
	}
}
