/*
 * Text filter applied to a script's saved library hint path. It shows a mask-expression control,
 * and Clone copies the pattern and its mode so the copy matches the same text.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScriptManaging;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptLibrarianPathFilter : TextFilterAction
    {
        public override Control CreateControl()
        {
            return new ObjectModel.SortingFiltering.Design.MaskExpressionFilterControl(this);
        }

        public override object Clone()
        {
            ScriptLibrarianPathFilter filter=(ScriptLibrarianPathFilter)base.MemberwiseClone();
            filter.PatternMode = this.PatternMode;
            filter.Pattern = this.Pattern;
            return filter;
        }
    }
}
