/*
 * Text filter for a presentation's full name; TextFilterAction does the matching and this class
 * only supplies the displayed action name.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.SortFilterSelect;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class PresentationFullNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get { return Strings.TagFullNameFilterActionName; }
        }
        
    }
}
