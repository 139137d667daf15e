namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
	partial class MaskExpressionSimpleFilterControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaskExpressionSimpleFilterControl));
            this._regexTextBox = new System.Windows.Forms.TextBox();
            this._regexRadioButton = new System.Windows.Forms.RadioButton();
            this._maskTextBox = new System.Windows.Forms.TextBox();
            this._maskRadioButton = new System.Windows.Forms.RadioButton();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._stringsCollectionRadioButton = new System.Windows.Forms.RadioButton();
            this._stringsCollectionControl = new Ralvatix.Tools.StringsCollectionControl();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _regexTextBox
            // 
            resources.ApplyResources(this._regexTextBox, "_regexTextBox");
            this._errorProvider.SetIconPadding(this._regexTextBox, ((int)(resources.GetObject("_regexTextBox.IconPadding"))));
            this._regexTextBox.Name = "_regexTextBox";
            this._regexTextBox.TextChanged += new System.EventHandler(this.RegexTextBoxTextChanged);
            // 
            // _regexRadioButton
            // 
            resources.ApplyResources(this._regexRadioButton, "_regexRadioButton");
            this._regexRadioButton.Name = "_regexRadioButton";
            this._regexRadioButton.TabStop = true;
            this._regexRadioButton.UseVisualStyleBackColor = true;
            this._regexRadioButton.Click += new System.EventHandler(this.OnRegexRadioButtonClick);
            // 
            // _maskTextBox
            // 
            resources.ApplyResources(this._maskTextBox, "_maskTextBox");
            this._maskTextBox.Name = "_maskTextBox";
            this._maskTextBox.TextChanged += new System.EventHandler(this.MaskRadioButtonClick);
            // 
            // _maskRadioButton
            // 
            resources.ApplyResources(this._maskRadioButton, "_maskRadioButton");
            this._maskRadioButton.Name = "_maskRadioButton";
            this._maskRadioButton.TabStop = true;
            this._maskRadioButton.UseVisualStyleBackColor = true;
            this._maskRadioButton.Click += new System.EventHandler(this.MaskRadioButtonClick);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._maskRadioButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._maskTextBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._regexRadioButton, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._regexTextBox, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._stringsCollectionRadioButton, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._stringsCollectionControl, 0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _stringsCollectionRadioButton
            // 
            resources.ApplyResources(this._stringsCollectionRadioButton, "_stringsCollectionRadioButton");
            this._stringsCollectionRadioButton.Name = "_stringsCollectionRadioButton";
            this._stringsCollectionRadioButton.TabStop = true;
            this._stringsCollectionRadioButton.UseVisualStyleBackColor = true;
            this._stringsCollectionRadioButton.Click += new System.EventHandler(this.OnStringsListRadioButtonClick);
            // 
            // _stringsCollectionControl
            // 
            resources.ApplyResources(this._stringsCollectionControl, "_stringsCollectionControl");
            this._stringsCollectionControl.Name = "_stringsCollectionControl";
            this._stringsCollectionControl.StringsCollection = ((System.Collections.Generic.List<string>)(resources.GetObject("_stringsCollectionControl.StringsCollection")));
            // 
            // MaskExpressionSimpleFilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(390, 400);
            this.Name = "MaskExpressionSimpleFilterControl";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.TextBox _regexTextBox;
        private System.Windows.Forms.RadioButton _regexRadioButton;
        private System.Windows.Forms.TextBox _maskTextBox;
        private System.Windows.Forms.RadioButton _maskRadioButton;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Ralvatix.Tools.StringsCollectionControl _stringsCollectionControl;
        private System.Windows.Forms.RadioButton _stringsCollectionRadioButton;
    }
}
