/*
 * Sorts history sources by the name of their history settings group. Each group id is turned into
 * a name through the historical manager reached from a source's view controller, and the two names
 * are then compared as text.
 */
using System;
using System.Drawing;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService
{
    [Serializable]
    public class HistSettingsGroupNameSortingAction : TextSortingAction
    {
        #region Methods...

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
            HistorySource a = x as HistorySource;
            HistorySource b = y as HistorySource;

            // Nulls and non-source values sort before sources, and two of them compare equal.
            if ((a == null) && (b == null))
                return 0;

            if (a == null)
                return -1;

            if (b == null)
                return 1;

            // The manager is taken from the view controller of x alone, and it is used to resolve
            // both names.
            using (var controller = ViewController.GetViewController(a))
            {
                if (controller != null)
                {
                    IHistoricalManager manager = controller.ModelItemOwner as HistoricalManager;

                    if (manager != null)
                    {
                        // Equal group ids compare equal without a name lookup.
                        if (a.SettingsGroupId.CompareTo(b.SettingsGroupId) == 0)
                            return 0;

                        string sourcePropName = HistoricalServiceHelperEx.GetSettingsGroupNameById(manager, new HistorySourceBuilder(a));
                        string destPropName = HistoricalServiceHelperEx.GetSettingsGroupNameById(manager, new HistorySourceBuilder(b));

                        return base.Compare(sourcePropName, destPropName);
                    }
                }
            }

            // With no controller or no manager, every pair of sources compares equal.
            return 0;
        }
        #endregion
    }
}
