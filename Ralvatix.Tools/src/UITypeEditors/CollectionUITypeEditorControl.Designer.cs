using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UITypeEditors
{
	internal partial class CollectionUITypeEditorControl
	{
		#region Designer generated code
		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectionUITypeEditorControl));
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_newButton = new System.Windows.Forms.ToolBarButton();
            this.m_itemsMenu = new System.Windows.Forms.ContextMenu();
            this.m_deleteButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator = new System.Windows.Forms.ToolBarButton();
            this.m_upButton = new System.Windows.Forms.ToolBarButton();
            this.m_downButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolbarImages = new System.Windows.Forms.ImageList(this.components);
            this.m_itemsList = new System.Windows.Forms.ListBox();
            this.m_vertSplit = new System.Windows.Forms.Splitter();
            this.m_itemProperties = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // m_toolBar
            // 
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_newButton,
            this.m_deleteButton,
            this.m_separator,
            this.m_upButton,
            this.m_downButton});
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Divider = false;
            this.m_toolBar.ImageList = this.m_toolbarImages;
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarButtonClick);
            // 
            // m_newButton
            // 
            this.m_newButton.DropDownMenu = this.m_itemsMenu;
            resources.ApplyResources(this.m_newButton, "m_newButton");
            this.m_newButton.Name = "m_newButton";
            this.m_newButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // m_deleteButton
            // 
            resources.ApplyResources(this.m_deleteButton, "m_deleteButton");
            this.m_deleteButton.Name = "m_deleteButton";
            // 
            // m_separator
            // 
            this.m_separator.Name = "m_separator";
            this.m_separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_upButton
            // 
            resources.ApplyResources(this.m_upButton, "m_upButton");
            this.m_upButton.Name = "m_upButton";
            // 
            // m_downButton
            // 
            resources.ApplyResources(this.m_downButton, "m_downButton");
            this.m_downButton.Name = "m_downButton";
            // 
            // m_toolbarImages
            // 
            this.m_toolbarImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.m_toolbarImages, "m_toolbarImages");
            this.m_toolbarImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_itemsList
            // 
            resources.ApplyResources(this.m_itemsList, "m_itemsList");
            this.m_itemsList.MinimumSize = new System.Drawing.Size(100, 100);
            this.m_itemsList.Name = "m_itemsList";
            this.m_itemsList.SelectedIndexChanged += new System.EventHandler(this.ItemsList_SelectedIndexChanged);
            // 
            // m_vertSplit
            // 
            this.m_vertSplit.BackColor = System.Drawing.SystemColors.ActiveBorder;
            resources.ApplyResources(this.m_vertSplit, "m_vertSplit");
            this.m_vertSplit.Name = "m_vertSplit";
            this.m_vertSplit.TabStop = false;
            // 
            // m_itemProperties
            // 
            resources.ApplyResources(this.m_itemProperties, "m_itemProperties");
            this.m_itemProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_itemProperties.MinimumSize = new System.Drawing.Size(150, 100);
            this.m_itemProperties.Name = "m_itemProperties";
            this.m_itemProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.m_itemProperties.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.m_itemProperties_SelectedGridItemChanged);
            this.m_itemProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ItemProperties_PropertyValueChanged);
            // 
            // CollectionUITypeEditorControl
            // 
            this.Controls.Add(this.m_itemProperties);
            this.Controls.Add(this.m_vertSplit);
            this.Controls.Add(this.m_itemsList);
            this.Controls.Add(this.m_toolBar);
            this.Name = "CollectionUITypeEditorControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ControlLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
        #endregion

        #region Data members
        private IContainer components;
        private ToolBar m_toolBar;
        private ToolBarButton m_newButton;
        private ToolBarButton m_deleteButton;
        private ToolBarButton m_separator;
        private ToolBarButton m_upButton;
        private ToolBarButton m_downButton;
        private ImageList m_toolbarImages;
        private ContextMenu m_itemsMenu;
        private ListBox m_itemsList;
        private Splitter m_vertSplit;
        private PropertyGrid m_itemProperties;
        #endregion
	}
}
