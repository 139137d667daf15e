/*
 * Holds IHierarchyData items in a list that also serves as the IHierarchicalEnumerable the views
 * return from Select.
 */
using System.Collections.Generic;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    public class HierarchicalModelList : List<IHierarchyData>, IHierarchicalEnumerable
    {
        public HierarchicalModelList()
        {
        }

        public HierarchicalModelList(IEnumerable<IHierarchyData> collection)
            : base(collection)
        {
        }
        /// <summary>
        /// Items are already hierarchy data, so each is returned as it is; anything else gives
        /// null.
        /// </summary>
        public IHierarchyData GetHierarchyData(object enumeratedItem)
        {
            return enumeratedItem as IHierarchyData;
        }
    }
}
