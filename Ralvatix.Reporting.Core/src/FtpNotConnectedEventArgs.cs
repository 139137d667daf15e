/*
 * Event data holding three strings: a message text, the full report name and the name of the FTP
 * publish option involved. The constructor assigns each argument through its property setter
 * without checks, so null is stored as given, and all three properties stay writable for handlers.
 */
using System;

namespace Ralvatix.Reporting.Core
{
    public class FtpNotConnectedEventArgs : EventArgs
    {
        public FtpNotConnectedEventArgs(string message, string fullReportName,
            string ftpPublishOptionName)
        {
            MessageText = message;
            FullReportName = fullReportName;
            FtpPublishOptionName = ftpPublishOptionName;
        }

        #region Private members
        private string message;
        private string fullReportName;
        private string ftpOptionPublishName;
        #endregion

        #region Свойства
        public string MessageText
        {
            get { return message; }
            set { message = value; }
        }

        public string FtpPublishOptionName
        {
            get { return ftpOptionPublishName; }
            set { ftpOptionPublishName = value; }
        }

        public string FullReportName
        {
            get { return fullReportName; }
            set { fullReportName = value; }
        }
        #endregion
    }
}
