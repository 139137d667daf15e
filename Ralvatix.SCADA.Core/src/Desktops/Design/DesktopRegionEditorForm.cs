/*
 * Hosts a DesktopControl inside a SandDock tabbed document, with SandBar menu and toolbars and a
 * status bar, so that a Desktop's regions can be edited. The constructor builds the controls,
 * opens the given desktop, and hooks the control's text-changed and desktop-opened events so the
 * control's text is mirrored onto the tab and the status bar. SaveDesktop writes the control's
 * size and region tree back to the Desktop inside one undo transaction and clears the dirty flag.
 * Closing with unsaved changes asks whether to save them first. Callers set title, menu, toolbar
 * and status bar visibility only through SetShowFormOptions, because the IFormShowOptions setters
 * are private.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

using Ralvatix.ObjectModel;
using Ralvatix.SCADA.Core.Resources;
using TD.SandBar;
using TD.SandDock;
#endregion

namespace Ralvatix.SCADA.Core.Desktops.Design
{
    /// <summary>
    /// Desktop Region Editor Form
    /// </summary>
    public class DesktopRegionEditorForm : Form, IFormShowOptions
    {
        #region Private Members
        /// <summary>
        /// Help topic key handed to HelpUtilities.InitHelpProvider in the constructor.
        /// </summary>
        private const string HelpTopicId = "Desktops";
        #endregion

        #region Private Controls
        System.ComponentModel.IContainer components;
        /// <summary>
        /// The editing surface; saving, sizing and title updates all reach the Desktop through this
        /// control.
        /// </summary>
        private Ralvatix.SCADA.Core.Desktops.Design.DesktopControl m_desktopControl;
        private SandBarManager m_sandBarManager;
        private ToolBarContainer m_leftSandBarDock;
        private ToolBarContainer m_rightSandBarDock;
        private ToolBarContainer m_bottomSandBarDock;
        private ToolBarContainer m_topSandBarDock;
        private MenuBar m_menuBar;
        private MenuBarItem m_menuBarItem;
        private TD.SandBar.ToolBar m_toolBar1;
        private ButtonItem m_buttonItem;
        private TabbedDocument m_tabbedDocument;
        private SandDockManager m_sandDockManager;
        private TD.SandBar.ToolBar m_toolBar2;
        private ButtonItem m_buttonItem2;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.StatusBar m_statusBar;
        #endregion
        
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal DesktopRegionEditorForm() : this(null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal DesktopRegionEditorForm(Desktop desktop)
        {
            // Must run first, because every later step touches controls created here.
            InitializeComponent();

            // quit if we don't have a desktop control
            if (m_desktopControl == null)
            {
                // Returning here leaves the tab image, help and event handlers unset.
                return;
            }
            
            // encapsulate desktop control
            m_tabbedDocument.TabIndex = 0;
            m_tabbedDocument.TabImage = LR.GetIcon("Desktop.ico").ToBitmap();
            
            // helpProvider1 is passed by ref, so this call may replace the instance the field
            // holds.
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            // register title change event
            m_desktopControl.TextChanged += OnDesktopControlTextChanged;
            // Both handlers are attached before OpenDesktop below, so the title refresh can run
            // for the initial desktop as well.
            m_desktopControl.DesktopOpened += DesktopControlOnDesktopOpened;

            if (desktop != null)
            {
                // With a null desktop the control stays empty; otherwise the design-mode flag
                // comes from the desktop's project item.
                m_desktopControl.OpenDesktop(desktop, desktop.ProjectItem.IsDesignMode);
            }
        }
        #endregion
        
        #region Public Properties
        
        /// <summary>
        /// Gets desktop
        /// </summary>
        public Desktop Desktop
        {
            get
            {
                // Null while no desktop is open; OnDesktopControlTextChanged checks for that case.
                return m_desktopControl.Desktop;
            }
        }
        
        /// <summary>
        /// Gets desktop control
        /// </summary>
        public DesktopControl DesktopControl
        {
            get
            {
                return m_desktopControl;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns true after applying the changes and clearing IsDirty. Any exception is logged as
        /// a warning and turned into false, which leaves IsDirty set. Width, Height and RootRegion
        /// change inside one transaction named after the desktop, so they undo as one step.
        /// </summary>
        internal bool SaveDesktop()
        {
            try
            {
                // undo support
                using (TransactionSequence sequence = TransactionSequence.Create(m_desktopControl.Desktop.UndoPolicy, 
                    StringUtilities.Format(Strings.DesktopPropertiesChanged, m_desktopControl.Desktop.Name)))
                {
                    // desktop size
                    Size size = m_desktopControl.DesktopSize;
                    // The stored size is taken from the control's current DesktopSize, not from
                    // the form.
                    m_desktopControl.Desktop.Width = size.Width;
                    m_desktopControl.Desktop.Height = size.Height;

                    // set desktop root region
                    m_desktopControl.Desktop.RootRegion = m_desktopControl.CreateDesktopRegions();

                    // commit undo transaction
                    if (sequence != null)
                    {
                        // Create can return null; the changes are then still applied, just without
                        // a commit.
                        sequence.Commit();
                    }

                    // de-modifaction
                    m_desktopControl.IsDirty = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged at warning level rather than rethrown.
                Log.TraceWarning(ObjectModelLog.Trace, ex, this);
                return false;
            }            
            return true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adjusts the size of the desktop region editor form
        /// </summary>
        /// <remarks>
        /// Requires that 
        /// - the form must be visible;
        /// - Desktop must be loaded
        /// </remarks>
        public void SetFormSizeByDesktop()
        {
            // adjust size
            if (!m_desktopControl.Desktop.ResizeToDesktop)
            {
                // ResizeToDesktop false: the form fills the primary screen's working area, which
                // leaves out the taskbar.
                DesktopBounds = new Rectangle(Screen.PrimaryScreen.WorkingArea.Location, Screen.PrimaryScreen.WorkingArea.Size);
                if (FormBorderStyle != FormBorderStyle.None)
                {//> For those not using KHMI winforms skins
                    // A borderless form keeps the explicit bounds set above instead of being
                    // maximized.
                    WindowState = FormWindowState.Maximized;
                }
            }
            else
            {
                // optimize form size
                WindowState = FormWindowState.Normal;
                StartPosition = FormStartPosition.CenterScreen;
                // ResizeToDesktop true: the helper gets the desktop's stored Width and Height (for
                // example 1024 and 768) together with the control, and returns the form size to
                // use.
                Size = Utilities.GetFormSizeToRequireSize(this, new Size(m_desktopControl.Desktop.Width, m_desktopControl.Desktop.Height), m_desktopControl);
                // StartPosition only takes effect when the form is first shown, so an already
                // visible form is centred explicitly.
                UIUtilities.SetFormCenterScreen(this);
            }
            
            // de-modifaction
            m_desktopControl.IsDirty = false;
        }
        #endregion
        
        #region Event Handlers

        /// <summary>
        /// A save prompt appears only when there are unsaved edits on a writable desktop and the
        /// host is not exiting after a critical exception.
        /// </summary>
        private void OnFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // confirm region save
            if (m_desktopControl.IsDirty && m_desktopControl.Desktop != null && !m_desktopControl.Desktop.IsReadOnly && 
                !ApplicationHost.Instance.IsExitWhenCriticalException)
            {
                // The resource text holds literal backslash-n sequences, which are turned into
                // real line breaks.
                DialogResult result = MessageBox.Show(Resources.Strings.ApplyDesktopRegionsQuestion.Replace("\\n", "\n"), HostConfiguration.Instance.Name,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                
                if (result == DialogResult.Yes)
                {
                    // If the save fails, closing is cancelled so the edits stay open; answering No
                    // closes without saving.
                    e.Cancel = !SaveDesktop();
                }
                else if (result == DialogResult.Cancel)
                {
                    // Cancel keeps the form open with its edits intact.
                    e.Cancel = true;
                }
            }

            // unregister desktop control event
            m_desktopControl.DesktopOpened -= DesktopControlOnDesktopOpened;
        }

        private void OnDesktopControlTextChanged(object sender, EventArgs e)
        {
            // With no desktop open, the tab and status bar keep their previous text.
            if (m_desktopControl.Desktop == null)
            {
                return;
            }
            // title text
            m_tabbedDocument.Text = m_desktopControl.Text;
            // The same text is shown on both the tab and the status bar.
            m_statusBar.Text = m_desktopControl.Text;
        }

        /// <summary>
        /// An opened desktop is handled the same way as a text change.
        /// </summary>
        private void DesktopControlOnDesktopOpened(object sender, EventArgs e)
        {
            // signal title change event
            OnDesktopControlTextChanged(sender, e);
        }
        
        /// <summary>
        /// Only left clicks on the menu bar reach the shared handler.
        /// </summary>
        private void OnTestButtonClickMenuBar(object sender, MouseEventArgs e)
        {
            if( e.Button == MouseButtons.Left )
            {
                OnTestButtonClick(sender, e);
            }
        }
        
        /// <summary>
        /// Shared by both toolbar buttons and by left clicks on the menu bar.
        /// </summary>
        private void OnTestButtonClick(object sender, EventArgs e)
        {
            MessageBox.Show(Strings.KeepOutForTestButtonAndToolBar, Strings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
        }        
        #endregion
        
        private void OnDesktopRegionEditorFormLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// KeyPreview is on, so Escape reaches this method from any child control.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Closing raises OnFormClosing, so the save prompt still applies.
                Close();
                // Returning true marks Escape as handled.
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        #region IFormShowOptions implementation

        public bool ShowTitle
        {
            // The title counts as shown whenever the border style is anything other than None.
            get { return this.FormBorderStyle != FormBorderStyle.None; }
            private set
            {
                // Hiding the title sets None; showing it always sets Sizable, whatever border
                // style the form had before.
                if (value == false)
                {
                    this.FormBorderStyle = FormBorderStyle.None;
                }
                else
                {
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                }
            }
        }

        public bool ShowMenu
        {
            get
            {
                return m_menuBar.Visible;
            }
            private set
            {
                m_menuBar.Visible = value;
            }
        }

        public bool ShowToolbar
        {
            get
            {
                // Reports true only when both toolbars are visible.
                return m_toolBar1.Visible && m_toolBar2.Visible;
            }
            private set
            {
                m_toolBar1.Visible = value;
                m_toolBar2.Visible = value;
            }
        }

        public bool ShowStatusbar
        {
            get
            {
                return m_statusBar.Visible;
            }
            private set
            {
                m_statusBar.Visible = value;
            }
        }

        public bool FullScreen
        {
            // It was false as default, but the desktop were shown partially until I press maximize button. Changed to TRUE by default
            get
            {
                // The getter always returns true, whatever the setter was given.
                return true;
            }
            private set
            {
                // Assigning false changes nothing; this setter can only switch to full screen.
                if (value == true)
                {
                    this.FormBorderStyle = FormBorderStyle.None;
                    this.WindowState = FormWindowState.Maximized;
                    this.Bounds = Screen.PrimaryScreen.Bounds; //> Maximizing window does not work if we include the windows toolbar
                }
            }
        }

        /// <summary>
        /// The fullScreen argument is not read. FullScreen is assigned false, which its setter
        /// treats as no change.
        /// </summary>
        public void SetShowFormOptions(bool showTitle, bool showMenu, bool showToolbars, bool showStatusbar, bool fullScreen)
        {
            ShowMenu = showMenu;
            ShowToolbar = showToolbars;
            ShowStatusbar = showStatusbar;
            ShowTitle = showTitle;
            FullScreen = false;//> Too buggy
        }
        #endregion

        #region Dispose method
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Controls in the Controls collection are disposed by base.Dispose; components holds
            // non-control parts such as m_sandBarManager.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion
        #region Windows Forms Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			TD.SandDock.DocumentContainer documentContainer1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesktopRegionEditorForm));
			this.m_tabbedDocument = new TD.SandDock.TabbedDocument();
			this.m_desktopControl = new Ralvatix.SCADA.Core.Desktops.Design.DesktopControl();
			this.m_sandDockManager = new TD.SandDock.SandDockManager();
			this.m_sandBarManager = new TD.SandBar.SandBarManager(this.components);
			this.m_leftSandBarDock = new TD.SandBar.ToolBarContainer();
			this.m_rightSandBarDock = new TD.SandBar.ToolBarContainer();
			this.m_bottomSandBarDock = new TD.SandBar.ToolBarContainer();
			this.m_topSandBarDock = new TD.SandBar.ToolBarContainer();
			this.m_menuBar = new TD.SandBar.MenuBar();
			this.m_menuBarItem = new TD.SandBar.MenuBarItem();
			this.m_toolBar1 = new TD.SandBar.ToolBar();
			this.m_buttonItem = new TD.SandBar.ButtonItem();
			this.m_toolBar2 = new TD.SandBar.ToolBar();
			this.m_buttonItem2 = new TD.SandBar.ButtonItem();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_statusBar = new System.Windows.Forms.StatusBar();
			documentContainer1 = new TD.SandDock.DocumentContainer();
			documentContainer1.SuspendLayout();
			this.m_tabbedDocument.SuspendLayout();
			this.m_topSandBarDock.SuspendLayout();
			this.SuspendLayout();
			// 
			// documentContainer1
			// 
			documentContainer1.Controls.Add(this.m_tabbedDocument);
			documentContainer1.LayoutSystem = new TD.SandDock.SplitLayoutSystem(250, 400, System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.DocumentLayoutSystem(581, 379, new TD.SandDock.DockControl[] {
                        this.m_tabbedDocument}, this.m_tabbedDocument)});
			resources.ApplyResources(documentContainer1, "m_documentContainer");
			documentContainer1.Manager = this.m_sandDockManager;
			documentContainer1.Name = "m_documentContainer";
			this.helpProvider1.SetShowHelp(documentContainer1, ((bool)(resources.GetObject("m_documentContainer.ShowHelp"))));
			// 
			// m_tabbedDocument
			// 
			this.m_tabbedDocument.AllowClose = false;
			this.m_tabbedDocument.AllowCollapse = false;
			this.m_tabbedDocument.AllowDockCenter = false;
			this.m_tabbedDocument.Controls.Add(this.m_desktopControl);
			this.m_tabbedDocument.FloatingSize = new System.Drawing.Size(550, 400);
			this.m_tabbedDocument.Guid = new System.Guid("eb23a5d4-a6a0-49e2-9b70-efedc1f8961d");
			resources.ApplyResources(this.m_tabbedDocument, "m_tabbedDocument");
			this.m_tabbedDocument.Name = "m_tabbedDocument";
			this.helpProvider1.SetShowHelp(this.m_tabbedDocument, ((bool)(resources.GetObject("m_tabbedDocument.ShowHelp"))));
			// 
			// m_desktopControl
			// 
			resources.ApplyResources(this.m_desktopControl, "m_desktopControl");
			this.m_desktopControl.IsDirty = false;
			this.m_desktopControl.Name = "m_desktopControl";
			this.helpProvider1.SetShowHelp(this.m_desktopControl, ((bool)(resources.GetObject("m_desktopControl.ShowHelp"))));
			this.m_desktopControl.UseScrollOffset = true;
			// 
			// m_sandDockManager
			// 
			this.m_sandDockManager.DockSystemContainer = this;
			this.m_sandDockManager.OwnerForm = this;
			// 
			// m_sandBarManager
			// 
			this.m_sandBarManager.OwnerForm = this;
			this.m_sandBarManager.Renderer = new TD.SandBar.WhidbeyRenderer();
			// 
			// m_leftSandBarDock
			// 
			resources.ApplyResources(this.m_leftSandBarDock, "m_leftSandBarDock");
			this.m_leftSandBarDock.Guid = new System.Guid("5315ddbb-346e-476a-bc30-11054ec2c5d0");
			this.m_leftSandBarDock.Manager = this.m_sandBarManager;
			this.m_leftSandBarDock.Name = "m_leftSandBarDock";
			this.helpProvider1.SetShowHelp(this.m_leftSandBarDock, ((bool)(resources.GetObject("m_leftSandBarDock.ShowHelp"))));
			// 
			// m_rightSandBarDock
			// 
			resources.ApplyResources(this.m_rightSandBarDock, "m_rightSandBarDock");
			this.m_rightSandBarDock.Guid = new System.Guid("1c064057-3a69-430a-bb49-493dd2b9546c");
			this.m_rightSandBarDock.Manager = this.m_sandBarManager;
			this.m_rightSandBarDock.Name = "m_rightSandBarDock";
			this.helpProvider1.SetShowHelp(this.m_rightSandBarDock, ((bool)(resources.GetObject("m_rightSandBarDock.ShowHelp"))));
			// 
			// m_bottomSandBarDock
			// 
			resources.ApplyResources(this.m_bottomSandBarDock, "m_bottomSandBarDock");
			this.m_bottomSandBarDock.Guid = new System.Guid("4a8a8378-b11d-4131-bb31-3ca0363b1356");
			this.m_bottomSandBarDock.Manager = this.m_sandBarManager;
			this.m_bottomSandBarDock.Name = "m_bottomSandBarDock";
			this.helpProvider1.SetShowHelp(this.m_bottomSandBarDock, ((bool)(resources.GetObject("m_bottomSandBarDock.ShowHelp"))));
			// 
			// m_topSandBarDock
			// 
			this.m_topSandBarDock.Controls.Add(this.m_menuBar);
			this.m_topSandBarDock.Controls.Add(this.m_toolBar1);
			this.m_topSandBarDock.Controls.Add(this.m_toolBar2);
			resources.ApplyResources(this.m_topSandBarDock, "m_topSandBarDock");
			this.m_topSandBarDock.Guid = new System.Guid("6ae60844-35c4-41a2-b7bb-ac67d6c74f98");
			this.m_topSandBarDock.Manager = this.m_sandBarManager;
			this.m_topSandBarDock.Name = "m_topSandBarDock";
			this.helpProvider1.SetShowHelp(this.m_topSandBarDock, ((bool)(resources.GetObject("m_topSandBarDock.ShowHelp"))));
			// 
			// m_menuBar
			// 
			this.m_menuBar.Guid = new System.Guid("4b6294b7-3e74-4486-94e6-e90e08b5fd68");
			this.m_menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_menuBarItem});
			resources.ApplyResources(this.m_menuBar, "m_menuBar");
			this.m_menuBar.Name = "m_menuBar";
			this.m_menuBar.OwnerForm = this;
			this.m_menuBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			this.helpProvider1.SetShowHelp(this.m_menuBar, ((bool)(resources.GetObject("m_menuBar.ShowHelp"))));
			this.m_menuBar.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTestButtonClickMenuBar);
			// 
			// m_menuBarItem
			// 
			this.m_menuBarItem.MdiWindowList = true;
			resources.ApplyResources(this.m_menuBarItem, "m_menuBarItem");
			// 
			// m_toolBar1
			// 
			this.m_toolBar1.DockLine = 1;
			this.m_toolBar1.Guid = new System.Guid("b5c8b2e6-bde4-470d-aaf4-d707b947e353");
			this.m_toolBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_buttonItem});
			resources.ApplyResources(this.m_toolBar1, "m_toolBar1");
			this.m_toolBar1.Name = "m_toolBar1";
			this.helpProvider1.SetShowHelp(this.m_toolBar1, ((bool)(resources.GetObject("m_toolBar1.ShowHelp"))));
			// 
			// m_buttonItem
			// 
			this.m_buttonItem.Icon = ((System.Drawing.Icon)(resources.GetObject("m_buttonItem.Icon")));
			this.m_buttonItem.Activate += new System.EventHandler(this.OnTestButtonClick);
			// 
			// m_toolBar2
			// 
			this.m_toolBar2.DockLine = 1;
			this.m_toolBar2.Guid = new System.Guid("db24a01b-1aa3-4900-9373-e66b2c2a1203");
			this.m_toolBar2.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_buttonItem2});
			resources.ApplyResources(this.m_toolBar2, "m_toolBar2");
			this.m_toolBar2.Name = "m_toolBar2";
			this.helpProvider1.SetShowHelp(this.m_toolBar2, ((bool)(resources.GetObject("m_toolBar2.ShowHelp"))));
			// 
			// m_buttonItem2
			// 
			this.m_buttonItem2.Icon = ((System.Drawing.Icon)(resources.GetObject("m_buttonItem2.Icon")));
			this.m_buttonItem2.Activate += new System.EventHandler(this.OnTestButtonClick);
			// 
			// m_statusBar
			// 
			resources.ApplyResources(this.m_statusBar, "m_statusBar");
			this.m_statusBar.Name = "m_statusBar";
			this.helpProvider1.SetShowHelp(this.m_statusBar, ((bool)(resources.GetObject("m_statusBar.ShowHelp"))));
			// 
			// DesktopRegionEditorForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(documentContainer1);
			this.Controls.Add(this.m_leftSandBarDock);
			this.Controls.Add(this.m_rightSandBarDock);
			this.Controls.Add(this.m_bottomSandBarDock);
			this.Controls.Add(this.m_topSandBarDock);
			this.Controls.Add(this.m_statusBar);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "DesktopRegionEditorForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.OnDesktopRegionEditorFormLoad);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			documentContainer1.ResumeLayout(false);
			this.m_tabbedDocument.ResumeLayout(false);
			this.m_topSandBarDock.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion
    }
}
