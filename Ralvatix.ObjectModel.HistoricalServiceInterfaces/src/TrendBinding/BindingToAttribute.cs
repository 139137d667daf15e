/*
 * Represents a trend source that points at a single attribute through an
 * AttributeDescriptorLocator and names a history settings group, and passes both to an
 * IHistoricalManager to obtain sync or async history readers. The binding counts as set only while
 * the locator is non-null; otherwise Tag, Attribute and HintPath return empty strings and ToString
 * returns a no-binding text. State persists through two paths: standard .NET serialization
 * (GetObjectData and the private info constructor) and a versioned custom stream (Serialize, read
 * back through Load). Both the standard read and the versioned custom read substitute the default
 * group when the name is missing or empty.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding
{
    [Serializable]
    public sealed class BindingToAttribute : ITrendSourceBinding, ISerializable, ICustomSerializable, ICloneable, IEquatable<ITrendSourceBinding>
    {
        #region Constants.
        /// <summary>
        /// Serialize writes this as the first value and Load passes it to the reading constructor,
        /// which accepts only a stored value of 1.
        /// </summary>
        const int Version = 1;
        #endregion

        #region Public constructors.
        /// <summary>
        /// Creates an unbound instance, so IsBinding is false until a locator is assigned.
        /// </summary>
        public BindingToAttribute()
            : this(null, string.Empty)
        {
        }

        public BindingToAttribute(AttributeDescriptorLocator attributeLocator)
            : this(attributeLocator, string.Empty)
        {
        }

        public BindingToAttribute(AttributeDescriptorLocator attributeLocator, string historySettingsGroupName)
        {
            m_attributeLocator = attributeLocator;
            m_historySettingsGroupName = historySettingsGroupName;
        }
        #endregion

        #region Private constructors.
        /// <summary>
        /// The group name may be absent from the payload, which IsValueExists detects. In that case
        /// the default group is used.
        /// </summary>
        private BindingToAttribute(SerializationInfo info, StreamingContext context)
        {
            // Constraint checks.
            Constraints.ParameterNotNull(info, "info");

            m_attributeLocator = (AttributeDescriptorLocator)info.GetValue("AttributeDescriptorLocator", typeof(AttributeDescriptorLocator));

            if (SerializationUtilities.IsValueExists(info, "HistorySettingsGroupName"))
            {
                m_historySettingsGroupName = info.GetString("HistorySettingsGroupName");
            }
            else
            {
                m_historySettingsGroupName = Resources.Strings.DefaultSettingsGroup;
            }

            // Also covers a stored name that is present but null or empty.
            if (string.IsNullOrEmpty(m_historySettingsGroupName))
                m_historySettingsGroupName = Resources.Strings.DefaultSettingsGroup;
        }

        /// <summary>
        /// Reads a stream with no version prefix and no group name: a presence flag, then the
        /// locator. The group name is left null here.
        /// </summary>
        internal BindingToAttribute(ICustomDeserializer deserializer)
        {
            if (deserializer.ReadBoolean() == true)
                m_attributeLocator = (AttributeDescriptorLocator)AttributeDescriptorLocator.Load(deserializer);
        }

        /// <summary>
        /// The layout is int32 version, then a flag and the locator, then a flag and the group
        /// string. This order must match Serialize exactly.
        /// </summary>
        internal BindingToAttribute(ICustomDeserializer deserializer, int version)
        {
            if (version < 1)
                throw new NotSupportedException();

            // Rejects any stored version other than 1.
            Constraints.CheckVersion(deserializer.ReadInt32(), 1);

            if (deserializer.ReadBoolean() == true)
                m_attributeLocator = (AttributeDescriptorLocator)AttributeDescriptorLocator.Load(deserializer);

            bool exist = deserializer.ReadBoolean();

            m_historySettingsGroupName = exist ? deserializer.ReadString() : Resources.Strings.DefaultSettingsGroup;
        }

        #endregion

        #region Serialization.
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags =
            System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Constraint checks.
            Constraints.ParameterNotNull(info, "info");

            info.AddValue("AttributeDescriptorLocator", m_attributeLocator, typeof(AttributeDescriptorLocator));

            // An empty name is written as the default group, so a round trip through the info
            // constructor gives the same non-empty value.
            string historySettingsGroupName = string.IsNullOrEmpty(m_historySettingsGroupName) ? Resources.Strings.DefaultSettingsGroup : m_historySettingsGroupName;

            info.AddValue("HistorySettingsGroupName", historySettingsGroupName);
        }

        public static BindingToAttribute Load(ICustomDeserializer deserializer)
        {
            return new BindingToAttribute(deserializer, Version);
        }

        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.ParameterNotNull(serializer, "serializer");

            serializer.Write(Version);

            // This flag lets the reader skip Load when the locator is null.
            serializer.Write(m_attributeLocator != null);

            if (m_attributeLocator != null)
                m_attributeLocator.Serialize(serializer);

            // An empty or null name is written as false and comes back from Load as the default
            // group name.
            bool exist = !string.IsNullOrEmpty(m_historySettingsGroupName);

            serializer.Write(exist);
            if (exist)
                serializer.Write(m_historySettingsGroupName);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // In-place reading is not supported. New instances come from Load instead.
            throw new NotSupportedException();
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // This is a shallow copy, so the clone and the original share the same locator
            // instance.
            return MemberwiseClone();
        }
        #endregion

        #region Properties.
        public string HistorySettingsGroupName
        {
            get
            {
                return m_historySettingsGroupName;
            }
            set
            {
                m_historySettingsGroupName = value;
            }
        }

        public bool IsBinding
        {
            get
            {
                return m_attributeLocator != null;
            }
        }

        public AttributeDescriptorLocator AttributeLocator
        {
            get
            {
                return m_attributeLocator;
            }
            set
            {
                m_attributeLocator = value;
            }
        }

        public string Tag
        {
            get
            {
                if (!IsBinding)
                    return string.Empty;

                return m_attributeLocator.TagDescriptorName;
            }
        }

        public string Attribute
        {
            get
            {
                if (!IsBinding)
                    return string.Empty;

                return m_attributeLocator.AttributeDescriptorName;
            }
        }

        public string HintPath
        {
            get
            {
                if (!IsBinding)
                    return string.Empty;

                // For example, a saved path of "a[b]" becomes "a.b]" after the replace, and "a.b"
                // after the last character is removed.
                string hintPath = m_attributeLocator.SavedHintPath;
                hintPath = hintPath.Replace('[', '.');
                hintPath = hintPath.Remove(hintPath.Length - 1);

                return hintPath;
            }
        }

        #endregion

        #region Public Methods.
        /// <summary>
        /// Returns true only when a locator is set and it resolves to something in the given
        /// context.
        /// </summary>
        public bool Check(object context)
        {
            return IsBinding && (m_attributeLocator.Find(context) != null);
        }

        public string GetBindingInfo(object context)
        {
            if (!IsBinding)
                return string.Empty;

            return m_attributeLocator.GetHintPath(context);
        }

        public IHistorySyncReaderEx GetSyncReader(IHistoricalManager manager, object context)
        {
            // The locator is dereferenced without an IsBinding check, so callers need a bound
            // instance.
            return manager.QueryHistorySyncReader(m_attributeLocator.ObjectLocator, context, m_attributeLocator.TagDescriptorName, m_attributeLocator.AttributeDescriptorName, m_historySettingsGroupName);
        }

        public IHistoryAsyncReader1Ex GetAsyncReader(IHistoricalManager manager, object context)
        {
            return manager.QueryHistoryAsyncReader(m_attributeLocator.ObjectLocator, context, m_attributeLocator.TagDescriptorName, m_attributeLocator.AttributeDescriptorName, m_historySettingsGroupName);
        }

        /// <summary>
        /// Only the locators are compared; the history settings group name is ignored. Two unbound
        /// instances are equal, and any other ITrendSourceBinding type, or null, is unequal.
        /// </summary>
        public bool Equals(ITrendSourceBinding other)
        {
            BindingToAttribute equalAttribute = other as BindingToAttribute;
            if (equalAttribute != null)
            {
                if (!IsBinding)
                {
                    return equalAttribute.m_attributeLocator == null;
                }

                return m_attributeLocator.Equals(equalAttribute.m_attributeLocator);
            }

            return false;
        }

        public override string ToString()
        {
            if (!IsBinding)
                return Resources.Strings.NoBinding;

            // A bound instance displays its cleaned hint path rather than the raw saved one.
            return HintPath;
        }

        #endregion

        #region Private fields.
        /// <summary>
        /// Null means the instance is unbound; every getter and the reader methods key off this
        /// field.
        /// </summary>
        private AttributeDescriptorLocator m_attributeLocator;
        private string m_historySettingsGroupName;
        #endregion
    }
}
