using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools.OLEDB
{
	/// <summary>
	/// Фабрика OLE DB: строка подключения задаётся через Data Links, средства - OLEDBTools.
	/// </summary>
	public class OLEDBFactory : IDMSFactory
	{
		DMSInfo IDMSFactory.CreateDMSInfo()
		{
			return new DMSInfo(OLEDBTools.DMSName, OLEDBTools.VisibleName, OLEDBTools.ProviderName);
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
			// The page needs no callback: the Data Links dialog builds the string on this side.
			return new OLEDBConnectionStringControl();
		}

		object IDMSFactory.CreateConnectionStringControlCalback()
		{
			return null;
		}

		private readonly OLEDBTools m_tools = new OLEDBTools();
	}
}
