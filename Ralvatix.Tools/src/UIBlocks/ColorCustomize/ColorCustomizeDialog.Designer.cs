namespace Ralvatix.Tools.UIBlocks.ColorCustomize
{
    partial class ColorCustomizeDialog
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorCustomizeDialog));
            this.tabColorPicker = new System.Windows.Forms.TabControl();
            this.tabpgColorTuning = new System.Windows.Forms.TabPage();
            this.ctrlColorTuningPage = new Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.ColorTuningPage();
            this.tabpgPalettes = new System.Windows.Forms.TabPage();
            this.ctrlPalettesPage = new Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.PalettesPage();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.tabColorPicker.SuspendLayout();
            this.tabpgColorTuning.SuspendLayout();
            this.tabpgPalettes.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabColorPicker
            // 
            this.tabColorPicker.Controls.Add(this.tabpgColorTuning);
            this.tabColorPicker.Controls.Add(this.tabpgPalettes);
            resources.ApplyResources(this.tabColorPicker, "tabColorPicker");
            this.tabColorPicker.Name = "tabColorPicker";
            this.tabColorPicker.SelectedIndex = 0;
            this.tabColorPicker.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabColorPicker_Selecting);
            this.tabColorPicker.Deselected += new System.Windows.Forms.TabControlEventHandler(this.tabColorPicker_Deselected);
            // 
            // tabpgColorTuning
            // 
            this.tabpgColorTuning.Controls.Add(this.ctrlColorTuningPage);
            resources.ApplyResources(this.tabpgColorTuning, "tabpgColorTuning");
            this.tabpgColorTuning.Name = "tabpgColorTuning";
            this.tabpgColorTuning.UseVisualStyleBackColor = true;
            // 
            // ctrlColorTuningPage
            // 
            this.ctrlColorTuningPage.BackColor = System.Drawing.Color.Transparent;
            this.ctrlColorTuningPage.Color = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            resources.ApplyResources(this.ctrlColorTuningPage, "ctrlColorTuningPage");
            this.ctrlColorTuningPage.Name = "ctrlColorTuningPage";
            // 
            // tabpgPalettes
            // 
            this.tabpgPalettes.Controls.Add(this.ctrlPalettesPage);
            resources.ApplyResources(this.tabpgPalettes, "tabpgPalettes");
            this.tabpgPalettes.Name = "tabpgPalettes";
            this.tabpgPalettes.UseVisualStyleBackColor = true;
            // 
            // ctrlPalettesPage
            // 
            this.ctrlPalettesPage.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ctrlPalettesPage, "ctrlPalettesPage");
            this.ctrlPalettesPage.Name = "ctrlPalettesPage";
            this.ctrlPalettesPage.OldColor = System.Drawing.Color.Black;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ColorCustomizeDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.tabColorPicker);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorCustomizeDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ColorCustomizeDialog_FormClosing);
            this.tabColorPicker.ResumeLayout(false);
            this.tabpgColorTuning.ResumeLayout(false);
            this.tabpgPalettes.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TabControl tabColorPicker;
        private System.Windows.Forms.TabPage tabpgColorTuning;
        private System.Windows.Forms.TabPage tabpgPalettes;
        private Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.ColorTuningPage ctrlColorTuningPage;
        private Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.PalettesPage ctrlPalettesPage;
    }
}
