/*
 * A modal property editor that opens the expression editor for a model property. If a derived
 * class supplies Editors and an editor service is available, a drop-down list first offers "edit
 * expression" plus the named editors, and a chosen named editor produces the result. Otherwise the
 * value is turned into text with the property's converter, edited in ExpressionEditorExpandedForm
 * together with any parts and extension controls, and converted back on OK. Cancelling at any step
 * returns the original value.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design;
using Ralvatix.Reporting.Core.Resources;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Opens the expression editor for a property of the report model. Derived editors offer ready
	/// parts (ExpressionParts) and further named editors (Editors), chosen from a drop-down list.
	/// </summary>
	public class ExpressionTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The property's converter is used in both directions; it is null when no property
			// descriptor is available.
			TypeConverter converter = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.Converter : null;
			IDictionary<string, EditValueDelegate> editors = Editors;
			if (editors != null && editors.Count != 0 && provider != null)
			{
				var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (editorService != null)
				{
					var list = new ListBox { BorderStyle = BorderStyle.None, IntegralHeight = true };
					list.Items.Add(Strings.EditExpression);
					foreach (string name in editors.Keys)
					{
						list.Items.Add(name);
					}
					// Clicking closes the drop-down, which makes DropDownControl return so the
					// selection can be read.
					list.Click += delegate { editorService.CloseDropDown(); };
					editorService.DropDownControl(list);
					var selectedName = (string)list.SelectedItem;
					list.Dispose();
					EditValueDelegate editor;
					// Closing the drop-down without picking anything leaves SelectedItem null and
					// keeps the value unchanged.
					if (selectedName == null)
					{
						return value;
					}
					// A name not found among the keys, such as the EditExpression entry when no
					// editor shares its name, falls through to the expression form below.
					if (editors.TryGetValue(selectedName, out editor))
					{
						return editor(value, context, converter);
					}
				}
			}

			// Derived editors can change what is shown; a null value becomes an empty string
			// through Convert.ToString.
			object selected = GetSelectedValue(converter, value);
			string expression = converter != null && selected != null
				? converter.ConvertToString(context, CultureInfo.InvariantCulture, selected)
				: Convert.ToString(selected, CultureInfo.InvariantCulture);
			// The type descriptor context is itself a service provider and serves as the fallback
			// when none is passed.
			using (var form = new ExpressionEditorExpandedForm(provider ?? context, expression))
			{
				ExtendExpressionPart[] parts = ExpressionParts;
				if (parts != null)
				{
					form.LoadConstList(parts);
				}
				IList<IEditorExtensionControl> controls = GetExtentionControls();
				if (controls != null)
				{
					foreach (IEditorExtensionControl control in controls)
					{
						form.AddExtendControl(control);
					}
				}
				if (form.ShowDialog() != DialogResult.OK)
				{
					return value;
				}
				// Example: with DimensionConverter, the text "2.5cm" comes back as a Dimension;
				// without a converter that accepts strings, the raw expression text is returned.
				if (converter != null && converter.CanConvertFrom(context, typeof(string)))
				{
					return converter.ConvertFrom(context, CultureInfo.InvariantCulture, form.Expression);
				}
				return form.Expression;
			}
		}

		/// <summary>
		/// The value handed to the expression editor.
		/// </summary>
		protected virtual object GetSelectedValue(TypeConverter converter, object value)
		{
			return value;
		}

		/// <summary>
		/// Ready parts offered in the editor's Constants list.
		/// </summary>
		protected virtual ExtendExpressionPart[] ExpressionParts
		{
			get { return null; }
		}

		/// <summary>
		/// Controls added to the editor's Constants list.
		/// </summary>
		protected virtual IList<IEditorExtensionControl> GetExtentionControls()
		{
			return null;
		}

		/// <summary>
		/// Further editors by display name.
		/// </summary>
		protected virtual IDictionary<string, EditValueDelegate> Editors
		{
			// Null or an empty dictionary skips the drop-down and goes straight to the expression
			// editor.
			get { return null; }
		}
	}
}
