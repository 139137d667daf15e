/*
 * Lays out the page header. Docking runs from the last added control backward, so the right-docked
 * common-pages table takes the full height first. The top panel, which holds the back/forward
 * buttons and title label, then spans the remaining width. The hierarchy table fills whatever is
 * left below.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	internal partial class HeaderControl
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// This check matters because InitializeComponent here never creates the components
				// container, so it can be null.
				if (components != null)
				{
					components.Dispose();
				}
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
			this.m_hostPanel = new System.Windows.Forms.Panel();
			this.m_headerLabel = new System.Windows.Forms.Label();
			this.m_goBackGoForwardControl = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.GoBackGoForwardControl();
			this.m_pageHierarhyControl = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControl();
			this.m_commonPagesControl = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControl();
			this.m_hostPanel.SuspendLayout();
			this.SuspendLayout();
			this.m_hostPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_hostPanel.Controls.Add(this.m_headerLabel);
			this.m_hostPanel.Controls.Add(this.m_goBackGoForwardControl);
			this.m_hostPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_hostPanel.Location = new System.Drawing.Point(0, 0);
			this.m_hostPanel.Name = "m_hostPanel";
			this.m_hostPanel.Size = new System.Drawing.Size(428, 38);
			this.m_hostPanel.TabIndex = 1;
			this.m_headerLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_headerLabel.Font = FontHelper.CreateFont("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
			this.m_headerLabel.Location = new System.Drawing.Point(74, 0);
			this.m_headerLabel.Name = "m_headerLabel";
			this.m_headerLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.m_headerLabel.Size = new System.Drawing.Size(354, 38);
			this.m_headerLabel.TabIndex = 1;
			this.m_headerLabel.Text = "PageHeader";
			this.m_headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_goBackGoForwardControl.BackColor = System.Drawing.Color.Transparent;
			this.m_goBackGoForwardControl.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_goBackGoForwardControl.Location = new System.Drawing.Point(0, 0);
			this.m_goBackGoForwardControl.Name = "m_goBackGoForwardControl";
			this.m_goBackGoForwardControl.Padding = new System.Windows.Forms.Padding(7, 5, 7, 0);
			this.m_goBackGoForwardControl.Size = new System.Drawing.Size(74, 38);
			this.m_goBackGoForwardControl.TabIndex = 0;
			this.m_pageHierarhyControl.BackColor = System.Drawing.Color.Transparent;
			this.m_pageHierarhyControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pageHierarhyControl.Location = new System.Drawing.Point(0, 38);
			this.m_pageHierarhyControl.Name = "m_pageHierarhyControl";
			this.m_pageHierarhyControl.Padding = new System.Windows.Forms.Padding(2, 5, 2, 2);
			this.m_pageHierarhyControl.PageLinks = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLink[0];
			this.m_pageHierarhyControl.PageLinkTableControlStyle = Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControlStyle.HeaderHierarhy;
			this.m_pageHierarhyControl.Size = new System.Drawing.Size(428, 52);
			this.m_pageHierarhyControl.TabIndex = 2;
			this.m_commonPagesControl.BackColor = System.Drawing.Color.Transparent;
			this.m_commonPagesControl.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_commonPagesControl.Location = new System.Drawing.Point(428, 0);
			this.m_commonPagesControl.Name = "m_commonPagesControl";
			this.m_commonPagesControl.Padding = new System.Windows.Forms.Padding(15, 5, 10, 5);
			this.m_commonPagesControl.PageLinks = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLink[0];
			this.m_commonPagesControl.PageLinkTableControlStyle = Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControlStyle.HeaderTasks;
			this.m_commonPagesControl.Size = new System.Drawing.Size(193, 90);
			this.m_commonPagesControl.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.m_pageHierarhyControl);
			this.Controls.Add(this.m_hostPanel);
			this.Controls.Add(this.m_commonPagesControl);
			this.Name = "HeaderControl";
			this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 7);
			this.Size = new System.Drawing.Size(621, 97);
			this.m_hostPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControl m_commonPagesControl;
		private System.Windows.Forms.Panel m_hostPanel;
		private PageLinkTableControl m_pageHierarhyControl;
		private GoBackGoForwardControl m_goBackGoForwardControl;
		private System.Windows.Forms.Label m_headerLabel;
	}
}
