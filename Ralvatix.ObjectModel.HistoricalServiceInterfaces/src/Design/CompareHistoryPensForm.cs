/*
 * Loads history from two sources with the same query settings, shows both series side by side and
 * reports whether they match. A click reads the settings once. It then runs the first source's
 * worker behind a modal wait dialog and displays its points, and only after that runs the second
 * worker the same way. The workers hand results back through the m_values and m_loadingTime
 * fields, which the UI thread reads after each dialog closes. Both workers share one completed
 * handler, which closes whichever dialog m_waitDialog currently holds, and a final comparison of
 * counts and per-index timestamps writes its verdict to the status strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
    /// <summary>
    /// The Form for shows values of two trends, formed by two history sources.
    /// </summary>
    public class CompareHistoryPensForm : Form
    {
        /// <summary>
        /// The m_load history helper1.
        /// </summary>
        private readonly ILoadHistoryHelper m_loadHistoryHelper1;

        /// <summary>
        /// The m_load history helper2.
        /// </summary>
        private readonly ILoadHistoryHelper m_loadHistoryHelper2;

        /// <summary>
        /// Points, loaded by first helper.
        /// </summary>
        private readonly List<AttributeValue> m_pointsList1 = new List<AttributeValue>();

        /// <summary>
        /// Points, loaded by second helper.
        /// </summary>
        private readonly List<AttributeValue> m_pointsList2 = new List<AttributeValue>();
        
        /// <summary>
        /// The Wait dialog for background work.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;

        /// <summary>
        /// Background worker for getting data from first history source.
        /// </summary>
        private readonly BackgroundWorker m_getHistoryBackgroundWorker1;

        /// <summary>
        /// Background worker for getting data from second history source.
        /// </summary>
        private readonly BackgroundWorker m_getHistoryBackgroundWorker2;

        /// <summary>
        /// Background worker for remove trend point.
        /// </summary>
        private readonly BackgroundWorker m_deletePointFromHistoryBackgroundWorker;

        /// <summary>
        /// Values, loaded by first helper.
        /// </summary>
        private AttributeValue[] m_values1;

        /// <summary>
        /// Values, loaded by second helper.
        /// </summary>
        private AttributeValue[] m_values2;

        /// <summary>
        /// The measured first time.
        /// </summary>
        private TimeSpan m_loadingTime1;

        /// <summary>
        /// The measured second time.
        /// </summary>
        private TimeSpan m_loadingTime2;

        /// <summary>
        /// The last result message.
        /// </summary>
        private string m_lastResultMessage = string.Empty;

        /// <summary>
        /// The flag whether a history point needs to be selected from the attributes list.
        /// </summary>
        private bool m_selectFromAttrubutesList;

        /// <summary>
        /// History settings.
        /// </summary>
        private GetDataSettings m_settings;

        /// <summary>
        /// HELP to this form.
        /// </summary>
        private const string HelpTopicID = "CompareHistory";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Button GetHistoryBtn;
        /// <summary>
        /// Supplies the query settings, receives the first series through UpdateData and receives
        /// the second series through UpdateSecondData.
        /// </summary>
        private GetDataControlEx m_getDataControl;
        private Button StopBtn;
        private Label label1;
        private Label m_bottomLabel;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel m_countlabel;
        private ToolStripStatusLabel m_pointsCountLabel;
        private ToolStripStatusLabel m_timeLoadLabel;
        private ToolStripStatusLabel m_loadingPointsTimeLabel;
        private Button m_HelpBtn;
        private ToolStripStatusLabel m_resultMessageLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareHistoryPensForm"/> class.
        /// </summary>
        /// <param name="loadHistoryHelper1">
        /// The load history helper 1.
        /// </param>
        /// <param name="loadHistoryHelper2">
        /// The load history helper 2.
        /// </param>
        public CompareHistoryPensForm(ILoadHistoryHelper loadHistoryHelper1, ILoadHistoryHelper loadHistoryHelper2)
        {
            // Both helpers are required, because the window title and every load dereference them.
            Constraints.CheckNotNull(loadHistoryHelper1, "loadHistoryHelper1");
            Constraints.CheckNotNull(loadHistoryHelper2, "loadHistoryHelper2");

            m_loadHistoryHelper1 = loadHistoryHelper1;
            m_loadHistoryHelper2 = loadHistoryHelper2;

            // Must run before the label assignments below, since it creates those controls.
            InitializeComponent();

            // The title combines the full names of both sources in the resource-defined format.
            Text = string.Format(Resources.Strings.CompareHistory, m_loadHistoryHelper1.GetSourceFullName(), m_loadHistoryHelper2.GetSourceFullName());

            m_pointsCountLabel.Text = string.Empty;
            m_loadingTime1 = TimeSpan.Zero;
            m_loadingTime2 = TimeSpan.Zero;

            // Each source gets its own DoWork handler, but both share one completed handler that
            // only closes the current wait dialog. The results travel through fields rather than
            // through e.Result.
            m_getHistoryBackgroundWorker1 = new BackgroundWorker();
            m_getHistoryBackgroundWorker1.DoWork += OnGetHistoryBackgroundWorkerDoWork;
            m_getHistoryBackgroundWorker1.RunWorkerCompleted += OnGetHistoryBackgroundWorkerRunWorkerCompleted;

            m_getHistoryBackgroundWorker2 = new BackgroundWorker();
            m_getHistoryBackgroundWorker2.DoWork += OnGetHistorySecondStorageBackgroundWorkerDoWork;
            m_getHistoryBackgroundWorker2.RunWorkerCompleted += OnGetHistoryBackgroundWorkerRunWorkerCompleted;

            m_resultMessageLabel.Text = string.Empty;
        }

        /// <summary>
        /// The get history button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Event Args.
        /// </param>
        private void GetHistoryBtn_Click(object sender, EventArgs e)
        {
            ClearStatusBar();            
            // Settings are read once here on the UI thread and shared by both workers, so both
            // sources are queried with the same range, count and bounds.
            m_settings = m_getDataControl.GetSettings();

            // RunWorkerAsync starts before ShowDialog, yet the completed event is posted back to
            // the UI thread and handled by the dialog's message loop, so Close does not run before
            // the dialog is shown. ShowDialog blocks until then, so m_values1 is ready by the next
            // statement. The using disposes the dialog, and m_waitDialog is reassigned for the
            // second phase.
            using (m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                m_waitDialog.WaitDescription = string.Format(Resources.Strings.WaitGetHistoryFromHistorySource, m_loadHistoryHelper1.GetSourceFullName());
                m_getHistoryBackgroundWorker1.RunWorkerAsync();
                m_waitDialog.ShowDialog();
            }

            m_pointsCountLabel.Text = string.Empty;
            // ShowResults appends to this list, so it is emptied first to keep points from the
            // previous click from piling up.
            m_pointsList1.Clear();

            // A failed load (null) and an empty result both go to ShowResults(null), which clears
            // the first series and leaves the count and time labels empty.
            if (m_values1 != null && m_values1.Length > 0)
            {
                ShowResults(m_values1);
            }
            else
            {
                ShowResults(null);
            }

            // Clears the second series before its reload, so the control does not keep the
            // previous click's second data next to the new first series.
            m_getDataControl.UpdateSecondData(new List<AttributeValue>());

            using (m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                m_waitDialog.WaitDescription = string.Format(Resources.Strings.WaitGetHistoryFromHistorySource, m_loadHistoryHelper2.GetSourceFullName());
                // Starts only after the first dialog has closed, so the two sources are never
                // queried at the same time.
                m_getHistoryBackgroundWorker2.RunWorkerAsync();
                m_waitDialog.ShowDialog();
            }

            m_pointsList2.Clear();

            if (m_values2 != null && m_values2.Length > 0)
            {
                ShowResultsBySecondPen(m_values2);
            }
            else
            {
                ShowResultsBySecondPen(null);
            }

            // Runs after both phases and works on the values arrays rather than on the display
            // lists.
            ValuesCompare();
        }

        /// <summary>
        /// The get history background worker run worker completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Event Args.
        /// </param>
        private void OnGetHistoryBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Shared by both workers. Because the phases run one after another, m_waitDialog is
            // always the dialog of the phase that just finished.
            m_waitDialog.Close();
        }

        /// <summary>
        /// The get history background worker work for first history source.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnGetHistoryBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            const string DefaultItemName = "Value";

            // Applies the host's configured language to this worker thread before any work is
            // done.
            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                // When no settings were read, this empty array is what gets stored, and the click
                // handler then shows an empty first series.
                var values = new AttributeValue[0];
                m_loadingTime1 = TimeSpan.Zero;

                if (m_settings != null)
                {
                    var attributeName = DefaultItemName;

                    // The attribute name is "Value" unless the flag selects the name held in the
                    // settings.
                    if (m_selectFromAttrubutesList)
                    {
                        attributeName = m_settings.LoadAttributeName;
                    }

                    // The limit is built with unspecified kind, and ToLocalTime treats such a
                    // value as UTC, so the limit shifts by the local offset; at UTC+3, for
                    // example, it becomes 03:00 on 1 January 1754. Any earlier start is replaced
                    // with DateTime.MinValue.
                    var minLimit = new DateTime(1754, 1, 1, 0, 0, 0);
                    minLimit = minLimit.ToLocalTime();
                    var startTime = m_settings.StartDateTime;

                    if (startTime < minLimit)
                    {
                        startTime = DateTime.MinValue;
                    }

                    // The flag maps inversely to the helper's boolean argument: true passes false
                    // and false passes true. All other arguments are the same in both branches.
                    if (m_settings.SyncAsyncQuery)
                    {
                        m_loadingTime1 = m_loadHistoryHelper1.LoadHistory(
                            startTime,
                            m_settings.EndDateTime,
                            m_settings.PointsCount,
                            m_settings.IncludeBounds,
                            out values,
                            false,
                            attributeName);
                    }
                    else
                    {
                        m_loadingTime1 = m_loadHistoryHelper1.LoadHistory(
                            startTime,
                            m_settings.EndDateTime,
                            m_settings.PointsCount,
                            m_settings.IncludeBounds,
                            out values,
                            true,
                            attributeName);
                    }
                }

                // Written on the worker thread; the UI thread reads it only after the wait dialog
                // has closed.
                m_values1 = values;
            }
            catch (Exception exc)
            {
                // Null marks a failed load. The exception is traced and not rethrown, so the
                // worker completes normally and the wait dialog still closes.
                m_values1 = null;
                HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exc);
            }
        }

        /// <summary>
        /// The get history background worker work for second history source.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnGetHistorySecondStorageBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Repeats the first worker's steps but uses the second helper and writes m_values2 and
            // m_loadingTime2, so a change to one worker needs the same change in the other.
            const string DefaultItemName = "Value";

            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                var values = new AttributeValue[0];
                m_loadingTime2 = TimeSpan.Zero;

                if (m_settings != null)
                {
                    var attributeName = DefaultItemName;

                    if (m_selectFromAttrubutesList)
                    {
                        attributeName = m_settings.LoadAttributeName;
                    }

                    var minLimit = new DateTime(1754, 1, 1, 0, 0, 0);
                    minLimit = minLimit.ToLocalTime();
                    var startTime = m_settings.StartDateTime;

                    if (startTime < minLimit)
                    {
                        startTime = DateTime.MinValue;
                    }

                    if (m_settings.SyncAsyncQuery)
                    {
                        m_loadingTime2 = m_loadHistoryHelper2.LoadHistory(
                            startTime,
                            m_settings.EndDateTime,
                            m_settings.PointsCount,
                            m_settings.IncludeBounds,
                            out values,
                            false,
                            attributeName);
                    }
                    else
                    {
                        m_loadingTime2 = m_loadHistoryHelper2.LoadHistory(
                            startTime,
                            m_settings.EndDateTime,
                            m_settings.PointsCount,
                            m_settings.IncludeBounds,
                            out values,
                            true,
                            attributeName);
                    }
                }

                m_values2 = values;
            }
            catch (Exception exc)
            {
                // As in the first worker, null marks failure, and ShowResultsBySecondPen then
                // clears the second series.
                m_values2 = null;
                HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exc);
            }
        }

        /// <summary>
        /// The show results of loaded history.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        private void ShowResults(AttributeValue[] values)
        {
            // Null clears the first series and returns before any label is touched.
            if (values == null)
            {
                m_getDataControl.UpdateData(new List<AttributeValue>());
                return;
            }

            if (values.Length > 0)
            {
                foreach (var value in values)
                {
                    m_pointsList1.Add(value);
                }
            }

            // Passes this list object itself, and the next click clears and refills that same
            // object.
            m_getDataControl.UpdateData(m_pointsList1);
            m_pointsCountLabel.Text = m_pointsList1.Count.ToString();
            // Shows hours, minutes, seconds and hundredths; dividing milliseconds by 10 drops the
            // last digit, so 1 min 2.345 s shows as 00:01:02.34. Hours is the 0–23 component, so
            // whole days are not shown.
            m_loadingPointsTimeLabel.Text = string.Format(
                "{0:00}:{1:00}:{2:00}.{3:00}",
                m_loadingTime1.Hours,
                m_loadingTime1.Minutes,
                m_loadingTime1.Seconds,
                m_loadingTime1.Milliseconds / 10);
        }

        /// <summary>
        /// The show results of loaded history by second source.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        private void ShowResultsBySecondPen(AttributeValue[] values)
        {
            // Null clears only the second series, and the labels keep the count and time shown for
            // the first source.
            if (values == null)
            {
                m_getDataControl.UpdateSecondData(new List<AttributeValue>());
                return;
            }

            if (values.Length > 0)
            {
                foreach (var value in values)
                {
                    m_pointsList2.Add(value);
                }
            }

            m_getDataControl.UpdateSecondData(m_pointsList2);

            // Replaces the single count written by ShowResults with both counts; m_pointsList1
            // still holds the first phase's points at this point.
            m_pointsCountLabel.Text = string.Format(Resources.Strings.PointsTwoPensCount, m_pointsList1.Count, m_pointsList2.Count);

            // Both durations use the same hundredths format as ShowResults and are then combined
            // into one resource-formatted label.
            var currentTime1 = string.Format(
                "{0:00}:{1:00}:{2:00}.{3:00}",
                m_loadingTime1.Hours,
                m_loadingTime1.Minutes,
                m_loadingTime1.Seconds,
                m_loadingTime1.Milliseconds / 10);
            var currentTime2 = string.Format(
                "{0:00}:{1:00}:{2:00}.{3:00}",
                m_loadingTime2.Hours,
                m_loadingTime2.Minutes,
                m_loadingTime2.Seconds,
                m_loadingTime2.Milliseconds / 10);

            m_loadingPointsTimeLabel.Text = string.Format(
                Resources.Strings.HistoryLoadingTwoPensTime,
                currentTime1,
                currentTime2);
        }

        /// <summary>
        /// The compare values of history.
        /// </summary>
        private void ValuesCompare()
        {
            // Reset on every run so an earlier verdict does not carry over.
            m_lastResultMessage = string.Empty;

            // The label is written only when both loads returned points; otherwise it stays empty
            // from ClearStatusBar.
            if (m_values2 != null && m_values2.Length > 0 && m_values1 != null && m_values1.Length > 0)
            {
                // Arrays of different lengths are reported as different without comparing any
                // points.
                if (m_values1.Length == m_values2.Length)
                {
                    var counter = 0;

                    for (var i = 0; i < m_values1.Length; i++)
                    {
                        // Only LastChangingTime is compared, pairwise by index, and the point
                        // values themselves are not. For example, if two three-point arrays have
                        // equal timestamps at indexes 0 and 2 only, counter ends at 2, not 3, so
                        // the data are reported as different.
                        if (m_values1[i].LastChangingTime.Equals(m_values2[i].LastChangingTime))
                        {
                            counter++;
                        }
                    }

                    if (counter == m_values1.Length)
                    {
                        m_lastResultMessage = Resources.Strings.HistoryDataIdentical;
                    }
                    else
                    {
                        m_lastResultMessage = Resources.Strings.HistoryDataDifferent;
                    }
                }
                else
                {
                    m_lastResultMessage = Resources.Strings.HistoryDataDifferent;
                }

                m_resultMessageLabel.Text = m_lastResultMessage;
            }
        }

        /// <summary>
        /// Clear Status Bar.
        /// </summary>
        private void ClearStatusBar()
        {
            // Called at the start of each click so that labels from the previous run do not mix
            // with the new results.
            m_pointsCountLabel.Text = string.Empty;
            m_loadingPointsTimeLabel.Text = string.Empty;
            m_resultMessageLabel.Text = string.Empty;
        }

        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        public sealed override string Text
        {
            // Because this override is sealed it cannot be overridden further, so the assignment
            // in the constructor always reaches the base Form.Text.
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// The help button is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Event Args.
        /// </param>
        private void m_HelpBtn_Click(object sender, EventArgs e)
        {
            // Opens the help topic named by HelpTopicID for this form.
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal; the base call then
            // releases the form and its child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CompareHistoryPensForm));
            GetHistoryBtn = new Button();
            StopBtn = new Button();
            label1 = new Label();
            m_bottomLabel = new Label();
            statusStrip1 = new StatusStrip();
            m_countlabel = new ToolStripStatusLabel();
            m_pointsCountLabel = new ToolStripStatusLabel();
            m_timeLoadLabel = new ToolStripStatusLabel();
            m_loadingPointsTimeLabel = new ToolStripStatusLabel();
            m_resultMessageLabel = new ToolStripStatusLabel();
            m_HelpBtn = new Button();
            m_getDataControl = new GetDataControlEx();
            statusStrip1.SuspendLayout();
            SuspendLayout();

            // GetHistoryBtn
            resources.ApplyResources(GetHistoryBtn, "GetHistoryBtn");
            GetHistoryBtn.Name = "GetHistoryBtn";
            GetHistoryBtn.UseVisualStyleBackColor = true;
            GetHistoryBtn.Click += GetHistoryBtn_Click;

            // StopBtn
            resources.ApplyResources(StopBtn, "StopBtn");
            StopBtn.Name = "StopBtn";
            StopBtn.DialogResult = DialogResult.Cancel;
            StopBtn.UseVisualStyleBackColor = true;

            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";

            // m_bottomLabel
            resources.ApplyResources(m_bottomLabel, "m_bottomLabel");
            m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
            m_bottomLabel.Name = "m_bottomLabel";

            // statusStrip1
            resources.ApplyResources(statusStrip1, "statusStrip1");
            statusStrip1.Items.AddRange(new ToolStripItem[]
            {
                m_countlabel,
                m_pointsCountLabel,
                m_timeLoadLabel,
                m_loadingPointsTimeLabel,
                m_resultMessageLabel
            });
            statusStrip1.Name = "statusStrip1";

            // m_countlabel
            resources.ApplyResources(m_countlabel, "m_countlabel");
            m_countlabel.Name = "m_countlabel";

            // m_pointsCountLabel
            resources.ApplyResources(m_pointsCountLabel, "m_pointsCountLabel");
            m_pointsCountLabel.Name = "m_pointsCountLabel";

            // m_timeLoadLabel
            resources.ApplyResources(m_timeLoadLabel, "m_timeLoadLabel");
            m_timeLoadLabel.Name = "m_timeLoadLabel";

            // m_loadingPointsTimeLabel
            resources.ApplyResources(m_loadingPointsTimeLabel, "m_loadingPointsTimeLabel");
            m_loadingPointsTimeLabel.Name = "m_loadingPointsTimeLabel";

            // m_resultMessageLabel
            resources.ApplyResources(m_resultMessageLabel, "m_resultMessageLabel");
            m_resultMessageLabel.Name = "m_resultMessageLabel";

            // m_HelpBtn
            resources.ApplyResources(m_HelpBtn, "m_HelpBtn");
            m_HelpBtn.Name = "m_HelpBtn";
            m_HelpBtn.UseVisualStyleBackColor = true;
            m_HelpBtn.Click += m_HelpBtn_Click;

            // m_getDataControl
            resources.ApplyResources(m_getDataControl, "m_getDataControl");
            m_getDataControl.Name = "m_getDataControl";

            // CompareHistoryPensForm
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_HelpBtn);
            Controls.Add(statusStrip1);
            Controls.Add(m_bottomLabel);
            Controls.Add(label1);
            Controls.Add(StopBtn);
            Controls.Add(m_getDataControl);
            Controls.Add(GetHistoryBtn);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CompareHistoryPensForm";
            ShowInTaskbar = false;
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
