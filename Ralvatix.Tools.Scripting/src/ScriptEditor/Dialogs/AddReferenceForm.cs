/*
 * Lists every .dll file found under the folder AssemblyCache.GetGACPath returns, searched through
 * all subfolders, in a two-column list, and lets the caller read back the full path of the single
 * selected row once the dialog closes. Pressing OK, or double-clicking a selected row, closes the
 * dialog with an OK result.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ralvatix.Tools.SystemComponents;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
    /// <summary>
    /// Lists the assemblies of the global assembly cache and returns the one chosen.
    /// </summary>
    public class AddReferenceForm : Form
    {
        /// <summary>
        /// With MultiSelect off, SelectedAssembly only needs to read the first selected item.
        /// </summary>
        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };

        public AddReferenceForm()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            m_list.Columns.Add("Assembly", 250);
            m_list.Columns.Add("Path", 350);
            // Setting DialogResult ends the modal dialog, but only when a row is actually
            // selected.
            m_list.DoubleClick += (sender, e) => { if (SelectedAssembly != null) DialogResult = DialogResult.OK; };
            Controls.Add(m_list);
            Controls.Add(ok);
            AcceptButton = ok;
            Width = 640;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            // The list is filled in the constructor, before the form is shown.
            LoadAssemblies();
        }

        /// <summary>
        /// Full path of the selected assembly, or null.
        /// </summary>
        public string SelectedAssembly
        {
            // The Tag holds the full path from LoadAssemblies, while the first column shows only
            // the file name.
            get { return m_list.SelectedItems.Count > 0 ? (string)m_list.SelectedItems[0].Tag : null; }
        }

        private void LoadAssemblies()
        {
            string gacPath = AssemblyCache.GetGACPath();
            // A missing folder leaves the list empty instead of failing.
            if (!Directory.Exists(gacPath))
            {
                return;
            }
            // Redraw is suspended while the possibly long list of files is added.
            m_list.BeginUpdate();
            foreach (string file in Directory.GetFiles(gacPath, "*.dll", SearchOption.AllDirectories))
            {
                m_list.Items.Add(new ListViewItem(new[] { Path.GetFileName(file), file }) { Tag = file });
            }
            m_list.EndUpdate();
        }
    }
}
