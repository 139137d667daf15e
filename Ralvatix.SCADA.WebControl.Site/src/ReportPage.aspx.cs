/*
 * Code-behind for the report display page. It loads a report definition through
 * ReportPresentationHandler into a local ReportViewer, fills the viewer's data sources and
 * parameters from snapshots the handler returns, and lists earlier snapshot times in a tree for
 * selection. The full parameter set, hidden ones included, is kept in view state under
 * "m_parameters" and serves as the base for merging the user's edits. Only visible parameters are
 * bound to the parameter control. Session expiry and security exceptions log the user out; other
 * failures are traced and transferred to the error page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Site.Code;
using Microsoft.Reporting.WebForms;
using System.Diagnostics;
using Ralvatix.SCADA.WebControl.Site.Controls;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using AjaxControlToolkit;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class ReportPage : System.Web.UI.Page
    {
        #region Protected Methods

        /// <summary>
        /// On the first load of a valid request, builds the report from the handler. On postbacks,
        /// or when the request check fails, it only rebinds the visible parameters saved in view
        /// state, so the parameter control survives the round trip.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack && ReportPresentationHandler.IfRequestValid(Request))
            {
                try
                {
                    ReportPresentationHandler handler = ReportPresentationHandler.Create(Context);

                    // Characters invalid in file names are replaced because the viewer's display
                    // name can become a file name when the report is exported.
                    string reportName = handler.GetReportPresentationFullName(Context.User.Identity.Name, Context.Session.SessionID).ReplaceInvalidFileNameChars();
                    m_reportViewer.LocalReport.LoadReportDefinition(handler.LoadReportDefinition(Context.User.Identity.Name, Context.Session.SessionID));
                    m_reportViewer.LocalReport.DisplayName = reportName;

                    // Makes the form post into the frame that the handler names.
                    m_reportPageForm.Target = handler.TargetFrame;

                    RefreshSnapshots(handler);
                    // When the handler carries a value-parameter string, the two-pass load is
                    // seeded with it; otherwise the parameters come from the control and view
                    // state.
                    if (!String.IsNullOrEmpty(handler.ValueParameters))
                    {
                        RefreshDataSourcesAndParameters(handler, true);
                    }
                    else
                    {
                        RefreshDataSourcesAndParameters(handler);
                    }

                    //Рекомендуется оставить последним
                    Title = String.Format("{0} - {1}", handler.PresentationName, Title);
                }
                catch (Lib.WebControlSessionExpiredException exc)
                {
                    LoginPage.Logout(exc.Message, Request);
                }
                catch (Lib.SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.TraceError(exc.ToString());
                    Context.AddError(exc);
                    Server.Transfer("~/Error.aspx");
                }
            }
            else
            {
                // View state may hold no parameters yet; DoDataBind ignores null, so the control
                // is then left as is.
                DoDataBind(ViewState["m_parameters"] as Lib.Parameters.WebParameter[]);
            }
        }

        /// <summary>
        /// Loads a historical snapshot when the user selects a time node in the history tree.
        /// </summary>
        protected void HistoryTreeViewSelectedNodeChanged(object sender, EventArgs e)
        {
            if (ReportPresentationHandler.IfRequestValid(Request))
            {
                try
                {
                    DateTime snapshotDateTime;

                    // Only a node with the Select action whose value parses as a date loads data;
                    // any other node is ignored.
                    if (m_historyTreeView.SelectedNode != null && m_historyTreeView.SelectedNode.SelectAction == TreeNodeSelectAction.Select && DateTime.TryParse(m_historyTreeView.SelectedNode.Value, out snapshotDateTime))
                    {
                        // The tree is built from times converted to local time, so the parsed
                        // value is converted back to UTC before the lookup.
                        snapshotDateTime = snapshotDateTime.ToUniversalTime();

                        ReportPresentationHandler handler = ReportPresentationHandler.Create(Context);

                        m_reportViewer.LocalReport.DataSources.Clear();

                        // An empty parameter array is passed, and the snapshot's own parameters
                        // are pushed to the viewer and the control. View state is not updated, so
                        // a later refresh still merges against the previously stored set.
                        WebReportSnapshot snapshot = handler.LoadReportData(Context.User.Identity.Name, Context.Session.SessionID, snapshotDateTime, TimeZone.CurrentTimeZone, new WebParameter[0]);

                        foreach (ReportDataSource ds in GetReportDataSources(snapshot))
                            m_reportViewer.LocalReport.DataSources.Add(ds);

                        m_reportViewer.LocalReport.SetParameters(GetReportParameters(snapshot.Parameters));

                        DoDataBind(snapshot.Parameters);
                    }
                }
                catch (Lib.WebControlSessionExpiredException exc)
                {
                    LoginPage.Logout(exc.Message, Request);
                }
                catch (Lib.SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.TraceError(exc.ToString());
                    Context.AddError(exc);
                    Server.Transfer("~/Error.aspx");
                }
            }
        }

        /// <summary>
        /// Merges the stored full parameter list with the user's edits in stored order. Hidden
        /// parameters are kept as stored. Each visible one is replaced by the first edited
        /// parameter with the same name, or dropped if no edit matches. For example, stored [A
        /// hidden, B, C] with edits [C', B'] gives [A, B', C']. With nothing in view state the
        /// result is empty.
        /// </summary>
        private WebParameter[] UpdatedParams(List<WebParameter> uiEditedParameters)
        {
            List<WebParameter> resultList = new List<WebParameter>();

            if (ViewState["m_parameters"] != null)
            {
                foreach (WebParameter prevParam in ViewState["m_parameters"] as WebParameter[])
                {
                    if (prevParam.Hidden)
                    {
                        resultList.Add(prevParam);
                    }
                    else
                    {
                        foreach (WebParameter uiParam in uiEditedParameters)
                        {
                            if (uiParam.Name == prevParam.Name)
                            {
                                resultList.Add(uiParam);
                                break;
                            }
                        }
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Handles the viewer's refresh by reloading the snapshot history and then the data, using
        /// the control's current values merged with view state.
        /// </summary>
        protected void ReportViewerReportRefresh(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ReportPresentationHandler.IfRequestValid(Request))
            {
                try
                {
                    ReportPresentationHandler handler = ReportPresentationHandler.Create(Context);
                    RefreshSnapshots(handler);

                    RefreshDataSourcesAndParameters(handler, (Lib.Parameters.WebParameter[])ViewState["m_parameters"]);
                }
                catch (Lib.WebControlSessionExpiredException exc)
                {
                    LoginPage.Logout(exc.Message, Request);
                }
                catch (Lib.SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.TraceError(exc.ToString());
                    Context.AddError(exc);
                    Server.Transfer("~/Error.aspx");
                }
            }
        }

        /// <summary>
        /// Two-pass load seeded with the handler's value-parameter string. The first load yields
        /// the full parameter set, which is stored and bound to the control. The second load runs
        /// that same set through UpdatedParams, keeping stored hidden values and taking visible
        /// ones from the set. Does nothing when useValueParameters is false.
        /// </summary>
        private void RefreshDataSourcesAndParameters(ReportPresentationHandler handler, bool useValueParameters)
        {
            if (handler != null && useValueParameters)
            {
                m_reportViewer.LocalReport.DataSources.Clear();
                WebReportSnapshot snapshotValueParams = handler.LoadReportData(Context.User.Identity.Name, Context.Session.SessionID, DateTime.MinValue, TimeZone.CurrentTimeZone, handler.ValueParameters);
                // Must be stored before UpdatedParams runs below, because UpdatedParams reads this
                // view state entry.
                ViewState["m_parameters"] = snapshotValueParams.Parameters;
                DoDataBind(ViewState["m_parameters"] as Lib.Parameters.WebParameter[]);


                m_reportViewer.LocalReport.DataSources.Clear();
                WebReportSnapshot snapshotUpdatedParams = handler.LoadReportData(Context.User.Identity.Name, Context.Session.SessionID, DateTime.MinValue, TimeZone.CurrentTimeZone, this.UpdatedParams(snapshotValueParams.Parameters.ToList()));

                foreach (ReportDataSource ds in GetReportDataSources(snapshotUpdatedParams))
                    m_reportViewer.LocalReport.DataSources.Add(ds);

                m_reportViewer.LocalReport.SetParameters(GetReportParameters(snapshotUpdatedParams.Parameters));
            }
        }



        /// <summary>
        /// Refresh-path load: merges the parameter control's current values with view state and
        /// loads once. View state is not written here, so it keeps the set from the last full load.
        /// </summary>
        private void RefreshDataSourcesAndParameters(ReportPresentationHandler handler, WebParameter[] parameters)
        {
            if (handler != null )
            {
                m_reportViewer.LocalReport.DataSources.Clear();

                WebReportSnapshot snapshot = handler.LoadReportData(Context.User.Identity.Name, Context.Session.SessionID, DateTime.MinValue, TimeZone.CurrentTimeZone, this.UpdatedParams(ParametersControl.Parameters.OfType<WebParameter>().ToList()));

                foreach (ReportDataSource ds in GetReportDataSources(snapshot))
                    m_reportViewer.LocalReport.DataSources.Add(ds);

                m_reportViewer.LocalReport.SetParameters(GetReportParameters(snapshot.Parameters));
            }
        }

        /// <summary>
        /// Default first-visit load. A first load gives the report's parameters, which are bound
        /// and stored. A second load uses them merged through UpdatedParams, and its data sources
        /// go to the viewer.
        /// </summary>
        private void RefreshDataSourcesAndParameters(ReportPresentationHandler handler)
        {
            if (handler != null)
            {
                // сначала очищаем, т.к. после выбора из истории в источниках остаются даные именно этого снимка
                m_reportViewer.LocalReport.DataSources.Clear();

                // On a first visit view state is still empty here, so UpdatedParams returns an
                // empty array and the first load runs with no parameters.
                List<WebParameter> parameterList = new List<WebParameter>(this.UpdatedParams(ParametersControl.Parameters.OfType<WebParameter>().ToList()));
                WebReportSnapshot snapshot = handler.LoadReportData(Context.User.Identity.Name, Context.Session.SessionID, DateTime.MinValue, TimeZone.CurrentTimeZone, parameterList.ToArray());

                DoDataBind(snapshot.Parameters);
                // Stored before the second UpdatedParams call, which reads it.
                ViewState["m_parameters"] = snapshot.Parameters;

                m_reportViewer.LocalReport.DataSources.Clear();

                WebReportSnapshot updatedSnapshot = handler.LoadReportData(Context.User.Identity.Name, Context.Session.SessionID, DateTime.MinValue, TimeZone.CurrentTimeZone, this.UpdatedParams(snapshot.Parameters.ToList()));

                foreach (ReportDataSource ds in GetReportDataSources(updatedSnapshot))
                    m_reportViewer.LocalReport.DataSources.Add(ds);

                // Viewer parameters come from the first snapshot, while the data sources come from
                // the second.
                m_reportViewer.LocalReport.SetParameters(GetReportParameters(snapshot.Parameters));
            }
        }

        /// <summary>
        /// Fills the history tree with the snapshot times the handler reports between
        /// DateTime.MinValue and the current UTC time, and hides the tree when there are none.
        /// </summary>
        private void RefreshSnapshots(ReportPresentationHandler handler)
        {
            if (handler != null)
            {
                DateTime fromTime = DateTime.UtcNow;
                DateTime toTime = DateTime.MinValue;

                List<DateTime> dateTimes = new List<DateTime>(handler.GetDataSnapshotHistory(Context.User.Identity.Name, Context.Session.SessionID, toTime, fromTime));

                // Times are converted to local time for display;
                // HistoryTreeViewSelectedNodeChanged converts the chosen one back to UTC.
                HierarchicalDataSource<WebTreeNode> historyTitlesHierarchicalDataSource = new HierarchicalDataSource<WebTreeNode>()
                {
                    DataSource = WebTreeNode.CreateTree(dateTimes.ConvertAll<DateTime>(time => time.ToLocalTime()).ToArray())
                };

                m_historyTreeView.DataSource = historyTitlesHierarchicalDataSource;
                m_historyTreeView.DataBind();

                m_historyTreeView.Visible = dateTimes.Count != 0;
            }
        }

        /// <summary>
        /// Wraps each snapshot data source as a viewer data source with the same name and value,
        /// keeping their order.
        /// </summary>
        private static IList<ReportDataSource> GetReportDataSources(WebReportSnapshot snapshot)
        {
            List<ReportDataSource> sources = new List<ReportDataSource>(snapshot.DataSources.Length);
            foreach (WebReportDataSource ds in snapshot.DataSources)
                sources.Add(new ReportDataSource(ds.Name, ds.Value));

            return sources;
        }

        /// <summary>
        /// Converts parameters for the viewer and skips any with a null value. Each value is turned
        /// into strings with the current UI culture. One string gives a single-value parameter;
        /// otherwise a multi-value parameter is built from the array.
        /// </summary>
        private static IList<ReportParameter> GetReportParameters(IEnumerable<WebParameter> parameters)
        {
            List<ReportParameter> result = new List<ReportParameter>();

            foreach (WebParameter p in parameters)
            {
                if (p.Value != null)
                {
                    Type valueType = p.Value != null ? p.Value.GetType() : typeof(object);
                    string[] array_valueString = Lib.Parameters.ParametersUtilities.ConvertToArrayString(p.Value, valueType, CultureInfo.CurrentUICulture);
                    ReportParameter rp = array_valueString.Length == 1 ? new ReportParameter(p.Name, array_valueString[0]) : new ReportParameter(p.Name, array_valueString);

                    if (!result.Contains(rp))
                        result.Add(rp);
                }
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converts a value to text. Null gives null. DateTime uses its default ToString, so the
        /// current culture applies. Other types use their TypeConverter with the given culture, and
        /// give null when no converter can produce a string. A conversion failure is traced and
        /// transfers to the error page.
        /// </summary>
        public string ConvertToString(object value, Type type, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                if (type == typeof(DateTime))
                {
                    return value.ToString();
                }

                TypeConverter converter = TypeDescriptor.GetConverter(type);

                if (converter != null && converter.CanConvertTo(typeof(string)))
                {
                    return converter.ConvertToString(null, culture, value);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
                Context.AddError(e);
                Server.Transfer("~/Error.aspx");
            }

            return null;
        }

        /// <summary>
        /// Binds only the non-hidden parameters to the parameter control; a null array leaves the
        /// control unchanged.
        /// </summary>
        private void DoDataBind(Lib.Parameters.WebParameter[] parameters)
        {
            if (parameters != null)
            {
                List<Lib.Parameters.WebParameter> parameterList = new List<Lib.Parameters.WebParameter>();
                foreach (Lib.Parameters.WebParameter p in parameters)
                {
                    if (!p.Hidden)
                        parameterList.Add(p);
                }

                ParametersControl.Parameters = parameterList.ToArray();
            }
        }

        protected void OnApplyParameters(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
