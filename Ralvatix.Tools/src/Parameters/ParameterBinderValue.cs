using System;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using System.Drawing.Design;
using System.Resources;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Binary serialization copies the binder along with both field names.
    /// </summary>
    [Serializable]
    public class ParameterBinderValue : ICustomSerializable, ICloneable
    {
        /// <summary>
        /// Объект связывания 
        /// </summary>
        public ObjectBinder Binder { get; set; }
        
        /// <summary>
        /// Поле, выбираемое для подстановки в значении параметра
        /// </summary>
        public String ValueField { get; set; }
        
        /// <summary>
        /// Поле, выбираемое для показа в элементе управления
        /// </summary>
        public String LabelField { get; set; }
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="binder">Объект связывания</param>
        /// <param name="valueField">Поле, выбираемое для подстановки в значении параметра</param>
        /// <param name="labelFiels">Поле, выбираемое для показа в элементе управления</param>
        public ParameterBinderValue(ObjectBinder binder, String valueField, String labelFiels)
        {
            Binder = binder;
            ValueField = valueField;
            LabelField = labelFiels;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ParameterBinderValue()
        {
            // The field names start as empty strings rather than null, so the parameterless
            // instance can be serialized and compared as text.
            Binder = null;
            ValueField = String.Empty;
            LabelField = String.Empty;
        }


        #region ICustomSerializable Members

        /// <summary>
        /// Текущая версия объекта
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Конструктор из потока
        /// </summary>
        /// <param name="deserializer">Поток</param>
        public ParameterBinderValue(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            Deserialize(deserializer);
        }

        /// <summary>
        /// Загружает объект из потока
        /// </summary>
        /// <param name="deserializer">Входной поток</param>
        /// <returns>Объект, загруженный из потока</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            ParameterBinderValue pbv = new ParameterBinderValue(deserializer);
            return pbv;
        }

        /// <summary>
        /// Сохраняет объект в поток
        /// </summary>
        /// <param name="serializer">Выходной поток</param>
        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");
            //версия
            serializer.Write(ParameterBinderValue.Version);
            //объект связывания 
            serializer.Write(Binder);
            //Поле, выбираемое для подстановки в значении параметра
            serializer.Write(ValueField);
            //Поле, выбираемое для показа в элементе управления
            serializer.Write(LabelField);
        }

        /// <summary>
        /// Загружает объект из потока
        /// </summary>
        /// <param name="deserializer">Входной поток</param>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            //версия
            int version = deserializer.ReadInt32();
            // Reading stops here if the stored version does not match the current one.
            Constraints.CheckVersion(version, ParameterBinderValue.Version);
            //объект связывания 
            Binder = deserializer.ReadRegisteregObject<ObjectBinder>();
            //Поле, выбираемое для подстановки в значении параметра
            ValueField = deserializer.ReadString();
            //Поле, выбираемое для показа в элементе управления
            LabelField = deserializer.ReadString();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Создает копию объекта
        /// </summary>
        /// <returns>Копия объекта</returns>
        public object Clone()
        {
            // The copy is shallow: both instances share the same Binder object, while the strings
            // are immutable.
            ParameterBinderValue clone = (ParameterBinderValue)MemberwiseClone();
            return clone;
        }

        #endregion
    }
}
