namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    partial class PenLegendControl
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._penNameCheckBox = new System.Windows.Forms.CheckBox();
            this._lightPenValue = new System.Windows.Forms.Label();
            this._lightPenTime = new System.Windows.Forms.Label();
            this._buttonProperty = new System.Windows.Forms.Button();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._contextMenu_AddAlarmPen = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._contextMenu_ShowAllPens = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu_ShowOnlyThisPen = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu_InvertVisiblePens = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu_Filling = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu_VisibleDotes = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu_VisibleLabels = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu_GoToTime = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._contextMenu_Props = new System.Windows.Forms.ToolStripMenuItem();
            this._colorFill = new System.Windows.Forms.Button();
            this._colorLine = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _penNameCheckBox
            // 
            this._penNameCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._penNameCheckBox.AutoCheck = false;
            this._penNameCheckBox.AutoEllipsis = true;
            this._penNameCheckBox.Location = new System.Drawing.Point(28, 3);
            this._penNameCheckBox.Name = "_penNameCheckBox";
            this._penNameCheckBox.Size = new System.Drawing.Size(93, 17);
            this._penNameCheckBox.TabIndex = 0;
            this._penNameCheckBox.Text = "checkBox1";
            this._penNameCheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnPenCheck_MouseDown);
            this._penNameCheckBox.CheckedChanged += new System.EventHandler(this.OnCheckedChenged);
            // 
            // _lightPenValue
            // 
            this._lightPenValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lightPenValue.Location = new System.Drawing.Point(28, 23);
            this._lightPenValue.Name = "_lightPenValue";
            this._lightPenValue.Size = new System.Drawing.Size(93, 13);
            this._lightPenValue.TabIndex = 1;
            this._lightPenValue.Text = "label1";
            // 
            // _lightPenTime
            // 
            this._lightPenTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lightPenTime.Location = new System.Drawing.Point(28, 37);
            this._lightPenTime.Name = "_lightPenTime";
            this._lightPenTime.Size = new System.Drawing.Size(93, 13);
            this._lightPenTime.TabIndex = 2;
            this._lightPenTime.Text = "label2";
            // 
            // _buttonProperty
            // 
            this._buttonProperty.Location = new System.Drawing.Point(3, -1);
            this._buttonProperty.Name = "_buttonProperty";
            this._buttonProperty.Size = new System.Drawing.Size(22, 22);
            this._buttonProperty.TabIndex = 3;
            this._buttonProperty.UseVisualStyleBackColor = true;
            this._buttonProperty.Click += new System.EventHandler(this.OnButton_Click);
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._contextMenu_AddAlarmPen,
            this._toolStripSeparator1,
            this._contextMenu_ShowAllPens,
            this._contextMenu_ShowOnlyThisPen,
            this._contextMenu_InvertVisiblePens,
            this._contextMenu_Filling,
            this._contextMenu_VisibleDotes,
            this._contextMenu_VisibleLabels,
            this._contextMenu_GoToTime,
            this._toolStripSeparator2,
            this._contextMenu_Props});
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.ShowCheckMargin = true;
            this._contextMenu.ShowImageMargin = false;
            this._contextMenu.Size = new System.Drawing.Size(181, 214);
            // 
            // _contextMenu_AddAlarmPen
            // 
            this._contextMenu_AddAlarmPen.Name = "_contextMenu_AddAlarmPen";
            this._contextMenu_AddAlarmPen.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_AddAlarmPen.Text = "toolStripMenuItem1";
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            this._toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // _contextMenu_ShowAllPens
            // 
            this._contextMenu_ShowAllPens.Name = "_contextMenu_ShowAllPens";
            this._contextMenu_ShowAllPens.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_ShowAllPens.Text = "toolStripMenuItem1";
            // 
            // _contextMenu_ShowOnlyThisPen
            // 
            this._contextMenu_ShowOnlyThisPen.Name = "_contextMenu_ShowOnlyThisPen";
            this._contextMenu_ShowOnlyThisPen.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_ShowOnlyThisPen.Text = "toolStripMenuItem1";
            // 
            // _contextMenu_InvertVisiblePens
            // 
            this._contextMenu_InvertVisiblePens.Name = "_contextMenu_InvertVisiblePens";
            this._contextMenu_InvertVisiblePens.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_InvertVisiblePens.Text = "toolStripMenuItem1";
            // 
            // _contextMenu_Filling
            // 
            this._contextMenu_Filling.CheckOnClick = true;
            this._contextMenu_Filling.Name = "_contextMenu_Filling";
            this._contextMenu_Filling.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_Filling.Text = "toolStripMenuItem1";
            // 
            // _contextMenu_VisibleDotes
            // 
            this._contextMenu_VisibleDotes.CheckOnClick = true;
            this._contextMenu_VisibleDotes.Name = "_contextMenu_VisibleDotes";
            this._contextMenu_VisibleDotes.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_VisibleDotes.Text = "toolStripMenuItem1";
            // 
            // _contextMenu_VisibleLabels
            // 
            this._contextMenu_VisibleLabels.CheckOnClick = true;
            this._contextMenu_VisibleLabels.Name = "_contextMenu_VisibleLabels";
            this._contextMenu_VisibleLabels.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_VisibleLabels.Text = "toolStripMenuItem1";
            // 
            // _contextMenu_GoToTime
            // 
            this._contextMenu_GoToTime.Name = "_contextMenu_GoToTime";
            this._contextMenu_GoToTime.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_GoToTime.Text = "toolStripMenuItem1";
            // 
            // _toolStripSeparator2
            // 
            this._toolStripSeparator2.Name = "_toolStripSeparator2";
            this._toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            // 
            // _contextMenu_Props
            // 
            this._contextMenu_Props.Name = "_contextMenu_Props";
            this._contextMenu_Props.Size = new System.Drawing.Size(180, 22);
            this._contextMenu_Props.Text = "toolStripMenuItem1";
            // 
            // _colorFill
            // 
            this._colorFill.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._colorFill.ForeColor = System.Drawing.SystemColors.Control;
            this._colorFill.Location = new System.Drawing.Point(7, 35);
            this._colorFill.Name = "_colorFill";
            this._colorFill.Size = new System.Drawing.Size(13, 13);
            this._colorFill.TabIndex = 5;
            this._colorFill.UseVisualStyleBackColor = true;
            this._colorFill.Click += new System.EventHandler(this.OnColorFillClick);
            // 
            // _colorLine
            // 
            this._colorLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._colorLine.ForeColor = System.Drawing.SystemColors.Control;
            this._colorLine.Location = new System.Drawing.Point(7, 23);
            this._colorLine.Name = "_colorLine";
            this._colorLine.Size = new System.Drawing.Size(13, 13);
            this._colorLine.TabIndex = 6;
            this._colorLine.UseVisualStyleBackColor = true;
            this._colorLine.Click += new System.EventHandler(this.OnColorLineClick);
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 5000;
            this._toolTip.InitialDelay = 1000;
            this._toolTip.ReshowDelay = 5000;
            // 
            // PenLegendControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._colorLine);
            this.Controls.Add(this._colorFill);
            this.Controls.Add(this._buttonProperty);
            this.Controls.Add(this._lightPenTime);
            this.Controls.Add(this._lightPenValue);
            this.Controls.Add(this._penNameCheckBox);
            this.Name = "PenLegendControl";
            this.Size = new System.Drawing.Size(130, 51);
            this.Click += new System.EventHandler(this.OnClick);
            this._contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _penNameCheckBox;
        private System.Windows.Forms.Label _lightPenValue;
        private System.Windows.Forms.Label _lightPenTime;
        private System.Windows.Forms.Button _buttonProperty;
        private System.Windows.Forms.ContextMenuStrip _contextMenu;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_ShowAllPens;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_ShowOnlyThisPen;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_InvertVisiblePens;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_Filling;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_VisibleDotes;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_VisibleLabels;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_GoToTime;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_Props;
        private System.Windows.Forms.Button _colorFill;
        private System.Windows.Forms.Button _colorLine;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.ToolStripMenuItem _contextMenu_AddAlarmPen;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
    }
}
