/*
 * Mirrors a remote connection-string callback through DMSProxy: the constructor asks the remote
 * side to create a callback and keeps the ID it returns, and each later request sends that ID as
 * an XML attribute. Every call builds its query with XmlWrapper.MakeQuery, sends it with Request
 * and reads the answer with XmlWrapper.ParseResponse. CreateControlCallback builds a typed proxy
 * for a DMS name and records it under the remote ID. Dispose asks the remote side to release the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools.Proxy
{
	public class ConnectionStringCallbackProxy : IDisposable, IConnectionStringCallback
	{
		readonly DMSProxy m_dmsProxy;
		/// <summary>
		/// Per-DMS proxies keyed by their remote ID; Dictionary.Add throws if the same ID comes
		/// back twice.
		/// </summary>
		readonly Dictionary<string, Object> m_proxyDict = new Dictionary<string, object>();
		/// <summary>
		/// Set from the CreateCallback response and sent with every later request.
		/// </summary>
		string m_id;
		
		internal ConnectionStringCallbackProxy(DMSProxy dmsProxy)
		{
			Constraints.CheckNotNull(dmsProxy, "dmsProxy");
			m_dmsProxy = dmsProxy;
			string makeQuery = XmlWrapper.MakeQuery(
				(int)DBToolOperation.CreateCallback, 
				xmlWriter => { });
			string response;
			m_dmsProxy.Request(makeQuery, out response);
			XmlWrapper.ParseResponse(
				response,
				delegate(XmlWrapper xmlWrp)
				{
					m_id = xmlWrp.ReadAttributeValue("ID");
				});
		}

		#region IDisposable Members

		public void Dispose()
		{
			string makeQuery = XmlWrapper.MakeQuery(
				(int)DBToolOperation.DisposeCallback, 
				xmlWriter =>
					{
						xmlWriter.WriteAttributeString("ID", m_id);
					});
			try
			{
				string response;
				m_dmsProxy.Request(makeQuery, out response);
				XmlWrapper.ParseResponse(
					response,
					xmlWrp => {});
			}
			catch (Exception ex)
			{
				Log.System.TraceData(TraceEventType.Error, 0, ex); //log
			}
		}

		#endregion

		#region IConnectionStringCallback Members

		public List<DMSInfo> GetDMSInfo()
		{
			// Stays null if ReadCollection never invokes the count callback.
			List<DMSInfo> result = null;
			string makeQuery = XmlWrapper.MakeQuery(
				(int)DBToolOperation.GetDMSInfo, 
				xmlWriter =>
					{
						xmlWriter.WriteAttributeString("ID", m_id);
					});
			string response;
			m_dmsProxy.Request(makeQuery, out response);
			XmlWrapper.ParseResponse(
				response,
				delegate(XmlWrapper xmlWrp)
					{
						XmlWrapper.ReadCollection(
							xmlWrp,
							count =>
								{
									result = new List<DMSInfo>(count);
								},
							xmlWrp2 =>
								{
									string dmsName = xmlWrp.ReadAttributeValue("DMSName");
									string visibleName = xmlWrp.ReadAttributeValue("VisibleName");
									string providerName = xmlWrp.ReadAttributeValue("ProviderName");
									result.Add(new DMSInfo(dmsName, visibleName, providerName));
								});
					});
			return result;
		}

		public Object CreateControlCallback(string dmsName)
		{
			string makeQuery = XmlWrapper.MakeQuery(
				(int)DBToolOperation.CreateControlCallback, 
				xmlWriter =>
					{
						xmlWriter.WriteAttributeString("ID", m_id);
						xmlWriter.WriteAttributeString("DMSName", dmsName);
					});
			string response;
			m_dmsProxy.Request(makeQuery, out response);
			string id = String.Empty;
			XmlWrapper.ParseResponse(
				response,
				xmlWrp => id = xmlWrp.ReadAttributeValue("ID"));
			// The match is case-sensitive, so "Oracle" or "mysql" fall through to
			// NotSupportedException; OLEDB and ODBC return null and record no proxy.
			switch (dmsName)
			{
			case "MSSQL":
				{
					// Each typed proxy shares this DMSProxy and reaches its remote control object
					// through the returned ID.
					var proxy = new MSSQLConnectionStringCallbackProxy(id, m_dmsProxy);
					m_proxyDict.Add(id, proxy);
					return proxy;
				}
			case "OLEDB":
				// только где dms не реализован
				return null;
			case "ODBC":
				// только где dms не реализован
				return null;
			case "ORACLE":
				{
					var proxy = new OracleConnectionStringToolsProxy(id, m_dmsProxy);
					m_proxyDict.Add(id, proxy);
					return proxy;
				}
			case "MySQL":
				{
					var proxy = new MySQLConnectionStringCallbackProxy(id, m_dmsProxy);
					m_proxyDict.Add(id, proxy);
					return proxy;
				}
			}
			throw new NotSupportedException("Unknown DMS Name = \"" + dmsName + "\"");
		}
		#endregion
	}
}
