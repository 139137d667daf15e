using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing {
	/// <summary>
	/// Combines synchronous and asynchronous reads and updates. T must be a struct implementing
	/// ITimed, so points are copied by value.
	/// </summary>
	public interface IHistoryDataStorageGateway<T> : IDisposable
		, IHDASyncRead<T>, IHDAAsyncRead<T>
		, IHDASyncUpdate<T>, IHDAAsyncUpdate<T> where T : struct, ITimed {

		#region Append(Insert) methodes...
		/// <summary>
		/// Производит добавление данных в источник данных.
		/// </summary>
		/// <param name="points">Коллекция записываемых данных</param>        
		void AppendRange(IList<T> points);
		#endregion

		/// <summary>
		/// Производит полную очистку данных в источнике данных
		/// </summary>
		void Clear();
	}
}
