namespace Ralvatix.GraphicEngine.Primitives
{
	partial class RtfTextEditorForm
	{
	   /// <summary>
	   /// Required designer variable.
	   /// </summary>
	   private System.ComponentModel.IContainer components = null;
	   private System.Windows.Forms.TextBox textBox;
	   private System.Windows.Forms.Button button_cancel;
	   private System.Windows.Forms.Button button_ok;
	   private System.Windows.Forms.Label label1;

	   /// <summary>
	   /// Clean up any resources being used.
	   /// </summary>
	   /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	   protected override void Dispose( bool disposing )
	   {
		  if( disposing && (components != null) )
		  {
			 components.Dispose();
		  }
		  base.Dispose( disposing );
	   }

	   #region Windows Form Designer generated code
    
	   /// <summary>
	   /// Required method for Designer support - do not modify
	   /// the contents of this method with the code editor.
	   /// </summary>
	   private void InitializeComponent()
	   {
    		  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RtfTextEditorForm));
    		  this.textBox = new System.Windows.Forms.TextBox();
    		  this.button_cancel = new System.Windows.Forms.Button();
    		  this.button_ok = new System.Windows.Forms.Button();
    		  this.label1 = new System.Windows.Forms.Label();
    		  this.SuspendLayout();

    		  this.textBox.AccessibleDescription = (string)null;
    		  this.textBox.AccessibleName = (string)null;
				 resources.ApplyResources(this.textBox, "textBox");
    		  this.textBox.BackgroundImage = (System.Drawing.Image)null;
    		  this.textBox.Font = (System.Drawing.Font)null;
    		  this.textBox.Name = "textBox";
    		  this.textBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);

    		  this.button_cancel.AccessibleDescription = (string)null;
    		  this.button_cancel.AccessibleName = (string)null;
				 resources.ApplyResources(this.button_cancel, "button_cancel");
    		  this.button_cancel.BackgroundImage = (System.Drawing.Image)null;
    		  this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    		  this.button_cancel.Font = (System.Drawing.Font)null;
    		  this.button_cancel.Name = "button_cancel";
    		  this.button_cancel.UseVisualStyleBackColor = true;

    		  this.button_ok.AccessibleDescription = (string)null;
    		  this.button_ok.AccessibleName = (string)null;
				 resources.ApplyResources(this.button_ok, "button_ok");
    		  this.button_ok.BackgroundImage = (System.Drawing.Image)null;
    		  this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
    		  this.button_ok.Font = (System.Drawing.Font)null;
    		  this.button_ok.Name = "button_ok";
    		  this.button_ok.UseVisualStyleBackColor = true;

    		  this.label1.AccessibleDescription = (string)null;
    		  this.label1.AccessibleName = (string)null;
				 resources.ApplyResources(this.label1, "label1");
    		  this.label1.Font = (System.Drawing.Font)null;
    		  this.label1.Name = "label1";

    		  this.AccessibleDescription = (string)null;
    		  this.AccessibleName = (string)null;
				 resources.ApplyResources(this, "$this");
				 this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    		  this.BackgroundImage = (System.Drawing.Image)null;
				 this.CancelButton = this.button_cancel;
    		  this.Controls.Add(this.label1);
    		  this.Controls.Add(this.button_ok);
    		  this.Controls.Add(this.button_cancel);
    		  this.Controls.Add(this.textBox);
    		  this.Font = (System.Drawing.Font)null;
    		  this.HelpButton = true;
    		  this.Icon = (System.Drawing.Icon)null;
    		  this.Name = "RtfTextEditorForm";
    		  this.ShowIcon = false;
    		  this.ShowInTaskbar = false;
    		  this.ResumeLayout(false);
    		  this.PerformLayout();
	   }
		#endregion
	}
}
