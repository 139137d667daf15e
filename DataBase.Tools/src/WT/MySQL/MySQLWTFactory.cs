namespace DataBase.Tools.WT.MySQL
{
	/// <summary>
	/// Фабрика хранилищ.
	/// </summary>
	class MySQLWTFactory : WTFactory
	{
		#region IWTFactory Members

		/// <summary>
		/// Инициализация списка хранилищ.
		/// </summary>
		protected override void Initialize()
		{
			// This is the only storage this factory registers.
			Storages.Add(new MySQLWTStorage12());
		}

		#endregion
	}
}
