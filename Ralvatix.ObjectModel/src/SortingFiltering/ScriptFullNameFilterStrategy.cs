/*
 * Text filter for script full names. All matching comes from TextFilterAction; only the displayed
 * action name is set here.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptFullNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Resources.Strings.TagFullNameFilterActionName;
            }
        }
    }
}
