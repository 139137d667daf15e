namespace DataBase.Tools.Proxy
{
	/// <summary>
	/// Коды запросов ConnectionStringCallbackProxy (совпадают с кодами DMSDictionary, которые разбирает DMSStub).
	/// </summary>
	internal enum DBToolOperation
	{
		CreateCallback = DMSDictionary.ConnectionStringCallbackProxy_Create,
		DisposeCallback = DMSDictionary.ConnectionStringCallbackProxy_Release,
		GetDMSInfo = DMSDictionary.IConnectionStringCallback_GetDMSInfo,
		CreateControlCallback = DMSDictionary.IConnectionStringCallback_CreateControlCallback,
	}
}
