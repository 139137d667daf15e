using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.DataSources {
	/// <summary>
	/// Индексированная коллекция источников
	/// </summary>
	public interface IDataSourcesCollection : IList<DataSource>, INamedItemCollection {
    /// <summary>
    /// Источник по его идентификатору.
    /// </summary>
    DataSource this[Guid id] { get; }
	}
}
