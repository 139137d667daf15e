/*
 * Modal dialog that runs a database connection test on a BackgroundWorker and shows a progress bar
 * while it waits. It closes with Yes on success or No on failure. The test is either the
 * provider's TestConnection on the stored connection string, or a caller-supplied delegate passed
 * in as the worker argument. When the provider reports a positive connection timeout, a one-second
 * timer fills the bar toward it; otherwise the bar runs as a marquee. The worker stores the
 * outcome in _result through Interlocked, and the completion handler reads it to set DialogResult.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using DataBase.Tools;

namespace DataBase.Tools.Forms
{
    public class ConnectionTest : Form
    {
        public delegate Boolean TestConnectionFunction();

        readonly String _connectionString;
        readonly String _dataProvider;
        /// <summary>
        /// The value is 1 for success and 0 otherwise. It is written on the worker thread and read
        /// in the completion handler.
        /// </summary>
        Int32 _result;

        Boolean _isHaveTimeOutPeriod;

        private IContainer components;
        private ProgressBar progressBar;
        private BackgroundWorker backgroundWorker;
        private System.Windows.Forms.Timer progressTimer;

        #region Public Methods
        public ConnectionTest(String connectionString, String dataProvider)
        {
            if (String.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }
            if (String.IsNullOrEmpty(dataProvider))
            {
                throw new ArgumentNullException("dataProvider");
            }
            if (!DMSFactories.IsSupported(dataProvider))
            {
                throw new NotSupportedException(dataProvider);
            }

            InitializeComponent();

            _connectionString = connectionString;
            _dataProvider = dataProvider;

            // A timeout of 15 sets the bar maximum to 15, which the 1000 ms timer fills in about
            // 15 ticks.
            Int32 TimeOut = DMSFactories.GetFactory(dataProvider)
                .CreateDMSTools().GetConnectionTimeout(connectionString);

            if (TimeOut > 0)
            {
                _isHaveTimeOutPeriod = true;
                progressBar.Maximum = TimeOut;
            }
            else
            {
                _isHaveTimeOutPeriod = false;
                progressBar.Style = ProgressBarStyle.Marquee;
            }
        }

        /// <summary>
        /// With no connection string there is no timeout to read, so the bar is set to marquee.
        /// </summary>
        public ConnectionTest()
        {
            InitializeComponent();

            _isHaveTimeOutPeriod = false;
            progressBar.Style = ProgressBarStyle.Marquee;
        }

        public DialogResult StartTestConnection()
        {
            if (_isHaveTimeOutPeriod)
            {
                progressTimer.Enabled = true;
            }
            // The worker starts before ShowDialog, which blocks until the completion handler sets
            // DialogResult.
            backgroundWorker.RunWorkerAsync();
            return ShowDialog();
        }

        public DialogResult StartTestConnection(IWin32Window owner)
        {
            if (_isHaveTimeOutPeriod)
            {
                progressTimer.Enabled = true;
            }
            backgroundWorker.RunWorkerAsync();
            return ShowDialog(owner);
        }

        public DialogResult StartTestConnection(IWin32Window owner, TestConnectionFunction testFunction)
        {
            // A custom test has no known timeout, so the timer is never enabled. The bar switches
            // to marquee even if the constructor had set a maximum.
            _isHaveTimeOutPeriod = false;
            progressBar.Style = ProgressBarStyle.Marquee;

            backgroundWorker.RunWorkerAsync(testFunction);
            return ShowDialog(owner);
        }
        #endregion

        #region Events

        private void progressTimer_Tick(object sender, EventArgs e)
        {
            // Stops at Maximum, so a test that outlasts the timeout leaves the bar full instead of
            // pushing Value out of range.
            if (progressBar.Value < progressBar.Maximum)
            {
                progressBar.Value += 1;
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Boolean result = false;
            TestConnectionFunction testFunction = null;
            if (e.Argument != null)
            {
                // The as cast yields null for any other argument type, which falls through to the
                // provider test.
                testFunction = e.Argument as TestConnectionFunction;
            }

            if (testFunction != null)
            {
                try
                {
                    result = testFunction();
                }
                catch
                {
                    // An exception from the delegate counts as failure. An exception from the
                    // provider test instead skips the store below, so _result stays 0 and the
                    // dialog reports No.
                    result = false;
                }
            }
            else
            {
                result = DMSFactories.GetFactory(_dataProvider)
                    .CreateDMSTools().TestConnection(_connectionString);
            }
            Interlocked.Exchange(ref _result, result ? 1 : 0);
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_isHaveTimeOutPeriod)
            {
                progressTimer.Enabled = false;
            }

            // Exchange reads _result and resets it to 0 in one step, so the next run starts from
            // failure. Setting DialogResult on a modal form closes it.
            DialogResult = ((Interlocked.Exchange(ref _result, 0) == 1) ? DialogResult.Yes : DialogResult.No);
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 1000 ms interval ties each progress unit to one second. ControlBox false removes the
        /// title-bar close box.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConnectionTest));
            progressBar = new ProgressBar();
            backgroundWorker = new BackgroundWorker();
            progressTimer = new System.Windows.Forms.Timer(components);
            SuspendLayout();

            resources.ApplyResources(progressBar, "progressBar");
            progressBar.Name = "progressBar";

            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);

            progressTimer.Interval = 1000;
            progressTimer.Tick += new EventHandler(progressTimer_Tick);

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(progressBar);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "ConnectionTestForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            ResumeLayout(false);
        }

        #endregion
    }
}
