/*
 * Ordered, reorderable, name-indexed list of data source descriptors that can also be looked up by
 * Guid.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;

namespace Ralvatix.Tools.DataSources {
	public interface IDataSourceDescriptorsCollection : IList<DataSourceDescriptor>, IReorderingCollection, INamedItemCollection {
		/// <summary>
    /// Дескриптор источника по его идентификатору.
    /// </summary>
    DataSourceDescriptor this[Guid id] { get; }
	}
}
