/*
 * Text filter that decides whether a string passes, reading Pattern according to PatternMode as a
 * wildcard mask, a regular expression or a semicolon-separated list of exact strings. Match is the
 * entry point. GetFilteringValue and SetFilteringValue turn mode and pattern into one
 * "PatternMode:<mode> <pattern>" string and back. The editor is a
 * MaskExpressionSimpleFilterControl bound to this object.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    [Serializable]
    public class TextFilterAction : ActionBase, IStringPattern, IActionState, IFilteringSelecionParametersAction
    {

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("EditMask.ico");
            }
        }


        #region ctor's


        public TextFilterAction()
            : base()
        {
            Pattern = string.Empty;
            PatternMode = PatternMode.Mask;
            Enable = false;
            CreatePatternFromMask();
        }

        public TextFilterAction(string pattern, PatternMode mask, bool enable)
            : base()
        {
            Pattern = pattern;
            PatternMode = mask;
            Enable = enable;
            if (PatternMode == PatternMode.Mask)
                CreatePatternFromMask();
        }
        #endregion

        #region Members

        void CreatePatternFromMask()
        {
            Pattern = Pattern;
        }
        #endregion

        #region Implementing IFilter

        /// <summary>
        /// Returns true without testing when the filter is disabled, the text is null or empty, or
        /// the pattern is null or empty, so blank cells always pass.
        /// </summary>
        public bool Match(string text)
        {
            if (!Enable)
                return true;
            if (string.IsNullOrEmpty(text))
                return true;
            if (string.IsNullOrEmpty(Pattern))
                return true;

            var bMatch = false;
            switch (PatternMode)
            {
                case PatternMode.Mask:
                    {
                        bMatch = RegexUtilities.IsMatchWildCard(Pattern, text, RegexOptions.None);
                    }
                    break;
                case PatternMode.Regex:
                    Match tMatch;
                    try
                    {
                        // Singleline lets '.' match newlines; the regex is built again on every
                        // call.
                        var regEx = new Regex(Pattern, RegexOptions.Singleline);
                        tMatch = regEx.Match(text);
                        // Empty matches are skipped, so a pattern like "a*" on "bab" finds "a" at
                        // index 1 instead of the empty match at index 0.
                        while (tMatch.Success && tMatch.Length == 0)
                            tMatch = tMatch.NextMatch();
                    }
                    catch (ArgumentException)
                    {
                        // An invalid pattern throws ArgumentException when the Regex is
                        // constructed and is treated as a match, so a malformed regex filters
                        // nothing out.
                        return true;
                    }
                    // When no non-empty match was found, Value is empty and the text fails.
                    bMatch = !string.IsNullOrEmpty(tMatch.Value);
                    break;
                case PatternMode.StringsCollection:
                    // Each part must equal the whole text exactly and case-sensitively: "High;Low"
                    // passes "Low" but not "low" or "Lo".
                    if (Pattern.Split(';').Any(stringPattern => text == stringPattern))
                        bMatch = true;
                    break;
            }
            // Any other PatternMode value leaves bMatch false.
            return bMatch;
        }

        #endregion

        #region Base members
        public override Control CreateControl()
        {
            return new MaskExpressionSimpleFilterControl { PatternInterface = this };
        }

        public override object Clone()
        {
            // создаем копию
            var cloned = (TextFilterAction)MemberwiseClone();

            cloned.Pattern = Pattern;
            cloned.PatternMode = PatternMode;
            return cloned;
        }
        #endregion

        #region Properties

        #region Implementing IStringPattern
        public PatternMode PatternMode { get; set; }
        public string Pattern { get; set; }
        #endregion
        #endregion


        #region IFilteringSelecionParametersAction Members

        public string GetFilteringValue()
        {
            // For example, Regex mode with pattern "^A" yields "PatternMode:Regex ^A".
            return "PatternMode:" + PatternMode + " " + Pattern;
        }

        public void SetFilteringValue(string filteringValue)
        {
            if (filteringValue.Contains("PatternMode:"))
            {
                // The value is split on spaces and used only when there are exactly two parts, so
                // a pattern containing a space is ignored and the current settings stay.
                string[] values = filteringValue.Split(' ');
                if (values.Length == 2)
                {
                    // Drops the 12-character "PatternMode:" prefix, leaving the mode name; a name
                    // that matches no mode changes nothing.
                    string mode = values[0].Substring(12);
                    if (mode == PatternMode.Mask.ToString())
                    {
                        PatternMode = PatternMode.Mask;
                        Pattern = values[1];
                    }
                    if (mode == PatternMode.Regex.ToString())
                    {
                        PatternMode = PatternMode.Regex;
                        Pattern = values[1];
                    }
                    if (mode == PatternMode.StringsCollection.ToString())
                    {
                        PatternMode = PatternMode.StringsCollection;
                        Pattern = values[1];
                    }
                }
            }
        }

        #endregion
    }
}
