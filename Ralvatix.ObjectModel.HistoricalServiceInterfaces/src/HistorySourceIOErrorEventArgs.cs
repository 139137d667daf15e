/*
 * Event data for an I/O error on a history source, pairing a message with the affected source.
 * Both values are fixed at construction and are read-only afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors"), SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class HistorySourceIOErrorEventArgs : EventArgs {
        private string m_message;
        private IHistorySource m_historySource;

        /// <summary>
        /// Both arguments must be non-null; an empty message is accepted.
        /// </summary>
        public HistorySourceIOErrorEventArgs(string message, IHistorySource historySource) {
            if (message == null)
                throw new ArgumentNullException("message");

            if (historySource == null)
                throw new ArgumentNullException("historySource");

            m_message = message;
            m_historySource = historySource;
        }

        public string Message {
            get { return m_message; }
        }

        public IHistorySource HistorySource {
            get { return m_historySource; }
        }
    }
}
