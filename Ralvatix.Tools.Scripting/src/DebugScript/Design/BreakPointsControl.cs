/*
 * Lists breakpoints with their script, line and state. A double click raises
 * GotoSelectedBreakPoint with the breakpoint behind the first selected row, which each row keeps
 * in its Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    /// <summary>
    /// Breakpoints window of the debugger; a double click goes to the selected breakpoint.
    /// </summary>
    public class BreakPointsControl : UserControl
    {
        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public event EventHandler<DebugBreakpointEventArgs> GotoSelectedBreakPoint;

        public BreakPointsControl()
        {
            m_list.Columns.Add("Script", 250);
            m_list.Columns.Add("Line", 60);
            m_list.Columns.Add("Enabled", 60);
            m_list.DoubleClick += OnListDoubleClick;
            Controls.Add(m_list);
        }

        public void RefreshBreakpoints(List<DebugBreakpoint> breakpoints)
        {
            m_list.BeginUpdate();
            // The list is rebuilt from scratch on each call, and a null list leaves it empty.
            m_list.Items.Clear();
            if (breakpoints != null)
            {
                foreach (DebugBreakpoint breakpoint in breakpoints)
                {
                    // Tag holds the DebugBreakpoint itself so that the double-click handler can
                    // hand it back. The third column shows State's ToString.
                    m_list.Items.Add(new ListViewItem(new[] { breakpoint.ScriptFullName, breakpoint.LineNo.ToString(), breakpoint.State.ToString() }) { Tag = breakpoint });
                }
            }
            m_list.EndUpdate();
        }

        private void OnListDoubleClick(object sender, EventArgs e)
        {
            // Nothing is raised when no row is selected or no handler is subscribed.
            if (m_list.SelectedItems.Count > 0 && GotoSelectedBreakPoint != null)
            {
                GotoSelectedBreakPoint(this, new DebugBreakpointEventArgs { Breakpoint = (DebugBreakpoint)m_list.SelectedItems[0].Tag });
            }
        }
    }
}
