/*
 * Orders tagged-object tree nodes by their full name, passing the two strings to the text
 * comparison of TextSortingAction.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectFullNameSortingAction : TextSortingAction
    {
        #region IComparerSelect Members
        /// <summary>
        /// A null service provider skips the base configuration entirely instead of being passed
        /// on.
        /// </summary>
        public override void Configure(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null) return;

            base.Configure(serviceProvider);
        }

        public override int Compare(object x, object y)
        {
            TaggedObjectHolderTreeNode descriptorX = x as TaggedObjectHolderTreeNode;
            TaggedObjectHolderTreeNode descriptorY = y as TaggedObjectHolderTreeNode;

            int result;

            //Если OtbTaggedObject-ы null, то не имеют смысла сравнения.
            if (descriptorX == null && descriptorY == null) return 0;
            // An argument of another type counts as null here, and null sorts before any node, so
            // such entries collect at the start.
            if (descriptorX == null) return -1;
            if (descriptorY == null) return 1;

            // The direction and the string rules come from TextSortingAction.Compare.
            result = base.Compare(descriptorX.FullName, descriptorY.FullName);

            return result;
        }
        #endregion
    }
}
