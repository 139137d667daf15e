/*
 * Edits a pen alarm's binding through ObjectBinderEditorForm, restricted to the alarm condition
 * binder control. The binding context comes from LimitBindUITypeEditor.GetCorrectContext, and the
 * dialog is shown only when the property is not read-only. If the user chooses a
 * CombinedConditionBinder in the dialog, it is refused with a warning box and a log entry, and the
 * previous value is kept.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using System.ComponentModel;
using Attribute = System.Attribute;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Inherits context and history lookup from LimitBindUITypeEditor; only EditValue is replaced.
    /// </summary>
    internal class PenAlarmBinderEditor : LimitBindUITypeEditor
   {
       #region methods
        
        /// <summary>
        /// Метод вызывается для отображения формы редактирования.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // проверяем входные параметры
            Constraints.ParameterNotNull(context, "context");
            // Null when the property descriptor is not a PropertyDescriptorWrapper, or when its
            // owner is neither a BindingForPen nor a Pen.
            object correctContext =  GetCorrectContext(context, provider, value);
            ObjectBinder binder = value as ObjectBinder;
            TypeDescriptorContextHelpers.GetPropertyOwner(context);

            if (this.IsReadOnly(context, provider, value) == false)
            {
               // Kept so that a refused binding returns the value the property had before.
               object result = value;
                //окно с привязками
                using (ObjectBinderEditorForm editor = new ObjectBinderEditorForm())
                {

                    // Offers only the alarm condition binder control.
                    editor.ShowDialog(binder, correctContext, false, new[] { typeof(AlarmConditionBinderEditorControl) });
                    
                    // проверяем результат
                    if ((editor.Binder as CombinedConditionBinder)!= null)
                    {
                        // проверяем тип привязки, который выбрал пользователь на допустимость привязки
                        MessageBox.Show(Strings.UnableToUseCombinedConditionBinding, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        Log.TraceWarning(Log.Warnings, new Exception(Strings.UnableToUseCombinedConditionBinding));
                        // Returning the old value discards the combined binding.
                        return result;
                    }
                    return editor.Binder;
                }
            }

            // Read-only properties get no dialog and go straight to the base editor.
            return base.EditValue(context, provider, value);
        }
       
        #endregion
    }
}
