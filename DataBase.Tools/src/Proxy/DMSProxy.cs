/*
 * Client-side root that sends query strings through a caller-supplied delegate and owns every
 * proxy it creates. Proxies reach the delegate through the internal Request method.
 */
using System;
using System.Collections.Generic;

namespace DataBase.Tools.Proxy
{
	public class DMSProxy : IDisposable
	{
		public DMSProxy(RequestDelegate requestDelegate)
		{
			m_requestDelegate = requestDelegate;
		}

		public void Dispose()
		{
			// Disposes every created proxy, then empties the list so a second Dispose call has
			// nothing left to dispose.
			foreach(var x in m_list)
			{
				x.Dispose();
			}

			m_list.Clear();
		}

		public DMSToolsProxy CreateDMSTools(string dmsName)
		{
			var proxy = new DMSToolsProxy(dmsName, this);
			m_list.Add(proxy);
			return proxy;
		}

		public ConnectionStringCallbackProxy CreateConnectionStringCallback()
		{
			var proxy = new ConnectionStringCallbackProxy(this);
			m_list.Add(proxy);
			return proxy;
		}

		public SqlQueryCallbackProxy CreateSqlQueryCallback(string dmsName)
		{
			var proxy = new SqlQueryCallbackProxy(dmsName, this);
			m_list.Add(proxy);
			return proxy;
		}


		public delegate void  RequestDelegate(string query, out string response);

		/// <summary>
		/// Passes the query straight to the delegate given to the constructor; the response comes
		/// back through the out parameter.
		/// </summary>
		internal void Request(string query, out string response)
		{
			m_requestDelegate(query, out response);
		}

		private readonly RequestDelegate m_requestDelegate;

		private readonly List<IDisposable> m_list = new List<IDisposable>();

	}
}
