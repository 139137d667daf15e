namespace Ralvatix.Tools.Synchronization
{
	/// <summary>
	/// Интерфейс синхронизации доступа к данным.
	/// </summary>
	public interface ISynchronizer
	{
		/// <summary>
		/// Получение объекта, свойства которого синхронизируются методами <see cref="Lock"/> и <see cref="Unlock"/>.
		/// </summary>
		/// <value>
		/// Объект для синхронизации.
		/// </value>
		object SyncRoot {get;}

		/// <summary>
		/// Свойство для исключительных случаев, когда нет необходимости в синхронизации.
		/// </summary>
		bool IsSynchronized {get;}

		/// <summary>
		/// Запрос синхронизируемых действий.
		/// </summary>
		void Lock();

		/// <summary>
		/// Завершение синхронизируемых действий.
		/// </summary>
		void Unlock();
	}
}
