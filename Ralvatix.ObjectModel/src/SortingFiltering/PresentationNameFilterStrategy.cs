/*
 * Text filter for a presentation's name; TextFilterAction does the matching and this class only
 * supplies the displayed action name.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.SortFilterSelect;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class PresentationNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get { return Strings.TagNameFiltering; }
        }
    }
}
