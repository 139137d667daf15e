/*
 * Shows the item ids that failed validation, each with its error code in hexadecimal and a
 * description, and lets the user copy the list to the clipboard or write it to an XML file that is
 * passed on for sending. The constructor copies the caller's errors into a private list and sizes
 * the virtual list view from it. The view then pulls each row through OnRetrieveVirtualItem. Rows,
 * clipboard text and XML all pick the description the same way: the caller's text for code 15,
 * otherwise a lookup by code.
 */
namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using System.Text;
    using System.Globalization;
    using System.Xml;

    using Ralvatix.Clients.OPCClient;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;

    using OPCAEClientLog = Ralvatix.Clients.OPCAEClient.OPCAEClientLog;

    #endregion

    /// <summary>
    /// Question to delete items with the invalid ids.
    /// </summary>
    internal partial class QuestionToDeleteInvalidTagsDialog : Form
    {

        #region Private Members

        // error code of an unknown item id
        private const int UnknownItemIdErrorCode = 15;

        // validate items errors
        private readonly List<KeyValuePair<string, KeyValuePair<int, string>>> m_errorsDict;

        // OPC error descriptions
        private readonly OPCErrors m_opcErrors;

        #endregion

        #region Public Constructors and Destructor

        /// <summary>
        /// Initilizes a new instance of <see cref="QuestionToDeleteInvalidTagsDialog"/> class.
        /// </summary>
        /// <param name="errors">A dictionary with the invalid OPC item ids and corresponding errors.</param>
        public QuestionToDeleteInvalidTagsDialog(IList<KeyValuePair<string, KeyValuePair<int, string>>> errors)
        {
            // InitializeComponent must run first because m_listView is created there and
            // configured below.
            InitializeComponent();

            Constraints.CheckNotNull(errors, "errors");

            // The dialog keeps its own copy, so later changes to the caller's list do not alter
            // the rows, the count or the exported data.
            m_errorsDict = new List<KeyValuePair<string, KeyValuePair<int, string>>>();

            foreach (KeyValuePair<string, KeyValuePair<int, string>> pair in errors)
            {
                m_errorsDict.Add(new KeyValuePair<string, KeyValuePair<int, string>>(pair.Key, pair.Value));
            }

            // In virtual mode the view shows exactly this many rows and requests each one on
            // demand; an empty errors list gives an empty view.
            m_listView.VirtualListSize = m_errorsDict.Count;

            m_opcErrors = new OPCErrors();
        }

        #endregion

        #region Private Methods

        // Retrieves individual items and send information on them to the list view control.
        private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Indexes past the copied list are skipped, which leaves e.Item unset.
            if (e.ItemIndex < m_errorsDict.Count)
            {
                string id = m_errorsDict[e.ItemIndex].Key;
                int errorCode = m_errorsDict[e.ItemIndex].Value.Key;

                // Only for code 15 is the caller-supplied text shown; for any other code the
                // description comes from OPCErrors by code alone, and the caller's text is
                // ignored.
                string description = (errorCode != UnknownItemIdErrorCode) ?
                    m_opcErrors.GetOPCErrorDescriprion(errorCode) :
                    m_errorsDict[e.ItemIndex].Value.Value;

                // The code is formatted as unpadded hex, so 15 becomes "0xF" and 255 becomes
                // "0xFF". A negative code prints its two's-complement form, so -1 becomes
                // "0xFFFFFFFF". Image index 0 is the single icon in the list's image list.
                e.Item = new ListViewItem(
                    new string[] { id, "0x" + errorCode.ToString("X", CultureInfo.CurrentUICulture), description }, 0);
            }
        }

        // Processes notifications by a toolbar.
        private void OnCommandsToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Clicks on any other toolbar button are ignored.
            if (e.Button == m_copyToolBarButton)
            {
                CopyToClipboard();
            }
            else if (e.Button == m_sendToolBarButton)
            {
                SendInformation();
            }
        }

        // Copies the corresponding information to the clipboard.
        private void CopyToClipboard()
        {
            try
            {
                StringBuilder clipboardText = new StringBuilder();

                // Writes one tab-separated line per error (id, hex code, description), each ended
                // by a newline.
                foreach (KeyValuePair<string, KeyValuePair<int, string>> errorItem in m_errorsDict)
                {
                    int errorCode = errorItem.Value.Key;

                    string description =
                        (errorCode != UnknownItemIdErrorCode) ?
                        m_opcErrors.GetOPCErrorDescriprion(errorCode) :
                        errorItem.Value.Value;

                    clipboardText.AppendFormat(
                        CultureInfo.CurrentUICulture,
                        "{0}\t0x{1}\t{2}",
                        errorItem.Key,
                        errorItem.Value.Key.ToString("X", CultureInfo.CurrentUICulture),
                        description);

                    clipboardText.AppendLine();
                }

                // With no errors the text is empty, and Clipboard.SetText throws on an empty
                // string, so that case ends in the catch below.
                Clipboard.SetText(clipboardText.ToString());
            }
            catch (Exception e)
            {
                // Failures are only logged as warnings, and the dialog stays open.
                Log.TraceWarning(OPCAEClientLog.Trace, e, this);
            }
        }

        // Sends all necessary information in the support service.
        private void SendInformation()
        {
            try
            {
                // The file name is fixed, so each send overwrites the previous export in the local
                // settings folder.
                string filePath =
                    Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "ValidateOPCItemErrors.xml");

                // The using block closes the writer, which flushes the file before Send reads it.
                using (XmlTextWriter textWriter = new XmlTextWriter(filePath, Encoding.UTF8))
                {
                    textWriter.WriteStartDocument();
                    textWriter.WriteStartElement("ValidateOPCItemErrors");

                    foreach (KeyValuePair<string, KeyValuePair<int, string>> errorItem in m_errorsDict)
                    {
                        textWriter.WriteStartElement("Error");
                        textWriter.WriteElementString("ItemId", errorItem.Key);
                        textWriter.WriteElementString(
                            "Code", "0x" + errorItem.Value.Key.ToString("X", CultureInfo.CurrentUICulture));

                        int errorCode = errorItem.Value.Key;

                        string description =
                            (errorCode != UnknownItemIdErrorCode) ?
                            m_opcErrors.GetOPCErrorDescriprion(errorCode) :
                            errorItem.Value.Value;

                        textWriter.WriteElementString("Description", description);
                        textWriter.WriteEndElement();
                    }

                    textWriter.WriteEndElement();
                    textWriter.WriteEndDocument();
                }

                // Send runs only after the XML was written without error; an exception from either
                // step is logged the same way.
                TechnicalSupportUtilities.Send(filePath);
            }
            catch (Exception e)
            {
                Log.TraceWarning(OPCAEClientLog.Trace, e, this, false);
            }
        }

        #endregion

    }
}
