/*
 * Supplies the Oracle pieces of the database tooling: a fixed DMS description, a connection-string
 * wizard page, and a single OracleTools instance shared as the tools, the SQL query callback and
 * the connection-string callback.
 */
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools.Oracle
{
	public class OracleFactory : IDMSFactory
	{
		#region IDMSFactory members

		DMSInfo IDMSFactory.CreateDMSInfo()
		{
			return new DMSInfo("ORACLE", OracleTools.VisibleName, "System.Data.OracleClient");
		}

		IDMSTools IDMSFactory.CreateDMSTools()
		{
			return m_tools;
		}

		ISqlQueryCallback IDMSFactory.CreateSqlQueryCallback()
		{
			return m_tools;
		}

		IWizardPage IDMSFactory.CreateConnectionStringControl(object callback)
		{
			OracleConnectionStringControl result = new OracleConnectionStringControl();
			// The cast throws InvalidCastException unless callback implements
			// IOracleConnectionStringTools, as the object from
			// CreateConnectionStringControlCalback does.
			result.SetTools((IOracleConnectionStringTools)callback);
			return result;		
		}

		object IDMSFactory.CreateConnectionStringControlCalback()
		{
			return m_tools;
		}

		#endregion

		/// <summary>
		/// One instance per factory, so every interface handed out shares its state.
		/// </summary>
		private readonly OracleTools m_tools = new OracleTools();
	}
}
