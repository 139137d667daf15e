/*
 * Shows an exception in a form: a tree lists the exception with its inner exceptions and
 * CompoundException members nested under it, and the read-only box shows the text stored in the
 * selected node's Tag. The constructor builds the designer controls, attaches help, creates the
 * helper and fills the tree, in that order. Toolbar clicks go to the shared ExceptionDialogHelper
 * for help, clipboard copy and sending to support.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Utilities.CheckSum;
using System.Drawing;

namespace Ralvatix.Tools.Logging
{
	/// <exclude/>
	public class ExceptionDetailsDialog : Form
	{
		/// <summary>
		/// Created once in the constructor with the exception, this form and the critical flag;
		/// every toolbar action and the help button's enabled state go through it.
		/// </summary>
		private readonly ExceptionDialogHelper	m_helper;

		/// <summary>
		/// Topic id handed to HelpUtilities.InitHelpProvider for this form.
		/// </summary>
		private const string HelpTopicId = "About";

		#region Windows Form Designer
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
		private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
		private System.Windows.Forms.ToolBarButton m_helpToolBarButton;
		private System.Windows.Forms.ToolBar m_commandsToolBar;
		private System.Windows.Forms.ImageList m_toolbarImageList;
		private System.Windows.Forms.ContextMenu m_toolbarMenu;
		private System.Windows.Forms.MenuItem m_defaultMenuItem;
		private System.Windows.Forms.SplitContainer m_splitContainer;
		private System.Windows.Forms.TreeView m_treeView;
		private System.Windows.Forms.Label m_treeLabel;
		private System.Windows.Forms.TextBox m_textBox;
		private System.Windows.Forms.Label m_detailsLabel;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor
		/// <summary>
		/// exception must not be null. InitializeComponent runs first because the helper, the tree
		/// fill and the help button all use the designer controls.
		/// </summary>
		public ExceptionDetailsDialog(Exception exception, bool isCritical)
		{
			Constraints.CheckNotNull(exception, "exception");

			InitializeComponent();

			HelpUtilities.InitHelpProvider(ref helpProvider1, this, ExceptionDetailsDialog.HelpTopicId);

			// The helper must exist before IsHelpPresent is read below.
			m_helper = new ExceptionDialogHelper(exception, this, isCritical);

			FillMessageComponentrsTree(exception);

			m_helpToolBarButton.Enabled = m_helper.IsHelpPresent;
		}
		#endregion

		#region Event Handlers
		private void OnLoad(object sender, System.EventArgs e)
		{
			// Text already holds the resource title here; reading HostConfiguration.Instance means
			// the host configuration has to be available before the dialog is shown.
			Text = Text + " - " + HostConfiguration.Instance.Name;
		}
		private void OnCommandsToolBarButton(object sender, ToolBarButtonClickEventArgs e)
		{
			// Help is checked on its own; the buttons are distinct objects, so at most one branch
			// runs.
			if (e.Button == m_helpToolBarButton)
			{
				// The menu opens at the bottom-left corner of the help button.
				m_helper.ShowHelp(m_commandsToolBar, m_toolbarMenu, m_defaultMenuItem, new Point(m_helpToolBarButton.Rectangle.Left, m_helpToolBarButton.Rectangle.Bottom));
			}

			if (e.Button == m_copyToolBarButton)
			{
				m_helper.CopyExceptionToClipboard();
			}
			else if (e.Button == m_sendToolBarButton)
			{
				m_helper.SendInformationToSupport();
			}
		}
		private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			// Tag holds the text to show; a null StackTrace, as on an exception never thrown,
			// leaves Tag null and clears the box.
			string data = e.Node.Tag as string;

			if (data != null)
			{
				m_textBox.Text = data;
			}
			else
			{
				m_textBox.Text = string.Empty;
			}
		}
		#endregion

		#region Private Methods
		private void FillMessageComponentrsTree(Exception exception)
		{
			// Each call adds one root node to the tree's top level.
			FillMessageComponentrsTreeRecursive(exception, m_treeView.Nodes);
		}
		/// <summary>
		/// Adds one node per exception with Message, optional HelpLink, StackTrace and an
		/// inner-exceptions group. InnerException comes first in that group, then each
		/// CompoundException member, all nested the same way.
		/// </summary>
		private static void FillMessageComponentrsTreeRecursive(Exception exception, TreeNodeCollection nodes)
		{
			// Node text is the full type name; Tag holds exception.ToString(), so selecting the
			// root shows that whole text, inner exceptions included.
			TreeNode exceptionNode = nodes.Add(exception.GetType().ToString());
			exceptionNode.Tag = exception.ToString();

			TreeNode messageNode = exceptionNode.Nodes.Add(Strings.Message);
			messageNode.Tag = exception.Message;

			// Null and empty HelpLink both skip the node, so an exception node has three or four
			// fixed children before any nested exceptions.
			if (!string.IsNullOrEmpty(exception.HelpLink))
			{
				TreeNode helpLinkNode = exceptionNode.Nodes.Add(Strings.HelpLink);
				helpLinkNode.Tag = exception.HelpLink;
			}

			TreeNode stackTraceNode = exceptionNode.Nodes.Add(Strings.StackTrace);
			stackTraceNode.Tag = exception.StackTrace;

			TreeNode innerExceptionNode = exceptionNode.Nodes.Add(Strings.InnerExceptions);
			// Empty so selecting the group clears the details box rather than keeping the previous
			// text.
			innerExceptionNode.Tag = string.Empty;


			exceptionNode.Expand();
			innerExceptionNode.Expand();

			if (exception.InnerException != null)
			{
				FillMessageComponentrsTreeRecursive(exception.InnerException, innerExceptionNode.Nodes);
			}

			// A CompoundException that also has an InnerException shows both: the inner one first,
			// then every member of Exceptions in order.
			if (exception is CompoundException)
			{
				CompoundException compundException = (CompoundException)exception;

				foreach(Exception exc in compundException.Exceptions)
				{
					FillMessageComponentrsTreeRecursive(exc, innerExceptionNode.Nodes);
				}

			}

		}
		#endregion

		/// <summary>
		/// components owns the ImageList created against it; the other controls sit in Controls and
		/// are disposed by base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Layout, texts and images come from the form's resources; this method also wires
		/// AfterSelect, ButtonClick and Load, so the handlers above run only after it has been
		/// called.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDetailsDialog));
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_treeView = new System.Windows.Forms.TreeView();
			this.m_treeLabel = new System.Windows.Forms.Label();
			this.m_textBox = new System.Windows.Forms.TextBox();
			this.m_detailsLabel = new System.Windows.Forms.Label();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_helpToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_toolbarMenu = new System.Windows.Forms.ContextMenu();
			this.m_defaultMenuItem = new System.Windows.Forms.MenuItem();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_splitContainer
			// 
			resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
			this.m_splitContainer.Name = "m_splitContainer";
			// 
			// m_splitContainer.Panel1
			// 
			this.m_splitContainer.Panel1.Controls.Add(this.m_treeView);
			this.m_splitContainer.Panel1.Controls.Add(this.m_treeLabel);
			// 
			// m_splitContainer.Panel2
			// 
			this.m_splitContainer.Panel2.Controls.Add(this.m_textBox);
			this.m_splitContainer.Panel2.Controls.Add(this.m_detailsLabel);
			// 
			// m_treeView
			// 
			resources.ApplyResources(this.m_treeView, "m_treeView");
			this.m_treeView.Name = "m_treeView";
			this.m_treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
			// 
			// m_treeLabel
			// 
			resources.ApplyResources(this.m_treeLabel, "m_treeLabel");
			this.m_treeLabel.Name = "m_treeLabel";
			// 
			// m_textBox
			// 
			resources.ApplyResources(this.m_textBox, "m_textBox");
			this.m_textBox.Name = "m_textBox";
			this.m_textBox.ReadOnly = true;
			// 
			// m_detailsLabel
			// 
			resources.ApplyResources(this.m_detailsLabel, "m_detailsLabel");
			this.m_detailsLabel.Name = "m_detailsLabel";
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_sendToolBarButton
			// 
			resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
			this.m_sendToolBarButton.Name = "m_sendToolBarButton";
			// 
			// m_copyToolBarButton
			// 
			resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
			this.m_copyToolBarButton.Name = "m_copyToolBarButton";
			// 
			// m_helpToolBarButton
			// 
			resources.ApplyResources(this.m_helpToolBarButton, "m_helpToolBarButton");
			this.m_helpToolBarButton.Name = "m_helpToolBarButton";
			// 
			// m_commandsToolBar
			// 
			resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
			this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_helpToolBarButton,
            this.m_copyToolBarButton,
            this.m_sendToolBarButton});
			this.m_commandsToolBar.Divider = false;
			this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
			this.m_commandsToolBar.Name = "m_commandsToolBar";
			this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBarButton);
			// 
			// m_toolbarImageList
			// 
			this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
			this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_toolbarImageList.Images.SetKeyName(0, "Help.ico");
			this.m_toolbarImageList.Images.SetKeyName(1, "Copy.ico");
			this.m_toolbarImageList.Images.SetKeyName(2, "Mail.ico");
			// 
			// m_toolbarMenu
			// 
			this.m_toolbarMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_defaultMenuItem});
			// 
			// m_defaultMenuItem
			// 
			resources.ApplyResources(this.m_defaultMenuItem, "m_defaultMenuItem");
			this.m_defaultMenuItem.Index = 0;
			// 
			// ExceptionDetailsDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_splitContainer);
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_bottomLabel);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MinimizeBox = false;
			this.Name = "ExceptionDetailsDialog";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.Panel2.ResumeLayout(false);
			this.m_splitContainer.Panel2.PerformLayout();
			this.m_splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
