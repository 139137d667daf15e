/*
 * Sorts script descriptors by Name through the base text comparison. Non-descriptor arguments
 * count as missing: two missing compare equal, and a single missing one sorts before any script.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.ScriptManaging;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptNameSortingAction : TextSortingAction
    {
        public override int Compare(object x, object y)
        {
            ScriptDescriptor descriptor1 = x as ScriptDescriptor;
            ScriptDescriptor descriptor2 = y as ScriptDescriptor;

            if ((descriptor1 == null) && (descriptor2 == null))
                return 0;
            if (descriptor1 == null)
                return -1;
            if (descriptor2 == null)
                return 1;

            int result = base.Compare(descriptor1.Name, descriptor2.Name);
            
            return result;
        }
    }
}
