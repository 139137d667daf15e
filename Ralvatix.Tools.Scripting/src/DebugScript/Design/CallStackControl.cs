/*
 * Shows the debugger's call stack as one list-box line per frame string. RefreshCallStack replaces
 * the whole list and ClearList empties it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    /// <summary>
    /// Call stack window of the debugger: one line per frame.
    /// </summary>
    public class CallStackControl : UserControl
    {
        /// <summary>
        /// With IntegralHeight off, the docked list fills its parent exactly instead of shrinking
        /// to whole rows.
        /// </summary>
        private readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public CallStackControl()
        {
            Controls.Add(m_list);
        }

        public void ClearList()
        {
            m_list.Items.Clear();
        }

        public void RefreshCallStack(List<string> callStack)
        {
            m_list.BeginUpdate();
            // Frames keep the order given, and a null list leaves it empty.
            m_list.Items.Clear();
            if (callStack != null)
            {
                foreach (string frame in callStack)
                {
                    m_list.Items.Add(frame);
                }
            }
            m_list.EndUpdate();
        }
    }
}
