/*
 * Hosts alarm log views as tabs of a single shared form, with a trailing "+" tab that opens a new
 * tab when clicked. OpenWindow binds an alarm manager and subscribes to the project item's
 * design-mode event. On the first binding that has a project item, it loads saved settings: the
 * form's position and size, the first tab's state, and any extra tabs, each from its own numbered
 * section. Docking-manager events keep the "+" tab last, stop it from staying selected, enforce
 * close and dock rules, and number the tabs. On close the handlers are removed and every tab's
 * state is saved back to the numbered sections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using TD.SandDock;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
	/// <summary>
	/// A single shared instance is reached through Instance; Dispose clears it, so the next access
	/// builds a fresh form.
	/// </summary>
	internal class AlarmLogFormEx : Form
	{
		/// <summary>
		/// The "+" tab. It is created once in LoadConfiguration, so a non-null value also tells
		/// OpenWindow that settings were already loaded.
		/// </summary>
		private TabbedDocument _newTabControl;
		/// <summary>
		/// Set by the "+" tab's Enter and Leave events; while true, ActiveTabbedDocumentChanged
		/// leaves the "+" tab selected so a click on it can create a tab.
		/// </summary>
		private bool _isCursorOverNewTabControl;

		/// <summary>
		/// KeyPreview lets OnKeyUp see Ctrl+T and Ctrl+W even when a child control has focus.
		/// </summary>
		protected AlarmLogFormEx()
		{
			InitializeComponent();
			DataBinding(m_tabbedDocument, m_window);
			Icon = LR.GetIcon("ActiveAlarm.ico");
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, "AlarmsJournal");
			KeyPreview = true;
			KeyUp += OnKeyUp;
		}

		#region Singleton

		/// <summary>
		/// Volatile together with the double-checked lock, so a second thread cannot see a partly
		/// built form.
		/// </summary>
		private static volatile AlarmLogFormEx instance;
		private static readonly object syncObject = new object();

		public static AlarmLogFormEx Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncObject)
					{
						if (instance == null)
						{
							instance = new AlarmLogFormEx();
						}
					}
				}
				return instance;
			}
		}
		#endregion

		/// <summary>
		/// Менеджер тревог.
		/// </summary>
		public IAlarmManager AlarmManager => m_window.AlarmManager;

		private IProjectItem ProjectItem
			=> AlarmManager == null ? null : ((ProjectItemBoundObject)AlarmManager).ProjectItem;

		#region Tabbed Document handling
		/// <summary>
		/// Binds the component's Text to the window's Text, so a tab caption follows its alarm log
		/// window's title.
		/// </summary>
		private static void DataBinding(IBindableComponent tabbedDocument, object eventsWindow)
		{
			var binding = new System.Windows.Forms.Binding("Text", eventsWindow, "Text");
			tabbedDocument.DataBindings.Add(binding);
		}

		/// <summary>
		/// Creates a closable tab holding a new window for the current AlarmManager and puts it in
		/// the container that holds the active document (or the first one). The window's Parent is
		/// the new tab, which CreateNewTab relies on.
		/// </summary>
		private AlarmLogWindow CreateView()
		{
			var container = GetContainer();
			var document = new TabbedDocument();
			document.AllowClose = true;
			var alarmLogWindow = new AlarmLogWindow(AlarmManager) { Dock = DockStyle.Fill };
			DataBinding(document, alarmLogWindow);
			document.Controls.Add(alarmLogWindow);
			m_documentContainer.Controls.Add(document);
			container.Controls.Add(document);
			container.SelectedControl = document;

			return alarmLogWindow;
		}

		public Control OpenWindow(IAlarmManager alarmManager)
		{
			return OpenWindow(alarmManager, null, true, null, null);
		}

		/// <summary>
		/// Positions the form after opening, starting from Point.Empty and the current Size. Any
		/// size restored by LoadConfiguration is then replaced by the helper's result.
		/// </summary>
		public Control OpenWindow(IAlarmManager alarmManager, IScriptModuleClient client)
		{
			var control = OpenWindow(alarmManager, null, true, null, null);
			var location = Point.Empty;
			var size = Size;
			GetWindowLocationHelper.GetNewWindowLocation(client, ref location, ref size);
			Location = location;
			Size = size;

			return control;
		}

		public Control OpenWindow(IAlarmManager alarmManager, List<FilterInfo> filterInfos, bool unification, List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider)
		{
			// Opening again for the same project item only brings the window forward; the
			// subscription runs once per bound item and the configuration load once per form.
			if (((ProjectItemBoundObject)alarmManager).ProjectItem == ProjectItem)
			{
				ActivateWindow();
				return m_window;
			}

			// Detaches from the old item before the manager changes, so that item's design-mode
			// changes no longer close this form.
			var previousItem = ProjectItem;
			if (previousItem != null)
			{
				previousItem.DesignModeChanging -= DisignModeChanging;
			}

			m_window.AlarmManager = alarmManager;

			var projectItem = ProjectItem;
			// Without a project item the form keeps no title or subscription and loads no
			// settings.
			if (projectItem == null)
			{
				return m_window;
			}

			// For example, an item named "Pump" gives "Pump." followed by the localized log name.
			Text = projectItem.Name + "." + Strings.AlarmLogName;
			projectItem.DesignModeChanging += DisignModeChanging;
			// The "+" tab already exists, so loading again would duplicate the saved tabs.
			if (_newTabControl != null)
			{
				ActivateWindow();
				return m_window;
			}
			// Default size, used when the saved section has no size.
			Size = new Size(1780, 700);
			ActivateWindow();
			LoadConfiguration();

			return m_window;
		}

		/// <summary>
		/// Normal state undoes minimizing, so the form is visible when it is brought to the front.
		/// </summary>
		private void ActivateWindow()
		{
			WindowState = FormWindowState.Normal;
			Visible = true;
			Activate();
		}

		/// <summary>
		/// Section layout matches SaveConfiguration. The bare name holds the form's geometry,
		/// name+"0" holds the first tab's window, and name+"1", name+"2" and so on each create one
		/// more tab, until the first missing number. Errors are logged and rethrown.
		/// </summary>
		private void LoadConfiguration()
		{
			try
			{
				var configuration = AlarmLogWindow.GetConfiguration();
				var configSectionName = AlarmLogWindow.GetDefaultSectionName();

				var section = AlarmLogWindow.GetConfigurationSection(configuration, false, configSectionName);
				if (section != null)
				{
					if (!section.WindowSize.IsEmpty)
						Size = section.WindowSize;
					if (!section.WindowLocation.IsEmpty)
						Location = section.WindowLocation;
					WindowState = section.WindowState;
				}

				// A tab whose LoadState returns true becomes the one selected; if several do, the
				// last one wins.
				var activeControl = m_window;
				m_window.LoadState(AlarmLogWindow.GetConfigurationSection(configuration, false, configSectionName + 0));

				var i = 1;
				while ((section = AlarmLogWindow.GetConfigurationSection(configuration, false, configSectionName + i)) != null)
				{
					var window = CreateView();
					if (window.LoadState(section))
					{
						activeControl = window;
					}
					i++;
				}

				var container = GetContainer();
				if (container != null)
				{
					container.SelectedControl = activeControl.Parent as DockControl;

					// Added after all restored tabs so it starts out last in the container.
					_newTabControl = new TabbedDocument { Text = "+" };
					_newTabControl.AllowClose = false;
					container.Controls.Add(_newTabControl);
					_newTabControl.Parent.Click += DocumentContainer_OnClick;
					_newTabControl.Enter += NewTabControl_OnEnter;
					_newTabControl.Leave += NewTabControl_OnLeave;

					m_documentContainer.DockingStarted += DocumentContainer_OnDockingStarted;
					m_documentContainer.DockingFinished += DocumentContainer_OnDockingFinished;
				}
				m_tabbedDocument.Activate();
			}
			catch (Exception ex)
			{
				Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
				throw;
			}
		}

		/// <summary>
		/// Returns the document container holding the active document, else the first container
		/// found, or null when there is none.
		/// </summary>
		private DocumentLayoutSystem GetContainer()
		{
			var activeControl = m_documentContainer.ActiveDocument;
			var list = new List<DocumentLayoutSystem>(GetContainer(m_documentContainer.LayoutSystem.LayoutSystems));
			if (activeControl != null)
			{
				foreach (var container in list)
				{
					foreach (var obj in container.Controls)
					{
						if (obj == activeControl)
						{
							return container;
						}
					}
				}
			}

			if (list.Count <= 0)
			{
				return null;
			}

			return list[0];
		}

		/// <summary>
		/// Walks the split tree depth-first and yields document containers in layout order,
		/// recursing into nested splits.
		/// </summary>
		private static IEnumerable<DocumentLayoutSystem> GetContainer(SplitLayoutSystem.LayoutSystemBaseCollection collection)
		{
			foreach (LayoutSystemBase layout in collection)
			{
				if (layout is SplitLayoutSystem splitLayoutSystem)
				{
					foreach (var container in GetContainer(splitLayoutSystem.LayoutSystems))
					{
						yield return container;
					}
				}

				if (layout is DocumentLayoutSystem system)
				{
					yield return system;
				}
			}
		}

		/// <summary>
		/// Copies the containers into a list, so callers can count them and still iterate while
		/// tabs move.
		/// </summary>
		private List<DocumentLayoutSystem> GetContainers()
		{
			return new List<DocumentLayoutSystem>(GetContainer(m_documentContainer.LayoutSystem.LayoutSystems));
		}

		/// <summary>
		/// With one container, the selected tab may close only if the container has more than two
		/// controls. For example, one log tab plus "+" is 2, so the last log tab stays open.
		/// Containers without "+" always allow closing.
		/// </summary>
		private void SetAllowClose()
		{
			var containers = GetContainers();
			if (containers.Count == 1)
			{
				var container = containers[0];
				if (container.SelectedControl != null)
					container.SelectedControl.AllowClose = container.Controls.Count > 2;
				return;
			}

			foreach (var container in containers)
			{
				if (container.SelectedControl != null)
				{
					if (container.Controls.Contains(_newTabControl))
						container.SelectedControl.AllowClose = container.Controls.Count > 2;
					else
						container.SelectedControl.AllowClose = true;
				}
			}
		}

		/// <summary>
		/// Same counting rule as SetAllowClose, applied to AllowDockCenter.
		/// </summary>
		private void SetAllowDock()
		{
			var containers = GetContainers();
			if (containers.Count == 1)
			{
				var container = containers[0];
				if (container.SelectedControl != null)
					container.SelectedControl.AllowDockCenter = container.Controls.Count > 2;
				return;
			}

			foreach (DocumentLayoutSystem container in containers)
			{
				if (container.SelectedControl != null)
				{
					if (container.Controls.Contains(_newTabControl))
						container.SelectedControl.AllowDockCenter = container.Controls.Count > 2;
					else
						container.SelectedControl.AllowDockCenter = true;
				}
			}
		}

		/// <summary>
		/// Throws for an index outside the container; an index of -1 results when "+" sits at
		/// position 0.
		/// </summary>
		private static void SetActiveTab(DocumentLayoutSystem container, int index)
		{
			if (index < 0 || index >= container.Controls.Count)
				throw new ArgumentOutOfRangeException(nameof(index));
			container.Controls[index].Activate();
		}

		/// <summary>
		/// Moves the selection off a selected "+" tab. For example, with [Log1, Log2, +] and "+" at
		/// index 2, Log2 is activated.
		/// </summary>
		private void SetActiveLastButOneTab()
		{
			var containers = GetContainers();

			foreach (var container in containers)
			{
				if (container.SelectedControl == _newTabControl)
				{
					var index = container.Controls.IndexOf(_newTabControl);
					SetActiveTab(container, index - 1);
				}
			}
		}

		/// <summary>
		/// Prefixes each tab caption with its 1-based position in its container; "Alarms" at index
		/// 0 becomes "1.Alarms". TabText is always rebuilt from Text, so prefixes do not pile up,
		/// and "+" is left as is.
		/// </summary>
		private void EnumerateTabs()
		{
			var containers = GetContainers();

			foreach (var container in containers)
			{
				for (var i = 0; i < container.Controls.Count; i++)
				{
					if (!(container.Controls[i] is TabbedDocument document) || document == _newTabControl)
						continue;
					document.TabText = $@"{i + 1}.{document.Text}";
				}
			}
		}

		/// <summary>
		/// CreateView first adds the tab to the active container; Insert then places it just before
		/// "+". Returns null when no container holds "+", as happens before LoadConfiguration has
		/// run.
		/// </summary>
		public AlarmLogWindow CreateNewTab()
		{
			var containers = GetContainers();

			foreach (var container in containers)
			{
				if (container.Controls.Contains(_newTabControl))
				{
					var index = container.Controls.IndexOf(_newTabControl);
					var window = CreateView();
					container.Controls.Insert(index, window.Parent as DockControl);
					container.Controls[index].Activate();
					return window;
				}
			}

			return null;
		}

		private void MoveNewTabControlToEnd()
		{
			var containers = GetContainers();

			foreach (var container in containers)
			{
				if (container.Controls.Contains(_newTabControl))
				{
					var index = container.Controls.IndexOf(_newTabControl);
					var lastIndex = container.Controls.Count - 1;
					if (index == lastIndex)
						break;
					// Docks "+" next to the last control, making it last again.
					_newTabControl.DockNextTo(container.Controls[lastIndex]);
				}
			}
		}
		#endregion

		#region Save and load configuration
		/// <summary>
		/// Removes numbered sections from 0 up to the first gap, so tabs closed since the last save
		/// do not come back on load. RestoreBounds keeps the normal bounds when the form is
		/// minimized or maximized.
		/// </summary>
		private void SaveConfiguration(IList<AlarmLogWindow> alarmLogWindows)
		{
			var configuration = AlarmLogWindow.GetConfiguration();
			var configSectionName = AlarmLogWindow.GetDefaultSectionName();
			for (int i = 0; configuration.Sections[configSectionName + i] != null; i++)
				configuration.Sections.Remove(configSectionName + i);

			var section = AlarmLogWindow.GetConfigurationSection(configuration, true, configSectionName);
			section.WindowSize = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
			section.WindowLocation = WindowState == FormWindowState.Normal ? Location : RestoreBounds.Location;
			section.WindowState = WindowState;

			var container = GetContainer();

			for (var i = 0; i < alarmLogWindows.Count; i++)
			{
				section = AlarmLogWindow.GetConfigurationSection(configuration, true, configSectionName + i);
				// The flag marks the window whose tab is selected in the active container;
				// LoadConfiguration selects that tab again.
				alarmLogWindows[i].SaveState(section, alarmLogWindows[i].Parent == container.SelectedControl);
			}

			AlarmLogWindow.SaveConfiguration(configuration, this);
		}

		/// <summary>
		/// Collects the windows in container and tab order; the "+" tab holds no window, so it is
		/// skipped.
		/// </summary>
		private List<AlarmLogWindow> GetAlarmLog()
		{
			var result = new List<AlarmLogWindow>();
			var layoutSystems = GetContainer(m_documentContainer.LayoutSystem.LayoutSystems);
			foreach (var layoutSystem in layoutSystems)
			{
				foreach (var control in layoutSystem.Controls)
				{
					if (control is TabbedDocument document)
					{
						foreach (var childControl in document.Controls)
						{
							if (childControl is AlarmLogWindow alarmLogWindow)
							{
								result.Add(alarmLogWindow);
							}
						}
					}
				}
			}

			return result;
		}
		#endregion
		#region EventHandler

		/// <summary>
		/// If the first designer tab is removed, the field is pointed at the first control of the
		/// active container, so later Activate calls hit a live tab.
		/// </summary>
		private void m_sandDockManager_DockControlRemoved(object sender, DockControlEventArgs e)
		{
			if (e.DockControl.Name == m_tabbedDocument.Name)
			{
				var container = GetContainer();
				if (container != null && container.Controls.Count > 0)
				{
					m_tabbedDocument = container.Controls[0] as TabbedDocument;
				}
			}

			SetActiveLastButOneTab();
		}

		/// <summary>
		/// Rules are applied to the newly selected tab, then "+" is moved back to the end. After
		/// that, selection moves off "+" unless the user has entered it. Numbering runs last so it
		/// matches the final order.
		/// </summary>
		private void m_sandDockManager_ActiveTabbedDocumentChanged(object sender, EventArgs e)
		{
			SetAllowClose();
			SetAllowDock();
			MoveNewTabControlToEnd();
			if (!_isCursorOverNewTabControl)
				SetActiveLastButOneTab();
			EnumerateTabs();
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// Only Control alone counts; Ctrl+Shift+T is ignored.
			if (ModifierKeys == Keys.Control)
			{
				var container = GetContainer();

				switch (e.KeyCode)
				{
					case Keys.T:
						CreateNewTab();
						break;
					case Keys.W:
						if (container.SelectedControl.AllowClose)
							container.SelectedControl.Close();
						break;
				}
			}
		}

		/// <summary>
		/// Closes the form whenever the handler finds the bound item out of design mode.
		/// </summary>
		private void DisignModeChanging(object sender, PropertyChangedEventArgs e)
		{
			if (!ProjectItem.IsDesignMode)
			{
				Close();
			}
		}

		private void NewTabControl_OnEnter(object sender, EventArgs e)
		{
			_isCursorOverNewTabControl = true;
		}

		private void NewTabControl_OnLeave(object sender, EventArgs e)
		{
			_isCursorOverNewTabControl = false;
		}

		/// <summary>
		/// The "+" tab is recognised by its TabText, which EnumerateTabs never prefixes. If a drag
		/// starts on it, it is docked next to the tab before it.
		/// </summary>
		private void DocumentContainer_OnDockingStarted(object sender, EventArgs e)
		{
			var containers = new List<DocumentLayoutSystem>(GetContainer(m_documentContainer.LayoutSystem.LayoutSystems));

			foreach (var container in containers)
			{
				if (container.Controls.Contains(_newTabControl))
				{
					var lastIndex = container.Controls.IndexOf(m_documentContainer.ActiveDocument);

					if (m_documentContainer.ActiveDocument.TabText == "+")
						_newTabControl.DockNextTo(container.Controls[lastIndex - 1]);
				}
			}
		}

		private void DocumentContainer_OnDockingFinished(object sender, EventArgs e)
		{
			MoveNewTabControlToEnd();
		}

		/// <summary>
		/// Saving happens after the handlers are removed and while the tabs are still present to be
		/// walked.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			_newTabControl.Parent.Click -= DocumentContainer_OnClick;
			_newTabControl.Enter -= NewTabControl_OnEnter;
			_newTabControl.Leave -= NewTabControl_OnLeave;
			m_documentContainer.DockingStarted -= DocumentContainer_OnDockingStarted;
			m_documentContainer.DockingFinished -= DocumentContainer_OnDockingFinished;
			base.OnClosed(e);

			var projectItem = ProjectItem;
			if (projectItem != null)
			{
				projectItem.DesignModeChanging -= DisignModeChanging;
			}

			SaveConfiguration(GetAlarmLog());
		}

		/// <summary>
		/// A click while "+" is the active document adds a new tab in front of it.
		/// </summary>
		private void DocumentContainer_OnClick(object sender, EventArgs e)
		{
			if (m_documentContainer.ActiveDocument == null)
			{
				return;
			}

			if (m_documentContainer.ActiveDocument.TabText == "+")
			{
				CreateNewTab();
			}
		}
		#endregion

		/// <summary>
		/// Unhooks the docking-manager events and clears the shared instance, so Instance builds a
		/// new form next time.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			if (m_sandDockManager != null)
			{
				m_sandDockManager.DockControlRemoved -= m_sandDockManager_DockControlRemoved;
				m_sandDockManager.ActiveTabbedDocumentChanged -= m_sandDockManager_ActiveTabbedDocumentChanged;
			}
			base.Dispose(disposing);
			instance = null;
		}

		#region Designer

		private IContainer components;

		/// <summary>
		/// The first alarm log window, hosted in m_tabbedDocument. LoadConfiguration restores it
		/// from section name+"0".
		/// </summary>
		private AlarmLogWindow m_window;
		private HelpProvider helpProvider1;
		private DocumentContainer m_documentContainer;
		/// <summary>
		/// The first tab, set not closable here. DockControlRemoved may repoint it to another tab.
		/// </summary>
		private TabbedDocument m_tabbedDocument;
		private SandDockManager m_sandDockManager;

		/// <summary>
		/// Designer layout: one horizontal split holding a single document container that contains
		/// the first tab.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window.EventsViewForm));
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_documentContainer = new TD.SandDock.DocumentContainer();
			this.m_tabbedDocument = new TD.SandDock.TabbedDocument();
			this.m_window = new Ralvatix.ObjectModel.AlarmService.AlarmLog.AlarmLogWindow();
			this.m_sandDockManager = new TD.SandDock.SandDockManager();
			this.m_documentContainer.SuspendLayout();
			this.m_tabbedDocument.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_documentContainer
			// 
			this.m_documentContainer.Controls.Add(this.m_tabbedDocument);
			this.m_documentContainer.LayoutSystem = new TD.SandDock.SplitLayoutSystem(1300, 400, System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
			new TD.SandDock.DocumentLayoutSystem(1300, 400, new TD.SandDock.DockControl[] {
								this.m_tabbedDocument}, this.m_tabbedDocument)});
			resources.ApplyResources(this.m_documentContainer, "m_documentContainer");
			this.m_documentContainer.Manager = this.m_sandDockManager;
			this.m_documentContainer.Name = "m_documentContainer";
			// 
			// m_tabbedDocument
			// 
			this.m_tabbedDocument.AllowClose = false;
			this.m_tabbedDocument.Controls.Add(this.m_window);
			this.m_tabbedDocument.FloatingSize = new System.Drawing.Size(800, 400);
			this.m_tabbedDocument.Guid = new System.Guid("23e4fa31-13fb-4ebb-b2bd-bf1d88407622");
			resources.ApplyResources(this.m_tabbedDocument, "m_tabbedDocument");
			this.m_tabbedDocument.Name = "m_tabbedDocument";
			// 
			// m_window
			// 
			this.m_window.AlarmManager = null;
			resources.ApplyResources(this.m_window, "m_window");
			this.m_window.Name = "m_window";
			// 
			// m_sandDockManager
			// 
			this.m_sandDockManager.DockSystemContainer = this;
			this.m_sandDockManager.OwnerForm = null;
			this.m_sandDockManager.DockControlRemoved += new TD.SandDock.DockControlEventHandler(this.m_sandDockManager_DockControlRemoved);
			this.m_sandDockManager.ActiveTabbedDocumentChanged += new System.EventHandler(this.m_sandDockManager_ActiveTabbedDocumentChanged);
			// 
			// EventsViewForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_documentContainer);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.Name = "EventsViewForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.m_documentContainer.ResumeLayout(false);
			this.m_tabbedDocument.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
