/*
 * View controller for analytic chart presentations. It supplies their icons, adds a "pen binding
 * sources" task verb, and opens the chart editor in a host window. When that window closes, it
 * asks the user whether to save unsaved chart changes. The base class drives the lifecycle:
 * InitializePrototype registers the verb, and IsVerbEnabledImpl and DoVerbImpl route it.
 * DoEditVerb creates or reuses the window, and OnClosing and OnWindowClosed handle saving and
 * disposing the editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.ViewControllers
{
	public sealed class AnaliticalChartPresentationViewController : PresentationViewController
	{
        /// <summary>
        /// The model item is expected to be an AnaliticalChartPresentation; any other type throws
        /// InvalidCastException.
        /// </summary>
        private AnaliticalChartPresentation ChartPresentation
        {
            get { return (AnaliticalChartPresentation)ModelItem; }
        }

        protected override System.Drawing.Icon NormalIcon
        {
            get { return LR.GetIcon("EnergyChart.ico"); }
        }

        protected override System.Drawing.Icon LibraryPartIcon
        {
            get { return LR.GetIcon("EnergyChartLinked.ico"); }
        }

        protected override System.Drawing.Icon ProtectedLibraryPartIcon
        {
            get { return LR.GetIcon("EnergyChartLinkedProtected.ico"); }
        }

        protected override System.Drawing.Icon ProtectedPresentationIcon
        {
            get { return LR.GetIcon("EnergyChartProtected.ico"); }
        }

        /// <summary>
        /// The fixed identifier links the verb added in InitializePrototype to the checks in
        /// IsVerbEnabledImpl and DoVerbImpl.
        /// </summary>
        static readonly Guid EDIT_PENBINDINGS_VERB_ID = new Guid("234A27FA-C3B0-4222-9FAE-756679943DE1");

        protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id == EDIT_PENBINDINGS_VERB_ID)
			{
				// Pen bindings can be edited only when the presentation is not read-only; all
				// other verbs are left to the base class.
				return !this.IsModelItemReadOnly;
			}
			else
			{
				return base.IsVerbEnabledImpl(verb);
			}
		}
		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EDIT_PENBINDINGS_VERB_ID)
			{
				this.EditPenBindings();
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}

        protected override void InitializePrototype()
        {
            base.InitializePrototype();

            //Tasks commands verbs
            this.OriginalTasksCommandVerbs.Add(new Verb(EDIT_PENBINDINGS_VERB_ID, Strings.PenBindingSources, Strings.PenBindingSources, null));
        }

        protected override void DoEditVerb()
        {
            // An existing window for this presentation is reused; a new one is built only when
            // none is open.
            IWnd wnd = Shell.Instance.GetWnd(ModelItem);
            if (wnd == null)
            {
                // The control starts at the chart's stored width and height, or at 800x600 when
                // the presentation has no chart.
                AnaliticalChartPresentationControl control = new AnaliticalChartPresentationControl((ChartPresentation.Chart != null) ? new Size(ChartPresentation.Chart.Width, ChartPresentation.Chart.Height) : new Size(800, 600)) { Dock = System.Windows.Forms.DockStyle.Fill };
                wnd = this.CreateWindow(ModelItem, control, control);
                wnd.Icon = NormalIcon.ToBitmap();
                // The control is initialized with its window before the presentation is opened in
                // it.
                control.Initialize(wnd);
                control.OpenPresentation(ChartPresentation);
            }



            wnd.Show();
        }

        protected override void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Project project = Project.Instance;

            // Prompts only for a real project that is not being disposed, when the chart has
            // unsaved changes and the close was not forced. Otherwise the window closes without
            // asking.
            if (project != null && !project.IsImitation && (ChartPresentation.IsChartDirty && !project.Disposing) && !((IWnd)sender).IsForce)
            {
                DialogResult dialogResult = MessageBox.Show(Strings.SaveAnalyticPresentation, Strings.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                try
                {
                    switch (dialogResult)
                    {
                        case DialogResult.Yes:
                            ChartPresentation.Save();
                            break;

                        case DialogResult.No:
                            ChartPresentation.ResetChanges();
                            break;

                        case DialogResult.Cancel:
                            // Cancel keeps the window open. A failed save or reset is logged and
                            // reported, and the window stays open.
                            e.Cancel = true;
                            break;
                    }
                }
                catch (Exception exception)
                {
                    Log.TraceError(TimeSeriesAnalysisLog.Trace, exception, null);
                    e.Cancel = true;
                    MessageBox.Show(exception.Message, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                }
            }
        }

        protected override void OnWindowClosed()
        {
            // The editor is disposed and Window cleared only when the editor implements
            // IDisposable.
            IDisposable disposableEditor = Window.Editor as IDisposable;
            if (disposableEditor != null)
            {
                disposableEditor.Dispose();
                Window = null;
            }
            base.OnWindowClosed();
        }

		private void EditPenBindings()
        {
            PenBindingsPresentationControl.Show(ChartPresentation);
		}
	}
}
