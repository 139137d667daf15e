using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	/// <summary>
	/// Выполняет функции управления открытыми архивами трендов и доступа к ним.
	/// </summary>
	internal class TrendStorageManager
	{
		#region Конструктор

		/// <summary>
		/// Storages are keyed by file name as given, so the same file reached through two different
		/// path strings gets two separate TrendStorage instances.
		/// </summary>
		public TrendStorageManager()
		{
			m_storages = new Dictionary<string, TrendStorage>();
		}
		#endregion

		#region Методы открытые

		/// <summary>
		/// Repeated calls with the same name return the one instance created on the first call;
		/// nothing here counts how many callers hold it.
		/// </summary>
		public TrendStorage OpenStorage(String filename)
		{
			//1. если уже открыт архив с таким именем */
			if (!m_storages.ContainsKey(filename))
			{
				//2. создаем новый
				TrendStorage trendStorage = new TrendStorage(filename);

				//3. регистрируем
				m_storages.Add(filename, trendStorage);
			}

			//4.извлекаем
			return m_storages[filename];
		}

		public void CloseAllStorages()
		{
			foreach (TrendStorage trendStorage in m_storages.Values)
			{
				trendStorage.Close();
			}

			// Cleared after every storage is closed, so an exception from one Close leaves the
			// dictionary holding the closed and the unclosed entries alike.
			m_storages.Clear();
		}
		#endregion

		#region Поля

		private Dictionary<string, TrendStorage> m_storages;
		#endregion
	}
}
