/*
 * Property-grid editor that, in design mode, lets the user choose the history settings group for a
 * pen whose binding is a BindingToAttribute. It finds the TrendPenProperties behind the property
 * in the same way as the pen binding editor, either directly or through a
 * CustomTypeDescriptorWrapper. It changes the binding object in place and returns the incoming
 * value through the base UITypeEditor.
 */
using System;
using System.Drawing.Design;

using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
    internal class PenHistorySettingsGroupEditor : UITypeEditor
    {
        #region Methods

        /// <inheritdoc/>>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Modal makes the property grid show a button for the property, which calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <inheritdoc/>>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,
            IServiceProvider provider, object value)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (context.PropertyDescriptor is PropertyDescriptorWrapper)
            {
                var propsDescr = context.PropertyDescriptor as PropertyDescriptorWrapper;
                TrendPenProperties props = null;
                if (propsDescr.Owner is TrendPenProperties)
                {
                    props = propsDescr.Owner as TrendPenProperties;
                }
                else if (propsDescr.Owner is CustomTypeDescriptorWrapper)
                {
                    props = (TrendPenProperties)((CustomTypeDescriptorWrapper)propsDescr.Owner).Unwrap;
                }

                if (!props.Owner.DesignMode)
                {
                    return value;
                }

                // Bindings of any other kind, including none, are left untouched and no selection
                // is offered.
                var binding = props.PenBinding.Binding as BindingToAttribute;
                if (binding != null)
                {
                    // The current group name seeds the selection; it is written back only when
                    // SelectHistorySettingsGroup returns true, so a false result keeps the old
                    // name.
                    var grp = binding.HistorySettingsGroupName;
                    var resultSelectHistorySettingsGroup = PenBindingWizardHelper
                            .SelectHistorySettingsGroup(props.Owner.Mnemoscheme.OwnerObject, binding, ref grp);
                    if (resultSelectHistorySettingsGroup)
                    {
                        binding.HistorySettingsGroupName = grp;
                    }
                }
            }

            return base.EditValue(context, provider, value);
        }
        #endregion
    }
}
