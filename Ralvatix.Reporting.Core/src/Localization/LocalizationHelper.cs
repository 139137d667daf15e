/*
 * Supplies the localized captions, tooltips and prompts that the Microsoft ReportViewer WinForms
 * control asks for through IReportViewerMessages, taking each one from the Strings resource class.
 * Every property runs its resource value through ReplaceEmptyStringWithNull, so a resource that is
 * missing, empty or only whitespace comes back as null rather than as blank text. One shared
 * instance is created on first access to Instance and is reused after that. The properties read
 * the resources again on each call, so the text follows whatever culture the Strings class
 * resolves at that moment.
 */
namespace Ralvatix.Reporting.Core.Localization
{
    using Ralvatix.Reporting.Core.Resources;
    using Microsoft.Reporting.WinForms;
    using System;

    /// <summary>
    /// Sealed, and with a private constructor, so Instance is the only way to get an object of this
    /// type.
    /// </summary>
    public sealed class LocalizationHelper : IReportViewerMessages
    {
        /// <summary>
        /// Stays null until the first read of Instance, and then holds the one object for the life
        /// of the process.
        /// </summary>
        private static LocalizationHelper s_instance;
        /// <summary>
        /// A private lock object, so that no outside code can take the same lock and block
        /// Instance.
        /// </summary>
        private static readonly object s_lockObject = new object();

        /// <summary>
        /// Kept private and empty because the class has no state of its own; every value comes from
        /// the resource class.
        /// </summary>
        private LocalizationHelper()
        {
        }

        /// <summary>
        /// Exposed as the interface rather than the concrete class, so callers depend only on the
        /// IReportViewerMessages contract.
        /// </summary>
        public static IReportViewerMessages Instance
        {
            get
            {
                // The lock is taken on every read, not only the first. This ensures that two
                // threads racing on the first access cannot each build an instance and return
                // different objects.
                lock (s_lockObject)
                {
                    if (s_instance == null)
                    {
                        s_instance = new LocalizationHelper();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// Each member below follows one pattern: look up a resource by the matching name and pass
        /// it through ReplaceEmptyStringWithNull.
        /// </summary>
        public string DocumentMapButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.DocumentMapButtonToolTip);
            }
        }

        public string ParameterAreaButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ParameterAreaButtonToolTip);
            }
        }

        public string FirstPageButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.FirstPageButtonToolTip);
            }
        }

        public string PreviousPageButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PreviousPageButtonToolTip);
            }
        }

        public string CurrentPageTextBoxToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.CurrentPageTextBoxToolTip);
            }
        }

        public string PageOf
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PageOf);
            }
        }

        public string NextPageButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.NextPageButtonToolTip);
            }
        }

        public string LastPageButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.LastPageButtonToolTip);
            }
        }

        public string BackButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.BackButtonToolTip);
            }
        }

        public string RefreshButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.RefreshButtonToolTip);
            }
        }

        public string PrintButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PrintButtonToolTip);
            }
        }

        public string ExportButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ExportButtonToolTip);
            }
        }

        public string ZoomControlToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ZoomControlToolTip);
            }
        }

        public string SearchTextBoxToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.SearchTextBoxToolTip);
            }
        }

        public string FindButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.FindButtonToolTip);
            }
        }

        public string FindNextButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.FindNextButtonToolTip);
            }
        }

        public string ZoomToPageWidth
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ZoomToPageWidth);
            }
        }

        public string ZoomToWholePage
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ZoomToWholePage);
            }
        }

        public string FindButtonText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.FindButtonText);
            }
        }

        public string FindNextButtonText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.FindNextButtonText);
            }
        }

        public string ViewReportButtonText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ViewReportButtonText);
            }
        }

        public string ProgressText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ProgressText);
            }
        }

        public string TextNotFound
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.TextNotFound);
            }
        }

        public string NoMoreMatches
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.NoMoreMatches);
            }
        }

        public string ChangeCredentialsText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ChangeCredentialsText);
            }
        }

        /// <summary>
        /// NullCheckBoxText, NullValueText and NullCheckBoxToolTip all read the same
        /// Strings.NullValue resource. Changing that one resource therefore changes all three texts
        /// together.
        /// </summary>
        public string NullCheckBoxText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.NullValue);
            }
        }

        /// <summary>
        /// Shares Strings.NullValue with NullCheckBoxText and NullCheckBoxToolTip rather than
        /// having a resource of its own.
        /// </summary>
        public string NullValueText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.NullValue);
            }
        }

        /// <summary>
        /// TrueValueText and FalseValueText are backed by the TrueValue and FalseValue resources,
        /// not by resources named after the properties.
        /// </summary>
        public string TrueValueText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.TrueValue);
            }
        }

        public string FalseValueText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.FalseValue);
            }
        }

        public string SelectAValue
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.SelectAValue);
            }
        }

        public string UserNamePrompt
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.UserNamePrompt);
            }
        }

        public string PasswordPrompt
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PasswordPrompt);
            }
        }

        public string SelectAll
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.SelectAll);
            }
        }

        public string PrintLayoutButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PrintLayoutButtonToolTip);
            }
        }

        public string PageSetupButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PageSetupButtonToolTip);
            }
        }

        /// <summary>
        /// This tooltip does not have its own resource; it shows the same Strings.NullValue text as
        /// the null check box caption.
        /// </summary>
        public string NullCheckBoxToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.NullValue);
            }
        }

        public string TotalPagesToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.TotalPagesToolTip);
            }
        }

        public string StopButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.StopButtonToolTip);
            }
        }

        public string DocumentMapMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.DocumentMapMenuItemText);
            }
        }

        public string BackMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.BackMenuItemText);
            }
        }

        public string RefreshMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.RefreshMenuItemText);
            }
        }

        public string PrintMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PrintMenuItemText);
            }
        }

        public string PrintLayoutMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PrintLayoutMenuItemText);
            }
        }

        public string PageSetupMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.PageSetupMenuItemText);
            }
        }

        public string ExportMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ExportMenuItemText);
            }
        }

        public string StopMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.StopMenuItemText);
            }
        }

        public string ZoomMenuItemText
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ZoomMenuItemText);
            }
        }

        public string ViewReportButtonToolTip
        {
            get
            {
                return ReplaceEmptyStringWithNull(Strings.ViewReportButtonToolTip);
            }
        }

        /// <summary>
        /// Turns blank resource text into null and leaves any other text untouched. For example, "
        /// " and "" both give null, while "  Next " is returned as "  Next ", untrimmed, because
        /// Trim is used only for the test.
        /// </summary>
        private static string ReplaceEmptyStringWithNull(string input)
        {
            // The null check has to come first: calling Trim on a null input would throw a
            // NullReferenceException.
            if (input == null)
            {
                return null;
            }
            // The test uses the trimmed copy, but the return value is the original input, so
            // meaningful leading or trailing spaces in a resource are kept.
            return string.IsNullOrEmpty(input.Trim()) ? null : input;
        }
    }
}
