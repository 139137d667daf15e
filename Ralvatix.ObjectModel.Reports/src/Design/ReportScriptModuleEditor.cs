using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.Reports.ViewControllers;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports.Design
{
	/// <summary>
	/// Opens the script window of the report presentation that owns the property, through its
	/// view controller; the value itself is returned unchanged.
	/// </summary>
	internal sealed class ReportScriptModuleEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var presentation = TypeDescriptorContextHelpers.GetPropertyOwner(context) as ReportPresentation;
			if (presentation == null)
				return value;

			var controller = ViewController.GetViewController(presentation) as ReportPresentationViewController;
			if (controller != null)
				controller.EditScript();

			return value;
		}
	}
}
