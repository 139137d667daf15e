/*
 * Shows trace output as rows in a read-only WinForms grid that a host gets through the Control
 * property and places on a form. Every TraceEvent and TraceData overload turns its input into one
 * string and hands it to PostMessage. PostMessage posts the row insertion to the
 * SynchronizationContext captured in the constructor, so the grid is only touched on the thread
 * that created the listener. A context-menu item clears the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Security.Permissions;
using System.Globalization;

namespace Ralvatix.SCADA.WebControl
{
    /// <summary>
    /// Since the logging component is asynchronous we need to re-invoke controls
    /// using the specified SynchronizationContext.
    /// </summary>
    public class DataGridViewTraceListener : TextWriterTraceListener
    {
        private DataGridView m_dataGridView = new DataGridView() { Dock = DockStyle.Fill };
        private SynchronizationContext m_syncContext;
        private DataGridViewTextBoxColumn ColumnDataTime = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn ColumnMessage = new DataGridViewTextBoxColumn();

        public DataGridViewTraceListener()
        {
            // The context current at construction is the one every later row update is posted to,
            // so the listener must be created on the thread that owns the grid.
            m_syncContext = SynchronizationContext.Current;
            Initialize();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // A null lease means a remoting lease on this object never expires.
            return null;
        }

        public Control Control
        {
            get { return m_dataGridView; }
        }

        private void Initialize()
        {
            ImageList images = new ImageList();
            images.Images.Add(TraceEventType.Error.ToString(), SystemIcons.Error);
            images.Images.Add(TraceEventType.Information.ToString(), SystemIcons.Information);
            images.Images.Add(TraceEventType.Critical.ToString(), SystemIcons.Asterisk);
            images.Images.Add(TraceEventType.Warning.ToString(), SystemIcons.Warning);
            images.Images.Add(TraceEventType.Start.ToString(), SystemIcons.Hand);
            images.Images.Add(TraceEventType.Stop.ToString(), SystemIcons.Hand);

            m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_dataGridView.AccessibleDescription = null;
            m_dataGridView.AccessibleName = null;
            m_dataGridView.AllowUserToAddRows = false;
            m_dataGridView.AllowUserToDeleteRows = false;
            m_dataGridView.BackgroundImage = null;
            m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // Column order is date then message, matching the order of the values passed to
            // Rows.Add in PostMessage.
            m_dataGridView.Columns.AddRange(new DataGridViewColumn[] { ColumnDataTime, ColumnMessage });
            m_dataGridView.Name = "m_dataGridView";
            m_dataGridView.ReadOnly = true;
            m_dataGridView.RowHeadersVisible = false;
            m_dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_dataGridView.ContextMenuStrip = new ContextMenuStrip();
            Tools.Renderer.SetContextMenuStripRenderer(m_dataGridView.ContextMenuStrip);
            m_dataGridView.ContextMenuStrip.Name = "m_contextMenuDgv";
            // The item's text is also how OnContextItemChanged recognises the click, so both must
            // use the same resource string.
            m_dataGridView.ContextMenuStrip.Items.Add(new ToolStripMenuItem(Resources.Strings.ClearMessageInDGV));
            m_dataGridView.ContextMenuStrip.ItemClicked += this.OnContextItemChanged;

            ColumnDataTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            ColumnDataTime.Name = "Дата";
            
            ColumnDataTime.ReadOnly = true;

            DataGridViewCellStyle style = new DataGridViewCellStyle();
            ColumnMessage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            style.Format = "G";
            style.NullValue = null;
            style.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            ColumnMessage.DefaultCellStyle = style;
            ColumnMessage.Name = "Сообщение";
            ColumnMessage.ReadOnly = true;
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType severity, int id, string format, params object[] args)
        {
            // With no args the format string is posted as is, so braces in it are never parsed as
            // placeholders.
            if (args == null)
            {
                this.PostMessage(format);
                return;
            }
            string message;
            // With an empty format each argument gets its own line, with a trailing newline; args
            // {1, "x"} give "1", newline, "x", newline.
            if (string.IsNullOrEmpty(format))
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < args.Length; i++)
                {
                    builder.Append(args[i].ToString());
                    builder.Append(Environment.NewLine);
                }
                message = builder.ToString();
                this.PostMessage(message);
                return;
            }
            // Otherwise composite formatting uses the invariant culture, so format "{0} of {1}"
            // with 3 and 5 gives "3 of 5" whatever the user's locale.
            message = string.Format(CultureInfo.InvariantCulture, format, args);
            this.PostMessage(message);
        }

        // IMPORTANT: Since the logging component is asynchronous, there is a chance
        // that the logging might happen in a background thread that is not associated
        // with the UI.  When that happens, we need to re-invoke the call on the UI
        // thread
        public void PostMessage(string message)
        {
            // Null or empty messages are dropped and never reach the grid.
            if (!string.IsNullOrEmpty(message))
            {
                // Post returns before the row is added; the timestamp is taken when the callback
                // runs on the context's thread, not when the event was traced.
                m_syncContext.Post((e) =>
                {
                    //Проверки на нажатие столбцов для сортировки
                    var sortedColumn = m_dataGridView.SortedColumn;
                    // Sort state is read before the insert because the new row is appended at the
                    // end and has to be re-sorted into place.
                    var sortOrder = m_dataGridView.SortOrder;
                    m_dataGridView.Rows.Add(DateTime.Now, message);
                    //После добавления сообщения отображаем полностью
                    m_dataGridView.AutoResizeRow(m_dataGridView.Rows.Count - 1);
                    if (sortedColumn != null)
                    {
                        //Если нажат столбец по которому идет сортировка
                        ListSortDirection sortDirection = sortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                        m_dataGridView.Sort(sortedColumn, sortDirection);
                    }
                }, null);
            }
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            // Only Exception payloads are shown; any other data object is ignored.
            Exception e = data as Exception;
            if (e != null)
            {
                string exceptionMessage = e.Message;
                if (e.InnerException != null)
                {
                    // Only the first inner exception is added, for example "Timeout: (Socket
                    // closed)"; deeper nested exceptions are left out.
                    exceptionMessage += String.Format(": ({0})", e.InnerException.Message);
                }
                this.PostMessage(exceptionMessage);
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType severity, int id, string message)
        {
            // The plain-message overload goes through the same empty-message filter in
            // PostMessage.
            this.PostMessage(message);
        }

        private void OnContextItemChanged(object sender,ToolStripItemClickedEventArgs args)
        {
            // Matching is done by item text because the menu holds just this one item and has no
            // other identifier.
            if(args.ClickedItem.Text == Resources.Strings.ClearMessageInDGV)
            {
                // Clearing removes every row, and messages posted later are still appended as
                // before.
                m_dataGridView.Rows.Clear();
            }
        }
    }
}
