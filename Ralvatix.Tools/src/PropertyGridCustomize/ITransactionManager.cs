namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Транзационный менеджер для работы с транзакционным редактором.
	/// </summary>
	public interface ITransactionManager
	{
		/// <summary>
		/// Подтвердить транзакцию.
		/// </summary>
		void DoCommit(string name);

		/// <summary>
		/// Отменить транзакцию.
		/// </summary>
		void DoCancel();
	}
}
