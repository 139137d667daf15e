using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.SCADA.WebControl.Design
{
    /// <summary>
    /// Base of the status sheets of the server window: a details list that the window refreshes
    /// on its timer through UpdateItems.
    /// </summary>
    public abstract class ListViewEx : ListView
    {
        protected ListViewEx(params string[] columns)
        {
            View = View.Details;
            FullRowSelect = true;
            Dock = DockStyle.Fill;
            foreach (var column in columns)
                Columns.Add(column, 150);
        }

        /// <summary>
        /// Rebuilds the rows from the web sessions the application holds now.
        /// </summary>
        public void UpdateItems()
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (var session in WebControlApplication.Instance.WebClientSessions)
                {
                    try
                    {
                        foreach (var row in GetRows(session))
                            Items.Add(new ListViewItem(row));
                    }
                    catch (Exception e)
                    {
                        // A worker that has just ended no longer answers; its row is skipped.
                        WebControlLog.Trace.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, e.Message);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected abstract IEnumerable<string[]> GetRows(WebClientSession session);
    }

    /// <summary>Data source (project) of each web session.</summary>
    public sealed class ProjectsListView : ListViewEx
    {
        public ProjectsListView()
            : base(Properties.Resources.DataSource, Properties.Resources.SessionID)
        {
        }

        protected override IEnumerable<string[]> GetRows(WebClientSession session)
        {
            yield return new[] { session.DataSource, session.SessionId };
        }
    }

    /// <summary>User signed in to each web session and the time of its last call.</summary>
    public sealed class UsersListView : ListViewEx
    {
        public UsersListView()
            : base(Properties.Resources.User, Properties.Resources.DataSource, Properties.Resources.SessionID,
                   Properties.Resources.DateTime)
        {
        }

        protected override IEnumerable<string[]> GetRows(WebClientSession session)
        {
            yield return new[] { session.AuthorizedUserName, session.DataSource, session.SessionId,
                                 session.LastAccessTime.ToLocalTime().ToString() };
        }
    }

    /// <summary>Views opened in each web session.</summary>
    public sealed class PresentationListView : ListViewEx
    {
        public PresentationListView()
            : base(Properties.Resources.Views, Properties.Resources.User, Properties.Resources.DateTime)
        {
        }

        protected override IEnumerable<string[]> GetRows(WebClientSession session)
        {
            foreach (var view in session.GetViewsInformation())
                yield return new[] { view.ViewName, session.AuthorizedUserName, view.LastAccess.ToLocalTime().ToString() };
        }
    }
}
