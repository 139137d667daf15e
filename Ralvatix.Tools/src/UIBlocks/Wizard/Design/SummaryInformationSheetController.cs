/*
 * Backs a summary sheet that shows a text log and lets the user copy or send it. The log given to
 * the constructor is held until CreateParentSheet builds the SummaryInformationControl and hands
 * it the log. That control then serves as the sheet's control and as the owner passed to the
 * logging and sending calls. Copying puts the summary on the clipboard. Sending writes the summary
 * as UTF-8 to a fixed file name in the host's local settings folder and passes that file on to be
 * zipped and sent. Failures in either path are caught and traced as warnings instead of being
 * thrown.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using System.IO;
using System.Text;

namespace Ralvatix.Tools.UIBlocks.Wizard.Design
{
    public class SummaryInformationSheetController : BaseSheetController, ISummaryInformationSheetController
    {
        private SummaryInformationControl m_SummaryControl;
        /// <summary>
        /// Log text kept from construction until CreateParentSheet passes it to the new control.
        /// </summary>
        private string m_Log;

        public SummaryInformationSheetController(string textLog)
            : base(false)
        {
            m_Log = textLog;
        }

        public override void Dispose()
        {
            m_SummaryControl = null;

            base.Dispose();
        }

        #region ISheetController Members

        public override ISheetObject SheetObject
        {
            get { return null; }
        }

        protected override Control SheetObjectControl
        {
            get { return m_SummaryControl; }
        }

        public override ISheet CreateParentSheet()
        {
            m_SummaryControl = new SummaryInformationControl(this);
            m_SummaryControl.SetLogInformation(m_Log);
            return m_SummaryControl;
        }
        #endregion

        #region ISummaryInformationSheetController Members

        public void CopyToClipboard(string summary)
        {
            try
            {
                Clipboard.SetText(summary);
            }
            catch (Exception ex)
            {
                Log.TraceWarning(Log.System, ex, m_SummaryControl, true);
            }

        }

        public void SendTechnicalInformation(string summary)
        {
            try
            {
                string file = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "WebServiceSummary.txt");
                // WriteAllText replaces any earlier file of this name, so each send carries only
                // the current summary.
                File.WriteAllText(file, summary, Encoding.UTF8);

                TechnicalSupportUtilities.SendAsZip(file, m_SummaryControl);
            }
            catch (Exception ex)
            {
                Log.TraceWarning(Log.System, ex, m_SummaryControl, false);
            }
        }

        #endregion

        #region ISheetChangeHandler Members

        public void OnDataSheetChanged()
        {
            this.NotifySheetChanged(); //Notify sheet has changed
        }

        #endregion
    }
}
