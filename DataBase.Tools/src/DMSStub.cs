/*
 * Serves the protocol on the tool side by turning an XML query string into an XML response string.
 * XmlWrapper.ParseQuery hands Processing an operation code and a reader, and a switch routes the
 * code to one Do_ handler. Each handler reads its attributes, calls a DMS object and builds the
 * reply with XmlWrapper.MakeResponse. Objects are addressed by Guid string handles issued by the
 * create operations and kept in four dictionaries until a release operation removes them. A caller
 * must create a handle before using it, and must create a connection-string callback before asking
 * it for control callbacks, whose ids the MSSQL, Oracle and MySQL operations then take.
 */
using System;
using System.Collections.Generic;
using DataBase.Tools.Data;
using DataBase.Tools.MSSQL;
using DataBase.Tools.Oracle;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.TDS.Tools;
using DataBase.Tools.MySQL;

namespace DataBase.Tools
{
	public class DMSStub
	{
		/// <summary>
		/// Handle to IDMSTools, filled by DMSToolsProxy_Create and read by every IDMSTools_
		/// operation.
		/// </summary>
		private readonly Dictionary<string, IDMSTools> m_dmsTools = new Dictionary<string, IDMSTools>();
		/// <summary>
		/// Connection-string callback handle to the ids of the control callbacks created under it,
		/// so releasing the parent can also drop those controls.
		/// </summary>
		private readonly Dictionary<string, List<string>> m_csc = new Dictionary<string, List<string>>();
		/// <summary>
		/// Control id to the object returned by the factory; each DMS-specific operation casts it
		/// to its own interface, and an id of another DMS's control fails that cast with
		/// InvalidCastException.
		/// </summary>
		private readonly Dictionary<string, object> m_controls = new Dictionary<string, object>();
		/// <summary>
		/// Handle to ISqlQueryCallback, filled by SqlQueryCallbackProxy_Create and used by the
		/// ISqlQueryCallback_ operations.
		/// </summary>
		private readonly Dictionary<string, ISqlQueryCallback> m_sql = new Dictionary<string, ISqlQueryCallback>();

		/// <summary>
		/// The dispatcher's return value becomes the response text; exceptions thrown by a handler
		/// are left to ParseQuery.
		/// </summary>
		public void Processing(string query, out string response)
		{
			response = XmlWrapper.ParseQuery(query, (code, xmlWrp) =>
			{
				switch(code)
				{
					case DMSDictionary.DMSToolsProxy_Create:
						return Do_DMSToolsProxy_Create(xmlWrp);

					case DMSDictionary.DMSToolsProxy_Release:
						return Do_DMSToolsProxy_Release(xmlWrp);

					case DMSDictionary.IDMSTolls_VerifyConnectionString:
						return Do_IDMSTolls_VerifyConnectionString(xmlWrp);

					case DMSDictionary.IDMSTools_VerifySqlQuery:
						return Do_IDMSTools_VerifySqlQuery(xmlWrp);

					case DMSDictionary.IDMSTools_TestConnection:
						return Do_IDMSTools_TestConnection(xmlWrp);

					case DMSDictionary.IDMSTools_GetTableInfo:
						return Do_IDMSTools_GetTableInfo(xmlWrp);

					case DMSDictionary.IDMSTools_GetColumnValues:
						return Do_IDMSTools_GetColumnValues(xmlWrp);

					case DMSDictionary.IDMSTools_VerifyDBName:
						return Do_IDMSTools_VerifyDBName(xmlWrp);

					case DMSDictionary.ConnectionStringCallbackProxy_Create:
						return Do_ConnectionStringCallbackProxy_Create();

					case DMSDictionary.ConnectionStringCallbackProxy_Release:
						return Do_ConnectionStringCallbackProxy_Release(xmlWrp);

					case DMSDictionary.IConnectionStringCallback_GetDMSInfo:
						return Do_IConnectionStringCallback_GetDMSInfo(xmlWrp);

					case DMSDictionary.IConnectionStringCallback_CreateControlCallback:
						return Do_IConnectionStringCallback_CreateControlCallback(xmlWrp);

					case DMSDictionary.SqlQueryCallbackProxy_Create:
						return Do_SqlQueryCallbackProxy_Create(xmlWrp);

					case DMSDictionary.SqlQueryCallbackProxy_Release:
						return Do_SqlQueryCallbackProxy_Release(xmlWrp);

					case DMSDictionary.ISqlQueryCallback_Make:
						return Do_ISqlQueryCallback_Make(xmlWrp);

					case DMSDictionary.ISqlQueryCallback_GetTablesNames:
						return Do_ISqlQueryCallback_GetTablesNames(xmlWrp);

					case DMSDictionary.ISqlQueryCallback_VerifyTable:
						return Do_ISqlQueryCallback_VerifyTable(xmlWrp);

					case DMSDictionary.ISqlQueryCallback_GetTableInfo:
						return Do_ISqlQueryCallback_GetTableInfo(xmlWrp);

					case DMSDictionary.IMSSQLConnectionStringCallback_GetServersNames:
						return Do_IMSSQLConnectionStringCallback_GetServersNames(xmlWrp);

					case DMSDictionary.IMSSQLConnectionStringCallback_GetDataBasesNames:
						return Do_IMSSQLConnectionStringCallback_GetDataBasesNames(xmlWrp);

					case DMSDictionary.IOracleConnectionStringTools_GetDbAndServer:
						return Do_IOracleConnectionStringTools_GetDbAndServer(xmlWrp);

					case DMSDictionary.IMySQLConnectionStringCallback_GetDataBasesNames:
						return Do_IMySQLConnectionStringCallback_GetDataBasesNames(xmlWrp);
				}

				// Reached for any code without a case above; the message is the numeric code.
				throw new NotSupportedException(code.ToString());
			});
		}

		/// <summary>
		/// Each call gets a fresh Guid, so handles stay distinct even when a factory returns the
		/// same tools instance every time, as MSSQLFactory does.
		/// </summary>
		private string Do_DMSToolsProxy_Create(XmlWrapper xmlWrp)
		{
			var dmsName = xmlWrp.ReadAttributeValue(DMSDictionary.DMSName);

			IDMSTools dtools = DMSFactories.GetFactory(dmsName).CreateDMSTools();
			var id = Guid.NewGuid().ToString();
			m_dmsTools.Add(id, dtools);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.ID, id);
				});
		}

		/// <summary>
		/// Removing an unknown or already released id does nothing; the reply has no attributes.
		/// </summary>
		private string Do_DMSToolsProxy_Release(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			m_dmsTools.Remove(id);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
				});
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException for an unknown or released id; the boolean
		/// result is sent as "1" or "0".
		/// </summary>
		private string Do_IDMSTolls_VerifyConnectionString(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			IDMSTools dmsTools = m_dmsTools[id];
			bool r = dmsTools.VerifyConnectionString(connectionString);

			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.Result, r ? "1" : "0");
				});
		}

		private string Do_IDMSTools_VerifySqlQuery(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			var sqlQuery = xmlWrp.ReadAttributeValue(DMSDictionary.SqlQuery);
			IDMSTools dmsTools = m_dmsTools[id];
			var ret = dmsTools.VerifySqlQuery(connectionString, sqlQuery);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.Result, ret ? "1" : "0");
				});
		}

		private string Do_IDMSTools_TestConnection(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			IDMSTools dmsTools = m_dmsTools[id];
			bool r = dmsTools.TestConnection(connectionString);

			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.Result, r ? "1" : "0");
				});
		}

		/// <summary>
		/// The table info goes out through DMSDictionary.WriteTableInfo so the client can read it
		/// back with ReadTableInfo.
		/// </summary>
		private string Do_IDMSTools_GetTableInfo(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			var sqlQuery = xmlWrp.ReadAttributeValue(DMSDictionary.SqlQuery);
			IDMSTools dmsTools = m_dmsTools[id];
			Data.TableInfo tableInfo = dmsTools.GetTableInfo(connectionString, sqlQuery);

			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					DMSDictionary.WriteTableInfo(xmlWriter, tableInfo);
				});
		}

		/// <summary>
		/// Each value is sent as its ToString text, so the client receives strings whatever the
		/// column type.
		/// </summary>
		private string Do_IDMSTools_GetColumnValues(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			var sqlQuery = xmlWrp.ReadAttributeValue(DMSDictionary.SqlQuery);
			var columnName = xmlWrp.ReadAttributeValue(DMSDictionary.ColumnName);
			IDMSTools dmsTools = m_dmsTools[id];
			var result = dmsTools.GetColumnValues(connectionString, sqlQuery, columnName);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					XmlWrapper.WriteCollection(xmlWriter, result.Count, (xmlWriter2, index) =>
						{
							xmlWriter2.WriteValue(result[index].ToString());
						});
				});
		}

		/// <summary>
		/// Returns the CheckDBName result as "1" or "0".
		/// </summary>
		private string Do_IDMSTools_VerifyDBName(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var dbName = xmlWrp.ReadAttributeValue(DMSDictionary.DBName);
			IDMSTools dmsTools = m_dmsTools[id];
			bool r = dmsTools.CheckDBName(dbName);

			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.Result, r ? "1" : "0");
				});
		}


		/// <summary>
		/// Takes no DMS name; the new handle starts with an empty list of control ids.
		/// </summary>
		private string Do_ConnectionStringCallbackProxy_Create()
		{
			var id = Guid.NewGuid().ToString();
			m_csc.Add(id, new List<string>());
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.ID, id);
				});
		}

		/// <summary>
		/// TryGetValue makes an unknown id harmless; each child control entry is removed first,
		/// then the parent.
		/// </summary>
		private string Do_ConnectionStringCallbackProxy_Release(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			List<string> stids;
			if(m_csc.TryGetValue(id, out stids))
				foreach(string cid in stids) m_controls.Remove(cid);
			m_csc.Remove(id);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
				});
		}

		/// <summary>
		/// Builds one DMSInfo per name returned by DMSFactories.GetAllDMSNames, and writes each
		/// entry with its name, visible name and provider name.
		/// </summary>
		private string Do_IConnectionStringCallback_GetDMSInfo(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);

			List<String> dmsNames = DMSFactories.GetAllDMSNames();
			List<DMSInfo> dmsInfo = new List<DMSInfo>();
			foreach(string s in dmsNames) dmsInfo.Add(DMSFactories.GetFactory(s).CreateDMSInfo());

			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					XmlWrapper.WriteCollection(xmlWriter, dmsInfo.Count, (xmlWriter2, index) =>
						{
							var i = dmsInfo[index];
							xmlWriter2.WriteAttributeString(DMSDictionary.DMSName, i.DMSName);
							xmlWriter2.WriteAttributeString(DMSDictionary.VisibleName, i.VisibleName);
							xmlWriter2.WriteAttributeString(DMSDictionary.ProviderName, i.ProviderName);
						});
				});
		}

		/// <summary>
		/// Looking up the parent with the indexer throws for an unknown handle before any control
		/// is created.
		/// </summary>
		private string Do_IConnectionStringCallback_CreateControlCallback(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var dmsName = xmlWrp.ReadAttributeValue(DMSDictionary.DMSName);
			List<String> stids = m_csc[id];
			var controlId = Guid.NewGuid().ToString();

			object callback = DMSFactories.GetFactory(dmsName).CreateConnectionStringControlCalback();
			// The new control id is recorded under its parent and in the control table; on release
			// of the parent its m_controls entries are removed as well.
			stids.Add(controlId);
			m_controls.Add(controlId, callback);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.ID, controlId);
				});
		}

		/// <summary>
		/// Returns a new handle to the SQL query callback made by the named DMS factory.
		/// </summary>
		private string Do_SqlQueryCallbackProxy_Create(XmlWrapper xmlWrp)
		{
			var dmsName = xmlWrp.ReadAttributeValue(DMSDictionary.DMSName);

			var callback = DMSFactories.GetFactory(dmsName).CreateSqlQueryCallback();
			var id = Guid.NewGuid().ToString();
			m_sql.Add(id, callback);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.ID, id);
				});
		}

		private string Do_SqlQueryCallbackProxy_Release(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			m_sql.Remove(id);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
				});
		}

		/// <summary>
		/// The same request carries the SqlQueryInfo element after the ID attribute; the generated
		/// SQL text is returned in the SqlQuery attribute.
		/// </summary>
		private string Do_ISqlQueryCallback_Make(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);

			var info = DMSDictionary.ReadSqlQueryInfo(xmlWrp);

			var callback = m_sql[id];
			string r = callback.Make(info);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					xmlWriter.WriteAttributeString(DMSDictionary.SqlQuery, r);
				});
		}

		private string Do_ISqlQueryCallback_GetTablesNames(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);

			var callback = m_sql[id];
			List<string> r = callback.GetTablesNames(connectionString);
			var ret = XmlWrapper.MakeResponse(xmlWriter =>
				{
					XmlWrapper.WriteStringsList(xmlWriter, r);
				});
			return ret;
		}

		/// <summary>
		/// The reply carries no attributes; nothing from VerifyTable is written into it.
		/// </summary>
		private string Do_ISqlQueryCallback_VerifyTable(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			var tableName = xmlWrp.ReadAttributeValue(DMSDictionary.TableName);

			var callback = m_sql[id];
			callback.VerifyTable(connectionString, tableName);
			var ret = XmlWrapper.MakeResponse(xmlWriter =>
				{
				});
			return ret;
		}

		/// <summary>
		/// Like Do_IDMSTools_GetTableInfo, but takes a table name instead of a query.
		/// </summary>
		private string Do_ISqlQueryCallback_GetTableInfo(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var connectionString = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);
			var tableName = xmlWrp.ReadAttributeValue(DMSDictionary.TableName);

			var callback = m_sql[id];
			var r = callback.GetTableInfo(connectionString, tableName);
			var ret = XmlWrapper.MakeResponse(xmlWriter =>
				{
					DMSDictionary.WriteTableInfo(xmlWriter, r);
				});
			return ret;
		}


		/// <summary>
		/// The id must come from CreateControlCallback for the MSSQL DMS, or the cast fails.
		/// </summary>
		private string Do_IMSSQLConnectionStringCallback_GetServersNames(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);

			var callback = (IMSSQLConnectionStringCallback) m_controls[id];
			List<string> ret = callback.GetServersNames();
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					XmlWrapper.WriteStringsList(xmlWriter, ret);
				});
		}

		private string Do_IMSSQLConnectionStringCallback_GetDataBasesNames(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var cs = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);

			var callback = (IMSSQLConnectionStringCallback) m_controls[id];
			List<string> ret = callback.GetDataBasesNames(cs);
			return XmlWrapper.MakeResponse(xmlWriter =>
				{
					XmlWrapper.WriteStringsList(xmlWriter, ret);
				});
		}

		/// <summary>
		/// A null server list is sent as an empty collection; each entry carries its ServerName
		/// attribute and a nested list of database names.
		/// </summary>
		private string Do_IOracleConnectionStringTools_GetDbAndServer(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var callback = (IOracleConnectionStringTools) m_controls[id];
			List<OracleServer> result = callback.GetDbAndServer();
			return XmlWrapper.MakeResponse(
				xmlWriter => XmlWrapper.WriteCollection(xmlWriter, (result != null) ? result.Count : 0,
																	(xmlWriter2, idx) =>
																		{
																			OracleServer cr = result[idx];
																			xmlWriter2.WriteAttributeString(DMSDictionary.ServerName,
																											cr.ServerName);
																			XmlWrapper.WriteStringsList(xmlWriter2, cr.DataBase);
																		}));
		}

		/// <summary>
		/// The id must refer to a control created for MySQL, or the cast fails.
		/// </summary>
		private string Do_IMySQLConnectionStringCallback_GetDataBasesNames(XmlWrapper xmlWrp)
		{
			var id = xmlWrp.ReadAttributeValue(DMSDictionary.ID);
			var cs = xmlWrp.ReadAttributeValue(DMSDictionary.ConnectionString);

			var callback = (IMySQLConnectionStringCallback)m_controls[id];
			List<string> ret = callback.GetDataBasesNames(cs);
			return XmlWrapper.MakeResponse(xmlWriter =>
			{
				XmlWrapper.WriteStringsList(xmlWriter, ret);
			});
		}
	}
}
