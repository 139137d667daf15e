/*
 * Adds an expression-editor entry that opens the embedded images dialog for an image report item
 * and returns the chosen image name. The report item is dug out of the property grid's context.
 * The dialog then works on a copy of the template's images, so nothing changes unless the user
 * confirms.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	internal class ReportImageTypeEditor : ExpressionTypeEditor
	{
		private System.Collections.Generic.IDictionary<string, EditValueDelegate> m_editor;

		protected override System.Collections.Generic.IDictionary<string, EditValueDelegate> Editors
		{
			get
			{
				// Built once per editor instance and reused; the single entry maps the localized
				// label to EditImageValue.
				if (m_editor == null)
				{
					m_editor = new System.Collections.Generic.Dictionary<string, EditValueDelegate>();
					m_editor.Add(Strings.EditImagesExpression, EditImageValue);
				}
				return m_editor;
			}
		}

		private static object EditImageValue(
			object value,
			ITypeDescriptorContext context,
			TypeConverter converter)
		{
			ImageReportItem imageModel = null;

			// Only the first selected object is used, whether the instance is a list of wrappers,
			// a wrapper around a list, or a wrapper around the item itself.
			IList list = context.Instance as IList;
			if (list != null && list.Count > 0)
			{
				CustomTypeDescriptorWrapperForObjectCollection wrapperForObjectCollection =
					list[0] as CustomTypeDescriptorWrapper as CustomTypeDescriptorWrapperForObjectCollection;
			    if (wrapperForObjectCollection != null)
				{
					IList modelList = wrapperForObjectCollection.Unwrap as IList;
					if (modelList != null && modelList.Count > 0)
					{
						imageModel = modelList[0] as ImageReportItem;
					}
				}
			}

			if (imageModel == null)
			{
				CustomTypeDescriptorWrapper wrapper =
				context.Instance as CustomTypeDescriptorWrapper;

				if (wrapper != null)
				{
					list = wrapper.Unwrap as IList;
					if (list != null && list.Count > 0)
					{
						imageModel = list[0] as ImageReportItem;
					}
					else
					{
						imageModel = wrapper.Unwrap as ImageReportItem;
					}
				}
			}

			if (imageModel != null && imageModel.ReportTemplate != null)
			{
				ReportTemplate reportTemplate = imageModel.ReportTemplate;
				using (EmbeddedImagesEditorDialog dialog =
					new EmbeddedImagesEditorDialog(reportTemplate.EmbeddedImages.Copy()))
				{
					// On OK the edited copy replaces the template's images even when no image was
					// selected, in which case null is returned.
					if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						reportTemplate.EmbeddedImages = dialog.Images;
						if (dialog.SelectedImageName.Length > 0)
						{
							return dialog.SelectedImageName;
						}
					}
				}
			}

			return null;
		}
	}
}
