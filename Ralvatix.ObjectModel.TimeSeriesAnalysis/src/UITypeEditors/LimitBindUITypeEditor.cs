using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс является базовым классом для редакторов, работающими с источниками данных(<see cref="ITrendSource"/>) линий тренда
    /// (<see cref="PenSourceInfoUITypeEditor"/>), к которым привязываются линии пределов. 
    /// </summary>
    /// <remarks>
    /// Изменения вносятся для линии тренда <see cref="Pen"/>, которая имеет ссылку на диаграмму <see cref="AnalyticChart"/>, в которой содержится 
    /// менеджер исторических данных(<see cref="IHistoricalManager"/>).
    /// </remarks>
    public class LimitBindUITypeEditor : PenSourceInfoUITypeEditor
    {
        /// <summary>
        /// Метод используется для того чтобы получить ссылку на менеджер истории.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override IHistoricalManager GetHistoricalManager(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Returns null unless the property belongs directly to a Pen. The manager is a service
            // of the pen's chart.
            var properteWrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;          
            if (properteWrapper != null)
            {
                var pen = properteWrapper.Owner as Pen;
                if (pen != null)
                {
                    return (IHistoricalManager)pen.Owner.Owner.GetService(typeof(IHistoricalManager));
                }
            }
            return null;
        }

        /// <summary>
        /// Метод возвращает контекст для привязки.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object GetCorrectContext(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A limit binding item and a pen reach the binding context through different owner
            // chains, of three and four steps.
            var properteWrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;
            if (properteWrapper != null)
            {
                var generalObj = properteWrapper.Owner;
                var penLimitBindingItem = generalObj as BindingForPen;
                if (penLimitBindingItem != null)
                {
                    return (penLimitBindingItem).Owner.Owner.Owner;
                }
                else if (generalObj is Pen)
                {
                    return (generalObj as Pen).Owner.Owner.Owner.Owner;
                }
            }

            return null;
        }
    }
}
