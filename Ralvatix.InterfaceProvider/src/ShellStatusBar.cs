/*
 * Provides the shell status bar with a prompt, a reservation status, the date, the time, a
 * managed-memory readout and a hidden 1-pixel filler panel. The panels are not added and the clock
 * does not run until Create is called. After that, a one-second timer refreshes the date, time and
 * memory. The prompt text can be saved into a one-slot buffer and put back later. Clicking the
 * memory panel opens a context menu whose single item forces a full garbage collection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.InterfaceProvider {
	/// <summary>
	/// Implementation of the Shell status bar
	/// </summary>
	internal class ShellStatusBar : StatusBar, IStatusBar {
		#region panels
		private readonly StatusBarPanel _panelPrompt = new StatusBarPanel();
		private readonly StatusBarPanel _panelReservationStatus = new StatusBarPanel();
		private readonly StatusBarPanel _panelDate = new StatusBarPanel();
		private readonly StatusBarPanel _panelTime = new StatusBarPanel();
		private readonly StatusBarPanel _panelMemory = new StatusBarPanel();
		//this panel is not visible, but it ensures that all other panels appear correctly; sometimes other panels were empty
		private readonly StatusBarPanel _panelRight = new StatusBarPanel();
		#endregion

		/// <summary>
		/// Ticks once a second after Create and is unhooked and disposed in Dispose.
		/// </summary>
		private readonly Timer _clock = new Timer();
		#region context menu
		private ContextMenuStrip m_contextMenu;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripMenuItem m_startGCItem;
		#endregion

		/// <summary>
		/// Holds the last text saved by RememberPromptText, and stays null until the first call.
		/// </summary>
		private string _pnlPromptTextBuffer = null;
		#region constructor

		public ShellStatusBar()
			: base() {
			InitializeComponent();
		}

		#endregion

		#region properties

		public StatusBarPanel PanelPrompt { get { return _panelPrompt; } }

		/// <summary>
		/// Runs on the UI thread via the WinForms timer. GetTotalMemory(false) reports without
		/// forcing a collection, and the integer division truncates, so 3,000,000 bytes shows as 2.
		/// </summary>
		private void Clock_Tick(object sender, EventArgs e) {
			DateTime _dateTime = DateTime.Now;
			_panelDate.Text = _dateTime.ToShortDateString();
			_panelTime.Text = _dateTime.ToLongTimeString();
			_panelMemory.Text = StringUtilities.Format(Ralvatix.InterfaceProvider.Resources.Strings.MemoryPanel,
				GC.GetTotalMemory(false) / 1048576); // 1048576 = 1024 * 1024 = 1MB
		}
		#endregion

		#region IStatusBar Members

		public StatusBarPanel AddPanel() {
			StatusBarPanel _pnlAdded = new StatusBarPanel();
			_pnlAdded.Text = string.Empty;
			_pnlAdded.BorderStyle = StatusBarPanelBorderStyle.None;
			_pnlAdded.AutoSize = StatusBarPanelAutoSize.Spring;
			// Index 1 places the new panel right after the prompt, ahead of the fixed panels.
			// Spring sizing makes it share leftover width with the prompt.
			this.Panels.Insert(1, _pnlAdded);
			return _pnlAdded;
		}

		public StatusBarPanel AddPanel(int index) {
			StatusBarPanel _pnlAdded = new StatusBarPanel();
			_pnlAdded.Text = string.Empty;
			_pnlAdded.BorderStyle = StatusBarPanelBorderStyle.None;
			_pnlAdded.AutoSize = StatusBarPanelAutoSize.Spring;
			// Panels.Insert throws if index is outside 0..Count.
			this.Panels.Insert(index, _pnlAdded);
			return _pnlAdded;
		}

		public void RememberPromptText() {
			// A second call overwrites the earlier saved text.
			_pnlPromptTextBuffer = _panelPrompt.Text; 
		}

		public void SetReservationStatus(string status) {
			// The status text feeds both the panel and its formatted tooltip.
			Constraints.CheckNotNullOrEmpty("status", status);
			_panelReservationStatus.Text = status;
            _panelReservationStatus.ToolTipText = string.Format(Ralvatix.InterfaceProvider.Resources.Strings.ServerReservationStatusToolTip, status);
		}

		public void RemovePanel(StatusBarPanel panel) {
			// A panel that is not in this bar is ignored and left undisposed. A removed panel is
			// disposed, so callers must not reuse it.
			if (!this.Panels.Contains(panel)) { return; }
			this.Panels.Remove(panel);
			panel.Dispose();
		}

		public void RestorePromptText() {
			this._panelPrompt.Text = _pnlPromptTextBuffer; 
		}
		/// <summary>
		/// Resource cleanup
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && _clock != null) {
				// The handler is detached before the timer is disposed.
				_clock.Tick -= new EventHandler(Clock_Tick);
				_clock.Dispose();
			}
			// components owns the context menu, so disposing it also releases the menu.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public void Create() {
			ShowPanels = true;
			_panelPrompt.Text = Ralvatix.InterfaceProvider.Resources.Strings.READY;
			_panelPrompt.BorderStyle = StatusBarPanelBorderStyle.None;
			_panelPrompt.AutoSize = StatusBarPanelAutoSize.Spring;
			_panelReservationStatus.Text = Ralvatix.InterfaceProvider.Resources.Strings.ReservationStatusUndefined;
			_panelReservationStatus.AutoSize = StatusBarPanelAutoSize.Contents;
			_panelReservationStatus.ToolTipText = Ralvatix.InterfaceProvider.Resources.Strings.ReservationStatusUndefined;
			_panelDate.AutoSize = StatusBarPanelAutoSize.Contents;
			_panelDate.ToolTipText = Ralvatix.InterfaceProvider.Resources.Strings.CurrentDate;
			_panelTime.AutoSize = StatusBarPanelAutoSize.Contents;
			_panelTime.ToolTipText = Ralvatix.InterfaceProvider.Resources.Strings.CurrentTime;
			_panelMemory.AutoSize = StatusBarPanelAutoSize.Contents;
			_panelMemory.ToolTipText = Ralvatix.InterfaceProvider.Resources.Strings.MemoryAllocated;
			_panelRight.MinWidth = 1;
			_panelRight.Width = 1;

			// Order sets the layout: prompt first, then reservation, date, time, memory, filler.
			Panels.AddRange(new StatusBarPanel[] { _panelPrompt, _panelReservationStatus, _panelDate, _panelTime, _panelMemory, _panelRight });
			_clock.Interval = 1000; //milliseconds
			_clock.Enabled = true;
			_clock.Tick += new EventHandler(Clock_Tick);
			_clock.Start();
		      
		}

        private void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == m_startGCItem)
            {
                using (new AutoWaitCursor())
                {
                    // The second Collect reclaims objects whose finalizers ran during
                    // WaitForPendingFinalizers. The wait cursor stays up for the whole sequence.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                } // using
            } // if
        }

        private void OnPanelClick(object sender, StatusBarPanelClickEventArgs e)
        {
            if (e.StatusBarPanel == _panelMemory)
            {
                // e.X and e.Y are relative to the status bar, so the menu opens at the click
                // point.
                m_contextMenu.Show(this, e.X, e.Y);
            } // if
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ralvatix.InterfaceProvider.ShellStatusBar));
            this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_startGCItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_startGCItem});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            resources.ApplyResources(this.m_contextMenu, "m_contextMenu");
            this.m_contextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnContextMenuItemClicked);
            // 
            // m_startGCItem
            // 
            this.m_startGCItem.Name = "m_startGCItem";
            resources.ApplyResources(this.m_startGCItem, "m_startGCItem");
            // 
            // ShellStatusBar
            // 
            this.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.OnPanelClick);
            this.m_contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
} // namespace
