using System;

namespace Ralvatix.Tools.Synchronization
{
	/// <summary>
	/// Обобщенный интерфейс синхронизации.
	/// </summary>
	/// <typeparam name="T"> Тип сигнала.</typeparam>
	public interface ISignal<T>: IDisposable
	{
		/// <summary>
		/// Выдать сигнал.
		/// </summary>
		void Send(T signal);

		/// <summary>
		/// Получить сигнал.
		/// </summary>
		T Receive();

		/// <summary>
		/// Получить сигнал.
		/// </summary>
		/// <param name="timeOut">Время ожидания, после которого выдается исключение.</param>
		T Receive(int timeOut);
	}
}
