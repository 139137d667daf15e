/*
 * A text filter action that differs from its base only in the display name, which it reads from
 * the resource string for history settings group name filtering.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService
{
    [Serializable]
    public class HistSettingsGroupNameFilterStrategy : Ralvatix.ObjectModel.SortingFiltering.TextFilterAction
    {
        #region TextFilterAction implementation

        /// <override/>
        public override string ActionName
        {
            get
            {
                return Strings.HistSettingsGroupNameFiltering;
            }
        }

        #endregion
    }
}
