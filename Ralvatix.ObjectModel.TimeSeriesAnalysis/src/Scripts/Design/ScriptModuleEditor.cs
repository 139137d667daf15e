/*
 * Property grid editor that opens a shell window for editing a trend pen's update script. It
 * stores the pen and the open window in fields. EditValue sets the pen before EditScript builds
 * the view. While the window is open, the editor subscribes to events along the ownership chain
 * pen, trend, settings group, chart and presentation: these keep the window title and read-only
 * state current and close the window when an owner is deleted or unregistered. On Closing it asks
 * whether unsaved changes should be kept. On Closed it releases the view and removes the same
 * handlers again.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Scripts.Design
{
	[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "Ralvatix.Thunder.Scripts.Design")]
	internal sealed class ScriptModuleEditor : UITypeEditor
	{
		#region Fields (2)

		private IWnd m_editorWindow;
		private PenTrend m_penTrend;

		#endregion Fields 

		#region Methods (10)

		// Public Methods (4) 

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			// Returns the value unchanged when the grid context yields no pen owner.
			var penTrend = (PenTrend)TypeDescriptorContextHelpers.GetPropertyOwner(context);
			if (penTrend == null)
				return value;

			EditValue(penTrend);
			
			// The value is always returned as received; edits reach the pen through the view's
			// Save, not through this return.
			return value;
		}

		public void EditValue(PenTrend penTrend)
		{
			// A window that is still open is asked to close first. If the field is still set
			// afterwards, no second editor is opened.
			if (m_editorWindow != null)
				m_editorWindow.Close(true);
			if (m_editorWindow != null)
				return;

			m_penTrend = penTrend;
			EditScript();
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		// Private Methods (6) 

		private void EditScript()
		{
			// Outside design mode no window is created, so nothing is subscribed.
			Trend owner = m_penTrend.Owner;
			// The chart is reached through trend, settings group and chart owner. If any link is
			// missing the chart is null and the editor still opens.
			AnalyticChart chart = owner != null && owner.Owner != null ? owner.Owner.Owner : null;
			if (chart != null && !chart.DesignMode)
				return;

			// Subscribe to close appropriate notifications thunder script 
			IReadOnlyState editScriptAvailabilityState = m_penTrend;

			// Each handler added here has a matching removal in OnEditorWindowClosed, so the two
			// lists must be changed together.
			m_penTrend.PropertyChanged += OnPropertyChanged;
			m_penTrend.IsReadOnlyChanged += OnReadOnlyChanged;

			Trend trend = m_penTrend.Owner;
			if (trend != null)
			{
				trend.Pens.CollectionChanged += OnPensCollectionChanged;
				trend.Deleted += OnOwnerDeleted;
				trend.PropertyChanged += OnPropertyChanged;
				trend.IsReadOnlyChanged += OnReadOnlyChanged;

				// The state is overwritten by each owner found, so the read-only state of the
				// outermost owner reached sets the editor's starting state.
				editScriptAvailabilityState = trend;
				SettingsGroup settingsGroup = trend.Owner;

				if (settingsGroup != null)
				{
					settingsGroup.Deleted += OnOwnerDeleted;
					settingsGroup.IsReadOnlyChanged += OnReadOnlyChanged;

					editScriptAvailabilityState = settingsGroup;
					AnalyticChart analyticChart = settingsGroup.Owner;

					if (analyticChart != null)
					{
						var chartPresentation = analyticChart.Owner;

						if (chartPresentation != null)
						{
							// Unregistering the presentation is handled like a deletion and closes
							// the window.
							chartPresentation.Unregistered += OnOwnerDeleted;
							chartPresentation.NameChanged += OnPresentationNameChanged;
							chartPresentation.IsReadOnlyChanged += OnReadOnlyChanged;

							editScriptAvailabilityState = chartPresentation;
						}
					}
				}
			}

            var editorView = new TrendPenScriptTextEditorView(m_penTrend, GetFullName());
			editorView.EditorControl.SetReadOnlyState(editScriptAvailabilityState);

			// The trend's script module is the window cookie, so CreateWindow first closes any
			// shell window already opened for that module.
			m_editorWindow = CreateWindow(m_penTrend.Owner.ScriptModule, editorView.EditorControl, editorView);
		    m_editorWindow.Icon = LR.GetIcon("script.ico").ToBitmap();
			// Commands are routed to the view until OnEditorWindowClosed calls UnAdvise.
			m_editorWindow.CommandSender.Advise(editorView);

			m_editorWindow.Closing += OnEditorWindowClosing;
			m_editorWindow.Closed += OnEditorWindowClosed;

			m_editorWindow.Show();
		}

		/// <summary>
		/// Applies the read-only state of whichever object raised the event, so after startup the
		/// most recently changed owner decides, not the outermost one.
		/// </summary>
		private void OnReadOnlyChanged(object sender, PropertyChangedEventArgs e)
		{
			var state = sender as IReadOnlyState;
			if (state != null && m_editorWindow != null)
			{
				((TrendPenScriptTextEditorView)m_editorWindow.Editor).EditorControl.SetReadOnlyState(state);
			}
		}

		private void OnPresentationNameChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateWindowTitle();
		}

		/// <summary>
		/// Only Name changes refresh the title; other property changes are ignored.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Name")
				UpdateWindowTitle();
		}

		private void OnOwnerDeleted(object sender, System.EventArgs e)
		{
			if (m_editorWindow == null)
				return;

			m_editorWindow.Close(true);
		}

		private void OnPensCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Only the removal of this exact pen closes the window; other pen changes are ignored.
			if (e.Action == CollectionChangeAction.Remove && e.Element == m_penTrend && m_editorWindow != null)
				m_editorWindow.Close(true);
		}

		private void OnEditorWindowClosed(object sender, System.EventArgs e)
		{
			if (m_editorWindow == null)
				return;

			// The view is disposed and the field cleared only when the window's editor is this
			// view type.
			var last_window = m_editorWindow.Editor as TrendPenScriptTextEditorView;
			if (last_window != null)
			{
				m_editorWindow.CommandSender.UnAdvise(last_window);
                last_window.Dispose();
				m_editorWindow = null;
			}

			// Unsubscribe from notifications
			m_penTrend.PropertyChanged -= OnPropertyChanged;
			m_penTrend.IsReadOnlyChanged -= OnReadOnlyChanged;

			Trend trend = m_penTrend.Owner;

			if (trend != null)
			{
				trend.Pens.CollectionChanged -= OnPensCollectionChanged;
				trend.Deleted -= OnOwnerDeleted;
				trend.PropertyChanged -= OnPropertyChanged;
				trend.IsReadOnlyChanged -= OnReadOnlyChanged;

				SettingsGroup settingsGroup = trend.Owner;

				if (settingsGroup != null)
				{
					settingsGroup.Deleted -= OnOwnerDeleted;
					settingsGroup.IsReadOnlyChanged -= OnReadOnlyChanged;

					AnalyticChart analyticChart = settingsGroup.Owner;

					// Presentation handlers are removed only when the chart is present, as in
					// EditScript.
					var chartPresentation = analyticChart != null ? analyticChart.Owner : null;

					if (chartPresentation != null)
					{
						chartPresentation.Unregistered -= OnOwnerDeleted;
						chartPresentation.NameChanged -= OnPresentationNameChanged;
						chartPresentation.IsReadOnlyChanged -= OnReadOnlyChanged;
					}
				}
			} 
		}
		
		private void OnEditorWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_editorWindow == null)
				return;

			// When the editor is dirty, Yes saves and then lets the window close, No closes it
			// without saving, and Cancel keeps it open.
			var isDirty = ((TrendPenScriptTextEditorView)m_editorWindow.Editor).IsDirty;

			if (isDirty)
			{
				DialogResult result = MessageBox.Show(
					StringUtilities.Format(Strings.QuestionToSave, m_editorWindow.Text),
					HostConfiguration.Instance.Name,
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);

				if (result == DialogResult.Yes)
				{
					var editorWindow = m_editorWindow.Editor as TrendPenScriptTextEditorView;
					editorWindow.Save();
				}

				if (result == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// Wraps the control and editor with the cookie that identifies the window in the shell.
		/// Any window already registered under the same cookie is closed before the new one is
		/// created.
		/// </summary>
		private static IWnd CreateWindow(object cookie, System.Windows.Forms.Control control, IEditor editor)
		{						  
			var windowInfo = new WindowInfo
			{
				Control = control,
				Cookie = cookie,
				Editor = editor
			};

			IWnd oldWnd = Shell.Instance.GetWnd(windowInfo.Cookie);
			if (oldWnd != null)
				oldWnd.Close(true);

			return Shell.Instance.CreateWnd(windowInfo);
		}

		/// <summary>
		/// Builds a dotted name from the outermost owner inward, dropping the outer parts that are
		/// missing. For example, pen "P1", trend "T1", group "G1" and presentation "Pres" give
		/// "Pres.G1.T1.P1", and with no group the result is "T1.P1".
		/// </summary>
		private string GetFullName()
		{
			Trend trend = m_penTrend.Owner;
			if (trend == null)
				return m_penTrend.Name;

			SettingsGroup settingsGroup = trend.Owner;
			if (settingsGroup == null)
				return string.Format("{1}.{0}", m_penTrend.Name, trend.Name);

			var chartPresentation = settingsGroup.Owner != null ? settingsGroup.Owner.Owner : null;
			if (chartPresentation == null)
				return string.Format("{2}.{1}.{0}", m_penTrend.Name, trend.Name, settingsGroup.Name);

			return string.Format("{3}.{2}.{1}.{0}", m_penTrend.Name, trend.Name, settingsGroup.Name, chartPresentation.FullName);
		}

		/// <summary>
		/// Does nothing when no window is open.
		/// </summary>
		private void UpdateWindowTitle()
		{
			if (m_editorWindow != null)
				m_editorWindow.Text = GetFullName();
		}

		#endregion Methods 
	}
}
