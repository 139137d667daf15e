using System;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет элементы, предназжанченные для реализации механизма изменения состояния пользовательского интерфейса при выполнении длительных процессов.
	/// </summary>
	public static class LongProcessUIStateRegistrator
	{
		/// <summary>
		/// Возвращает или задает значение, указывающее на необходимость отмены длительной процедуры.
		/// </summary>
		public static Boolean IsCancelled
		{
			// One process-wide flag shared by every caller. It stays true until someone sets it
			// back to false.
			get;
			set;
		}
	}
}
