/*
 * A collection of runtime parameters, guarded by a SingleThreadSynchronizer, that adds lookups by
 * parameter id and by name. Lookups take the synchronizer's lock and return the first match, so
 * when names or ids repeat the earliest entry wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Runtime parameters, found by position, name or id.
    /// </summary>
    public class RuntimeParametersCollection : Collection<IRuntimeParameter, SingleThreadSynchronizer>, IRuntimeParametersCollection
    {
        public RuntimeParametersCollection(IList<IRuntimeParameter> items)
            : base(items)
        {
        }

        public IRuntimeParameter this[Guid id]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Gives null when no parameter has this id.
                    return InnerList.FirstOrDefault(item => item.ParameterID == id);
                }
            }
        }

        #region INamedItemCollection Members

        public int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                // Returns -1 when the name is absent. String == compares ordinally, so the match
                // is case-sensitive.
                return new List<IRuntimeParameter>(InnerList).FindIndex(item => item.Name == name);
            }
        }

        public string NameByIndex(int index)
        {
            return InnerList[index].Name;
        }

        /// <summary>
        /// The parameter with the name; null when there is none.
        /// </summary>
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
                // The name indexer is read-only; every assignment throws.
                throw new NotSupportedException(Strings.NotSupported);
            }
        }

        #endregion
    }
}
