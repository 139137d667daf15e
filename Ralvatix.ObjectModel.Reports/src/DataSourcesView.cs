using System;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports.Design;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.Reports
{
	/// <summary>
	/// Window for DataSorcesEditor
	/// </summary>
	public class DataSourcesView : IDisposable
	{
		/// <summary>
		/// The constructor
		/// </summary>
		private DataSourcesView()
		{
			//Subscribes to events
			Shell.Instance.EditorManager.DocumentEditorChanged += OnDocumentEditorChanged;
			// The singleton subscribes once, when it is created; Dispose removes both handlers.
			Shell.Instance.EditorManager.EditorClosed += OnEditorClosed;
		}

		/// <summary>
		/// Shows the window.
		/// </summary>
		public void Show()
		{
			m_sourceEditor.Dock = System.Windows.Forms.DockStyle.Fill;

			// With CloseAction.HideOnly and DoNotDisposeControl, closing the window keeps
			// m_sourceEditor alive so it can be shown again. Only Dispose disposes it.
			WindowInfo windowInfo = new WindowInfo()
										{
											Id = new Guid("{2AD83E48-302D-43f8-B1F8-03978311F554}"),
											Control = m_sourceEditor,
											Cookie = Instance,
											CloseAction = CloseAction.HideOnly,
											DoNotDisposeControl = true,
											DockState = DockState.DockRight,
											WindowType = WindowType.Float,
											Icon = Resources.LR.GetIcon("DataSource.ico").ToBitmap(),
											Text = Strings.DataSources
										};

			m_window = Shell.Instance.CreateWnd(windowInfo);

			m_window.Show();

			// The window has to exist before this call. SetUIState returns early while m_window is
			// null, so the title and read-only state would not be set.
			SetupFromEditor(Shell.Instance.EditorManager.ActiveDocumentEditor);
		}

		/// <summary>
		/// Disposes the window
		/// </summary>
		public void Dispose()
		{
			if (m_sourceEditor != null)
			{
				m_sourceEditor.Dispose();
			}

			//Unsubscribes from events
			Shell.Instance.EditorManager.DocumentEditorChanged -= OnDocumentEditorChanged;
			Shell.Instance.EditorManager.EditorClosed -= OnEditorClosed;
		}


		/// <summary>
		/// Gets the data source editor.
		/// </summary>
		/// <value>The data source editor.</value>
		public ReportDataSourceEditor ReportDataSourceEditor
		{
			get { return m_sourceEditor; }
		}


		//Called after active editor has been changed (or editor activated)
		private void OnDocumentEditorChanged(object sender, EditorManagerEventArgs e)
		{
			SetupFromEditor(e.NewEditor);
		}


		// On modifyed presentation property
		private void Presentation_NameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			IShell shell = Shell.Instance;
			if (shell == null || shell.EditorManager == null || shell.EditorManager.ActiveDocumentEditor == null)
			{
				return;
			}

			ReportPresentationEditorControl reportControl = shell.EditorManager.ActiveDocumentEditor.Editor as ReportPresentationEditorControl;
			if (reportControl == null)
			{
				return;
			}
			SetUIState(reportControl);
		}


		//Called when aditor closed
		private void OnEditorClosed(object sender, EditorManagerEventArgs e)
		{
			if (e.OldEditor == null)
			{
				return;
			}

			ReportPresentationEditorControl reportControl = e.OldEditor.Editor as ReportPresentationEditorControl;

			if (reportControl == null)
			{
				return;
			}

			// Removes any pending-open handler added by SetupFromEditor, whether or not the
			// presentation ever opened.
			reportControl.PresentationOpened -= OnOpenedPresentation;

			// UnAdvise dereferences ReportPresentation and its Owner, so it is skipped while no
			// presentation is loaded.
			if (reportControl.ReportPresentation == null)
			{
				return;
			}

			UnAdvise( reportControl );
		}

		//Event handler for opened presentation event
		private void OnOpenedPresentation(object sender, EventArgs e)
		{
			this.ActivateReport((ReportPresentationEditorControl) sender);
		}

		//Sets the object data source editor.
		private void SetupFromEditor(IWnd editor)
		{
			ReportPresentationEditorControl p = editor != null ? editor.Editor as ReportPresentationEditorControl : null;

			if (p == null)
			{
				// With no report editor active, the editor shows nothing, becomes read-only and
				// keeps the plain title.
				m_sourceEditor.Provider = null;
				SetUIState(null);

				return;
			}

			if (p.ReportPresentation == null)
			{
				// The presentation is not loaded yet, so ActivateReport runs later from
				// OnOpenedPresentation.
				p.PresentationOpened += OnOpenedPresentation;
				return;
			}

			ActivateReport(p);
		}


		//Links to the report presentation
		private void ActivateReport(ReportPresentationEditorControl reportControl)
		{
			// Removing the handlers first means activating the same editor again does not
			// subscribe twice, so each event reaches a handler once.
			UnAdvise(reportControl);

			m_sourceEditor.Provider = (IDataSourcesAndParametersDescriptorsProvider) reportControl.ReportPresentation.Report.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider));

			Advise(reportControl);
			SetUIState(reportControl);
		}


		//Unsubscribes from presentation events
		private void UnAdvise(ReportPresentationEditorControl reportControl)
		{
			reportControl.ReportPresentation.NameChanged -= Presentation_NameChanged;
			reportControl.ReportPresentation.IsReadOnlyChanged -= ReadOnlyChanged;
			reportControl.ReportPresentation.Owner.IsDesignModeChanged -= ReadOnlyChanged;
		}

		//Subscribes to presentation events
		private void Advise(ReportPresentationEditorControl reportControl)
		{
			reportControl.ReportPresentation.NameChanged += Presentation_NameChanged;
			reportControl.ReportPresentation.IsReadOnlyChanged += ReadOnlyChanged;
			// The owner's design-mode change shares the read-only handler because design mode also
			// decides whether editing is allowed.
			reportControl.ReportPresentation.Owner.IsDesignModeChanged += ReadOnlyChanged;
		}


		/// <summary>
		/// Process event of editor read/only status changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ReadOnlyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// This acts on the active editor rather than the sender, so an event from any
			// presentation refreshes the one currently shown.
			IWnd editor = Shell.Instance.EditorManager.ActiveDocumentEditor;
			if (editor == null)
			{
				return;
			}

			ReportPresentationEditorControl reportControl = editor.Editor as ReportPresentationEditorControl;

			if (reportControl != null)
			{
				SetUIState(reportControl);
			}
		}

		//Adjusts window properties when editor activation/presentation changed
		private void SetUIState(ReportPresentationEditorControl reportControl)
		{
			if (m_window == null)
			{
				return;
			}
			// The editor is read-only unless a presentation is loaded. When one is loaded, it is
			// editable only if that presentation is not read-only and its owner is in design mode.
			bool isReadOnly = true;
			if (reportControl != null && reportControl.ReportPresentation != null)
			{
				m_window.Text = reportControl.ReportPresentation.Name + " - " + Strings.DataSources;
				isReadOnly = false;
			}
			else
			{
				m_window.Text = Strings.DataSources;
			}

			if (!isReadOnly)
			{
				// reportControl is non-null here because isReadOnly is false only after the check
				// above.
				isReadOnly = reportControl.ReportPresentation.IsReadOnly || !reportControl.ReportPresentation.Owner.IsDesignMode;
			}

			m_sourceEditor.IsReadOnly = isReadOnly;
		}



		//Singleton instance
		public static readonly DataSourcesView Instance = new DataSourcesView();

		//Window
		private Ralvatix.InterfaceProvider.Interfaces.IWnd m_window;

		//The editor
		private readonly ReportDataSourceEditor m_sourceEditor = new ReportDataSourceEditor();
	}
}
