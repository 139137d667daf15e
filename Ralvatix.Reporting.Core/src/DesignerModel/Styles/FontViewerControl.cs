/*
 * A ListBox of installed font family names, filled once at construction. It plugs into the
 * expression editor's Constants group. SelectedItem returns the picked name wrapped in double
 * quotes, so it goes into an expression as a string literal.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.Resources;

/// <summary>
/// Lists the installed font families in the expression editor; picking one inserts its name as a
/// string constant.
/// </summary>
internal class FontViewerControl : ListBox, IEditorExtensionControl
{
	public FontViewerControl()
	{
		// The collection is disposed once the names have been copied; the list keeps only the
		// strings.
		using (var fonts = new InstalledFontCollection())
		{
			foreach (FontFamily family in fonts.Families)
			{
				Items.Add(family.Name);
			}
		}
	}

	public string ExtendedGroupName
	{
		get { return "Constants"; }
	}

	public string DisplayName
	{
		get { return Strings.StyleFontFamily; }
	}

	public event EventHandler SelectedItemChanged;

	public new string SelectedItem
	{
		// Example: picking Arial gives "Arial" with its quotes; with no selection the result is an
		// empty string.
		get { return base.SelectedItem == null ? string.Empty : "\"" + base.SelectedItem + "\""; }
	}

	public Control Control
	{
		get { return this; }
	}

	string IEditorExtensionControl.Name
	{
		get { return "Fonts"; }
	}

	protected override void OnSelectedIndexChanged(EventArgs e)
	{
		base.OnSelectedIndexChanged(e);
		// Raised after the base ListBox has handled the change, so SelectedItem already reflects
		// the new selection.
		if (SelectedItemChanged != null)
		{
			SelectedItemChanged(this, EventArgs.Empty);
		}
	}
}
