/*
 * Gives the script name filter its display name; matching, pattern modes and cloning come
 * unchanged from TextFilterAction.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Text filter applied to the script Name.
    /// </summary>
    [Serializable]
    public class ScriptNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                // Shares its resource string with tag name filtering.
                return Strings.TagNameFiltering;
            }
        }
    }
}
