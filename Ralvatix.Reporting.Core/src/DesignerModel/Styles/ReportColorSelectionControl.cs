/*
 * Adapts the color selection control into an expression editor extension. It exposes the chosen
 * color as a report color string and reports each selection through SelectedItemChanged. It shows
 * under the Constants group with the localized color display name.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Colors;

internal class ReportColorSelectionControl : ColorXSelectionControl, IEditorExtensionControl
{
	public string ExtendedGroupName
	{
		get { return "Constants"; }
	}

	public string DisplayName
	{
		get { return Strings.StyleColor; }
	}

	public event EventHandler SelectedItemChanged;

	public string SelectedItem
	{
		// Wraps the current color in a ReportColor and converts it to a string with an explicit
		// cast.
		get { return (string)new ReportColor(ColorX.Color); }
	}

	public Control Control
	{
		get { return this; }
	}

	string IEditorExtensionControl.Name
	{
		get { return "Colors"; }
	}

	protected override void OnColorSelectedChanged()
	{
		base.OnColorSelectedChanged();
		// Raises the event only after the base class has finished handling the color change, and
		// only when a handler is attached.
		if (SelectedItemChanged != null)
		{
			SelectedItemChanged(this, EventArgs.Empty);
		}
	}
}
