/*
 * Orders tagged-object tree nodes by Name using the string comparison of TextSortingAction. Null
 * entries and entries of other types sort first. Configure passes on only non-null providers.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Сортировка по имени
    /// </summary>
    [Serializable]
    public class ObjectNameSortingAction : TextSortingAction
    {
        /// <summary>
        /// По имени
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override int Compare(object x, object y)
        {
            TaggedObjectHolderTreeNode objectDescriptorX = x as TaggedObjectHolderTreeNode;
            TaggedObjectHolderTreeNode objectDescriptorY = y as TaggedObjectHolderTreeNode;

            int result;

            //Если обьекты null, то не имеют смысла сравнения.
            if (objectDescriptorX == null && objectDescriptorY == null) return 0;
            // Example: X is null and Y is a node, so the result is -1 and nulls gather at the
            // start.
            if (objectDescriptorX == null) return -1;
            if (objectDescriptorY == null) return 1;


            // The direction and the string rules come from TextSortingAction.Compare.
            result = base.Compare(objectDescriptorX.Name, objectDescriptorY.Name);

            return result;
        }

        public override void Configure(IServiceProvider serviceProvider)
        {
            // A null provider leaves the base configuration unapplied.
            if (serviceProvider == null) return;

            base.Configure(serviceProvider);
        }
    }
}
