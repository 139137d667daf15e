namespace DataBase.Tools.WT.MySQL
{
	/// <summary>
	/// Класс доступа к данным.
	/// </summary>
	partial class MySQLWTStorage12 : IWTStorage, IWTStorageVersion
	{
	}
}
