/*
 * Holds an editable copy of an e-mail address, its export type and its page settings, and raises
 * PropertyChanged whenever a property setter runs so bound UI can refresh. The constructors fill
 * the fields directly and do not notify. Create turns the current values into a new EmailAddress,
 * and EditPageSettings lets the user change the page settings through a page setup dialog.
 */
namespace Ralvatix.Reporting.Core.Publishing
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Printing;
    using Ralvatix.Tools.Printing;
 
    public sealed class EmailAddressEditor : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Leaves the page settings null; EditPageSettings creates default settings on first use.
        /// </summary>
        public EmailAddressEditor() {}

        public EmailAddressEditor(EmailAddress email) {
            m_address = email.Address;
            m_exportType = email.ExportType;
            m_pageSettings = email.PageSettings;
        }

        public EmailAddressEditor(string address, ExportType exportType)
        {
            m_address = address;
            m_exportType = exportType;
            m_pageSettings = PrintHelper.CreatePageSettings();
        }

        private string m_address = String.Empty;
        public string Address {
            get { return m_address; }
            set {
                m_address = value;
                // The handler is read into a local once so the null check and the call use the
                // same delegate.
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("Address"));
            }
        }

        private ExportType m_exportType;
        public ExportType ExportType {
            get { return m_exportType; }
            set {
                m_exportType = value;
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("ExportType"));
            }
        }

        private PageSettings m_pageSettings;
        public PageSettings PageSettings {
            get { return m_pageSettings; }
            set {
                m_pageSettings = value;
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("PageSettings"));
            }
        }

        public EmailAddress Create() {
            return new EmailAddress(m_address, m_exportType, m_pageSettings);
        }

        public void EditPageSettings() {
            var document = new PrintDocument();
            if (m_pageSettings == null)
                m_pageSettings = PrintHelper.CreatePageSettings();
            // Snapshot the text form of the settings so a change can be detected after the dialog;
            // PageSettings is assigned, and PropertyChanged raised, only when that text differs.
            var pageSettingsAsString = m_pageSettings.ToString();
            document.DefaultPageSettings = m_pageSettings;
            PrintHelper.ShowPageSetupDialog(document);
            if (m_pageSettings.ToString() != pageSettingsAsString)
                this.PageSettings = document.DefaultPageSettings;
        }
    }
}
