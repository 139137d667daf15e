/*
 * Shows trace output as rows of a read-only two-column grid, time and message, which a form hosts
 * through the Control property. Each TraceEvent and TraceData override turns its input into one
 * string and hands it to PostMessage. PostMessage posts the row insert onto the
 * SynchronizationContext captured in the constructor, so tracing can happen on any thread while
 * the grid is only touched on that context's thread. Initialize builds the grid, its columns and a
 * context menu whose single item clears all rows.
 */
namespace Ralvatix.SCADA.RuntimeHostMonitoring.Design
{
    using System;
    using System.Drawing;
    using System.Security.Permissions;
    using System.Threading;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Tools;
    using Ralvatix.SCADA.RuntimeHostMonitoring.Resources;
    using System.Globalization;
    using System.Text;
    using System.ComponentModel;

    /// <summary>
    /// Text Trace
    /// </summary>
    public class DataGridViewTraceListener : TextWriterTraceListener
    {
        /// <summary>
        /// Captured once at construction and used by PostMessage for every row, so the listener has
        /// to be constructed where the grid's UI thread context is current.
        /// </summary>
        private readonly SynchronizationContext m_syncContext;
        /// <summary>
        /// Created with the instance and never replaced; Control hands out this same grid, so a
        /// host adds it to its form once.
        /// </summary>
        private DataGridView m_dataGridView = new DataGridView()
        {
            Dock = DockStyle.Fill
        };

        /// <summary>
        /// Both columns are added in Initialize in this order, so each row's values are the time
        /// followed by the message text.
        /// </summary>
        private DataGridViewTextBoxColumn ColumnDataTime = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn ColumnMessage = new DataGridViewTextBoxColumn();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridViewTraceListener"/> class.
        /// </summary>
        public DataGridViewTraceListener()
        {
            m_syncContext = SynchronizationContext.Current;
            Initialize();
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Creates a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>null</returns>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // Returning null gives an infinite lease under .NET remoting, so a remote proxy to
            // this listener is not dropped when a default lease would run out.
            return null;
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control
        {
            get { return m_dataGridView; }
        }

        /// <summary>
        /// Called once from the constructor; it configures the grid, its columns and the menu but
        /// adds no rows, which only PostMessage does.
        /// </summary>
        private void Initialize()
        {
            var imageList = new ImageList();
            imageList.Images.Add(TraceEventType.Error.ToString(), SystemIcons.Error);
            imageList.Images.Add(TraceEventType.Information.ToString(), SystemIcons.Information);
            imageList.Images.Add(TraceEventType.Critical.ToString(), SystemIcons.Asterisk);
            imageList.Images.Add(TraceEventType.Warning.ToString(), SystemIcons.Warning);
            imageList.Images.Add(TraceEventType.Start.ToString(), SystemIcons.Hand);
            imageList.Images.Add(TraceEventType.Stop.ToString(), SystemIcons.Hand);

            // DataGridView
            m_dataGridView.BorderStyle = BorderStyle.None;
            m_dataGridView.AccessibleDescription = null;
            m_dataGridView.AccessibleName = null;
            m_dataGridView.AllowUserToAddRows = false;
            m_dataGridView.AllowUserToDeleteRows = false;
            m_dataGridView.BackgroundImage = null;
            m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // The columns are added before they are named and styled below; those later settings
            // still apply because the same column objects are kept in the fields.
            m_dataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.ColumnDataTime,
            this.ColumnMessage});
            m_dataGridView.Name = "m_dataGridView";
            // Read-only, with no user adding or deleting rows, so rows change only through
            // PostMessage and the clear menu item.
            m_dataGridView.ReadOnly = true;
            m_dataGridView.RowHeadersVisible = false;
            m_dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // contextMenuStrip
            this.m_dataGridView.ContextMenuStrip = new ContextMenuStrip();
            Renderer.SetContextMenuStripRenderer(this.m_dataGridView.ContextMenuStrip);
            this.m_dataGridView.ContextMenuStrip.Name = "m_contextMenuDgv";
            // The item's text is the resource string that OnContextItemChanged compares against to
            // recognise the click.
            this.m_dataGridView.ContextMenuStrip.Items.Add(new ToolStripMenuItem(Strings.ClearMessageInDGV));
            this.m_dataGridView.ContextMenuStrip.ItemClicked += this.OnContextItemChanged;

            // ColumnDataTime
            ColumnDataTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            ColumnDataTime.Name = Strings.DateTimeColumnName;
            ColumnDataTime.HeaderText = Strings.DateTimeColumnName;
            ColumnDataTime.ReadOnly = true;

            // ColumnMessage
            var cellStyle = new DataGridViewCellStyle();
            // Fill gives the message column the width left over after the time column sizes itself
            // to its displayed cells.
            ColumnMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            cellStyle.Format = "G";
            cellStyle.NullValue = null;
            // Wrapping lets long or multi-line messages grow the row height, which PostMessage
            // applies with AutoResizeRow.
            cellStyle.WrapMode = DataGridViewTriState.True;
            ColumnMessage.DefaultCellStyle = cellStyle;
            ColumnMessage.Name = Strings.MessageColumnName;
            ColumnMessage.HeaderText = Strings.MessageColumnName;
            ColumnMessage.ReadOnly = true;
        }

        /// <summary>
        /// Writes a message with tracing information and end the line.
        /// </summary>
        /// <param name="eventCache"></param>
        /// <param name="source"></param>
        /// <param name="severity"></param>
        /// <param name="id"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public override void TraceEvent(TraceEventCache eventCache,
                                        string source,
                                        TraceEventType severity,
                                        int id,
                                        string format,
                                        params object[] args)
        {
            // With null args the format string is posted as the finished message and is not run
            // through string.Format, so braces in it need no escaping.
            if (args == null)
            {
                PostMessage(format);
                return;
            }

            string text;
            // With no format, each argument is written on its own line; for args { "a", 5 } the
            // message is "a", newline, "5", newline.
            if (string.IsNullOrEmpty(format))
            {
                var stringBuilder = new StringBuilder();

                for (int i = 0; i < args.Length; i++)
                {
                    stringBuilder.Append(args[i].ToString());
                    stringBuilder.Append(Environment.NewLine);
                }
                text = stringBuilder.ToString();
                PostMessage(text);
                return;
            }

            // Formatting uses the invariant culture, so 1.5 with "{0}" gives "1.5" on every locale
            // rather than "1,5".
            text = string.Format(CultureInfo.InvariantCulture, format, args);
            PostMessage(text);
        }

        /// <summary>
        /// Метод обработки сообщений в потоке пользовательского интерфейса
        /// </summary>
        /// <param name="message"></param>
        public void PostMessage(string message)
        {
            // Null or empty messages add no row.
            if (!string.IsNullOrEmpty(message))
            {
                // Post queues the delegate and returns at once, so callers on worker threads do
                // not wait for the grid to update.
                m_syncContext.Post((e) =>
                    {
                        // The user's sort column and direction are read before the insert because
                        // the new row is appended at the bottom and the grid is re-sorted with
                        // them afterwards; with the time column sorted descending, the new row
                        // moves from the end to the top.
                        var sortedColumn = m_dataGridView.SortedColumn;
                        var sortOrder = m_dataGridView.SortOrder;
                        // DateTime.Now is read when the posted delegate runs on the UI thread, so
                        // the time shown can trail the moment the trace call was made.
                        m_dataGridView.Rows.Add(new object[] { DateTime.Now, message });
                        // Only the new row is resized to fit its wrapped message, and this happens
                        // before sorting, while that row is still at the last index.
                        m_dataGridView.AutoResizeRow(m_dataGridView.Rows.Count - 1);
                        if (sortedColumn != null)
                        {
                            var direction = sortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                            m_dataGridView.Sort(sortedColumn, direction);
                        }
                        // Clearing the selection keeps a row from being highlighted after each
                        // insert.
                        m_dataGridView.ClearSelection();
                    }, null);
            }
        }

        /// <summary>
        /// Writes trace information, a data object and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache"></param>
        /// <param name="source"></param>
        /// <param name="eventType"></param>
        /// <param name="id"></param>
        /// <param name="data"></param>
        public override void TraceData(TraceEventCache eventCache,
                                       string source,
                                       TraceEventType eventType,
                                       int id,
                                       object data)
        {
            // Only Exception data produce a row; any other object passed here adds nothing.
            var exception = data as Exception;

            if (exception != null)
            {
                string logMessage = exception.Message;
                // Only one level of inner exception is added: outer message "A" with inner message
                // "B" gives "A: (B)".
                if (exception.InnerException != null)
                    logMessage += string.Format(": ({0})", exception.InnerException.Message);
                PostMessage(logMessage);
            }
        }

        /// <param name="eventCache"></param>
        /// <param name="source"></param>
        /// <param name="severity"></param>
        /// <param name="id"></param>
        /// <param name="message"></param>
        public override void TraceEvent(TraceEventCache eventCache,
                                        string source,
                                        TraceEventType severity,
                                        int id,
                                        string message)
        {
            // This overload does no formatting and posts the text as given.
            PostMessage(message);
        }

        private void OnContextItemChanged(object sender, ToolStripItemClickedEventArgs args)
        {
            // The menu has a single item, but the click is matched by its text, the same resource
            // string used when the item was created.
            if (args.ClickedItem.Text == Strings.ClearMessageInDGV)
            {
                // Removes every row; the columns stay, so later messages from PostMessage are
                // added to the empty grid.
                m_dataGridView.Rows.Clear();
            }
        }
        #endregion
    }
}
