/*
 * Edits an attribute binding of a trend, pen trend or pen alarm from a property grid through a
 * modal ObjectBinderEditorForm. EditValue maps the property owner to the context in which the
 * binding is resolved, and on OK returns the dialog's binder without further checks.
 * GetLocatorState classifies a stored value as None, Ok or Failed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс представляет собой редактор для свойств привязки привязанных к атрибуту (<see cref="AttributeBinder"/>).
    /// </summary>
    /// <remarks>
    /// Редактор привязки указывает на каких объект к чему привязывается. Может привязывать объект к объекту (<see cref="ObjectBinder"/>),
    /// к атрибуту(<see cref="AttributeBinder"/>) и к пременной контекста (<see cref="ContextVariableBinder"/>).
    /// </remarks>
    public sealed class AttributeBinderEditor : LocatorEditor
    {
        #region methods
        
        /// <summary>
        /// Modal style makes the property grid open EditValue's dialog from a button.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Метод вызывается для отображения формы редактирования.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (ObjectBinderEditorForm editor = new ObjectBinderEditorForm())
            {
                var binder = value as ObjectBinder;
                var propertyOwner = TypeDescriptorContextHelpers.GetPropertyOwner(context);
                object bindOwner = null;
                // Type matches are exact. PenTrend and PenAlarm both use Owner.OwnerObject and a
                // Trend uses its own OwnerObject. Any other owner, including a subclass, leaves
                // bindOwner null.
                if (propertyOwner.GetType() == typeof(PenTrend))
                {
                    bindOwner = (propertyOwner as PenTrend).Owner.OwnerObject;
                }
                else if (propertyOwner.GetType() == typeof(Trend))
                {
                    bindOwner = (propertyOwner as Trend).OwnerObject;
                }
                else if (propertyOwner.GetType() == typeof(PenAlarm))
                {
                    bindOwner = (propertyOwner as PenAlarm).Owner.OwnerObject;
                }
                // No editor-control list is passed here, so the dialog offers its default set of
                // binder controls.
                var result = editor.ShowDialog(binder, bindOwner, false);
               
                // Cancel or any other result falls through to the base editor.
                if (result == DialogResult.OK)
                {
                    return editor.Binder;
                }
            }
            return base.EditValue(context, provider, value);
        }

        protected override LocatorState GetLocatorState(object value, object context)
        {
            if (value == null)
            {
                return LocatorState.None;
            }

            // Binders of other kinds give None, the same as a missing value.
            AttributeBinder binder = value as AttributeBinder;
            if (binder == null)
            {
                return LocatorState.None;
            }

            Locator locator = binder.Locator;
            if (locator == null)
            {
                return LocatorState.None;
            }

            // Whether the result is Ok or Failed depends only on whether the locator validates
            // against the supplied context.
            if (locator.CheckValid(context))
            {
                return LocatorState.Ok;
            }

            return LocatorState.Failed;
        }

        #endregion
    }
}
