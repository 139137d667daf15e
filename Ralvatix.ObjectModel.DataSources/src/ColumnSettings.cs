/*
 * Holds the settings of one report column: its name and value type, the attribute locators that
 * supply one cell per row, and, for trend-based columns, the aggregate, the time interval and the
 * names of report parameters that can override them. Instances come either from the public
 * constructor or, through Load, from a custom deserializer. Serialize writes the fields in exactly
 * the order Deserialize reads them back. Clone gives the copy its own locator array, so
 * DeleteLocatorAt on one copy leaves the other untouched.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.ObjectModel.DataSources.Resources;

namespace Ralvatix.ObjectModel.DataSources
{
    [Serializable]
    internal class ColumnSettings : ICloneable, ICustomSerializable
    {
        #region Constructors

        public ColumnSettings(
            string name,
            AttributeValue.TypeCode type,
            AttributeDescriptorLocator[] locators,
            bool isBasedOnTrend,
            AggregateType aggregateType,
            DateTimeInterval dateTimeInterval,
            string settingsGroup,
            string endTimeParameter,
            string aggregateTypeParameter,
            string dateTimeIntervalParameter)
        {
            // Only the name must be non-empty; every other argument is stored as given, including
            // null.
            Constraints.CheckNotNullOrEmpty(name, "name");

            m_name = name;
            m_type = type;
            m_locators = locators;
            m_isBasedOnTrend = isBasedOnTrend;
            m_aggregateType = aggregateType;
            m_dateTimeInterval = dateTimeInterval;
            m_settingsGroup = settingsGroup;
            m_endTimeParameter = endTimeParameter;
            m_aggregateTypeParameter = aggregateTypeParameter;
            m_dateTimeIntervalParameter = dateTimeIntervalParameter;
        }

        /// <summary>
        /// Called only by Load; the field initializers run first, then Deserialize overwrites every
        /// field from the stream.
        /// </summary>
        private ColumnSettings(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            Deserialize(deserializer);
        }

        #endregion

        #region Object members

        /// <summary>
        /// Static factory registered with ObjectFactory in AssemblyInitializer, so the serializer
        /// can create a ColumnSettings without a public parameterless constructor.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new ColumnSettings(deserializer);
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public AttributeValue.TypeCode Type
        {
            get
            {
                return m_type;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so callers share it; an element may be null, which
        /// ComplexDataSource turns into an empty cell.
        /// </summary>
        public AttributeDescriptorLocator[] Locators
        {
            get
            {
                return m_locators;
            }
        }

        public bool IsBasedOnTrend
        {
            get
            {
                return m_isBasedOnTrend;
            }
        }

        public AggregateType AggregateType
        {
            get
            {
                return m_aggregateType;
            }
        }

        public DateTimeInterval DateTimeInterval
        {
            get
            {
                return m_dateTimeInterval;
            }
        }

        public string SettingsGroup
        {
            get
            {
                return m_settingsGroup;
            }
        }

        public string EndTimeParameter
        {
            get
            {
                return m_endTimeParameter;
            }
        }

        public string AggregateTypeParameter
        {
            get
            {
                return m_aggregateTypeParameter;
            }
        }

        public string DateTimeIntervalParameter
        {
            get
            {
                return m_dateTimeIntervalParameter;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every field; the locator array is then replaced by a new array of
        /// the same length holding the same locator references, so removing or replacing an entry
        /// in one copy does not affect the other.
        /// </summary>
        public object Clone()
        {
            ColumnSettings result = (ColumnSettings)MemberwiseClone();

            result.m_locators = new AttributeDescriptorLocator[m_locators.Length];
            m_locators.CopyTo(result.m_locators ,0);
            return result;
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Rebuilds the array one element shorter, skipping the entry at index, which must lie
        /// within the array. Example: locators A, B, C and index 1: i=0 copies A, i=1 jumps to 2
        /// and copies C into slot 1, giving A, C. With index 2, the jump makes i equal the length
        /// and the method returns after copying A and B.
        /// </summary>
        internal void DeleteLocatorAt(int index)
        {
            AttributeDescriptorLocator[] oldLocators = m_locators;
            m_locators = new AttributeDescriptorLocator[oldLocators.Length - 1];
            int j = 0;
            for (int i = 0; i < oldLocators.Length; i++)
            {
                if (i == index)
                {
                    i++;
                }

                if (i >= oldLocators.Length)
                {
                    return;
                }

                m_locators[j] = oldLocators[i];
                j++;
            }
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Writes the version first, then each field, with enums as int and the locators through
        /// CustomSerializerHelper; Deserialize reads the same items in the same order, so a change
        /// here has to be mirrored there.
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            // версия
            serializer.Write(Version);

            serializer.Write(m_name);
            serializer.Write((int)m_type);
            CustomSerializerHelper.WriteCollection<AttributeDescriptorLocator>(serializer, m_locators);
            serializer.Write(m_isBasedOnTrend);
            serializer.Write((int)m_aggregateType);
            serializer.Write(m_dateTimeInterval);
            serializer.Write(m_settingsGroup);
            serializer.Write(m_endTimeParameter);
            serializer.Write(m_aggregateTypeParameter);
            serializer.Write(m_dateTimeIntervalParameter);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // версия, последняя - 1, предыдущие - устарели
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_name = deserializer.ReadString();
            m_type = (AttributeValue.TypeCode)deserializer.ReadInt32();
            // Locators are read into a list, which ReadCollection fills, and then copied into the
            // field as an array.
            List<AttributeDescriptorLocator> locators = new List<AttributeDescriptorLocator>();
            CustomSerializerHelper.ReadCollection<AttributeDescriptorLocator>(deserializer, locators);
            m_locators = locators.ToArray();
            m_isBasedOnTrend = deserializer.ReadBoolean();
            m_aggregateType = (AggregateType)deserializer.ReadInt32();
            // The interval is read as a registered object, matching the Write(m_dateTimeInterval)
            // call in Serialize.
            m_dateTimeInterval = deserializer.ReadRegisteregObject<Tools.DateTimeTools.DateTimeInterval>();
            m_settingsGroup = deserializer.ReadString();
            m_endTimeParameter = deserializer.ReadString();
            m_aggregateTypeParameter = deserializer.ReadString();
            m_dateTimeIntervalParameter = deserializer.ReadString();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Format version written by Serialize and checked by CheckVersion in Deserialize.
        /// </summary>
        private const int Version = 1;

        private bool m_isBasedOnTrend = false;
        private string m_name = String.Empty;
        /// <summary>
        /// Default value type; QuerySchema maps the Type to the CLR type of the column.
        /// </summary>
        public AttributeValue.TypeCode m_type = AttributeValue.TypeCode.Double;

        private AttributeDescriptorLocator[] m_locators = new AttributeDescriptorLocator[0];

        private AggregateType m_aggregateType = AggregateType.Middle;
        /// <summary>
        /// Default trend interval, kept until the constructor or Deserialize replaces it.
        /// </summary>
        private DateTimeInterval m_dateTimeInterval =
            new DateTimeInterval(1, DateTimeUnit.Month, DateTimeRounding.FromBegin, 1, DateTimeUnit.Minute);

        private string m_settingsGroup = String.Empty;

        private string m_endTimeParameter = String.Empty;
        private string m_aggregateTypeParameter = String.Empty;
        private string m_dateTimeIntervalParameter = String.Empty;

        #endregion
    }
}
