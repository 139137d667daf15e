/*
 * Orders history sources by a "path:tag.attribute" key built from each source's node hint path,
 * tag and attribute, and passes that key to the inherited text comparison.
 */
using System;
using System.Drawing;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService
{
    [Serializable]
    public class HistorySourceNameSortingAction : TextSortingAction
    {
        /// <override/>
        public override Icon Icon
        {
          get
          {
            return LR.GetIcon( "EditMask.ico" );
          }
        }

        /// <override/>
        public override int Compare(object x, object y)
        {
            // The as-cast gives null for a null argument and for any object that is not a
            // HistorySource, so both reach the checks below.
            HistorySource a = x as HistorySource;
            HistorySource b = y as HistorySource;

            // Non-source objects sort before sources, and two of them compare equal.
            if( ( a == null ) && ( b == null ) )
                return 0;

            if( a == null )
                return -1;

            if (b == null)
                return 1;

            // Sorting is by the same "path:tag.attribute" text shown in the Name column.
            string sourcePropName = string.Format("{0}:{1}.{2}", a.Node.SavedHintPath,a.Tag, a.Attribute );
            // A null SavedHintPath, Tag or Attribute is formatted as an empty part, for example
            // ":Level.Value".
            string destPropName = string.Format("{0}:{1}.{2}", b.Node.SavedHintPath, b.Tag, b.Attribute);

            // How case and culture are handled depends on TextSortingAction.Compare.
            return base.Compare(sourcePropName, destPropName);
        }
    }
}
