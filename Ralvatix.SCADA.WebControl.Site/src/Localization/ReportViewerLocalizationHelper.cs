/*
 * Supplies the report viewer's interface texts from the site's localized resource strings by
 * implementing the viewer's messages interface. Every property reads one resource entry and passes
 * it through a single helper, which turns null, empty or whitespace-only text into null. For this
 * interface, a null value makes the viewer fall back to its built-in wording. A resource entry
 * left blank therefore shows the default text instead of an empty label.
 */
using System;
using Microsoft.Reporting.WebForms;
using System.Resources;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Localization
{
    /// <summary>
    /// Holds no state and caches nothing, so every property read goes back to the resource class.
    /// </summary>
    public sealed class ReportViewerLocalizationHelper : IReportViewerMessages
    {
        #region IReportViewerMessages Members

        /// <summary>
        /// Each member below follows one pattern: a single resource lookup, then the blank-to-null
        /// helper.
        /// </summary>
        public string DocumentMapButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.DocumentMapButtonToolTip); }
        }

        public string ParameterAreaButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.ParameterAreaButtonToolTip); }
        }

        public string FirstPageButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.FirstPageButtonToolTip); }
        }

        public string PreviousPageButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.PreviousPageButtonToolTip); }
        }

        /// <summary>
        /// The current-page box tooltip reads its own entry, separate from the page navigation
        /// buttons.
        /// </summary>
        public string CurrentPageTextBoxToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.CurrentPageTextBoxToolTip); }
        }

        /// <summary>
        /// The entry is returned as stored; nothing here formats it or inserts page numbers into
        /// it.
        /// </summary>
        public string PageOf
        {
            get { return ReplaceEmptyStringWithNull(Strings.PageOf); }
        }

        public string NextPageButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.NextPageButtonToolTip); }
        }

        public string LastPageButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.LastPageButtonToolTip); }
        }

        public string BackButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.BackButtonToolTip); }
        }

        public string RefreshButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.RefreshButtonToolTip); }
        }

        public string PrintButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.PrintButtonToolTip); }
        }

        public string ExportButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.ExportButtonToolTip); }
        }

        public string ZoomControlToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.ZoomControlToolTip); }
        }

        public string SearchTextBoxToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.SearchTextBoxToolTip); }
        }

        public string FindButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.FindButtonToolTip); }
        }

        public string FindNextButtonToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.FindNextButtonToolTip); }
        }

        /// <summary>
        /// The two zoom entries give the option texts for fitting the report to page width or to
        /// the whole page.
        /// </summary>
        public string ZoomToPageWidth
        {
            get { return ReplaceEmptyStringWithNull(Strings.ZoomToPageWidth); }
        }

        public string ZoomToWholePage
        {
            get { return ReplaceEmptyStringWithNull(Strings.ZoomToWholePage); }
        }

        public string FindButtonText
        {
            get { return ReplaceEmptyStringWithNull(Strings.FindButtonText); }
        }

        public string FindNextButtonText
        {
            get { return ReplaceEmptyStringWithNull(Strings.FindNextButtonText); }
        }

        public string ViewReportButtonText
        {
            get { return ReplaceEmptyStringWithNull(Strings.ViewReportButtonText); }
        }

        public string ProgressText
        {
            get { return ReplaceEmptyStringWithNull(Strings.ProgressText); }
        }

        public string TextNotFound
        {
            get { return ReplaceEmptyStringWithNull(Strings.TextNotFound); }
        }

        public string NoMoreMatches
        {
            get { return ReplaceEmptyStringWithNull(Strings.NoMoreMatches); }
        }

        /// <summary>
        /// The change-credentials button text is separate from its tooltip, which is read further
        /// down.
        /// </summary>
        public string ChangeCredentialsText
        {
            get { return ReplaceEmptyStringWithNull(Strings.ChangeCredentialsText); }
        }

        /// <summary>
        /// Both the null check box label and the null value text come from the single NullValue
        /// entry, so editing that entry changes both.
        /// </summary>
        public string NullCheckBoxText
        {
            get { return ReplaceEmptyStringWithNull(Strings.NullValue); }
        }

        public string NullValueText
        {
            get { return ReplaceEmptyStringWithNull(Strings.NullValue); }
        }

        /// <summary>
        /// True and false texts come from the TrueValue and FalseValue entries respectively.
        /// </summary>
        public string TrueValueText
        {
            get { return ReplaceEmptyStringWithNull(Strings.TrueValue); }
        }

        public string FalseValueText
        {
            get { return ReplaceEmptyStringWithNull(Strings.FalseValue); }
        }

        public string SelectAValue
        {
            get { return ReplaceEmptyStringWithNull(Strings.SelectAValue); }
        }

        public string UserNamePrompt
        {
            get { return ReplaceEmptyStringWithNull(Strings.UserNamePrompt); }
        }

        public string PasswordPrompt
        {
            get { return ReplaceEmptyStringWithNull(Strings.PasswordPrompt); }
        }

        public string SelectAll
        {
            get { return ReplaceEmptyStringWithNull(Strings.SelectAll); }
        }

        public string TodayIs
        {
            get { return ReplaceEmptyStringWithNull(Strings.TodayIs); }
        }

        /// <summary>
        /// The export formats tooltip, export button text and format prompt are three separate
        /// entries, so each can be left blank on its own.
        /// </summary>
        public string ExportFormatsToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.ExportFormatsToolTip); }
        }

        public string ExportButtonText
        {
            get { return ReplaceEmptyStringWithNull(Strings.ExportButtonText); }
        }

        public string SelectFormat
        {
            get { return ReplaceEmptyStringWithNull(Strings.SelectFormat); }
        }

        public string DocumentMap
        {
            get { return ReplaceEmptyStringWithNull(Strings.DocumentMap); }
        }

        /// <summary>
        /// Left blank, this entry falls back to the viewer's own invalid page message.
        /// </summary>
        public string InvalidPageNumber
        {
            get { return ReplaceEmptyStringWithNull(Strings.InvalidPageNumber); }
        }

        /// <summary>
        /// Reads the entry spelled ChangeCredentialsTooltip, whose casing differs from the property
        /// name; a rename on either side must keep the resource key matched.
        /// </summary>
        public string ChangeCredentialsToolTip
        {
            get { return ReplaceEmptyStringWithNull(Strings.ChangeCredentialsTooltip); }
        }

        /// <summary>
        /// Returns null for null, empty or whitespace-only input, and otherwise the input unchanged
        /// and untrimmed. For example, "  " gives null, while " Print " keeps its surrounding
        /// spaces.
        /// </summary>
        private static string ReplaceEmptyStringWithNull(string input)
        {
            // The explicit null check is required because calling Trim on a null reference would
            // throw.
            if(input == null)
            {
                return null;
            }

            // Trim makes a copy only for the blank test; the string returned is the original one.
            return string.IsNullOrEmpty(input.Trim()) ? null : input;
        }
        #endregion
    }
}
