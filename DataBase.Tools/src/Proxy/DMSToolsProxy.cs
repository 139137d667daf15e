/*
 * Forwards database-tool operations to a remote service over an XML request/response channel. Each
 * method builds a query with XmlWrapper.MakeQuery from an integer operation code and some
 * attributes, sends it through DMSProxy.Request, and reads the reply inside a ParseResponse
 * callback that fills a local variable captured by the delegate. DMSToolsProxy opens a session in
 * its constructor and keeps the returned ID, which most of its later calls send back and which
 * Dispose releases. The three smaller proxy classes are given an existing ID and DMSProxy and use
 * them to fetch server and database name lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DataBase.Tools.MSSQL;
using DataBase.Tools.MySQL;
using DataBase.Tools.Oracle;
using DataBase.Tools.Proxy;
using Ralvatix.Tools.Utilities;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools.Proxy
{
    using DataBase.Tools.Data;

    public class DMSToolsProxy : IDisposable, IDMSTools
    {
        /// <summary>
        /// Transport shared with the other proxies; every request and response in this class passes
        /// through it.
        /// </summary>
        private readonly DMSProxy m_dmsProxy;
        /// <summary>
        /// Session ID assigned from the constructor's response and sent as the "ID" attribute by
        /// later requests and by Dispose.
        /// </summary>
        private string m_id;



        /// <summary>
        /// Opens the remote session: the name and proxy are checked first, then operation 1 is sent
        /// with the DMSName attribute, and the reply's ID attribute becomes m_id.
        /// </summary>
        internal DMSToolsProxy(string dmsName, DMSProxy dmsProxy)
        {
            Constraints.CheckNotNullOrEmpty(dmsName, "dmsName");
            Constraints.CheckNotNull(dmsProxy, "dmsProxy");
            m_dmsProxy = dmsProxy;

            string request = XmlWrapper.MakeQuery(1, delegate(XmlWriter xmlWriter) { xmlWriter.WriteAttributeString("DMSName", dmsName); });

            string response;
            m_dmsProxy.Request(request, out response);

            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { m_id = xmlWrp.ReadAttributeValue("ID"); });
        }

        #region IDisposable Members
        /// <summary>
        /// Sends operation 2 with the session ID to release the remote session.
        /// </summary>
        public void Dispose()
        {
            var requestInit = XmlWrapper.MakeQuery(2, delegate(XmlWriter xmlWriter) { xmlWriter.WriteAttributeString("ID", m_id); });

            // Request or parsing failures are written to the DBEnvironment log and swallowed, so
            // Dispose does not throw for them; building the query happens before the try and is
            // not covered.
            try
            {
                string responseInit;
                m_dmsProxy.Request(requestInit, out responseInit);

                // The empty callback reads nothing; the reply is still passed through
                // ParseResponse like every other call.
                XmlWrapper.ParseResponse(responseInit, delegate(XmlWrapper xmlWrp) {  });
            }
            catch (Exception ex)
            {
                DBEnvironment.Instance.WriteException(ex);
            }
        }

        #endregion

        #region IDMSTools Members

        /// <summary>
        /// Operation 3 with the session ID and connection string.
        /// </summary>
        public bool VerifyConnectionString(string connectionString)
        {
            string request = XmlWrapper.MakeQuery(3, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                         });

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) {  });

            // The result does not come from the reply: true is returned whenever Request and
            // ParseResponse complete without throwing.
            return true;
        }

        /// <summary>
        /// Operation 4; the reply's Result attribute decides the outcome.
        /// </summary>
        public bool VerifySqlQuery(string connectionString, string sqlQuery)
        {
            string request = XmlWrapper.MakeQuery(4, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                             xmlWriter.WriteAttributeString("SqlQuery",sqlQuery);
                                                         });

            // Stays false if the parse callback never assigns it.
            bool result = false;

            string response;
            m_dmsProxy.Request(request, out response);
            // Result is parsed as an integer and any nonzero value means true, so "0" gives false
            // and "1" or "-1" give true; a non-numeric value makes int.Parse throw.
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { result = int.Parse( xmlWrp.ReadAttributeValue("Result"))!= 0; });

            return result;
        }

        /// <summary>
        /// Operation 5; same Result handling as VerifySqlQuery, so "0" means the connection test
        /// failed.
        /// </summary>
        public bool TestConnection(string connectionString)
        {
            string request = XmlWrapper.MakeQuery(5, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                         });

            bool result = false;

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { result = int.Parse(xmlWrp.ReadAttributeValue("Result")) != 0; });

            return result;
        }

        /// <summary>
        /// Operation 23 sends only the connection string, without the session ID.
        /// </summary>
        public int GetConnectionTimeout(string connectionString)
        {
            string request = XmlWrapper.MakeQuery(23, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                         });

            // -1 is returned if the callback does not assign a value; otherwise the parsed Result
            // is returned unchanged.
            int timeout = -1;

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { timeout = int.Parse(xmlWrp.ReadAttributeValue("Result")); });

            return timeout;
        }

        /// <summary>
        /// Operation 6; the table description is parsed from the reply by
        /// DMSDictionary.ReadTableInfo.
        /// </summary>
        public TableInfo GetTableInfo(string connectionString, string sqlQuery)
        {
            string request = XmlWrapper.MakeQuery(6, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                             xmlWriter.WriteAttributeString("SqlQuery",sqlQuery);
                                                         });

            // Remains null if the parse callback does not run.
            TableInfo tableInfo = null;

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { tableInfo = DMSDictionary.ReadTableInfo(xmlWrp); });

            return tableInfo;
        }

        /// <summary>
        /// Operation 7 returns the values of one column of the query result as a list of objects.
        /// </summary>
        public List<object> GetColumnValues(string connectionString, string sqlQuery, string columnName)
        {
            string request = XmlWrapper.MakeQuery(7, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                             xmlWriter.WriteAttributeString("SqlQuery",sqlQuery);
                                                             xmlWriter.WriteAttributeString("ColumnName",columnName);
                                                         });

            // Null until ReadCollection calls the count callback, which must come before any item
            // callback or the Add would hit a null list.
            List<object> result = null;

            string response;
            m_dmsProxy.Request(request, out response);
            // The first delegate receives the element count and creates the list with that
            // capacity; the second, taking no parameters, reads each value from the outer xmlWrp
            // with ReadNodeValue and appends it in reply order.
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { XmlWrapper.ReadCollection(xmlWrp, delegate(Int32 count) { result = new List<object>(count);}, delegate { result.Add(xmlWrp.ReadNodeValue());});} );

            return result;
        }

        /// <summary>
        /// Operation 8 with the session ID and the database name.
        /// </summary>
        public bool CheckDBName(string dbName)
        {
            string request = XmlWrapper.MakeQuery(8, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("DBName", dbName);
                                                         });

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { });

            // As in VerifyConnectionString, true only reflects that the call completed without
            // throwing.
            return true;
        }

        /// <summary>
        /// Operation 22 sends only the connection string, without the session ID.
        /// </summary>
        public bool CheckConnectionStringFormat(string connectionString)
        {
            string request = XmlWrapper.MakeQuery(22, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ConnectionString",connectionString);
                                                         });


            // Defaults to true, so the method returns true if the callback never assigns it.
            bool result = true;

            string response;
            m_dmsProxy.Request(request, out response);
            // The comparison is ordinal and case-sensitive: only the exact text "True" yields
            // true, while "true" or "1" yield false.
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { result = xmlWrp.ReadAttributeValue("Result").Equals("True"); });

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Remote implementation of the MSSQL connection-string callback, reusing a session ID and
    /// transport supplied by its creator.
    /// </summary>
    internal class MSSQLConnectionStringCallbackProxy : IMSSQLConnectionStringCallback
    {
        private readonly DMSProxy m_dmsProxy;
        private readonly string m_id;

        /// <summary>
        /// Both arguments are checked before being stored; an empty ID is rejected as well as a
        /// null one.
        /// </summary>
        internal MSSQLConnectionStringCallbackProxy(string id, DMSProxy dmsProxy)
        {
            Constraints.CheckNotNullOrEmpty(id, "id");
            Constraints.CheckNotNull(dmsProxy, "dmsProxy");

            m_id = id;
            m_dmsProxy = dmsProxy;
        }

        #region IMSSQLConnectionStringCallback Members

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through
        /// IMSSQLConnectionStringCallback; operation 19 returns the server names read with
        /// ReadStringsList.
        /// </summary>
        List<string> IMSSQLConnectionStringCallback.GetServersNames()
        {
            string request = XmlWrapper.MakeQuery(19, delegate(XmlWriter xmlWriter) { xmlWriter.WriteAttributeString("ID", m_id); });

            string response;
            m_dmsProxy.Request(request, out response);

            // Stays null if the reply's callback does not run.
            List<string> result = null;
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { result= XmlWrapper.ReadStringsList(xmlWrp); });

            return result;
        }


        /// <summary>
        /// Operation 20 lists database names reachable with the given connection string; also
        /// reachable only through the interface.
        /// </summary>
        List<string> IMSSQLConnectionStringCallback.GetDataBasesNames(string connectionString)
        {
            List<string> result = null;

            string request = XmlWrapper.MakeQuery(20, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString", connectionString);
                                                         });

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { result = XmlWrapper.ReadStringsList(xmlWrp); });

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Remote implementation of the MySQL connection-string callback, holding a session ID and
    /// transport like the MSSQL proxy.
    /// </summary>
    internal class MySQLConnectionStringCallbackProxy : IMySQLConnectionStringCallback
    {
        private readonly DMSProxy m_dmsProxy;
        private readonly string m_id;

        /// <summary>
        /// Same argument checks as the other proxy constructors.
        /// </summary>
        internal MySQLConnectionStringCallbackProxy(string id, DMSProxy dmsProxy)
        {
            Constraints.CheckNotNullOrEmpty(id, "id");
            Constraints.CheckNotNull(dmsProxy, "dmsProxy");

            m_id = id;
            m_dmsProxy = dmsProxy;
        }

        #region IMySQLConnectionStringCallback Members

        /// <summary>
        /// Operation 24 returns database names for the connection string; unlike the MSSQL version
        /// this method is public.
        /// </summary>
        public List<string> GetDataBasesNames(string connectionString)
        {
            List<string> result = null;

            string request = XmlWrapper.MakeQuery(24, delegate(XmlWriter xmlWriter)
                                                         {
                                                             xmlWriter.WriteAttributeString("ID", m_id);
                                                             xmlWriter.WriteAttributeString("ConnectionString", connectionString);
                                                         });

            string response;
            m_dmsProxy.Request(request, out response);
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { result = XmlWrapper.ReadStringsList(xmlWrp); });

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Remote implementation of the Oracle connection-string tools, holding a session ID and
    /// transport.
    /// </summary>
    internal class OracleConnectionStringToolsProxy : IOracleConnectionStringTools
    {
        private readonly DMSProxy m_dmsProxy;
        private readonly string m_id;

        /// <summary>
        /// Same argument checks as the other proxy constructors.
        /// </summary>
        internal OracleConnectionStringToolsProxy(string id, DMSProxy dmsProxy)
        {
            Constraints.CheckNotNullOrEmpty(id, "id");
            Constraints.CheckNotNull(dmsProxy, "dmsProxy");

            m_id = id;
            m_dmsProxy = dmsProxy;
        }

        #region IOracleConnectionStringTools Members

        /// <summary>
        /// Operation 21 returns each Oracle server with the names of its databases.
        /// </summary>
        public List<OracleServer> GetDbAndServer()
        {
            // Null if the reply's collection callbacks are never invoked.
            List<OracleServer> result = null;

            string request = XmlWrapper.MakeQuery(21, delegate(XmlWriter xmlWriter) { xmlWriter.WriteAttributeString("ID", m_id); });

            string response;
            m_dmsProxy.Request(request, out response);
            // The count callback creates an empty list without using the count as capacity; each
            // element is read through its own nodeWrp, taking the ServerName attribute and then
            // the nested string list of database names.
            XmlWrapper.ParseResponse(response, delegate(XmlWrapper xmlWrp) { XmlWrapper.ReadCollection(xmlWrp, delegate(Int32 count) { result = new List<OracleServer>(); }, delegate(XmlWrapper nodeWrp) { string serverName = nodeWrp.ReadAttributeValue("ServerName");
                                                                                                                                                                                                    List<string> dbnames = XmlWrapper.ReadStringsList(nodeWrp);
                                                                                                                                                                                                    // One OracleServer is appended per element, in the
                                                                                                                                                                                                    // order the reply lists them.
                                                                                                                                                                                                    result.Add(new OracleServer(serverName, dbnames)); } ); });

            return result;
        }

        #endregion
    }
}
