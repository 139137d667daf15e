/*
 * Stores a Guid that identifies an argument as an input field's value source, and raises
 * PropertyChanged when that Guid changes. Serialization writes a version number and then the Guid,
 * and Deserialize reads either layout by branching on that version. CreateStrategy lazily builds
 * one strategy object bound to this instance and caches it. GetScriptModuleClient forwards to the
 * owner, so SetOwner must be called first, including after construction or deserialization. Clone
 * makes a shallow copy that keeps the Guid and owner but drops event subscribers and the cached
 * strategy.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Strategies;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
    [LDisplayName("ArgumentSourceValue")]
    public sealed class ArgumentSourceValue : ISourceValueInputField, ICustomSerializable, INotifyPropertyChanged, ICloneable, IScriptModuleClientProvider
    {
        #region Fields
        /// <summary>
        /// Serialize writes this number first. Deserialize treats version 1 as a registered
        /// Argument object and any other version as a bare Guid.
        /// </summary>
        private const int Version = 2;
        private Guid m_value;
        [NonSerialized]
        private InputFieldSettings _owner;
        [NonSerialized]
        private ISourceArgumentValue _valueStrategy;
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ArgumentSourceValue()
        {            
        }

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>        
        /// <param name="deserializer">Десериализатор</param>
        public ArgumentSourceValue(ICustomDeserializer deserializer)
        {
            Deserialize(deserializer);
        }
        #endregion

        #region ISourceValueInputField Members
        public ISourceArgumentValue CreateStrategy()
        {
            // The strategy is created on the first call and the same instance is returned on later
            // calls. It is built with this instance, so a clone must not share it.
            return _valueStrategy ?? (_valueStrategy = new InputFieldWithArgumentSourceValueStrategy(this));
        }

        #endregion

        /// <summary>
        /// Строковое представление класса
        /// </summary>
        /// <returns>Строка</returns>
        public override string ToString()
        {
            return Strings.ArgumentSourceValue;
        }

        #region IScriptModuleClientProvider Members

        public IScriptModuleClient GetScriptModuleClient()
        {
            return _owner.GetScriptModuleClient();
        }
        #endregion

        /// <summary>
        /// Загружает объект из десериализатора
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        /// <returns>Объект</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new ArgumentSourceValue(deserializer);
        }

        #region Свойства
        /// <summary>
        /// Тип значения
        /// </summary>
        [LCategory("General")]
        [LDisplayName("ArgumentSourceValue_Value")]
        [TypeConverter(typeof(InputFieldSettingsInValueConverter))]
        [Editor(typeof(InputFieldSettingsValueEditor), typeof(UITypeEditor))]
        [SortIndex(1)]
        public Guid Value
        {
            get
            {
                return m_value;
            }
            set
            {

                // Assigning the Guid that is already stored returns here, so PropertyChanged is
                // raised only for real changes.
                if (m_value == value)
                {
                    return;
                }

                m_value = value;

                EventUtilities.Raise(PropertyChanged, this, "Value");
            }
        }
        #endregion

        #region IInputField Members

        public void SetOwner(InputFieldSettings owner)
        {
            Constraints.ParameterNotNull(owner, "owner");
            _owner = owner;
        }

        #endregion

        #region ICustomSerializable Members
        public bool IsCheckValues()
        {
            return true;
        }

        public void Serialize(ICustomSerializer serializer)
        {
            // The write order, version and then Guid, must match the read order in Deserialize.
            serializer.Write(Version);

            serializer.WriteGuid(m_value);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            if (version == 1)
            {
                // In version 1 data the whole Argument was stored, and only its Id is kept.
                Argument value = deserializer.ReadRegisteregObject<Argument>();
                // If the Argument is null, m_value keeps its current value, which is Guid.Empty
                // for a newly deserialized object.
                if (value != null)
                {
                    m_value = value.Id;
                }
            }
            else
            {
                m_value = deserializer.ReadGuid();
            }
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // MemberwiseClone copies every field, including the event delegate and the cached
            // strategy. Both are reset so the copy does not notify the original's listeners or
            // reuse a strategy bound to the original.
            ArgumentSourceValue result = (ArgumentSourceValue)MemberwiseClone();
            result.PropertyChanged = null;
            result._valueStrategy = null;
            return result;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
