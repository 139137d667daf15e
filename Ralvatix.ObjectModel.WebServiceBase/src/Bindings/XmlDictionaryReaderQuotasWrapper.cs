/*
 * Keeps the five XML reader quota limits of a binding as an editable model item and copies them to
 * and from a System.Xml XmlDictionaryReaderQuotas. The field initializers and the DefaultValue
 * attributes use the same numbers, so a property grid compares each value against the number the
 * field starts with. Each setter goes through the undo helper with a read-only check. FromSystem,
 * both deserializing constructors and Deserialize set fields directly. The custom stream holds a
 * version number followed by the five Int32 values in declaration order, and the ISerializable
 * path stores them under named keys. Equals, GetHashCode and Clone cover only the five limits.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Представление XmlDictionaryReaderQuotas для бесконечного проекта
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(Ralvatix.Tools.PropertyGridCustomize.ExpandablePropertiesConverter))]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public sealed class XmlDictionaryReaderQuotasWrapper
        : WebNamelessItemBase, ISystemTypeConverter<XmlDictionaryReaderQuotas>
    {
        #region ' Внутренняя кухня '

        /// <summary>
        /// Версия для сериализации. Менять при любом изменении состава!
        /// </summary>
        private const Int32 Version = 1;

        /// <summary>
        /// Delegates to the owner constructor with a null owner; the field initializers still
        /// apply, so the limits start at their defaults.
        /// </summary>
        internal XmlDictionaryReaderQuotasWrapper()
            : this((INamelessModelItem)null)
        {
        }



        /// <summary>
        /// Each initializer here must stay equal to the DefaultValue on the matching property,
        /// otherwise a new item shows as changed from its default.
        /// </summary>
        private Int32 m_MaxArrayLength = 16384;

        /// <summary>
        /// Starts at 4096, matching DefaultValue(4096) on MaxBytesPerRead.
        /// </summary>
        private Int32 m_MaxBytesPerRead = 4096;

        /// <summary>
        /// Starts at 32, matching DefaultValue(32) on MaxDepth.
        /// </summary>
        private Int32 m_MaxDepth = 32;

        /// <summary>
        /// Starts at 16384, the same number as MaxArrayLength, matching DefaultValue(16384) on
        /// MaxNameTableCharCount.
        /// </summary>
        private Int32 m_MaxNameTableCharCount = 16384;

        /// <summary>
        /// Starts at 8192, matching DefaultValue(8192) on MaxStringContentLength.
        /// </summary>
        private Int32 m_MaxStringContentLength = 8192;

        internal XmlDictionaryReaderQuotasWrapper(INamelessModelItem owner) : base(owner)
        {
        }

        /// <summary>
        /// Создание объекта из сериализации.
        /// </summary>
        public XmlDictionaryReaderQuotasWrapper(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads by key name, so the names must match the ones GetObjectData writes. The
            // initializers are overwritten here by the stored values.
            m_MaxArrayLength = info.GetInt32("MaxArrayLength_Value");
            m_MaxBytesPerRead = info.GetInt32("MaxBytesPerRead_Value");
            m_MaxDepth = info.GetInt32("MaxDepth_Value");
            m_MaxNameTableCharCount = info.GetInt32("MaxNameTableCharCount_Value");
            m_MaxStringContentLength = info.GetInt32("MaxStringContentLength_Value");
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Each limit is stored under its own key; order does not matter on this path, unlike
            // the custom stream.
            info.AddValue("MaxArrayLength_Value", m_MaxArrayLength);
            info.AddValue("MaxBytesPerRead_Value", m_MaxBytesPerRead);
            info.AddValue("MaxDepth_Value", m_MaxDepth);
            info.AddValue("MaxNameTableCharCount_Value", m_MaxNameTableCharCount);
            info.AddValue("MaxStringContentLength_Value", m_MaxStringContentLength);
        }

        /// <summary>
        /// Создание объекта из сериализации.
        /// </summary>
        public XmlDictionaryReaderQuotasWrapper(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The base constructor has already read its part, so DeserializeImpl starts at this
            // class's version number.
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Stream layout after the base data is version, then MaxArrayLength, MaxBytesPerRead,
            // MaxDepth, MaxNameTableCharCount and MaxStringContentLength. DeserializeImpl reads
            // the same sequence, so adding or moving a value needs both sides changed and Version
            // raised.
            serializer.Write(Version);

            // Values are written as plain Int32 with no markers, so the reader depends entirely on
            // position.
            serializer.Write(m_MaxArrayLength);
            serializer.Write(m_MaxBytesPerRead);
            serializer.Write(m_MaxDepth);
            serializer.Write(m_MaxNameTableCharCount);
            serializer.Write(m_MaxStringContentLength);
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // The stored version is read first and checked against the current Version before any
            // field changes.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            // Reads in the write order of Serialize; swapping two lines would silently exchange
            // limits, because all five have the same type.
            m_MaxArrayLength = deserializer.ReadInt32();
            m_MaxBytesPerRead = deserializer.ReadInt32();
            m_MaxDepth = deserializer.ReadInt32();
            m_MaxNameTableCharCount = deserializer.ReadInt32();
            m_MaxStringContentLength = deserializer.ReadInt32();
        }

        #endregion

        #region ' Свойства объекта '

        /// <summary>
        /// Gets or sets the maximum length of arrays.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MaxArrayLength_RQ))]
        [LDescription(nameof(Strings.Desc_MaxArrayLength_RQ))]
        [SortIndex(00)]
        [DefaultValue(16384)]
        public Int32 MaxArrayLength
        {
            get { return m_MaxArrayLength; }
            set
            {
                // Same-value assignments return before the undo helper, so they leave no undo
                // entry and raise no notification.
                if (value == m_MaxArrayLength)
                    return;

                // No range check is made here, so any Int32, zero or negative included, reaches
                // the field through the apply action. The check action only refuses edits while
                // IsReadOnly is set.
                UndoRedoHelper.SetUndoProperty<Int32>(
                    "MaxArrayLength",
                    FormatProperty(Strings.ReaderQuotas, Strings.Prop_MaxArrayLength_RQ),
                     UndoPolicy,
                    this, m_MaxArrayLength, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<Int32>((newValue) =>
                    {
                        // The apply action uses its parameter, not the captured value, so the
                        // helper can call it with either the old or the new number.
                        m_MaxArrayLength = newValue;
                        NotifyPropertyChanged("MaxArrayLength");
                    })
                    );
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of byte sequences returned by a Read(Byte[], Int32, Int32) method call.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MaxBytesPerRead_RQ))]
        [LDescription(nameof(Strings.Desc_MaxBytesPerRead_RQ))]
        [SortIndex(01)]
        [DefaultValue(4096)]
        public Int32 MaxBytesPerRead
        {
            get { return m_MaxBytesPerRead; }
            set
            {
                if (value == m_MaxBytesPerRead)
                    return;

                // Same pattern as MaxArrayLength, with its own property name and caption.
                UndoRedoHelper.SetUndoProperty<Int32>(
                    "MaxBytesPerRead",
                    FormatProperty(Strings.ReaderQuotas, Strings.Prop_MaxBytesPerRead_RQ),
                     UndoPolicy,
                    this, m_MaxBytesPerRead, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<Int32>((newValue) =>
                    {
                        m_MaxBytesPerRead = newValue;
                        NotifyPropertyChanged("MaxBytesPerRead");
                    })
                    );
            }
        }

        /// <summary>
        /// Gets or sets the maximum nested node depth.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MaxDepth_RQ))]
        [LDescription(nameof(Strings.Desc_MaxDepth_RQ))]
        [SortIndex(02)]
        [DefaultValue(32)]
        public Int32 MaxDepth
        {
            get { return m_MaxDepth; }
            set
            {
                // Early return on an unchanged value, as in the other setters.
                if (value == m_MaxDepth)
                    return;

                // Same undo call shape; the caption pairs the ReaderQuotas resource string with
                // this property's display name.
                UndoRedoHelper.SetUndoProperty<Int32>(
                    "MaxDepth",
                    FormatProperty(Strings.ReaderQuotas, Strings.Prop_MaxDepth_RQ),
                     UndoPolicy,
                    this, m_MaxDepth, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<Int32>((newValue) =>
                    {
                        m_MaxDepth = newValue;
                        NotifyPropertyChanged("MaxDepth");
                    })
                    );
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of nametable characters in the table at the root of the reader.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MaxNameTableCharCount_RQ))]
        [LDescription(nameof(Strings.Desc_MaxNameTableCharCount_RQ))]
        [SortIndex(03)]
        [DefaultValue(16384)]
        public Int32 MaxNameTableCharCount
        {
            get { return m_MaxNameTableCharCount; }
            set
            {
                // Early return on an unchanged value, so no undo entry is made.
                if (value == m_MaxNameTableCharCount)
                    return;

                UndoRedoHelper.SetUndoProperty<Int32>(
                    "MaxNameTableCharCount",
                    FormatProperty(Strings.ReaderQuotas, Strings.Prop_MaxNameTableCharCount_RQ),
                     UndoPolicy,
                    this, m_MaxNameTableCharCount, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<Int32>((newValue) =>
                    {
                        m_MaxNameTableCharCount = newValue;
                        NotifyPropertyChanged("MaxNameTableCharCount");
                    })
                    );
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of Unicode characters in a single text content block in an XML.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MaxStringContentLength_RQ))]
        [LDescription(nameof(Strings.Desc_MaxStringContentLength_RQ))]
        [SortIndex(04)]
        [DefaultValue(8192)]
        public Int32 MaxStringContentLength
        {
            get { return m_MaxStringContentLength; }
            set
            {
                // Early return on an unchanged value, so no undo entry is made.
                if (value == m_MaxStringContentLength)
                    return;

                UndoRedoHelper.SetUndoProperty<Int32>(
                    "MaxStringContentLength",
                    FormatProperty(Strings.ReaderQuotas, Strings.Prop_MaxStringContentLength_RQ),
                     UndoPolicy,
                    this, m_MaxStringContentLength, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<Int32>((newValue) =>
                    {
                        m_MaxStringContentLength = newValue;
                        NotifyPropertyChanged("MaxStringContentLength");
                    })
                    );
            }
        }

        /// <summary>
        /// Определяет равность объектов
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            // Value equality over the five limits only; owner and base state are not compared, and
            // null or another type gives false.
            if (obj != null && obj is XmlDictionaryReaderQuotasWrapper)
            {
                XmlDictionaryReaderQuotasWrapper typedObj = obj as XmlDictionaryReaderQuotasWrapper;

                return
                    (m_MaxArrayLength == typedObj.m_MaxArrayLength) &&
                    (m_MaxBytesPerRead == typedObj.m_MaxBytesPerRead) &&
                    (m_MaxDepth == typedObj.m_MaxDepth) &&
                    (m_MaxNameTableCharCount == typedObj.m_MaxNameTableCharCount) &&
                    (m_MaxStringContentLength == typedObj.m_MaxStringContentLength)
                    ;
            }

            return false;
        }

        /// <summary>
        /// Вычисляет HashCode
        /// </summary>
        public override Int32 GetHashCode()
        {
            // Int32.GetHashCode returns the number itself, so equal limits cancel in the XOR. With
            // the defaults, 16384 ^ 4096 ^ 32 ^ 16384 ^ 8192: the two 16384s cancel, leaving 4096
            // ^ 32 ^ 8192 = 12320.
            return
                m_MaxArrayLength.GetHashCode() ^
                m_MaxBytesPerRead.GetHashCode() ^
                m_MaxDepth.GetHashCode() ^
                m_MaxNameTableCharCount.GetHashCode() ^
                m_MaxStringContentLength.GetHashCode()
                ;
        }

        /// <summary>
        /// Клонирует текущий экземпляр с переносом состояния
        /// </summary>
        public override Object Clone()
        {
            XmlDictionaryReaderQuotasWrapper result = (XmlDictionaryReaderQuotasWrapper)base.Clone();

            result.m_MaxArrayLength = m_MaxArrayLength;
            result.m_MaxBytesPerRead = m_MaxBytesPerRead;
            result.m_MaxDepth = m_MaxDepth;
            result.m_MaxNameTableCharCount = m_MaxNameTableCharCount;
            result.m_MaxStringContentLength = m_MaxStringContentLength;

            // The copy is flagged dirty even though its limits equal the original's.
            result.m_IsDirty = true;
            return result;
        }

        #endregion

        #region ' ISystemTypeConverter<XmlDictionaryReaderQuotas> '

        /// <summary>
        /// Convert to our object.
        /// </summary>
        public Boolean FromSystem(XmlDictionaryReaderQuotas source)
        {
            // Copies all five limits straight into the fields, bypassing undo and notifications;
            // the method returns true in every case.
            m_MaxArrayLength = source.MaxArrayLength;
            m_MaxBytesPerRead = source.MaxBytesPerRead;
            m_MaxDepth = source.MaxDepth;
            m_MaxNameTableCharCount = source.MaxNameTableCharCount;
            m_MaxStringContentLength = source.MaxStringContentLength;

            return true;
        }

        /// <summary>
        /// Convert to system object.
        /// </summary>
        public Boolean ToSystem(XmlDictionaryReaderQuotas source)
        {
            // Writes the five limits into the passed object itself, whatever the parameter name
            // suggests, and returns true in every case.
            source.MaxArrayLength = m_MaxArrayLength;
            source.MaxBytesPerRead = m_MaxBytesPerRead;
            source.MaxDepth = m_MaxDepth;
            source.MaxNameTableCharCount = m_MaxNameTableCharCount;
            source.MaxStringContentLength = m_MaxStringContentLength;

            return true;
        }

        #endregion
    }
}
