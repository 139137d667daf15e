/*
 * Builds the MSSQL parts: the tools, SQL query callback and control callback methods all return
 * the single MSSQLTools instance held in m_tools, so every handle made through one factory shares
 * it.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools.MSSQL
{
	public class MSSQLFactory : IDMSFactory
	{
		DMSInfo IDMSFactory.CreateDMSInfo()
		{
			return new DMSInfo("MSSQL",MSSQLTools.VisibleName, "System.Data.SqlClient");
		}

		IDMSTools IDMSFactory.CreateDMSTools()
		{
			return m_tools;
		}

		ISqlQueryCallback IDMSFactory.CreateSqlQueryCallback()
		{
			return m_tools;
		}
		
		/// <summary>
		/// The callback must implement IMSSQLConnectionStringCallback or the cast throws
		/// InvalidCastException.
		/// </summary>
		IWizardPage IDMSFactory.CreateConnectionStringControl(object callback)
		{
			var ctrl = new MSSQLConnectionStringControl();
			ctrl.SetTools((IMSSQLConnectionStringCallback) callback);

			return ctrl;
		}

		object IDMSFactory.CreateConnectionStringControlCalback()
		{
			return m_tools;
		}

		private readonly MSSQLTools m_tools = new MSSQLTools();
	}
}
