/*
 * Main application window: a form that hosts a SandDock document area in a fill-docked panel and
 * forwards key presses to HotKeyRT. The constructor builds the designer layout, publishes the form
 * through Shared.MainFrame and registers it with LongProcessUI. Create must run afterwards,
 * because ShowStatusbar and the menu start/complete overrides use the status bar it builds.
 * Display options go through SetShowFormOptions to private setters that act on BarManager.Instance
 * and the form's border and window state. The outcome of closing is copied into
 * ShellImp.Instance.Closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using TD.SandDock;

namespace Ralvatix.InterfaceProvider
{
public class MainForm : System.Windows.Forms.Form, IFormShowOptions
{
	private readonly System.ComponentModel.Container components;
    private ShellStatusBar _shellStatusBar;
    private System.Windows.Forms.Panel    _panel1;
    private TD.SandDock.SandDockManager      _sandDockManager1;

    #region attributes interface:IFormShowOptions

    public bool FullScreen
    {
        get
        {
            return true;
        }

        // Only true has an effect; false leaves the border, window state and bounds as they are.
        private set
        {
            if (value)
            {
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
                Bounds = Screen.PrimaryScreen.Bounds;
            }
        }
    }

    public bool ShowTitle
    {
        get
        {
            return true;
        }

        private set
        {
            FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.None;
        }
    }

    public bool ShowMenu
    {
        get
        {
            return !BarManager.Instance.IsHiddenMenu;
        }

        private set
        {
            if (value)
                BarManager.Instance.RestoreMenu();
            else
                BarManager.Instance.HideMenu();
        }
    }

    public bool ShowToolbar
    {
        get
        {
            return !BarManager.Instance.IsHiddenToolbars;
        }

        private set
        {
            if (value)
                BarManager.Instance.RestoreToolbars();
            else
                BarManager.Instance.HideToolbars();
        }
    }

    public bool ShowStatusbar
    {
        get
        {
            return _shellStatusBar.Visible;
        }

        private set
        {
            _shellStatusBar.Visible = value;
        }
    }

    public void SetShowFormOptions(bool showTitle, bool showMenu, bool showToolbars, bool showStatusbar, bool fullScreen)
    {
        ShowMenu = showMenu;
        ShowToolbar = showToolbars;
        ShowStatusbar = showStatusbar;
        // ShowTitle must come before FullScreen: with showTitle true and fullScreen true, the
        // border first becomes Sizable and is then reset to None by FullScreen.
        ShowTitle = showTitle;
        FullScreen = fullScreen;
    }
    #endregion

    String strSavePanelText = "";

	public MainForm()
	{
        Application.EnableVisualStyles();
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
        Shared.MainFrame = this;
        //
        _sandDockManager1.MaximumDockContainerSize = 1024; //By default, all of the control's width is used

        LongProcessUI.RegisterMainWindow (this);
     }
   
    /// <summary>
    /// When set, this handler runs before the base closing logic in OnFormClosing, and setting
    /// Cancel there skips base.OnFormClosing.
    /// </summary>
    public System.Windows.Forms.FormClosingEventHandler CheckClosingEventHandler
    {
    get;
    set;
    }

    public SandDockManager SandDockManager 
    {
        get {return _sandDockManager1;}
    }

    public void Create() 
    {
        SuspendLayout();
        //
        //status bar
        _shellStatusBar = new ShellStatusBar();
        Shared.ShellStatusBar = _shellStatusBar;
        _shellStatusBar.Create();
        Controls.Add(_shellStatusBar);
        ResumeLayout(false);

    }

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e) 
    {
        base.OnClosing(e);
        // Both closing overrides write this flag, so it reflects the latest Cancel value seen.
        ShellImp.Instance.Closing = !e.Cancel;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        if (CheckClosingEventHandler != null)
        {
            CheckClosingEventHandler(this, e);
            if (!e.Cancel)
            {
                base.OnFormClosing(e);
            }
        }
        else
        {
            base.OnFormClosing(e);
        }
        ShellImp.Instance.Closing = !e.Cancel;
    }

    private static void MainFormKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
        // While the customize dialog is shown, hot keys are ignored; KeyDown also requires
        // HotKeysEnable, while KeyUp does not.
        if (Shared.DlgCustomizeShow) {
        } else if (((IShell)ShellImp.Instance).HotKeysEnable) {
                HotKeyRT.KeyDown(e);
        }
        // Handled stays false, so with KeyPreview on, the key still reaches the focused control.
        e.Handled = false;
    }
    private static void MainFormKeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
        if (Shared.DlgCustomizeShow) {
        } else {
            HotKeyRT.KeyUp(e);
        }
        e.Handled = false;
    }

    protected override void OnMenuStart(EventArgs e) {
        base.OnMenuStart(e);
        // The prompt text is saved when a menu opens and written back in OnMenuComplete, so the
        // status bar shows what it showed before the menu.
        strSavePanelText = Shared.ShellStatusBar.PanelPrompt.Text;
    }
    protected override void OnMenuComplete(EventArgs e) {
        base.OnMenuComplete(e);
        Shared.ShellStatusBar.PanelPrompt.Text = strSavePanelText;
    } 

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
            this._panel1 = new System.Windows.Forms.Panel();
            this._sandDockManager1 = new TD.SandDock.SandDockManager();
            TD.SandDock.DocumentContainer documentContainer1 = new TD.SandDock.DocumentContainer();
            this._panel1.SuspendLayout();
            documentContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel1
            // 
            this._panel1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this._panel1.Controls.Add(documentContainer1);
            this._panel1.Dock = DockStyle.Fill;
            this._panel1.Location = new System.Drawing.Point(0, 0);
            this._panel1.Name = "_panel1";
            this._panel1.Size = new System.Drawing.Size(730, 479);
            this._panel1.TabIndex = 0;
            // 
            // _sandDockManager1
            // 
            this._sandDockManager1.DockSystemContainer = this._panel1;
            this._sandDockManager1.OwnerForm = this;
            // 
            // documentContainer1
            // 
            documentContainer1.Location = new System.Drawing.Point(0, 0);
            documentContainer1.Manager = this._sandDockManager1;
            documentContainer1.Name = "documentContainer1";
            documentContainer1.Size = new System.Drawing.Size(730, 479);
            documentContainer1.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(730, 479);
            this.Controls.Add(this._panel1);
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.Text = "MainFrameSD";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(MainFormKeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(MainFormKeyDown);
            this._panel1.ResumeLayout(false);
            documentContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

    }
	#endregion 
 }
}
