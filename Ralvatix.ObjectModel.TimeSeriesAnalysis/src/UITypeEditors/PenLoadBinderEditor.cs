using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
	/// <summary>
	/// Type editor for Pen load binder for designer.
	/// </summary>
	internal sealed class PenLoadBinderEditor :
        UITypeEditor
	{
		/// <summary>
		/// Edits the pen load binder.
		/// Returns Binder if the value it has been changed. Otherwise - return previous value.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The form is disposed on every path, including when the dialog is cancelled.
			using (var dialog = new ObjectBinderEditorForm())
			{
				var binder = value as ObjectBinder;
				// The cast throws if the property owner is not a pen, so this editor only suits
				// pen properties.
				var pen = (Pen)TypeDescriptorContextHelpers.GetPropertyOwner(context);
			    var currentObject = pen.Owner.OwnerObject;
				// The pen owner's object is passed so the dialog can offer members of that object
				// for binding.
				if (dialog.ShowDialog(binder, currentObject, false) == DialogResult.OK)
				{
					return dialog.Binder;
				}
			}

			// A cancelled dialog keeps the previous binder, because the base editor returns the
			// value it was given.
			return base.EditValue(context, provider, value);
		}

		/// <summary>
		/// Returns UITypeEditorEditStyle.Modal.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
