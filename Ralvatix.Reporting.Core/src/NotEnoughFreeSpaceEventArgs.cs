/*
 * Event data holding three strings: a message text, the full report name and the name of the
 * folder publish option involved. The constructor assigns each argument through its property
 * setter without checks, so null is stored as given, and all three properties stay writable for
 * handlers.
 */
using System;

namespace Ralvatix.Reporting.Core
{
    public class NotEnoughFreeSpaceEventArgs : EventArgs
    {
        public NotEnoughFreeSpaceEventArgs(string message, string fullReportName,
            string folderPublishOptionName)
        {
            MessageText = message;
            FullReportName = fullReportName;
            FolderPublishOptionName = folderPublishOptionName;
        }

        #region Private members
        private string message;
        private string fullReportName;
        private string folderOptionPublishName;
        #endregion

        #region Свойства
        public string MessageText
        {
            get { return message; }
            set { message = value; }
        }

        public string FolderPublishOptionName
        {
            get { return folderOptionPublishName; }
            set { folderOptionPublishName = value; }
        }

        public string FullReportName
        {
            get { return fullReportName; }
            set { fullReportName = value; }
        }
        #endregion
    }
}
