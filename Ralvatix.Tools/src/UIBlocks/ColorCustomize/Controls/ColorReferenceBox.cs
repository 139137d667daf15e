/*
 * Builds a group box holding old and new color swatches, both starting black, with labels placed
 * from resources.
 */
namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ColorReferenceBox : UserControl
    {
        /// <summary>
        /// Layout is suspended while resources are applied to each child, then resumed once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorReferenceBox));
            this.grpboxReference = new System.Windows.Forms.GroupBox();
            this.ctrlColorBoxNew = new ColorBox();
            this.ctrlColorBoxOld = new ColorBox();
            this.lblNewColor = new System.Windows.Forms.Label();
            this.lblOldColor = new System.Windows.Forms.Label();
            this.grpboxReference.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpboxReference
            // 
            resources.ApplyResources(this.grpboxReference, "grpboxReference");
            this.grpboxReference.Controls.Add(this.ctrlColorBoxNew);
            this.grpboxReference.Controls.Add(this.ctrlColorBoxOld);
            this.grpboxReference.Controls.Add(this.lblNewColor);
            this.grpboxReference.Controls.Add(this.lblOldColor);
            this.grpboxReference.Name = "grpboxReference";
            this.grpboxReference.TabStop = false;
            // 
            // ctrlColorBoxNew
            // 
            resources.ApplyResources(this.ctrlColorBoxNew, "ctrlColorBoxNew");
            this.ctrlColorBoxNew.BackColor = System.Drawing.Color.Black;
            this.ctrlColorBoxNew.Color = System.Drawing.Color.Black;
            this.ctrlColorBoxNew.Cursor = System.Windows.Forms.Cursors.Default;
            this.ctrlColorBoxNew.Name = "ctrlColorBoxNew";
            // 
            // ctrlColorBoxOld
            // 
            resources.ApplyResources(this.ctrlColorBoxOld, "ctrlColorBoxOld");
            this.ctrlColorBoxOld.BackColor = System.Drawing.Color.Black;
            this.ctrlColorBoxOld.Color = System.Drawing.Color.Black;
            this.ctrlColorBoxOld.Cursor = System.Windows.Forms.Cursors.Default;
            this.ctrlColorBoxOld.Name = "ctrlColorBoxOld";
            // 
            // lblNewColor
            // 
            resources.ApplyResources(this.lblNewColor, "lblNewColor");
            this.lblNewColor.Name = "lblNewColor";
            // 
            // lblOldColor
            // 
            resources.ApplyResources(this.lblOldColor, "lblOldColor");
            this.lblOldColor.Name = "lblOldColor";
            // 
            // ColorReferenceBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpboxReference);
            this.Name = "ColorReferenceBox";
            this.grpboxReference.ResumeLayout(false);
            this.grpboxReference.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
