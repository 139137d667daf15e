/*
 * Defines filter actions for an alarm log. Each action holds a pattern, reports through Match
 * whether a value passes, saves and restores that pattern as one string, and creates a Windows
 * Forms control bound to itself. Three base actions cover a true/false pattern, a chosen subset of
 * a text list, and a time window. The strategy classes only rename these actions and, for
 * categories and event groups, fill the text list from an alarm manager. Every action is disabled
 * by default, and a disabled action matches every value.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.SortingFiltering;

using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    #region class CategoryFilterStrategy

    /// <summary>
    /// Filters alarms by category name; setting AlarmManager fills the list of choices that the
    /// selection control offers.
    /// </summary>
    [Serializable]
    public class CategoryFilterStrategy : TextListFilterAction
    {
        private IAlarmManager manаger = null;
        public override string ActionName
        {
            get
            {
                return Strings.CategoryFiltering;
            }
        }
        public IAlarmManager AlarmManager
        {
            get { return manаger; }
            // The choice list is rebuilt on every set from the type names in the manager's
            // TypesDictionary, in its enumeration order. A null value keeps the manager stored
            // earlier and rebuilds from that one. The new list replaces SourceValues, while
            // ResultValues, the current selection, is left as it was.
            set
            {
                if(value != null)
                    manаger = value;

                List<string> sourceList = new List<string>();
                foreach(KeyValuePair<int, EventType> item in manаger.TypesDictionary.Types)
                {
                    sourceList.Add(item.Value.Name);
                }
                SourceValues = sourceList;
            }
        }
    }

    #endregion

    #region class EventGroupFilterStrategy

    /// <summary>
    /// Works like CategoryFilterStrategy, but the choices come from the names of the manager's
    /// event groups.
    /// </summary>
    [Serializable]
    public class EventGroupFilterStrategy : TextListFilterAction
    {
        private IAlarmManager manаger = null;
        public override string ActionName
        {
            get
            {
                return Strings.EventGroupFiltering;
            }
        }
        public IAlarmManager AlarmManager
        {
            get { return manаger; }
            // Rebuilds SourceValues from GroupsDictionary.EventGroups on every set; a null value
            // reuses the manager stored before.
            set
            {
                if (value != null)
                    manаger = value;

                List<string> sourceList = new List<string>();
                foreach (KeyValuePair<int, DictionaryEventGroup> item in manаger.GroupsDictionary.EventGroups)
                {
                    sourceList.Add(item.Value.Name);
                }
                SourceValues = sourceList;
            }
        }
    }

    #endregion

    #region class LastAckTimeFilterStrategy

    [Serializable]
    public class LastAckTimeFilterStrategy : DateTimeFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Strings.LastAckTimeFiltering;
            }
        }
    }

    #endregion

    #region class AcknowledgerIdFilterStrategy

    [Serializable]
    public class AcknowledgerIdFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Strings.AcknowledgerIdFiltering;
            }
        }
    }

    #endregion

    #region class CommentFilterStrategy

    [Serializable]
    public class CommentFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Strings.CommentFiltering;
            }
        }
    }

    #endregion

    #region class BooleanFilterAction

    /// <summary>
    /// Matches a boolean column against one wanted value chosen by PatternMode; TrueName and
    /// FalseName are stored but not read by Match.
    /// </summary>
    [Serializable]
    public class BooleanFilterAction : ActionBase, IBooleanPattern, IFilteringSelecionParametersAction
    {
        #region Override_implementation

        public override Icon Icon
        {
            get { return LR.GetIcon("EditMask.ico"); }
        }
        /// <summary>
        /// Defaults to the FalseValue mode with the filter disabled, so nothing is hidden until it
        /// is enabled.
        /// </summary>
        public BooleanFilterAction()
        {
            // initialization PatternMode
            PatternMode = BoolPatternMode.FalseValue;
            // non activation by default
            base.Enable = false;
        }
        public BooleanFilterAction
            (BoolPatternMode mode, string trueValueName, string falseValueName, bool enable)
        {
            PatternMode = mode;
            TrueName = trueValueName;
            FalseName = falseValueName;
            base.Enable = enable;
        }
        /// <summary>
        /// When enabled, TrueValue passes only true and FalseValue passes only false, and any other
        /// mode value passes nothing. For example, with TrueValue a row holding false is hidden.
        /// </summary>
        public bool Match(bool filterValue)
        {
            // if filter not enable returns all rows
            if(Enable == false) return true;

            bool result = false;

            if(PatternMode == BoolPatternMode.TrueValue)
            {
                if(filterValue) result = true;
                return result;
            }
            if(PatternMode == BoolPatternMode.FalseValue)
            {
                if(!filterValue) result = true;
                return result;
            }

            return false;
        }
        /// <summary>
        /// The new control is given this instance itself, not a copy, as its PatternInterface.
        /// </summary>
        public override Control CreateControl()
        {
            return new SortingFiltering.Design.BooleanSimpleFilterControl { PatternInterface = this };
        }
        /// <summary>
        /// MemberwiseClone copies all fields, so the clone starts with the same mode and labels;
        /// the label strings are shared, and strings cannot change.
        /// </summary>
        public override object Clone()
        {
            BooleanFilterAction clone = (BooleanFilterAction)MemberwiseClone();
            clone.PatternMode = this.PatternMode;
            return clone;
        }

        #endregion

        public virtual string TrueName { get; set; }
        public virtual string FalseName { get; set; }
        public BoolPatternMode PatternMode { get; set; }

        /// <summary>
        /// The saved form is the prefix "PatternMode:" followed by the enum name, for example
        /// "PatternMode:TrueValue".
        /// </summary>
        public string GetFilteringValue()
        {
            return "PatternMode:" + PatternMode.ToString();
        }
        public void SetFilteringValue(string filteringValue)
        {
            if(filteringValue.Contains("PatternMode:"))
            {
                // The prefix is 12 characters long, so Substring(12) drops it:
                // "PatternMode:FalseValue" gives "FalseValue". A remainder that names neither mode
                // leaves PatternMode unchanged.
                string valueWithoutPrefix = filteringValue.Substring(12);
                if(valueWithoutPrefix == BoolPatternMode.FalseValue.ToString())
                    PatternMode = BoolPatternMode.FalseValue;
                if(valueWithoutPrefix == BoolPatternMode.TrueValue.ToString())
                    PatternMode = BoolPatternMode.TrueValue;
            }
        }
    }

    #endregion

    #region class TextListFilterAction

    /// <summary>
    /// Passes a text only if it equals one of the selected entries in ResultValues; SourceValues
    /// holds the choices offered for selection.
    /// </summary>
    [Serializable]
    public class TextListFilterAction : ActionBase, ITextListPattern, IFilteringSelecionParametersAction
    {
        #region Override_implementation

        public override Icon Icon
        {
            get { return LR.GetIcon("Filter.ico"); }
        }
        public TextListFilterAction()
        {
            SourceValues = new List<string>();
            ResultValues = new List<string>();

            // non activation by default
            base.Enable = false;
        }
        /// <summary>
        /// The given list is stored by reference as SourceValues, and the selection starts empty.
        /// </summary>
        public TextListFilterAction(List<string> values, bool enable)
        {
            Constraints.CheckNotNull(values, "values");
            SourceValues = values;
            ResultValues = new List<string>();
            base.Enable = enable;
        }
        /// <summary>
        /// The comparison uses string.Equals, so it is ordinal and case-sensitive. An enabled
        /// filter with an empty or null selection hides every row.
        /// </summary>
        public bool Match(string text)
        {
            // if filter not enable returns all rows
            if(Enable == false) return true;

            if(ResultValues != null && ResultValues.Count > 0)
            {
                foreach(var account in ResultValues)
                {
                    if(text.Equals(account))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override Control CreateControl()
        {
            return new SortingFiltering.Design.TextListSimpleFilterControl { PatternInterface = this };
        }
        public override object Clone()
        {
            TextListFilterAction clone = (TextListFilterAction)MemberwiseClone();
            // The clone gets its own copies of the SourceValues and ResultValues lists, so
            // changing the selection on one does not change it on the other.
            clone.SourceValues = SourceValues == null ? null : new List<string>(SourceValues);
            clone.ResultValues = ResultValues == null ? null : new List<string>(ResultValues);
            return clone;
        }

        #endregion

        public List<string> SourceValues { get; set; }
        public List<string> ResultValues { get; set; }

        /// <summary>
        /// Joins the selection with '*' and adds no trailing separator: "A" and "B" give "A*B", and
        /// an empty selection gives an empty string.
        /// </summary>
        public string GetFilteringValue()
        {
            string values = String.Empty;

            if(ResultValues != null && ResultValues.Count > 0)
            {
                for(int i = 0; i < ResultValues.Count; i++)
                {
                    values += ResultValues[i];
                    if(i != ResultValues.Count - 1)
                    {
                        values += "*";
                    }
                }
            }
            return values;
        }
        public void SetFilteringValue(string filteringValue)
        {
            // A null or empty string leaves the current selection as it is rather than clearing
            // it.
            if(!String.IsNullOrEmpty(filteringValue))
            {
                string[] results = filteringValue.Split('*');
                if(results.Length > 0)
                {
                    ResultValues.Clear();
                    foreach(var res in results)
                    {
                        // ResultValues is cleared first, so it holds only the restored entries.
                        // Text "A*B" gives "A" and "B".
                        ResultValues.Add(res);
                    }
                }
            }
        }
    }

    #endregion

    #region Class DateTimeFilterAction

    /// <summary>
    /// Passes a time that falls after StartDateTime and no later than EndDateTime, or no later than
    /// the current moment when UseEndDateTimeNow is set.
    /// </summary>
    [Serializable]
    public class DateTimeFilterAction : ActionBase, IDateTimePattern, IFilteringSelecionParametersAction
    {
        #region Override_implementation

        public override Icon Icon
        {
            get { return LR.GetIcon("Time.ico"); }
        }
        public DateTimeFilterAction()
        {
            StartDateTime = DateTime.MinValue;
            // This is captured once at construction, so with UseEndDateTimeNow false the default
            // window ends at the moment the action was created.
            EndDateTime = DateTime.Now;
            UseEndDateTimeNow = false;
            // non activation by default
            base.Enable = false;
        }
        public DateTimeFilterAction(
            DateTime start, DateTime end, bool useEndTimeNow, bool enable)
        {
            StartDateTime = start;
            EndDateTime = end;
            UseEndDateTimeNow = useEndTimeNow;
            base.Enable = enable;
        }
        public bool Match(DateTime dateTime)
        {
            // if filter not enable returns all rows
            if(Enable == false) return true;

            bool result = false;
            DateTime startTime = StartDateTime;
            // DateTime.Now is read on each call, so a live end bound moves forward as time passes.
            DateTime endTime = UseEndDateTimeNow ? DateTime.Now : EndDateTime;

            // The start bound is exclusive and the end bound inclusive: with start 10:00 and end
            // 11:00, a value of 10:00 fails, while 10:30 and 11:00 pass.
            if(dateTime > startTime && dateTime <= endTime) result = true;
            return result;
        }
        public override Control CreateControl()
        {
            return new SortingFiltering.Design.DateTimeSimpleFilterControl { PatternInterface = this };
        }
        /// <summary>
        /// DateTime and bool are value types, so the clone's window is independent of this one
        /// after copying.
        /// </summary>
        public override object Clone()
        {
            DateTimeFilterAction clone = (DateTimeFilterAction)MemberwiseClone();
            clone.StartDateTime = StartDateTime;
            clone.EndDateTime = EndDateTime;
            clone.UseEndDateTimeNow = UseEndDateTimeNow;
            return clone;
        }

        #endregion

        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool UseEndDateTimeNow { get; set; }
        /// <summary>
        /// The saved form is UseEndDateTimeNow, the start and the end joined by '*', with dates
        /// written in the current culture, as in "True*start*end".
        /// </summary>
        public string GetFilteringValue()
        {
            return UseEndDateTimeNow.ToString() + "*" +
                StartDateTime.ToString(CultureInfo.CurrentCulture) + 
                "*" +
                EndDateTime.ToString(CultureInfo.CurrentCulture);
        }
        public void SetFilteringValue(string filteringValue)
        {
            if(!String.IsNullOrEmpty(filteringValue))
            {
                string[] results = filteringValue.Split('*');
                // Any part count other than three leaves all three values unchanged.
                // Convert.ToDateTime parses with the current culture, so the text reads back as
                // written only under the same culture that GetFilteringValue used.
                if(results.Length == 3)
                {
                    // Boolean.ToString writes "True" or "False", which equal TrueString and
                    // FalseString; any other first part keeps the previous setting.
                    if(results[0] == Boolean.TrueString)
                    {
                        UseEndDateTimeNow = true;
                    }
                    if(results[0] == Boolean.FalseString)
                    {
                        UseEndDateTimeNow = false;
                    }
                    StartDateTime = Convert.ToDateTime(results[1]);
                    EndDateTime = Convert.ToDateTime(results[2]);
                }
            }
        }
    }
    #endregion
}
