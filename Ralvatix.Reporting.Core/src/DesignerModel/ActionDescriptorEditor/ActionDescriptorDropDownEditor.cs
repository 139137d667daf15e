/*
 * Lets a property grid edit a report item's ActionDescriptor in a drop-down. EditValue hosts an
 * ActionDescriptorEditorControl through the grid's editor service and returns the control's action
 * once the drop-down closes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Ralvatix.Reporting.Core.DesignerModel.ActionDescriptorEditor
{
	/// <summary>
	/// Edits the action of a report item in a drop-down ActionDescriptorEditorControl.
	/// </summary>
	public class ActionDescriptorDropDownEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			ReportItem item = context == null ? null : context.Instance as ReportItem;
			// Without the editor service no drop-down can be shown, so the value comes back
			// unchanged.
			if (editorService == null)
			{
				return value;
			}
			// A null or non-ActionDescriptor value starts the control from a new ActionDescriptor,
			// and the template is null when the edited instance is not a ReportItem.
			using (var control = new ActionDescriptorEditorControl(value as ActionDescriptor ?? new ActionDescriptor(), item == null ? null : item.ReportTemplate))
			{
				editorService.DropDownControl(control);
				return control.Action;
			}
		}
	}
}
