using System.ComponentModel;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
	partial class StorageConnectionEditorControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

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
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageConnectionEditorControl));
        	this.m_connectionStringTextBox = new System.Windows.Forms.TextBox();
        	this.label1 = new System.Windows.Forms.Label();
        	this.m_descriptionTextBox = new System.Windows.Forms.TextBox();
        	this.label2 = new System.Windows.Forms.Label();
        	this.m_selectButton = new System.Windows.Forms.Button();
        	this.m_checkButton = new System.Windows.Forms.Button();
        	this.SuspendLayout();
        	// 
        	// m_connectionStringTextBox
        	// 
        	resources.ApplyResources(this.m_connectionStringTextBox, "m_connectionStringTextBox");
        	this.m_connectionStringTextBox.Name = "m_connectionStringTextBox";
        	this.m_connectionStringTextBox.ReadOnly = true;
        	this.m_connectionStringTextBox.TextChanged += new System.EventHandler(this.m_connectionStringTextBox_TextChanged);
        	// 
        	// label1
        	// 
        	resources.ApplyResources(this.label1, "label1");
        	this.label1.Name = "label1";
        	// 
        	// m_descriptionTextBox
        	// 
        	resources.ApplyResources(this.m_descriptionTextBox, "m_descriptionTextBox");
        	this.m_descriptionTextBox.Name = "m_descriptionTextBox";
        	this.m_descriptionTextBox.TextChanged += new System.EventHandler(this.m_descriptionTextBox_TextChanged);
        	// 
        	// label2
        	// 
        	resources.ApplyResources(this.label2, "label2");
        	this.label2.Name = "label2";
        	// 
        	// m_selectButton
        	// 
        	resources.ApplyResources(this.m_selectButton, "m_selectButton");
        	this.m_selectButton.Name = "m_selectButton";
        	this.m_selectButton.UseVisualStyleBackColor = true;
        	this.m_selectButton.Click += new System.EventHandler(this.m_selectButton_Click);
        	// 
        	// m_checkButton
        	// 
        	resources.ApplyResources(this.m_checkButton, "m_checkButton");
        	this.m_checkButton.Name = "m_checkButton";
        	this.m_checkButton.UseVisualStyleBackColor = true;
        	this.m_checkButton.Click += new System.EventHandler(this.m_checkButton_Click);
        	// 
        	// StorageConnectionEditorControl
        	// 
        	resources.ApplyResources(this, "$this");
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.Controls.Add(this.m_checkButton);
        	this.Controls.Add(this.m_selectButton);
        	this.Controls.Add(this.label2);
        	this.Controls.Add(this.m_descriptionTextBox);
        	this.Controls.Add(this.label1);
        	this.Controls.Add(this.m_connectionStringTextBox);
        	this.Name = "StorageConnectionEditorControl";
        	this.Load += new System.EventHandler(this.StorageConnectionEditorControl_Load);
        	this.ResumeLayout(false);
        	this.PerformLayout();
		}
		private System.Windows.Forms.TextBox m_connectionStringTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox m_descriptionTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button m_selectButton;
		private System.Windows.Forms.Button m_checkButton;

		#endregion
	}
}
