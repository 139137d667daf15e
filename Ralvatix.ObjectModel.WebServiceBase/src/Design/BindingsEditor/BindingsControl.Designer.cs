using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor
{
	public partial class BindingsControl : UserControl
	{
		private IContainer components;

		/// <summary>
		/// Designer initialize
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BindingsControl));
			this.m_ToolStrip = new ToolStrip();
			this.m_TreeView = new TreeView();
			this.m_LabelBindings = new Label();
			this.SuspendLayout();
			// 
			// m_ToolStrip
			// 
			resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
			this.m_ToolStrip.Name = "m_ToolStrip";
			// 
			// m_TreeView
			// 
			resources.ApplyResources(this.m_TreeView, "m_TreeView");
			this.m_TreeView.Name = "m_TreeView";
			// 
			// m_LabelBindings
			// 
			resources.ApplyResources(this.m_LabelBindings, "m_LabelBindings");
			this.m_LabelBindings.Name = "m_LabelBindings";
			// 
			// BindingsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_LabelBindings);
			this.Controls.Add(this.m_TreeView);
			this.Controls.Add(this.m_ToolStrip);
			this.Name = "BindingsControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#region Controls

		private ToolStrip m_ToolStrip;
		private TreeView m_TreeView;
		private Label m_LabelBindings;
		#endregion
	}
}
