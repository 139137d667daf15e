/*
 * Forwards each ISqlQueryCallback call to an object held by a DMS, by way of XML strings sent
 * through DMSProxy. The constructor asks the DMS to create that object and keeps the ID it
 * returns. Every later request carries this ID, and Dispose asks the DMS to delete the object.
 * Each call follows the same steps: build the request with XmlWrapper.MakeQuery and an EDMSCode,
 * send it with a synchronous Request, then pass the reply to XmlWrapper.ParseResponse, whose
 * callback writes the result into a local variable.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.Proxy
{
    using DataBase.Tools.Data;

    /// <summary>
    /// Прокси для обратного вызова объектом базы данных из DMS.
    /// </summary>
    public class SqlQueryCallbackProxy : IDisposable, ISqlQueryCallback
    {
        /// <summary>
        /// Channel for every request this instance makes, from creation to deletion.
        /// </summary>
        private readonly DMSProxy m_dmsProxy;
        /// <summary>
        /// Set only in the constructor, from the "ID" attribute of the creation reply; every later
        /// request sends it back to identify the DMS-side object.
        /// </summary>
        private String m_id = null;

        /// <summary>
        /// Конструктор для внутреннего использования.
        /// </summary>
        /// <param name="dmsName">Имя DMS.</param>
        /// <param name="dmsProxy">Прокси DMS.</param>
        internal SqlQueryCallbackProxy(String dmsName, DMSProxy dmsProxy)
        {
            // Checked before any request is built, so a null proxy fails here instead of at the
            // Request call.
            Constraints.CheckNotNull(dmsProxy, "dmsProxy");

            this.m_dmsProxy = dmsProxy;

            // Only dmsName is sent with the creation request, and it is not checked here.
            string requestString = XmlWrapper.MakeQuery((int)EDMSCode.CreateSqlQueryCallbackProxy, (writer) =>
                {
                    writer.WriteAttributeString("DMSName", dmsName );
                });

            String responseString;
            this.m_dmsProxy.Request(requestString, out responseString);
            // The callback runs inside ParseResponse, so m_id is set once the constructor returns.
            XmlWrapper.ParseResponse(responseString, (xmlWrp) =>
            {
                this.m_id = xmlWrp.ReadAttributeValue("ID");
            });
        }

        #region IDispose Members

        /// <summary>
        /// Вызывается при уничтожении объекта.
        /// </summary>
        public void Dispose()
        {
            // Built outside the try block, so an exception from MakeQuery still propagates out of
            // Dispose.
            String requestString = XmlWrapper.MakeQuery((int)EDMSCode.DeleteSqlQueryCallbackProxy, (writer) =>
                {
                    writer.WriteAttributeString("ID", this.m_id);
                });

            // Only sending the delete request and parsing its reply are guarded; any exception
            // from them is logged through DBEnvironment and not rethrown.
            try
            {
                String responseString;
                this.m_dmsProxy.Request(requestString, out responseString);
                // The reply is still passed through ParseResponse, but nothing is read from it.
                XmlWrapper.ParseResponse(responseString, (xmlWrp) => { });
            }
            catch (System.Exception ex)
            {
                DBEnvironment.Instance.WriteException(ex);
            }
        }

        #endregion

        #region ISqlQueryCallback Members

        /// <summary>
        /// Формирует строку запроса к SQL серверу.
        /// </summary>
        /// <param name="sqlQueryInfo">Информация о запросе к SQL серверу.</param>
        /// <returns>Строка запроса к SQL серверу.</returns>
        String ISqlQueryCallback.Make(SqlQueryInfo sqlQueryInfo)
        {
            // Returned unchanged unless the parse callback assigns the "SqlQuery" attribute.
            String sqlQuery = String.Empty;

            String requestString = XmlWrapper.MakeQuery((Int32)EDMSCode.CallbackSqlQueryMake,
                (writer) =>
                {
                    writer.WriteAttributeString("ID", this.m_id);
                    // The query details are written into the same request element, after the ID.
                    DMSDictionary.WriteSqlQueryInfo(writer, sqlQueryInfo);
                });

            String responseString;
            this.m_dmsProxy.Request(requestString, out responseString);
            XmlWrapper.ParseResponse(responseString, (xmlWrp) => { sqlQuery = xmlWrp.ReadAttributeValue("SqlQuery"); });
            return sqlQuery;
        }
        /// <summary>
        /// Выдать список имен таблиц.
        /// </summary>
        /// <param name="connectionString">Строка соединения с SQL сервером.</param>
        /// <returns>Список имен таблиц.</returns>
        List<String> ISqlQueryCallback.GetTablesNames(string connectionString)
        {
            // Stays null unless the parse callback reads the list from the reply.
            List<String> namesList = null;

            String requestString = XmlWrapper.MakeQuery((Int32)EDMSCode.CallbackSqlQueryGetTablesNames,
                (writer) =>
                {
                    writer.WriteAttributeString("ID", this.m_id);
                    writer.WriteAttributeString("ConnectionString", connectionString);
                });

            String responseString;
            this.m_dmsProxy.Request(requestString, out responseString);
            XmlWrapper.ParseResponse(responseString, (xmlWrp) => { namesList = XmlWrapper.ReadStringsList(xmlWrp); });
            return namesList;
        }
        /// <summary>
        /// Проверить таблицу на существование.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <returns>true - таблица существует, иначе false.</returns>
        Boolean ISqlQueryCallback.VerifyTable(String connectionString, String tableName)
        {
            String requestString = XmlWrapper.MakeQuery((Int32)EDMSCode.CallbackSqlQueryVerifyTable,
                (writer) =>
                {
                    writer.WriteAttributeString("ID", this.m_id);
                    writer.WriteAttributeString("ConnectionString", connectionString);
                    writer.WriteAttributeString("TableName", tableName);
                });

            String responseString;
            this.m_dmsProxy.Request(requestString, out responseString);
            // The callback reads nothing, so the reply adds no information to the result.
            XmlWrapper.ParseResponse(responseString, (xmlWrp) => { });
            // True is returned whenever Request and ParseResponse complete without an exception;
            // the response is not read for the answer.
            return true;
        }
        /// <summary>
        /// Выдать описание таблицы в SQL сервере.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <returns>Описание таблицы в SQL сервере.</returns>
        TableInfo ISqlQueryCallback.GetTableInfo(String connectionString, String tableName)
        {
            // Stays null unless the parse callback builds a value.
            TableInfo tableInfo = null;

            String requestString = XmlWrapper.MakeQuery((Int32)EDMSCode.CallbackSqlQueryGetTableInfo,
                (writer) =>
                {
                    writer.WriteAttributeString("ID", this.m_id);
                    writer.WriteAttributeString("ConnectionString", connectionString);
                    writer.WriteAttributeString("TableName", tableName);
                });

            String responseString;
            this.m_dmsProxy.Request(requestString, out responseString);
            // DMSDictionary.ReadTableInfo turns the reply into the TableInfo object.
            XmlWrapper.ParseResponse(responseString, (xmlWrp) => { tableInfo = DMSDictionary.ReadTableInfo(xmlWrp); });
            return tableInfo;
        }

        #endregion
    }
}
