using System;
using System.Collections.Generic;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет элемент, содержащий массив зарегистрированных имен файлов, расположенных в контейнере хранилища.
	/// </summary>
	public static class StorageRegistrator
	{
		private static readonly List<String> s_streamNames =
												new List<String>();
		/// <summary>
		/// Регистрирует имя файла, расположенного в корневом каталоге контейнера хранилища, из которого производится загрузка.
		/// </summary>
		/// <param name="streamName">Имя файла, расположенного в корневом каталоге контейнера хранилища.</param>
		public static void RegisterStreamName(String streamName)
		{
			// Duplicates are ignored using a case-sensitive comparison. Names are never removed,
			// so the list only grows for the lifetime of the process.
			if (!s_streamNames.Contains(streamName))
				s_streamNames.Add(streamName);
		}

		/// <summary>
		/// Возвращает массив имен файлов, расположенных в корневом каталоге контейнера хранилища.
		/// </summary>
		/// <returns>Массив имен файлов, расположенных в корневом каталоге контейнера хранилища.</returns>
		public static String[] GetStreamNames()
		{
			// Returns a copy in registration order. Changing the array does not affect the
			// registry.
			return s_streamNames.ToArray();
		}
	}
}
