/*
 * A regular-expression text filter. Match passes text that contains at least one non-empty match
 * of Pattern, and passes everything when the filter is off or the pattern is empty. Pattern and
 * PatternMode are edited through the mask expression control.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees.Design;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectLibrarianPathFilter : ActionBase, IStringPattern
    {
        public override System.Windows.Forms.Control CreateControl()
        {
            return new MaskExpressionFilterControl(this);
        }

        #region IStringPattern Members

        public PatternMode PatternMode { get; set; }
        public string Pattern { get; set; }
        #endregion

        #region IPatternStrategy Members
        public bool Match(string text)
        {
            if (Enable == false) return true; //Фильтр не используется
            if (String.IsNullOrEmpty(Pattern)) return true; // Фильтр пустой, пропускает все

            // A new Regex is built on each call, so a malformed pattern throws ArgumentException
            // here. Singleline lets '.' match newlines as well.
            Regex regex = new Regex(Pattern, RegexOptions.Singleline);
            
            // Zero-length matches are skipped. Example: "a*" against "bbb" yields only empty
            // matches and returns false, while against "bab" it finds "a" and returns true.
            for (Match match = regex.Match(text); match.Success; match = match.NextMatch())
                if (match.Length > 0) return true;
            return false;
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            // The shallow copy shares the Pattern string, which is immutable, and copies Enable
            // and PatternMode.
            ObjectLibrarianPathFilter filter = (ObjectLibrarianPathFilter)MemberwiseClone();

            return filter;
        }

        #endregion
    }
}
