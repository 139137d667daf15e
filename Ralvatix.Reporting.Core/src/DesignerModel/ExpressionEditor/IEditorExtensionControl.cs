/*
 * Exposes a WinForms control with names, a selected item string and a change event for that
 * selection.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor
{
    public interface IEditorExtensionControl
    {
        string Name { get; }
        string DisplayName { get; }
        string ExtendedGroupName { get; }
        string SelectedItem { get; }
        Control Control { get; }
        event EventHandler SelectedItemChanged;
    }
}
