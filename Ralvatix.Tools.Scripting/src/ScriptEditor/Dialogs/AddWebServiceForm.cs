/*
 * Shows the names of the given web services as check boxes under the owner's name and returns the
 * checked ones as a new id-to-name dictionary. The list copy m_services keeps the same order as
 * the check box items, so a checked index leads straight back to its Guid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
    /// <summary>
    /// Lists the web services of the owner that the script does not reference yet and returns
    /// the ones checked.
    /// </summary>
    public class AddWebServiceForm : Form
    {
        private readonly CheckedListBox m_list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly List<KeyValuePair<Guid, string>> m_services;

        public AddWebServiceForm(IDictionary<Guid, string> webServices, string webOwnerName)
        {
            // Copying into a list fixes one order, and the items below are added in that order, so
            // index i means the same service in both.
            m_services = new List<KeyValuePair<Guid, string>>(webServices);
            foreach (var service in m_services)
            {
                // Only the name is shown, so two services with the same name appear as two
                // identical rows.
                m_list.Items.Add(service.Value);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(m_list);
            Controls.Add(ok);
            AcceptButton = ok;
            Text = webOwnerName;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The checked web services.
        /// </summary>
        public IDictionary<Guid, string> SelectedWebServices
        {
            get
            {
                // A new dictionary is built on each read, and an empty one is returned when
                // nothing is checked.
                var result = new Dictionary<Guid, string>();
                foreach (int index in m_list.CheckedIndices)
                {
                    // Add meets no duplicate key here, because the keys came from a dictionary.
                    result.Add(m_services[index].Key, m_services[index].Value);
                }
                return result;
            }
        }
    }
}
