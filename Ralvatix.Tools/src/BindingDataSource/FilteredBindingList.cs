using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.BindingDataSource
{
    /// <summary>
    /// Missing from the first commit: the binding list a wizard grid is bound to (through a
    /// BindingSource). It wraps the given list, so changes go to that list.
    /// </summary>
    public class FilteredBindingList<T> : BindingList<T>
    {
        public FilteredBindingList()
        {
        }

        public FilteredBindingList(IList<T> list)
            : base(list)
        {
        }
    }
}
