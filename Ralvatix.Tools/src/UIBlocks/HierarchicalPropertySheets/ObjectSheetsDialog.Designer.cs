using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets {
    partial class ObjectSheetsDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private ObjectSheetContainerControl m_propertySheetContainerControl;
        private Label m_bottomLineLabel;
        private Button m_cancelButton;
        private Button m_OKButton;
        private Button m_helpButton;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ObjectSheetsDialog));
            this.m_bottomLineLabel = new Label();
            this.m_cancelButton = new Button();
            this.m_OKButton = new Button();
            this.m_helpButton = new Button();
            this.m_propertySheetContainerControl = new ObjectSheetContainerControl();
            this.SuspendLayout();
            // 
            // m_bottomLineLabel
            // 
            resources.ApplyResources(this.m_bottomLineLabel, "m_bottomLineLabel");
            this.m_bottomLineLabel.BorderStyle = BorderStyle.Fixed3D;
            this.m_bottomLineLabel.Name = "m_bottomLineLabel";
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButton);
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_propertySheetContainerControl
            // 
            resources.ApplyResources(this.m_propertySheetContainerControl, "m_propertySheetContainerControl");
            this.m_propertySheetContainerControl.Name = "m_propertySheetContainerControl";
            // 
            // ObjectSheetsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_bottomLineLabel);
            this.Controls.Add(this.m_propertySheetContainerControl);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.Name = "ObjectSheetsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.ResumeLayout(false);
        }
    }
}
