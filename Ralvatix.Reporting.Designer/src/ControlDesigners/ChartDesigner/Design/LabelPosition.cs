/*
 * Lets a user pick where chart data labels sit, as one of nine spots named by row and column or as
 * Auto, and reports the choice as a DataLabelPosition. The choice is stored only in the child
 * controls: each Position get reads the check box and radio buttons, and each set drives them
 * through SetPosition. The Auto check box handler keeps the controls consistent. It enables or
 * disables the spots, clears them on entering Auto, checks TopLeft on leaving Auto, and then
 * raises AutoChanged. InitializeComponent builds the controls from resources and must run before
 * any other member is used.
 */
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design {
    /// <summary>
    /// Nine radio spots and the Auto check box share groupBox1, so WinForms keeps at most one spot
    /// checked. The control's size is fixed at 120 by 126.
    /// </summary>
    public class LabelPosition : UserControl {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_chbAuto;
        private System.Windows.Forms.RadioButton m_rbTopCenter;
        private System.Windows.Forms.RadioButton m_rbBottomLeft;
        private System.Windows.Forms.RadioButton m_rbCenterLeft;
        private System.Windows.Forms.RadioButton m_rbTopLeft;
        private System.Windows.Forms.RadioButton m_rbBottomRight;
        private System.Windows.Forms.RadioButton m_rbBottomCenter;
        private System.Windows.Forms.RadioButton m_rbCenterRight;
        private System.Windows.Forms.RadioButton m_rbCenterCenter;
        private System.Windows.Forms.RadioButton m_rbTopRight;

        public LabelPosition() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Setting this can raise AutoChanged. It fires twice when Auto was already on and Auto is
        /// set again, because the setter clears the check box first.
        /// </summary>
        public Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition Position {
            get {
                // Nothing is cached, so a value written to the child controls directly is
                // reflected here at once.
                return this.GetPosition();
            }
            set {
                this.SetPosition(value);
            }
        }

        /// <summary>
        /// False does not guarantee a concrete Position: until a spot is chosen, none is checked
        /// and Position still reads Auto.
        /// </summary>
        public bool Auto {
            get {
                return this.m_chbAuto.Checked;
            }
        }

        /// <summary>
        /// Raised on every toggle of the check box, whether by the user or by the Position setter.
        /// Radio clicks raise nothing.
        /// </summary>
        public event System.EventHandler AutoChanged;

        private Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition GetPosition() {
            Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition result;
            // The check box takes precedence over any spot. With no spot checked the result also
            // falls back to Auto.
            if (this.m_chbAuto.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Auto;
            } else if (this.m_rbTopLeft.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.TopLeft;
            } else if (this.m_rbTopCenter.Checked) {
                // The spot fields name a row and a column, but the enum drops the center part. So
                // m_rbTopCenter reads back as Top, m_rbCenterLeft as Left and m_rbCenterCenter as
                // Center.
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Top;
            } else if (this.m_rbTopRight.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.TopRight;
            } else if (this.m_rbCenterLeft.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Left;
            } else if (this.m_rbCenterCenter.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Center;
            } else if (this.m_rbCenterRight.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Right;
            } else if (this.m_rbBottomLeft.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.BottomLeft;
            } else if (this.m_rbBottomCenter.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Bottom;
            } else if (this.m_rbBottomRight.Checked) {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.BottomRight;
            } else {
                result = Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Auto;
            }
            return result;
        }

        private void SetPosition(Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition value) {
            // Clearing Auto first makes the handler re-enable the spots and check TopLeft, which
            // the matching case below then replaces. An unlisted value leaves TopLeft checked, or
            // the previous spot if Auto was already off.
            this.m_chbAuto.Checked = false;
            // Worked case: with Auto off and TopLeft checked, setting Right checks
            // m_rbCenterRight. Radio grouping then unchecks TopLeft, so GetPosition returns Right.
            // The cases mirror the mapping in GetPosition, so a value written here reads back
            // unchanged.
            switch (value) {
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Auto:
                    // The handler runs here: it disables and clears every spot, then raises
                    // AutoChanged. If Auto was already on, this is the second AutoChanged of this
                    // call.
                    this.m_chbAuto.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.TopLeft:
                    this.m_rbTopLeft.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Top:
                    this.m_rbTopCenter.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.TopRight:
                    this.m_rbTopRight.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Right:
                    this.m_rbCenterRight.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Center:
                    this.m_rbCenterCenter.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Left:
                    this.m_rbCenterLeft.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.BottomRight:
                    this.m_rbBottomRight.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.Bottom:
                    this.m_rbBottomCenter.Checked = true;
                    break;
                case Ralvatix.Reporting.Core.DesignerModel.Chart.DataLabelPosition.BottomLeft:
                    this.m_rbBottomLeft.Checked = true;
                    break;
            }
            // If the check box never changed, for example when one spot replaces another, its
            // handler did not run. This call still brings the Enabled state of the spots in line
            // with the check box.
            this.UpdateButtonsUI();
        }

        private void m_chbAuto_CheckedChanged(object sender, System.EventArgs e) {
            this.UpdateButtonsUI();
            // Leaving Auto checks TopLeft so a concrete position is always selected. Entering Auto
            // clears every spot, since radio grouping never unchecks the last one.
            if (this.m_chbAuto.Checked) {
                this.ResetAllCheckedButtons();
            } else {
                // After the user leaves Auto, no spot is left checked, so TopLeft becomes the only
                // one. Position then reads TopLeft rather than falling back to Auto.
                this.m_rbTopLeft.Checked = true;
            }
            // Raised last so handlers that read Position see the final state.
            System.EventHandler handler = this.AutoChanged;
            if (handler != null) {
                handler(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting Checked to false on a radio button does not check a sibling, so no spot is
        /// checked afterwards. The order of these nine lines does not matter.
        /// </summary>
        private void ResetAllCheckedButtons() {
            this.m_rbTopRight.Checked = false;
            this.m_rbTopCenter.Checked = false;
            this.m_rbTopLeft.Checked = false;
            this.m_rbCenterLeft.Checked = false;
            this.m_rbCenterCenter.Checked = false;
            this.m_rbCenterRight.Checked = false;
            this.m_rbBottomLeft.Checked = false;
            this.m_rbBottomCenter.Checked = false;
            this.m_rbBottomRight.Checked = false;
        }

        /// <summary>
        /// All nine spots are enabled only while Auto is off.
        /// </summary>
        private void UpdateButtonsUI() {
            // Changing Enabled does not change Checked. That is why entering Auto also needs
            // ResetAllCheckedButtons, and why the center row must be covered here as well.
            bool top_and_bottom_enabled = !this.m_chbAuto.Checked;
            this.m_rbTopRight.Enabled = top_and_bottom_enabled;
            this.m_rbTopCenter.Enabled = top_and_bottom_enabled;
            this.m_rbTopLeft.Enabled = top_and_bottom_enabled;
            this.m_rbCenterLeft.Enabled = top_and_bottom_enabled;
            this.m_rbCenterCenter.Enabled = top_and_bottom_enabled;
            this.m_rbCenterRight.Enabled = top_and_bottom_enabled;
            this.m_rbBottomLeft.Enabled = top_and_bottom_enabled;
            this.m_rbBottomCenter.Enabled = top_and_bottom_enabled;
            this.m_rbBottomRight.Enabled = top_and_bottom_enabled;
        }

        /// <summary>
        /// Child controls such as groupBox1 belong to the Controls collection and are released by
        /// base.Dispose. Only the components container needs releasing here.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, positions and sizes come from the resource file through ApplyResources, keyed by
        /// each control's name, so renaming a control needs matching resource entries. Only
        /// m_chbAuto gets an event handler here. Font set to null makes each control inherit its
        /// parent's font, which AutoScaleMode.Font then scales by. SuspendLayout and ResumeLayout
        /// batch the layout work until every child has been added.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LabelPosition));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_rbBottomLeft = new System.Windows.Forms.RadioButton();
            this.m_rbCenterLeft = new System.Windows.Forms.RadioButton();
            this.m_rbTopLeft = new System.Windows.Forms.RadioButton();
            this.m_rbBottomRight = new System.Windows.Forms.RadioButton();
            this.m_rbBottomCenter = new System.Windows.Forms.RadioButton();
            this.m_rbCenterRight = new System.Windows.Forms.RadioButton();
            this.m_rbCenterCenter = new System.Windows.Forms.RadioButton();
            this.m_rbTopRight = new System.Windows.Forms.RadioButton();
            this.m_rbTopCenter = new System.Windows.Forms.RadioButton();
            this.m_chbAuto = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.m_rbBottomLeft);
            this.groupBox1.Controls.Add(this.m_rbCenterLeft);
            this.groupBox1.Controls.Add(this.m_rbTopLeft);
            this.groupBox1.Controls.Add(this.m_rbBottomRight);
            this.groupBox1.Controls.Add(this.m_rbBottomCenter);
            this.groupBox1.Controls.Add(this.m_rbCenterRight);
            this.groupBox1.Controls.Add(this.m_rbCenterCenter);
            this.groupBox1.Controls.Add(this.m_rbTopRight);
            this.groupBox1.Controls.Add(this.m_rbTopCenter);
            this.groupBox1.Controls.Add(this.m_chbAuto);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.m_rbBottomLeft.AccessibleDescription = null;
            this.m_rbBottomLeft.AccessibleName = null;
            resources.ApplyResources(this.m_rbBottomLeft, "m_rbBottomLeft");
            this.m_rbBottomLeft.BackgroundImage = null;
            this.m_rbBottomLeft.Font = null;
            this.m_rbBottomLeft.Name = "m_rbBottomLeft";
            this.m_rbBottomLeft.UseVisualStyleBackColor = true;
            this.m_rbCenterLeft.AccessibleDescription = null;
            this.m_rbCenterLeft.AccessibleName = null;
            resources.ApplyResources(this.m_rbCenterLeft, "m_rbCenterLeft");
            this.m_rbCenterLeft.BackgroundImage = null;
            this.m_rbCenterLeft.Font = null;
            this.m_rbCenterLeft.Name = "m_rbCenterLeft";
            this.m_rbCenterLeft.UseVisualStyleBackColor = true;
            this.m_rbTopLeft.AccessibleDescription = null;
            this.m_rbTopLeft.AccessibleName = null;
            resources.ApplyResources(this.m_rbTopLeft, "m_rbTopLeft");
            this.m_rbTopLeft.BackgroundImage = null;
            this.m_rbTopLeft.Font = null;
            this.m_rbTopLeft.Name = "m_rbTopLeft";
            this.m_rbTopLeft.UseVisualStyleBackColor = true;
            this.m_rbBottomRight.AccessibleDescription = null;
            this.m_rbBottomRight.AccessibleName = null;
            resources.ApplyResources(this.m_rbBottomRight, "m_rbBottomRight");
            this.m_rbBottomRight.BackgroundImage = null;
            this.m_rbBottomRight.Font = null;
            this.m_rbBottomRight.Name = "m_rbBottomRight";
            this.m_rbBottomRight.UseVisualStyleBackColor = true;
            this.m_rbBottomCenter.AccessibleDescription = null;
            this.m_rbBottomCenter.AccessibleName = null;
            resources.ApplyResources(this.m_rbBottomCenter, "m_rbBottomCenter");
            this.m_rbBottomCenter.BackgroundImage = null;
            this.m_rbBottomCenter.Font = null;
            this.m_rbBottomCenter.Name = "m_rbBottomCenter";
            this.m_rbBottomCenter.UseVisualStyleBackColor = true;
            this.m_rbCenterRight.AccessibleDescription = null;
            this.m_rbCenterRight.AccessibleName = null;
            resources.ApplyResources(this.m_rbCenterRight, "m_rbCenterRight");
            this.m_rbCenterRight.BackgroundImage = null;
            this.m_rbCenterRight.Font = null;
            this.m_rbCenterRight.Name = "m_rbCenterRight";
            this.m_rbCenterRight.UseVisualStyleBackColor = true;
            this.m_rbCenterCenter.AccessibleDescription = null;
            this.m_rbCenterCenter.AccessibleName = null;
            resources.ApplyResources(this.m_rbCenterCenter, "m_rbCenterCenter");
            this.m_rbCenterCenter.BackgroundImage = null;
            this.m_rbCenterCenter.Font = null;
            this.m_rbCenterCenter.Name = "m_rbCenterCenter";
            this.m_rbCenterCenter.UseVisualStyleBackColor = true;
            this.m_rbTopRight.AccessibleDescription = null;
            this.m_rbTopRight.AccessibleName = null;
            resources.ApplyResources(this.m_rbTopRight, "m_rbTopRight");
            this.m_rbTopRight.BackgroundImage = null;
            this.m_rbTopRight.Font = null;
            this.m_rbTopRight.Name = "m_rbTopRight";
            this.m_rbTopRight.UseVisualStyleBackColor = true;
            this.m_rbTopCenter.AccessibleDescription = null;
            this.m_rbTopCenter.AccessibleName = null;
            resources.ApplyResources(this.m_rbTopCenter, "m_rbTopCenter");
            this.m_rbTopCenter.BackgroundImage = null;
            this.m_rbTopCenter.Font = null;
            this.m_rbTopCenter.Name = "m_rbTopCenter";
            this.m_rbTopCenter.UseVisualStyleBackColor = true;
            this.m_chbAuto.AccessibleDescription = null;
            this.m_chbAuto.AccessibleName = null;
            resources.ApplyResources(this.m_chbAuto, "m_chbAuto");
            this.m_chbAuto.BackgroundImage = null;
            this.m_chbAuto.Font = null;
            this.m_chbAuto.Name = "m_chbAuto";
            this.m_chbAuto.UseVisualStyleBackColor = true;
            this.m_chbAuto.CheckedChanged += new System.EventHandler(m_chbAuto_CheckedChanged);
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            base.Controls.Add(this.groupBox1);
            this.Font = null;
            this.MaximumSize = new System.Drawing.Size(120, 126);
            this.MinimumSize = new System.Drawing.Size(120, 126);
            base.Name = "LabelPosition";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
