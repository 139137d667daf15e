/*
 * Runs the server's main window, which is created minimized and is reached mostly through its tray
 * icon. The constructor first builds the designer controls, then fills the image list, property
 * sheets, tray context menu, help binding and refresh timer, in that order. Image keys and indices
 * added in Initialize must match those later used for tabs and sheets. Minimizing hides the
 * window, and a user close is turned into a Yes/No prompt that either minimizes it again or exits
 * the application. A timer refreshes the list-view sheets.
 */
namespace Ralvatix.SCADA.WebControl.Design
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Ralvatix.SCADA.Core;
    using Ralvatix.Tools;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Utilities;

    /// <summary>
	/// Summary description for WebControlApplicationServerForm.
	/// </summary>
	public partial class WebControlApplicationServerForm : Form
	{
        private const string HelpTopicId = "webcontrolserver";
        /// <summary>
        /// Milliseconds between list refreshes in m_timerUpdate_Tick: 15000 gives one refresh every
        /// 15 seconds.
        /// </summary>
        private const int UIRefreshInterval = 15000;

	    #region Конструктор и инициализация
	    public WebControlApplicationServerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			// Must follow InitializeComponent, because Initialize uses m_imageList,
			// m_propertysControl, m_notifyIcon and the timer created there.
			Initialize();
            InitializeMenu();
        }

        /// <summary>
        /// Инициализация меню.
        /// </summary>
        private void InitializeMenu()
        {
            // Icons from the shared loader are turned into bitmaps because menu items take an
            // Image, not an Icon.
            _closeToTrayToolStripMenuItem.Image = Resources.LR.GetIcon("ToTray.ico").ToBitmap();
            _exitToolStripMenuItem.Image = Resources.LR.GetIcon("Exit.ico").ToBitmap();
            // This is display text only: Alt-F4 closes the window through FormClosing, not through
            // this item.
            _exitToolStripMenuItem.ShortcutKeyDisplayString = "Alt-F4";
            _parametersToolStripMenuItem.Image = Resources.LR.GetIcon("Settings.ico").ToBitmap();
            _contentsToolStripMenuItem.Image = Resources.LR.GetIcon("Help.ico").ToBitmap();
            _aboutToolStripMenuItem.Image = Resources.LR.GetIcon("About.ico").ToBitmap();
        }

		private void Initialize()
		{
            // Images are stored under string keys, but the sheets below pick theirs by index.
            // Projects is 0, Users 1, Views 2 and Events 4, so changing the order of these Add
            // calls changes the sheet icons.
            m_imageList.Images.Add(Properties.Resources.Projects, Resources.LR.GetIcon("Project.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.Users, Resources.LR.GetIcon("Users.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.Views, Resources.LR.GetIcon("Presentation.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.About, Resources.LR.GetIcon("About.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.Events, Resources.LR.GetIcon("EventDictionary.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.Settings, Resources.LR.GetIcon("crossing.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.Status, Resources.LR.GetIcon("WebControlApp.ico").ToBitmap());
            m_imageList.Images.Add(Properties.Resources.Status, Resources.LR.GetIcon("Help.ico").ToBitmap());

			// The tree shares this list, so the sheet indices and the tab ImageKey values both
			// resolve against the same images.
			m_propertysControl.PropertySheetTree.ImageList = m_imageList;
			// Журнал событий:
			m_propertysControl.PropertySheets.Add(WebControlApplication.Instance.TraceListener.Control, Properties.Resources.Events, 4);
			// The third argument is an index into m_imageList, not a position in the sheet list.
			// Here 0 is the Projects image added first.
			m_propertysControl.PropertySheets.Add(new ProjectsListView(), Properties.Resources.Projects, 0);
            m_propertysControl.PropertySheets.Add(new UsersListView(), Properties.Resources.Users, 1);
			m_propertysControl.PropertySheets.Add(new PresentationListView(), Properties.Resources.Views, 2);

            // Tab icons are looked up by key, so these strings must equal keys passed to
            // m_imageList.Images.Add.
            m_settingsTabPage.ImageKey = Properties.Resources.Settings;
			m_statusTabPage.ImageKey = Properties.Resources.Status;

            // The tray and the window caption use the same icon.
            m_notifyIcon.Icon = Resources.LR.GetIcon("WebControlApp.ico");
            Icon = Resources.LR.GetIcon("WebControlApp.ico");

		    // Context menu
            m_notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            Renderer.SetContextMenuStripRenderer(m_notifyIcon.ContextMenuStrip);
            // Each navigation item first shows the window, brings it to the front and restores it,
            // because a minimized window is hidden. It then selects a tab and, on the status tab,
            // a sheet by the name string given when it was added. Quit goes through
            // CloseButton_Click, so the same confirmation prompt applies.
            m_notifyIcon.ContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                                                                    new ToolStripMenuItem(Properties.Resources.Help, Resources.LR.GetIcon("Help.ico").ToBitmap(), OnHelpContentsClick),
                                                                    new ToolStripSeparator(), 
                                                                    new ToolStripMenuItem(Properties.Resources.Settings, Resources.LR.GetIcon("Settings.ico").ToBitmap(), (e, g) =>
                                                                                                                                                                                  {
                                                                                                                                                                                      this.Show();
                                                                                                                                                                                      this.BringToFront();
                                                                                                                                                                                      // Setting Normal raises Resize, but that handler
                                                                                                                                                                                      // hides the window only when it is minimized, so the
                                                                                                                                                                                      // window stays visible.
                                                                                                                                                                                      WindowState = FormWindowState.Normal;
                                                                                                                                                                                      // Opens the same dialog as the Parameters menu item,
                                                                                                                                                                                      // but only after the window has been restored.
                                                                                                                                                                                      GlobalConfiguration.ShowDialog();
                                                                                                                                                                                  }),
                                                                    new ToolStripMenuItem(Resources.Strings.DataSourcesTab, Resources.LR.GetIcon("crossing.ico").ToBitmap(), (e, g) =>
																																										  {
                        this.Show();
                        this.BringToFront();
                        WindowState = FormWindowState.Normal;
                        // The settings tab holds the configuration control.
                        m_tabControl.SelectedTab = m_settingsTabPage;
																																										  }),
				new ToolStripMenuItem(Properties.Resources.Events, Resources.LR.GetIcon("EventDictionary.ico").ToBitmap(), (e, g) =>
																															  {
                                                               this.Show();
                                                               this.BringToFront();
                                                               WindowState = FormWindowState.Normal;
                                                               m_tabControl.SelectedTab = m_statusTabPage;
                                                               // Selects the sheet by the same resource string that
                                                               // named it when it was added in Initialize.
                                                               m_propertysControl.SelectPropertySheet(Properties.Resources.Events);
                                                           }),
				new ToolStripMenuItem(Properties.Resources.Projects, Resources.LR.GetIcon("Project.ico").ToBitmap(),(e, g) =>
																															  {
                                                               this.Show();
                                                               this.BringToFront();
                                                               WindowState = FormWindowState.Normal;
                                                               m_tabControl.SelectedTab = m_statusTabPage;
                                                               m_propertysControl.SelectPropertySheet(Properties.Resources.Projects);
                                                           }),
				new ToolStripMenuItem(Properties.Resources.Users, Resources.LR.GetIcon("Users.ico").ToBitmap(), (e, g) =>
																															  {
                                                               this.Show();
                                                               this.BringToFront();
                                                               WindowState = FormWindowState.Normal;
                                                               m_tabControl.SelectedTab = m_statusTabPage;
                                                               m_propertysControl.SelectPropertySheet(Properties.Resources.Users);
                                                           }),
				new ToolStripMenuItem(Properties.Resources.Views, Resources.LR.GetIcon("Presentation.ico").ToBitmap(),(e, g) =>
																															  {
                                                               this.Show();
                                                               this.BringToFront();
                                                               WindowState = FormWindowState.Normal;
                                                               m_tabControl.SelectedTab = m_statusTabPage;
                                                               m_propertysControl.SelectPropertySheet(Properties.Resources.Views);
                                                           }),
                                                                    new ToolStripSeparator(), 
                                                                    new ToolStripMenuItem(Properties.Resources.Quit, Resources.LR.GetIcon("Exit.ico").ToBitmap(), CloseButton_Click)
                                                        }); 

            // F1 on the form opens the help file's keyword index at HelpTopicId, the same id the
            // menu handlers pass to HelpUtilities.ShowTopic.
            _helpProvider.HelpNamespace = HelpUtilities.GetHelpFileName();
            _helpProvider.SetHelpNavigator(this, HelpNavigator.KeywordIndex);
            _helpProvider.SetHelpKeyword(this, HelpTopicId);

            m_timerUpdate.Interval = UIRefreshInterval;
            // The timer starts during construction, so the first refresh comes one interval, 15
            // seconds, after the form is built.
            m_timerUpdate.Start();

            // Logged once, when the form is constructed.
            WebControlLog.Trace.TraceInformation("Сервер запущен.");
		}

		private void WebControlApplicationServerForm_Resize(object sender, EventArgs e)
		{
			// A hidden window leaves the taskbar. The tray icon's double-click and menu items
			// bring it back.
			if (FormWindowState.Minimized == WindowState)
			{
				this.Hide();
			}
		}

		private void HelpButton_Click(object sender, System.EventArgs e)
		{
			HelpUtilities.ShowTopic(this, HelpTopicId);
		}
		#endregion

		private void WebControlApplicationServerForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a close by the user is intercepted. Application.Exit raises closing with
			// ApplicationExitCall, so the Yes path below does not loop back into this branch.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				CloseButton_Click(sender, null );
				// The close is cancelled whatever the answer: No minimizes the window, and Yes has
				// already requested Application.Exit.
				e.Cancel = true;
			}
		}

		private void NotifyIcon_MouseMove(object sender, MouseEventArgs e)
		{
			// The tooltip is rebuilt on every mouse move over the icon, with the executing
			// assembly's version as the only format argument.
			m_notifyIcon.Text = string.Format(Properties.Resources.NotifyIconText,
						Assembly.GetExecutingAssembly().GetName().Version);
		}

		/// <summary>
		/// Single exit path shared by the window close, File &gt; Exit and the tray Quit item.
		/// </summary>
		private void CloseButton_Click(object sender, EventArgs e)
		{
			// Button2 makes No the default, so pressing Enter minimizes the window instead of
			// exiting.
			DialogResult result = MessageBox.Show(
						Properties.Resources.CloseDataRateWebServer,
						Properties.Resources.CloseDataRateWebServerCaption,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button2);

			if( result == DialogResult.No )
			{
				this.WindowState = FormWindowState.Minimized;
			}
			else if( result == DialogResult.Yes )
			{
				// The icon is hidden before exit so it does not stay in the notification area
				// after the process ends.
				m_notifyIcon.Visible = false;
				Application.Exit();
			}
		}

		private void OnSettingsClick(object sender, EventArgs e)
		{
		    GlobalConfiguration.ShowDialog();
		}

		private void OnAboutClick(object sender, EventArgs e)
		{
			// The modal About form is disposed once it closes.
			using (var aboutForm = new AboutForm()) aboutForm.ShowDialog();
		}

        private void OnHelpContentsClick(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

		/// <summary>
		/// Close to tray
		/// </summary>
		private void OnCloseToTray_Click(object sender, EventArgs e)
		{
			// This only sets the state. The Resize handler then hides the window.
			this.WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// Close application
		/// </summary>
		private void OnExit_Click(object sender, EventArgs e)
		{
            // File > Exit gets the same confirmation prompt as closing the window.
            CloseButton_Click(sender,e);
		}

		private void NotifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click toggles the window: a minimized, hidden window is shown and restored,
			// and any other state is hidden and minimized.
			if (FormWindowState.Minimized == WindowState)
			{
				this.Show();
				BringToFront();
				WindowState = FormWindowState.Normal;
			}
			else
			{
				Hide();
				WindowState = FormWindowState.Minimized;
			}
		}

        private void m_timerUpdate_Tick(object sender, EventArgs e)
        {
            // Only sheets derived from ListViewEx are refreshed, and any other sheet is skipped.
            // The WinForms timer ticks on the UI thread, so the lists can be updated directly.
            foreach (var listView in m_propertysControl.PropertySheets.OfType<ListViewEx>())
            {
                listView.UpdateItems();
            }
        }
    }
}
