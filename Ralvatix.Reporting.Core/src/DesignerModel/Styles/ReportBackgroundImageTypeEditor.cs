/*
 * Adds one extra editor, keyed by the localized images string, to the expression editor for a
 * background image value. That editor opens the embedded images dialog on a copy of the owning
 * template's images. On OK it stores the edited images back, and it returns the selected image
 * name as the new value.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;

internal class ReportBackgroundImageTypeEditor : ExpressionTypeEditor
{
	private IDictionary<string, EditValueDelegate> m_editor;

	protected override IDictionary<string, EditValueDelegate> Editors
	{
		get
		{
			// Builds the dictionary lazily on first read and then reuses it.
			if (m_editor == null)
			{
				m_editor = new Dictionary<string, EditValueDelegate>
				{
					{
						Strings.StyleImages,
						EditImageValue
					}
				};
			}
			return m_editor;
		}
	}

	private static object EditImageValue(object value, ITypeDescriptorContext context, TypeConverter converter)
	{
		object obj = null;
		// With a multi-selection, only the first selected object is edited. An empty list, or a
		// non-list, falls back to the context instance itself.
		if (context.Instance is IList { Count: > 0 } list)
		{
			obj = list[0];
		}
		if (obj == null)
		{
			obj = context.Instance;
		}
		// Needs the image's owner's owner to be a ReportWidget, which supplies the template whose
		// embedded images are edited.
		if (obj is ReportBackgroundImage { Owner: not null } backgroundImage && backgroundImage.Owner.Owner is ReportWidget reportWidget)
		{
			using EmbeddedImagesEditorDialog dlg = new EmbeddedImagesEditorDialog(reportWidget.ReportTemplate.EmbeddedImages.Copy());
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// The edited images replace the template's images whenever the dialog returns OK,
				// even when no image is selected. In that case the method still returns null.
				reportWidget.ReportTemplate.EmbeddedImages = dlg.Images;
				if (dlg.SelectedImageName.Length > 0)
				{
					return dlg.SelectedImageName;
				}
			}
		}
		return null;
	}
}
