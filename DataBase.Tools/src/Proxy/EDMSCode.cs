namespace DataBase.Tools.Proxy
{
	/// <summary>
	/// Коды запросов SqlQueryCallbackProxy (совпадают с кодами DMSDictionary, которые разбирает DMSStub).
	/// </summary>
	internal enum EDMSCode
	{
		CreateSqlQueryCallbackProxy = DMSDictionary.SqlQueryCallbackProxy_Create,
		DeleteSqlQueryCallbackProxy = DMSDictionary.SqlQueryCallbackProxy_Release,
		CallbackSqlQueryMake = DMSDictionary.ISqlQueryCallback_Make,
		CallbackSqlQueryGetTablesNames = DMSDictionary.ISqlQueryCallback_GetTablesNames,
		CallbackSqlQueryVerifyTable = DMSDictionary.ISqlQueryCallback_VerifyTable,
		CallbackSqlQueryGetTableInfo = DMSDictionary.ISqlQueryCallback_GetTableInfo,
	}
}
