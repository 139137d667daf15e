using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Значения параметров запроса, доступные по имени.
    /// </summary>
    public class ParameterValuesCollection : Collection<ParameterValue, SingleThreadSynchronizer>
    {
        public ParameterValuesCollection(IList<ParameterValue> items)
            : base(items)
        {
        }

        /// <summary>
        /// Значение параметра с указанным именем; ParameterValue.Empty, если такого нет.
        /// </summary>
        public ParameterValue this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    return InnerList.FirstOrDefault(item => item.Name == name) ?? ParameterValue.Empty;
                }
            }
        }
    }
}
