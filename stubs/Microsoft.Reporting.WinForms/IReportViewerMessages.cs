// Stand-in for Microsoft.Reporting.WinForms.IReportViewerMessages: the viewer texts a host may supply.
namespace Microsoft.Reporting.WinForms
{
    /// <summary>Texts of the viewer's user interface; null means the built-in text.</summary>
    public interface IReportViewerMessages
    {
            string DocumentMapButtonToolTip { get; }
            string ParameterAreaButtonToolTip { get; }
            string FirstPageButtonToolTip { get; }
            string PreviousPageButtonToolTip { get; }
            string CurrentPageTextBoxToolTip { get; }
            string PageOf { get; }
            string NextPageButtonToolTip { get; }
            string LastPageButtonToolTip { get; }
            string BackButtonToolTip { get; }
            string RefreshButtonToolTip { get; }
            string PrintButtonToolTip { get; }
            string ExportButtonToolTip { get; }
            string ZoomControlToolTip { get; }
            string SearchTextBoxToolTip { get; }
            string FindButtonToolTip { get; }
            string FindNextButtonToolTip { get; }
            string ZoomToPageWidth { get; }
            string ZoomToWholePage { get; }
            string FindButtonText { get; }
            string FindNextButtonText { get; }
            string ViewReportButtonText { get; }
            string ProgressText { get; }
            string TextNotFound { get; }
            string NoMoreMatches { get; }
            string ChangeCredentialsText { get; }
            string NullCheckBoxText { get; }
            string NullValueText { get; }
            string TrueValueText { get; }
            string FalseValueText { get; }
            string SelectAValue { get; }
            string UserNamePrompt { get; }
            string PasswordPrompt { get; }
            string SelectAll { get; }
            string PrintLayoutButtonToolTip { get; }
            string PageSetupButtonToolTip { get; }
            string NullCheckBoxToolTip { get; }
            string TotalPagesToolTip { get; }
            string StopButtonToolTip { get; }
            string DocumentMapMenuItemText { get; }
            string BackMenuItemText { get; }
            string RefreshMenuItemText { get; }
            string PrintMenuItemText { get; }
            string PrintLayoutMenuItemText { get; }
            string PageSetupMenuItemText { get; }
            string ExportMenuItemText { get; }
            string StopMenuItemText { get; }
            string ZoomMenuItemText { get; }
            string ViewReportButtonToolTip { get; }
    }
}
