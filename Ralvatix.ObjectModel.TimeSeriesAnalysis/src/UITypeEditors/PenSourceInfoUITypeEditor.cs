using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
	/// <summary>
    /// A base class for <see cref="PenSourceInfo"/> type editors.
	/// </summary>
	public abstract class PenSourceInfoUITypeEditor : UITypeEditor
    {
		/// <summary>
		/// Gets the <see cref="IHistoricalManager"/>.
		/// </summary>
		/// <param name="context">The type descriptor context.</param>
		/// <param name="provider">The service provider.</param>
		/// <param name="value">The edited value.</param>
		public abstract IHistoricalManager GetHistoricalManager(ITypeDescriptorContext context, IServiceProvider provider, object value);

		/// <summary>
		/// Gets the correct type descriptor context.
		/// </summary>
		/// <param name="context">The type descriptor context.</param>
		/// <param name="provider">The service provider.</param>
		/// <param name="value">The edited value.</param>
		public abstract object GetCorrectContext(ITypeDescriptorContext context, IServiceProvider provider, object value);

		/// <see cref="UITypeEditor.GetEditStyle"/>
	    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <see cref="UITypeEditor.EditValue"/>
	    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Constraints.ParameterNotNull(context, "context");

		    // The same context object is passed as both arguments of ChangeBinding.
		    var type = GetCorrectContext(context, provider, value);

			// A read-only property never opens the wizard and keeps its value.
			if (!IsReadOnly(context, provider, value))
			{
				// A null value starts from an empty source info, so the wizard still has something
				// to edit.
				var sourceInfo = (PenSourceInfo)value ?? new PenSourceInfo();

				var binding = sourceInfo.Binding;
				// The binding is taken by ref and is only used when the wizard reports a change.
				if (PenBindingWizardHelper.ChangeBinding(type, type, ref binding))
				{
                    // A clone is returned instead of the edited original, so the grid sees a new
                    // value and records the change.
                    var newSourceInfo = (PenSourceInfo)sourceInfo.Clone();

                    newSourceInfo.Binding = binding;
                    value = newSourceInfo;
                }
			}

            return base.EditValue(context, provider, value);
		}

        /// <summary>
        /// Determines is the property readonly or not.
        /// </summary>
        public virtual bool IsReadOnly(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A null context or descriptor counts as editable.
            return context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly;
        }
    }
}
