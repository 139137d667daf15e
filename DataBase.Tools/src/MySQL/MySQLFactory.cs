/*
 * Supplies the MySQL pieces to the DMS registry. A single MySQLTools instance per factory serves
 * as DMS tools, query callback and connection-page callback. CreateConnectionStringControl casts
 * its argument to IMySQLConnectionStringCallback, so it expects the object returned by
 * CreateConnectionStringControlCalback.
 */
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools.MySQL
{
	/// <summary>
	/// Фабрика MySQL: страница MySqlConnectionControl, средства - MySQLTools.
	/// </summary>
	public class MySQLFactory : IDMSFactory
	{
		DMSInfo IDMSFactory.CreateDMSInfo()
		{
			return new DMSInfo(MySQLTools.DMSName, MySQLTools.VisibleName, MySQLTools.ProviderName);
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
			var ctrl = new MySqlConnectionControl();
			ctrl.SetCallback((IMySQLConnectionStringCallback)callback);
			return ctrl;
		}

		object IDMSFactory.CreateConnectionStringControlCalback()
		{
			return m_tools;
		}

		private readonly MySQLTools m_tools = new MySQLTools();
	}
}
