using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс представляет собой плогин <see cref="TypeDescriptionProvider"/>, для функции отображения свойств в тех случаях, когда
    /// данные возвращаемые атрибутами не подходят.
    /// </summary>
    public sealed class PenAlarmTypeDescriptionProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Captured at construction as the PenAlarm provider, so that non-custom descriptors still
        /// come from it.
        /// </summary>
        private readonly TypeDescriptionProvider _provider;

        /// <summary>
        /// Конструктор класса <see cref="PenAlarmTypeDescriptionProvider"/>.
        /// </summary>
        public PenAlarmTypeDescriptionProvider()
        {
            _provider = TypeDescriptor.GetProvider(typeof(PenAlarm));
        }

        /// <summary>
        /// Метод возвращает <see cref="ICustomTypeDescriptor"/>.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // Only PenAlarm instances get the filtering descriptor. Other instances use the
            // default behaviour.
            if (!(instance is PenAlarm))
            {
                // если это не объект типа Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenAlarm , 
                // то возвращаем объект по умолчанию
                return _provider.GetTypeDescriptor(objectType, instance);
            }

            // Wraps the captured provider's descriptor so that property filtering is layered on
            // top of it.
            ICustomTypeDescriptor descriptor = new PenAlarmCustomTypeDescriptor(instance as PenAlarm, _provider.GetTypeDescriptor(objectType, instance));
            return descriptor;
        }
   }
}
