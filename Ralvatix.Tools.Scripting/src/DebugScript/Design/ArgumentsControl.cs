/*
 * Shows the debugger's script arguments in a three-column list view. RefreshArguments replaces the
 * whole list and ClearList empties it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    /// <summary>
    /// Arguments window of the debugger: name, type and value of each script argument.
    /// </summary>
    public class ArgumentsControl : UserControl
    {
        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public ArgumentsControl()
        {
            m_list.Columns.Add("Name", 150);
            m_list.Columns.Add("Type", 100);
            m_list.Columns.Add("Value", 200);
            Controls.Add(m_list);
        }

        public void ClearList()
        {
            m_list.Items.Clear();
        }

        public void RefreshArguments(List<DebugArgument> arguments)
        {
            // BeginUpdate and EndUpdate suspend redrawing while the list is rebuilt. A null list
            // just leaves it empty.
            m_list.BeginUpdate();
            m_list.Items.Clear();
            if (arguments != null)
            {
                foreach (DebugArgument argument in arguments)
                {
                    // The cells follow the column order set in the constructor: name, type, value.
                    m_list.Items.Add(new ListViewItem(new[] { argument.Name, argument.TypeName, argument.Value }));
                }
            }
            m_list.EndUpdate();
        }
    }
}
