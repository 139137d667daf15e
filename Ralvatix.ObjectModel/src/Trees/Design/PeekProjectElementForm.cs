/*
 * Shows a dialog with a project tab and a library tab, each holding a ProjectBrowserControl, and
 * lets the caller read back the element that was picked. Before showing it, the caller sets the
 * peek style, the accepted types and, if wanted, a starting item. OnLoad passes the types to both
 * browsers, restores their saved tree state and preselects the item. UpdateUI is the one place
 * that matches the visible tabs to the style, copies the visible tab's selected node into
 * m_selectedElement and enables OK only when that node's type fits an accepted type. OnClosed
 * saves the tree state under the same keys that OnLoad reads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Trees.Design
{
    public class PeekProjectElementForm : Form
    {
        /// <summary>
        /// Key for the project browser's saved tree state. Because it is a constant, every instance
        /// of this form shares it, so each opening starts from the state the last one saved in
        /// OnClosed.
        /// </summary>
        private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.PeekProjectElementForm.ProjectViewerControl";
        /// <summary>
        /// Fallback help topic, used by SetHelpTopic and OnHelpButton when no non-empty topic has
        /// been set.
        /// </summary>
        public string HelpTopicId = "WindowSelectElement";
        PeekStyle m_style = PeekStyle.PeekBoth;
        System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.HelpProvider helpProvider1;
        /// <summary>
        /// InitializeComponent gives this button DialogResult.No, so clicking it ends a modal
        /// dialog with No rather than OK or Cancel. It is shown only when IsUseDeleteButton is
        /// true.
        /// </summary>
        System.Windows.Forms.Button m_deleteButton;
        private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.PeekProjectElementForm.LibraryViewerControl";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.TabPage m_projectTabPage;
        private System.Windows.Forms.TabPage m_librariesTabPage;
        private ProjectBrowserControl m_librariesViewerControl;
        private ProjectBrowserControl m_projectViewerControl;
        string m_helpTopicId;
        /// <summary>
        /// Accepted types: an item matches when any entry is assignable from its type. The array
        /// starts empty, and while it is empty no node enables OK and GetSelectedItems returns an
        /// empty array.
        /// </summary>
        System.Type[] m_typeToSelects = new System.Type[0];
        object m_selectedElement = null;
        /// <summary>
        /// Re-entrancy flag for UpdateUI. It is set only inside that method's try block.
        /// </summary>
        bool m_isInUpdateUI = false;

        public event EventHandler SelectedItemChanged;

        public PeekProjectElementForm()
        {
            InitializeComponent();
        }

        public PeekStyle CurrentPeekStyle
        {
            get
            {
                return m_style;
            }
            set
            {
                // An unchanged style skips UpdateUI, so assigning the same value does not touch
                // the tabs.
                if (m_style == value)
                    return;
                m_style = value;
                UpdateUI();
            }
        }

        public System.Type TypeToSelect
        {
            get
            {
                if (m_typeToSelects.Length == 0)
                    return null;

                return m_typeToSelects[0];
            }
            set
            {
                // Null clears the filter without calling UpdateUI, so the OK button keeps its
                // state until the next refresh.
                if (value == null)
                {
                    m_typeToSelects = new System.Type[0];
                    return;
                }

                // Only slot 0 is written. After SetTypesToSelect(new[] { A, B }), setting C gives
                // { C, B }. The array is the same object passed to SetTypesToSelect, so that
                // caller's array changes too.
                if (m_typeToSelects.Length == 0)
                    m_typeToSelects = new System.Type[1];

                if (m_typeToSelects[0] == value)
                    return;

                m_typeToSelects[0] = value;
                UpdateUI();
            }
        }

        public object SelectedItem
        {
            get
            {
                return m_selectedElement;
            }
            set
            {
                // UpdateUI may replace this value at once with the visible browser's selected
                // node, when that browser has one. OnLoad is where the value is pushed into the
                // browsers.
                m_selectedElement = value;
                UpdateUI();
            }
        }

        public bool IsEnabledItem
        {
            get
            {
                return m_OKButton.Enabled;
            }

            // The value lasts only until the next UpdateUI, which recomputes Enabled from the
            // selected node.
            set
            {
                m_OKButton.Enabled = value;
            }
        }

        public bool IsUseDeleteButton
        {
            get
            {
                return m_deleteButton.Visible;
            }

            set
            {
                m_deleteButton.Visible = value;
            }
        }


        public bool IsMultySelect
        {
            get
            {
                // Reads only the project browser; the setter keeps both browsers in step.
                return m_projectViewerControl.MultiSelect;
            }
            set
            {
                m_projectViewerControl.MultiSelect = value;
                m_librariesViewerControl.MultiSelect = value;
            }
        }


        /// <summary>
        /// Returns the internal array itself, so writing into it changes the filter without calling
        /// UpdateUI.
        /// </summary>
        public System.Type[] GetTypesToSelect()
        {
            return m_typeToSelects;
        }

        public void SetTypesToSelect(System.Type[] value)
        {
            if (value==null)
            {
                m_typeToSelects = new System.Type[0];
                return;
            }

            // Stored without a copy. In this form the browsers receive the types through
            // SetShowTypes only in OnLoad.
            m_typeToSelects = value;
           
            UpdateUI();
        }

        public object[] GetSelectedItems()
        {
            List<object> list = new List<object>(10);

            // Only the visible tab is read. An item is added once for each type it matches, so an
            // item matching two types appears twice. The browser's own list of picks is read with no
            // SelectedNode check: callers read it after the dialog closed, and Mono destroys a closed
            // dialog's windows, after which a tree's SelectedNode reads null.
            if (m_tabControl.SelectedTab == m_projectTabPage)
            {
                foreach (object o in m_projectViewerControl.GetSelectedItems())
                {
                    foreach (System.Type type in m_typeToSelects)
                        if (type.IsAssignableFrom(TypeProvider.GetType(o)))
                            list.Add(o);
                }
            }

            if (m_tabControl.SelectedTab == m_librariesTabPage)
            {
                foreach (object o in m_librariesViewerControl.GetSelectedItems())
                {
                    foreach (System.Type type in m_typeToSelects)
                        if (type.IsAssignableFrom(TypeProvider.GetType(o)))
                            list.Add(o);
                }
            }

            return list.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // components owns m_imageList, which InitializeComponent creates with
                    // components as its container.
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public void SetHelpTopic(string helpTopicId)
        {
            // Null or empty falls back to HelpTopicId, so after this call m_helpTopicId is always
            // non-null.
            if (!string.IsNullOrEmpty(helpTopicId))
            {
                m_helpTopicId = helpTopicId;
                HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, m_helpTopicId);
            }
            else
            {
                m_helpTopicId = HelpTopicId;
                HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, HelpTopicId);
            }
        }


        override protected void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Both browsers get the filter whatever the style, because UpdateUI can show either
            // tab if the style changes later.
            m_librariesViewerControl.SetShowTypes(m_typeToSelects);
            m_projectViewerControl.SetShowTypes(m_typeToSelects);

            // Applies the state saved under each shared key by an earlier OnClosed.
            TreeViewState.GetState(ProjectViewerControlStateKey).Update(m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(LibraryViewerControlStateKey).Update(m_librariesViewerControl.TreeBuilder.TreeView);

            // Under PeekBoth, the same element is handed to both browsers.
            if (m_style == PeekStyle.PeekFromProject || m_style == PeekStyle.PeekBoth)
            {
                m_projectViewerControl.SelectedNode = m_selectedElement;
            }
            if (m_style == PeekStyle.PeekFromLibrary || m_style == PeekStyle.PeekBoth)
            {
                m_librariesViewerControl.SelectedNode = m_selectedElement;
            }

            // Runs last, so the OK state and m_selectedElement reflect the preselection just made.
            UpdateUI();
            
        }

        override protected void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Saved after the base handler runs, under the same keys that OnLoad reads.
            TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_librariesViewerControl.TreeBuilder.TreeView);
        }


        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            UpdateUI();

            // Both browsers' SelectedItemChanged events are routed here. The event is raised only
            // when SelectedItem is non-null after UpdateUI has refreshed it.
            if (SelectedItemChanged != null && SelectedItem != null)
                SelectedItemChanged(this, EventArgs.Empty);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
             // A tab switch changes which browser's node counts, so the OK state and
             // m_selectedElement are recomputed.
             UpdateUI();
        }

        private void OnOKButtonClick(object sender, System.EventArgs e)
        {
            // The visible tab's node is examined only when nothing is held or OK is disabled. It
            // is taken if its type matches an accepted type; otherwise the held element is kept.
            if (m_selectedElement == null || m_OKButton.Enabled==false)
            {
                if (m_tabControl.SelectedTab == m_projectTabPage && m_projectViewerControl.SelectedNode != null)
                {
                    foreach (System.Type type in m_typeToSelects)
                    {
                        if (type.IsAssignableFrom(TypeProvider.GetType(m_projectViewerControl.SelectedNode)))
                        {
                            m_selectedElement = m_projectViewerControl.SelectedNode;
                            break;
                        }
                    }
                }

                if (m_tabControl.SelectedTab == m_librariesTabPage && m_librariesViewerControl.SelectedNode != null)
                {
                    foreach (System.Type type in m_typeToSelects)
                    {
                        if (type.IsAssignableFrom(TypeProvider.GetType(m_librariesViewerControl.SelectedNode)))
                        {
                            m_selectedElement = m_librariesViewerControl.SelectedNode;
                            break;
                        }
                    }
                }
            }

            // The button also carries DialogResult.OK from InitializeComponent. The dialog closes
            // with OK whether or not an element matched.
            this.DialogResult = DialogResult.OK;
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void OnHelpButton(object sender, EventArgs e)
        {
            // Uses the topic from SetHelpTopic, or HelpTopicId if SetHelpTopic was never called.
            if (!string.IsNullOrEmpty(m_helpTopicId))
                HelpUtilities.ShowTopic(this, m_helpTopicId);
            else
                HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        private void UpdateUI()
        {
            // Adding or removing tab pages can change the selected tab and raise
            // SelectedIndexChanged, which calls back into this method. The flag turns those nested
            // calls into no-ops.
            if (m_isInUpdateUI)
                return;

            try
            {
                m_isInUpdateUI = true;

                if (m_style == PeekStyle.PeekFromProject)
                {
                    if (m_tabControl.TabPages.Contains(m_librariesTabPage))
                        m_tabControl.TabPages.Remove(m_librariesTabPage);

                    if (m_tabControl.TabPages.Contains(m_projectTabPage) == false)
                        m_tabControl.TabPages.Add(m_projectTabPage);
                }
                else if (m_style == PeekStyle.PeekFromLibrary)
                {
                    if (m_tabControl.TabPages.Contains(m_projectTabPage))
                        m_tabControl.TabPages.Remove(m_projectTabPage);

                    if (m_tabControl.TabPages.Contains(m_librariesTabPage) == false)
                        m_tabControl.TabPages.Add(m_librariesTabPage);
                }
                else
                {
                    // If either page is missing, both are cleared and re-added, which keeps the
                    // project tab first and the library tab second.
                    if ((m_tabControl.TabPages.Contains(m_projectTabPage) == false) ||
                        (m_tabControl.TabPages.Contains(m_librariesTabPage) == false))
                    {
                        m_tabControl.TabPages.Clear();
                        m_tabControl.TabPages.Add(m_projectTabPage);
                        m_tabControl.TabPages.Add(m_librariesTabPage);
                    }
                }

                // Example: with types { A, B } and a node whose type derives from B, the check on
                // B sets this to true and OK is enabled. A node that matches neither type leaves
                // OK disabled.
                bool isEnabledItem = false;

                if (m_tabControl.SelectedTab == m_projectTabPage && m_projectViewerControl.SelectedNode != null)
                {
                    foreach (System.Type type in m_typeToSelects)
                    {
                        if (type.IsAssignableFrom(TypeProvider.GetType(m_projectViewerControl.SelectedNode)))
                            isEnabledItem = true;
                    }
                    // The node is stored even when no type matches; the match decides only the OK
                    // button.
                    m_selectedElement = m_projectViewerControl.SelectedNode;
                }

                if (m_tabControl.SelectedTab == m_librariesTabPage && m_librariesViewerControl.SelectedNode != null)
                {
                    foreach (System.Type type in m_typeToSelects)
                    {
                        if (type.IsAssignableFrom(TypeProvider.GetType(m_librariesViewerControl.SelectedNode)))
                            isEnabledItem = true;
                    }
                    m_selectedElement = m_librariesViewerControl.SelectedNode;
                }

                m_OKButton.Enabled = isEnabledItem;
            }
            finally
            {
                // Reset in finally, so an exception from the tab control does not leave every
                // later call returning early.
                m_isInUpdateUI = false;
            }
        }

#region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PeekProjectElementForm));
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_projectTabPage = new System.Windows.Forms.TabPage();
            this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_librariesTabPage = new System.Windows.Forms.TabPage();
            this.m_librariesViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_deleteButton = new System.Windows.Forms.Button();
            this.m_tabControl.SuspendLayout();
            this.m_projectTabPage.SuspendLayout();
            this.m_librariesTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Controls.Add(this.m_projectTabPage);
            this.m_tabControl.Controls.Add(this.m_librariesTabPage);
            this.m_tabControl.ImageList = this.m_imageList;
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.m_tabControl, ((bool)(resources.GetObject("m_tabControl.ShowHelp"))));
            this.m_tabControl.SelectedIndexChanged += new System.EventHandler(TabControl_SelectedIndexChanged);
            // 
            // m_projectTabPage
            // 
            this.m_projectTabPage.Controls.Add(this.m_projectViewerControl);
            resources.ApplyResources(this.m_projectTabPage, "m_projectTabPage");
            this.m_projectTabPage.Name = "m_projectTabPage";
            this.helpProvider1.SetShowHelp(this.m_projectTabPage, ((bool)(resources.GetObject("m_projectTabPage.ShowHelp"))));
            // 
            // m_projectViewerControl
            // 
            resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
            this.m_projectViewerControl.HideList = false;
            this.m_projectViewerControl.MultiSelect = true;
            this.m_projectViewerControl.Name = "m_projectViewerControl";
            this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
            this.m_projectViewerControl.SelectedNode = null;
            this.helpProvider1.SetShowHelp(this.m_projectViewerControl, ((bool)(resources.GetObject("m_projectViewerControl.ShowHelp"))));
            this.m_projectViewerControl.SelectedItemChanged += new System.EventHandler(OnSelectedItemChanged);
            // 
            // m_librariesTabPage
            // 
            this.m_librariesTabPage.Controls.Add(this.m_librariesViewerControl);
            resources.ApplyResources(this.m_librariesTabPage, "m_librariesTabPage");
            this.m_librariesTabPage.Name = "m_librariesTabPage";
            this.helpProvider1.SetShowHelp(this.m_librariesTabPage, ((bool)(resources.GetObject("m_librariesTabPage.ShowHelp"))));
            // 
            // m_librariesViewerControl
            // 
            resources.ApplyResources(this.m_librariesViewerControl, "m_librariesViewerControl");
            this.m_librariesViewerControl.HideList = false;
            this.m_librariesViewerControl.MultiSelect = true;
            this.m_librariesViewerControl.Name = "m_librariesViewerControl";
            this.m_librariesViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_librariesViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
            this.m_librariesViewerControl.SelectedNode = null;
            this.helpProvider1.SetShowHelp(this.m_librariesViewerControl, ((bool)(resources.GetObject("m_librariesViewerControl.ShowHelp"))));
            this.m_librariesViewerControl.SelectedItemChanged += new System.EventHandler(OnSelectedItemChanged);
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "ProjectItem.ico");
            this.m_imageList.Images.SetKeyName(1, "LibraryProjectItem.ico");
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.Click += new System.EventHandler(OnOKButtonClick);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.Click += new System.EventHandler(CancelButton_Click);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.Click += new System.EventHandler(OnHelpButton);
            // 
            // m_deleteButton
            // 
            resources.ApplyResources(this.m_deleteButton, "m_deleteButton");
            this.m_deleteButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.m_deleteButton.Name = "m_deleteButton";
            this.helpProvider1.SetShowHelp(this.m_deleteButton, ((bool)(resources.GetObject("m_deleteButton.ShowHelp"))));
            this.m_deleteButton.UseVisualStyleBackColor = true;
            // 
            // PeekProjectElementForm
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_deleteButton);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_tabControl);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "PeekProjectElementForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.m_tabControl.ResumeLayout(false);
            this.m_projectTabPage.ResumeLayout(false);
            this.m_librariesTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
#endregion
    }

}
