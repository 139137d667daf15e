/*
 * Wraps a list of runtime data sources and adds lookups by Guid id and by name, each taking the
 * synchronizer's lock and returning the first match. A missing item gives null, or -1 from
 * IndexByName, and the name indexer is read-only because its setter always throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Коллекция источников данных времени исполнения с доступом по имени и идентификатору.
    /// </summary>
    public class DataSourcesCollection : Collection<DataSource, SingleThreadSynchronizer>, IDataSourcesCollection
    {
        public DataSourcesCollection(IList<DataSource> items)
            : base(items)
        {
        }

        public DataSource this[Guid id]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // With duplicate ids the first source in list order is returned.
                    return InnerList.FirstOrDefault(item => item.Id == id);
                }
            }
        }

        #region INamedItemCollection Members

        public int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                // FindIndex runs on a copy of InnerList and gives -1 when no source has that name.
                return new List<DataSource>(InnerList).FindIndex(item => item.Name == name);
            }
        }

        public string NameByIndex(int index)
        {
            return InnerList[index].Name;
        }

        public object this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    return InnerList.FirstOrDefault(item => item.Name == name);
                }
            }
            set
            {
                throw new NotSupportedException(Strings.NotSupported);
            }
        }

        #endregion
    }
}
