using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс является редактором для свойства задающего параметры условий для сигнализации на уровнях предела.
    /// </summary>
    /// <remarks>
    /// <para>
    /// В <see cref="LimitBindingSetEditor"/> задаются условия для сигнализации на уровнях:
    /// </para>
    /// <para>Ok-Warn</para>
    /// <para>Warn-Ok</para>
    /// <para>OK-Alarm</para>
    /// <para>Alarm-Ok</para>
    /// <para>Alarm-Alarm</para>
    /// <para>Warn-Warn</para>
    /// </remarks>
    public class LimitBindingSetEditor : UITypeEditor
    {
        #region "override methods" 

        /// <summary>
        /// Метод возвращает стиль редактирования.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Editing always opens a modal dialog rather than a drop-down.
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


            // Limit bindings are edited inside an undo transaction, which is committed only when
            // the dialog returns OK.
            Constraints.CheckNotNull(context, "context");
            Constraints.CheckNotNull(provider, "provider");

            // Проверим, что объект принадлежит классу Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen
            if (context.PropertyDescriptor is PropertyDescriptorWrapper)
            {
                var host = (PropertyDescriptorWrapper)context.PropertyDescriptor;
                
                Pen pen = null;
                if (host.Owner is Pen)
                {
                    pen = (Pen)host.Owner;
                }
                else if (host.Owner is CustomTypeDescriptorWrapper)
                {
                    // A wrapped owner counts only when it unwraps to a PenTrend.
                    pen = ((CustomTypeDescriptorWrapper)host.Owner).Unwrap as PenTrend;
                }
                
                // Returns null rather than the old value when no pen is found.
                if (pen == null)
                    return null;

                // A read-only trend leaves the value unchanged and opens no dialog.
                if (pen.Owner.IsReadOnly)
                    return value;
                
                // Запомним состояние для транзакции
                bool needChange = false;

                object transaction = pen.UndoPolicy.BeginTransactionSequence("LimitBindingsEditing");
                try
                {

                    // Вызовем редактор для привязки пределов.
                    using (LimitBindingsEditorForm editor = new LimitBindingsEditorForm(((PenTrend)pen).PenLimitBindings))
                    {
                        if (editor.ShowDialog() == DialogResult.OK)
                        {
                            needChange = true;
                        }
                    }
                }
                catch
                {
                    // An exception rolls back the open transaction when undo is possible, then
                    // rethrows.
                    if (pen.CanUndo())
                    {
                        pen.UndoPolicy.RollbackTransactionSequence(transaction);
                    }
                    throw;
                }
                // When the pen cannot undo, the transaction is neither committed nor rolled back.
                if (pen.CanUndo())
                {
                    if (needChange)
                    {
                        pen.UndoPolicy.CommitTransactionSequence(transaction);
                    }
                    else
                    {
                        pen.UndoPolicy.RollbackTransactionSequence(transaction);
                    }
                }
            }
            // The limits are edited in place on the pen, so the base result is returned even after
            // OK.
            return base.EditValue(context, provider, value);
        }
        #endregion
    }
}
