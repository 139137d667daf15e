namespace Ralvatix.Tools.Scripting.DebugScript
{
    partial class ScriptDebuggerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptDebuggerForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_scriptsTree = new Ralvatix.Tools.Scripting.DebugScript.Design.ScriptsTreeControl();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.m_debugInfo = new Ralvatix.Tools.Scripting.DebugScript.Design.DebugInfoControl();
            this.sandBarManager1 = new TD.SandBar.SandBarManager(this.components);
            this.leftSandBarDock = new TD.SandBar.ToolBarContainer();
            this.rightSandBarDock = new TD.SandBar.ToolBarContainer();
            this.bottomSandBarDock = new TD.SandBar.ToolBarContainer();
            this.topSandBarDock = new TD.SandBar.ToolBarContainer();
            this.menuBar1 = new TD.SandBar.MenuBar();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.FileMenuBarItem = new TD.SandBar.MenuBarItem();
            this.ExitMenuBtn = new TD.SandBar.MenuButtonItem();
            this.menuBarItem3 = new TD.SandBar.MenuBarItem();
            this.WatchMenuBtn = new TD.SandBar.MenuButtonItem();
            this.ArgumentsMenuBtn = new TD.SandBar.MenuButtonItem();
            this.CallStackMenuBtn = new TD.SandBar.MenuButtonItem();
            this.BreakpointsMenuBtn = new TD.SandBar.MenuButtonItem();
            this.DebugMenuBarItem = new TD.SandBar.MenuBarItem();
            this.RunMenuBtn = new TD.SandBar.MenuButtonItem();
            this.PauseMenuBtn = new TD.SandBar.MenuButtonItem();
            this.StepOverMenuBtn = new TD.SandBar.MenuButtonItem();
            this.StepOutMenuBtn = new TD.SandBar.MenuButtonItem();
            this.StepIntoMenuBtn = new TD.SandBar.MenuButtonItem();
            this.BreakPointsBtn = new TD.SandBar.MenuButtonItem();
            this.InsertBreakpointMenuBtn = new TD.SandBar.MenuButtonItem();
            this.DelBreakpointMenuBtn = new TD.SandBar.MenuButtonItem();
            this.DelAllBreakpointsMenuBtn = new TD.SandBar.MenuButtonItem();
            this.HelpMenuBarItem = new TD.SandBar.MenuBarItem();
            this.toolBar1 = new TD.SandBar.ToolBar();
            this.RunBtn = new TD.SandBar.ButtonItem();
            this.PauseBtn = new TD.SandBar.ButtonItem();
            this.StepOverBtn = new TD.SandBar.ButtonItem();
            this.StepIntoBtn = new TD.SandBar.ButtonItem();
            this.StepOutBtn = new TD.SandBar.ButtonItem();
            this.InsertBreakpointBtn = new TD.SandBar.ButtonItem();
            this.DelBreakpointBtn = new TD.SandBar.ButtonItem();
            this.DelAllBreakpointsBtn = new TD.SandBar.ButtonItem();
            this.statusBar1 = new TD.SandBar.StatusBar();
            this.TextStatusBarItem = new TD.SandBar.StatusBarItem();
            this.LineStatusBarItem = new TD.SandBar.StatusBarItem();
            this.ColumnStatusBarItem = new TD.SandBar.StatusBarItem();
            this.m_helpProvider = new System.Windows.Forms.HelpProvider();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.topSandBarDock.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_scriptsTree);
            // 
            // m_scriptsTree
            // 
            resources.ApplyResources(this.m_scriptsTree, "m_scriptsTree");
            this.m_scriptsTree.Name = "m_scriptsTree";
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.Panel2.Controls.Add(this.m_debugInfo);
            // 
            // m_debugInfo
            // 
            resources.ApplyResources(this.m_debugInfo, "m_debugInfo");
            this.m_debugInfo.Name = "m_debugInfo";
            // 
            // sandBarManager1
            // 
            this.sandBarManager1.OwnerForm = this;
            this.sandBarManager1.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // leftSandBarDock
            // 
            resources.ApplyResources(this.leftSandBarDock, "leftSandBarDock");
            this.leftSandBarDock.Guid = new System.Guid("d5b3464f-8b60-4c74-884e-35c2dac5b0b7");
            this.leftSandBarDock.Manager = this.sandBarManager1;
            this.leftSandBarDock.Name = "leftSandBarDock";
            // 
            // rightSandBarDock
            // 
            resources.ApplyResources(this.rightSandBarDock, "rightSandBarDock");
            this.rightSandBarDock.Guid = new System.Guid("8c526c98-762e-48bf-a917-1181b1574470");
            this.rightSandBarDock.Manager = this.sandBarManager1;
            this.rightSandBarDock.Name = "rightSandBarDock";
            // 
            // bottomSandBarDock
            // 
            resources.ApplyResources(this.bottomSandBarDock, "bottomSandBarDock");
            this.bottomSandBarDock.Guid = new System.Guid("b0058d52-3977-4c8b-9e48-253cd146f245");
            this.bottomSandBarDock.Manager = this.sandBarManager1;
            this.bottomSandBarDock.Name = "bottomSandBarDock";
            // 
            // topSandBarDock
            // 
            this.topSandBarDock.Controls.Add(this.menuBar1);
            this.topSandBarDock.Controls.Add(this.toolBar1);
            resources.ApplyResources(this.topSandBarDock, "topSandBarDock");
            this.topSandBarDock.Guid = new System.Guid("3f4b1b7f-6735-47f3-9193-892e57d616c4");
            this.topSandBarDock.Manager = this.sandBarManager1;
            this.topSandBarDock.Name = "topSandBarDock";
            // 
            // menuBar1
            // 
            this.menuBar1.Guid = new System.Guid("f5bc4454-924d-4788-9a79-e36fa7bd82a4");
            this.menuBar1.ImageList = this.imageList1;
            resources.ApplyResources(this.menuBar1, "menuBar1");
            this.menuBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.FileMenuBarItem,
            this.menuBarItem3,
            this.DebugMenuBarItem,
            this.HelpMenuBarItem});
            this.menuBar1.Name = "menuBar1";
            this.menuBar1.OwnerForm = this;
            this.menuBar1.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // FileMenuBarItem
            // 
            this.FileMenuBarItem.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.ExitMenuBtn});
            resources.ApplyResources(this.FileMenuBarItem, "FileMenuBarItem");
            // 
            // ExitMenuBtn
            // 
            this.ExitMenuBtn.ImageIndex = 0;
            resources.ApplyResources(this.ExitMenuBtn, "ExitMenuBtn");
            this.ExitMenuBtn.Activate += new System.EventHandler(this.ExitMenuBtn_Activate);
            // 
            // menuBarItem3
            // 
            this.menuBarItem3.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.WatchMenuBtn,
            this.ArgumentsMenuBtn,
            this.CallStackMenuBtn,
            this.BreakpointsMenuBtn});
            resources.ApplyResources(this.menuBarItem3, "menuBarItem3");
            // 
            // WatchMenuBtn
            // 
            this.WatchMenuBtn.ImageIndex = 12;
            resources.ApplyResources(this.WatchMenuBtn, "WatchMenuBtn");
            this.WatchMenuBtn.Activate += new System.EventHandler(this.WatchMenuBtn_Activate);
            // 
            // ArgumentsMenuBtn
            // 
            this.ArgumentsMenuBtn.ImageIndex = 13;
            resources.ApplyResources(this.ArgumentsMenuBtn, "ArgumentsMenuBtn");
            this.ArgumentsMenuBtn.Activate += new System.EventHandler(this.ArgumentsMenuBtn_Activate);
            // 
            // CallStackMenuBtn
            // 
            this.CallStackMenuBtn.ImageIndex = 14;
            resources.ApplyResources(this.CallStackMenuBtn, "CallStackMenuBtn");
            this.CallStackMenuBtn.Activate += new System.EventHandler(this.CallStackMenuBtn_Activate);
            // 
            // BreakpointsMenuBtn
            // 
            this.BreakpointsMenuBtn.ImageIndex = 15;
            resources.ApplyResources(this.BreakpointsMenuBtn, "BreakpointsMenuBtn");
            this.BreakpointsMenuBtn.Activate += new System.EventHandler(this.BreakpointsMenuBtn_Activate);
            // 
            // DebugMenuBarItem
            // 
            this.DebugMenuBarItem.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.RunMenuBtn,
            this.PauseMenuBtn,
            this.StepOverMenuBtn,
            this.StepOutMenuBtn,
            this.StepIntoMenuBtn,
            this.BreakPointsBtn});
            this.DebugMenuBarItem.MdiWindowList = true;
            resources.ApplyResources(this.DebugMenuBarItem, "DebugMenuBarItem");
            // 
            // RunMenuBtn
            // 
            this.RunMenuBtn.ImageIndex = 4;
            resources.ApplyResources(this.RunMenuBtn, "RunMenuBtn");
            this.RunMenuBtn.Activate += new System.EventHandler(this.RunBtn_Activate);
            // 
            // PauseMenuBtn
            // 
            this.PauseMenuBtn.ImageIndex = 5;
            resources.ApplyResources(this.PauseMenuBtn, "PauseMenuBtn");
            this.PauseMenuBtn.Activate += new System.EventHandler(this.StopBtn_Activate);
            // 
            // StepOverMenuBtn
            // 
            this.StepOverMenuBtn.ImageIndex = 6;
            resources.ApplyResources(this.StepOverMenuBtn, "StepOverMenuBtn");
            this.StepOverMenuBtn.Activate += new System.EventHandler(this.StepOverBtn_Activate);
            // 
            // StepOutMenuBtn
            // 
            this.StepOutMenuBtn.ImageIndex = 8;
            resources.ApplyResources(this.StepOutMenuBtn, "StepOutMenuBtn");
            this.StepOutMenuBtn.Activate += new System.EventHandler(this.StepOutBtn_Activate);
            // 
            // StepIntoMenuBtn
            // 
            this.StepIntoMenuBtn.ImageIndex = 7;
            resources.ApplyResources(this.StepIntoMenuBtn, "StepIntoMenuBtn");
            this.StepIntoMenuBtn.Activate += new System.EventHandler(this.StepIntoBtn_Activate);
            // 
            // BreakPointsBtn
            // 
            this.BreakPointsBtn.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.InsertBreakpointMenuBtn,
            this.DelBreakpointMenuBtn,
            this.DelAllBreakpointsMenuBtn});
            resources.ApplyResources(this.BreakPointsBtn, "BreakPointsBtn");
            // 
            // InsertBreakpointMenuBtn
            // 
            this.InsertBreakpointMenuBtn.ImageIndex = 9;
            resources.ApplyResources(this.InsertBreakpointMenuBtn, "InsertBreakpointMenuBtn");
            this.InsertBreakpointMenuBtn.Activate += new System.EventHandler(this.InsertBreakpointMenuBtn_Activate);
            // 
            // DelBreakpointMenuBtn
            // 
            this.DelBreakpointMenuBtn.ImageIndex = 10;
            resources.ApplyResources(this.DelBreakpointMenuBtn, "DelBreakpointMenuBtn");
            this.DelBreakpointMenuBtn.Activate += new System.EventHandler(this.DelBreakpointMenuBtn_Activate);
            // 
            // DelAllBreakpointsMenuBtn
            // 
            this.DelAllBreakpointsMenuBtn.ImageIndex = 11;
            resources.ApplyResources(this.DelAllBreakpointsMenuBtn, "DelAllBreakpointsMenuBtn");
            this.DelAllBreakpointsMenuBtn.Activate += new System.EventHandler(this.DelAllBreakpointsMenuBtn_Activate);
            // 
            // HelpMenuBarItem
            // 
            resources.ApplyResources(this.HelpMenuBarItem, "HelpMenuBarItem");
            this.HelpMenuBarItem.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this.HelpMenuBarItem_BeforePopup);
            // 
            // toolBar1
            // 
            this.toolBar1.DockLine = 1;
            this.toolBar1.Guid = new System.Guid("a53a970a-48cc-4e44-8ea1-d0375c73de4c");
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.RunBtn,
            this.PauseBtn,
            this.StepOverBtn,
            this.StepIntoBtn,
            this.StepOutBtn,
            this.InsertBreakpointBtn,
            this.DelBreakpointBtn,
            this.DelAllBreakpointsBtn});
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Renderer = new TD.SandBar.WhidbeyRenderer();
            this.toolBar1.Resizable = false;
            // 
            // RunBtn
            // 
            this.RunBtn.ImageIndex = 4;
            resources.ApplyResources(this.RunBtn, "RunBtn");
            this.RunBtn.Activate += new System.EventHandler(this.RunBtn_Activate);
            // 
            // PauseBtn
            // 
            this.PauseBtn.ImageIndex = 5;
            resources.ApplyResources(this.PauseBtn, "PauseBtn");
            this.PauseBtn.Activate += new System.EventHandler(this.StopBtn_Activate);
            // 
            // StepOverBtn
            // 
            this.StepOverBtn.ImageIndex = 6;
            resources.ApplyResources(this.StepOverBtn, "StepOverBtn");
            this.StepOverBtn.Activate += new System.EventHandler(this.StepOverBtn_Activate);
            // 
            // StepIntoBtn
            // 
            this.StepIntoBtn.ImageIndex = 7;
            resources.ApplyResources(this.StepIntoBtn, "StepIntoBtn");
            this.StepIntoBtn.Activate += new System.EventHandler(this.StepIntoBtn_Activate);
            // 
            // StepOutBtn
            // 
            this.StepOutBtn.ImageIndex = 8;
            resources.ApplyResources(this.StepOutBtn, "StepOutBtn");
            this.StepOutBtn.Activate += new System.EventHandler(this.StepOutBtn_Activate);
            // 
            // InsertBreakpointBtn
            // 
            this.InsertBreakpointBtn.ImageIndex = 9;
            resources.ApplyResources(this.InsertBreakpointBtn, "InsertBreakpointBtn");
            this.InsertBreakpointBtn.Activate += new System.EventHandler(this.InsertBreakpointBtn_Activate);
            // 
            // DelBreakpointBtn
            // 
            this.DelBreakpointBtn.ImageIndex = 10;
            resources.ApplyResources(this.DelBreakpointBtn, "DelBreakpointBtn");
            this.DelBreakpointBtn.Activate += new System.EventHandler(this.DelBreakpointBtn_Activate);
            // 
            // DelAllBreakpointsBtn
            // 
            this.DelAllBreakpointsBtn.ImageIndex = 11;
            resources.ApplyResources(this.DelAllBreakpointsBtn, "DelAllBreakpointsBtn");
            this.DelAllBreakpointsBtn.Activate += new System.EventHandler(this.DelAllBreakpointsBtn_Activate);
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Guid = new System.Guid("04f1abff-100a-429f-a357-b5d9d5e5ed17");
            this.statusBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.TextStatusBarItem,
            this.LineStatusBarItem,
            this.ColumnStatusBarItem});
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.OwnerForm = this;
            // 
            // TextStatusBarItem
            // 
            this.TextStatusBarItem.ShowBorder = false;
            this.TextStatusBarItem.Stretch = true;
            resources.ApplyResources(this.TextStatusBarItem, "TextStatusBarItem");
            // 
            // LineStatusBarItem
            // 
            this.LineStatusBarItem.MinimumSize = 70;
            this.LineStatusBarItem.ShowBorder = false;
            resources.ApplyResources(this.LineStatusBarItem, "LineStatusBarItem");
            // 
            // ColumnStatusBarItem
            // 
            this.ColumnStatusBarItem.MinimumSize = 70;
            this.ColumnStatusBarItem.ShowBorder = false;
            resources.ApplyResources(this.ColumnStatusBarItem, "ColumnStatusBarItem");
            // 
            // ScriptDebuggerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.leftSandBarDock);
            this.Controls.Add(this.rightSandBarDock);
            this.Controls.Add(this.bottomSandBarDock);
            this.Controls.Add(this.topSandBarDock);
            this.Controls.Add(this.statusBar1);
            this.KeyPreview = true;
            this.Name = "ScriptDebuggerForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScriptDebuggerForm_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.topSandBarDock.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private TD.SandBar.SandBarManager sandBarManager1;
        private TD.SandBar.ToolBarContainer leftSandBarDock;
        private TD.SandBar.ToolBarContainer rightSandBarDock;
        private TD.SandBar.ToolBarContainer bottomSandBarDock;
        private TD.SandBar.ToolBarContainer topSandBarDock;
        private TD.SandBar.MenuBar menuBar1;
        private TD.SandBar.MenuBarItem FileMenuBarItem;
        private TD.SandBar.MenuBarItem menuBarItem3;
        private TD.SandBar.MenuBarItem DebugMenuBarItem;
        private TD.SandBar.MenuBarItem HelpMenuBarItem;
        private TD.SandBar.ToolBar toolBar1;
        private TD.SandBar.StatusBar statusBar1;
        private TD.SandBar.MenuButtonItem ExitMenuBtn;
        private TD.SandBar.MenuButtonItem WatchMenuBtn;
        private TD.SandBar.MenuButtonItem CallStackMenuBtn;
        private TD.SandBar.MenuButtonItem BreakpointsMenuBtn;
        private TD.SandBar.MenuButtonItem ArgumentsMenuBtn;
        private TD.SandBar.MenuButtonItem RunMenuBtn;
        private TD.SandBar.MenuButtonItem PauseMenuBtn;
        private TD.SandBar.MenuButtonItem StepOverMenuBtn;
        private TD.SandBar.MenuButtonItem StepOutMenuBtn;
        private TD.SandBar.MenuButtonItem StepIntoMenuBtn;
        private TD.SandBar.MenuButtonItem InsertBreakpointMenuBtn;
        private TD.SandBar.MenuButtonItem DelBreakpointMenuBtn;
        private TD.SandBar.ButtonItem RunBtn;
        private TD.SandBar.ButtonItem StepOverBtn;
        private TD.SandBar.ButtonItem StepOutBtn;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private TD.SandBar.StatusBarItem TextStatusBarItem;
        private TD.SandBar.StatusBarItem ColumnStatusBarItem;
        private TD.SandBar.ButtonItem StepIntoBtn;
        private TD.SandBar.ButtonItem DelAllBreakpointsBtn;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Ralvatix.Tools.Scripting.DebugScript.Design.DebugInfoControl m_debugInfo;
        private Ralvatix.Tools.Scripting.DebugScript.Design.ScriptsTreeControl m_scriptsTree;
        private TD.SandBar.ButtonItem DelBreakpointBtn;
        private System.Windows.Forms.ImageList imageList1;
        private TD.SandBar.MenuButtonItem DelAllBreakpointsMenuBtn;
        private TD.SandBar.ButtonItem PauseBtn;
        private TD.SandBar.ButtonItem InsertBreakpointBtn;
        private TD.SandBar.MenuButtonItem BreakPointsBtn;
        private TD.SandBar.StatusBarItem LineStatusBarItem;
        private System.Windows.Forms.HelpProvider m_helpProvider;
    }
}
