/*
 * Describes one attribute of a tag (name, numeric data type and read-only flag) for the web data
 * contract. It also converts to and from an Attribute element of the saver/loader format.
 * WTWebTagDescriptor writes and reads these as children of its Tag element.
 */
using System.Runtime.Serialization;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebTagAttributeDescriptor
    {
        public WTWebTagAttributeDescriptor(string name, int typeId, bool isReadOnly)
        {
            Name       = name;
            TypeId     = typeId;
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// If the tag passed in is not an Attribute element, Load returns at once and the object
        /// keeps its defaults: a null name, type 0, and not read-only.
        /// </summary>
        public WTWebTagAttributeDescriptor(IDataLoadTag dataLoadAttribute)
        {
            Load(dataLoadAttribute);
        }

        [DataMember]
        public string Name
        {
            get
            {
                return m_name;
            }
            private set
            {
                m_name = value;
            }
        }

        [DataMember]
        public int TypeId
        {
            get
            {
                return m_typeId;
            }
            private set
            {
                m_typeId = value;
            }
        }

        [DataMember]
        public bool IsReadOnly
        {
            get
            {
                return m_isReadOnly;
            }
            private set
            {
                m_isReadOnly = value;
            }
        }

        /// <summary>
        /// The fields are written under the same keys that Load reads, so a saved element loads
        /// back into an equal descriptor.
        /// </summary>
        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)TrnNames.Attribute);
            iSaver.WriteAttribute((int)TrnNames.Name, m_name);
            iSaver.WriteAttribute((int)TrnNames.DataType, m_typeId);
            iSaver.WriteAttribute((int)TrnNames.IsReadOnly, m_isReadOnly);
            iSaver.WriteEndElement();
        }

        #region Private Methods

        private void Load(IDataLoadTag iLoader)
        {
            if (iLoader.Name != (int)TrnNames.Attribute)
            {
                return;
            }

            iLoader.GetAttribute((int)TrnNames.Name, out m_name);
            iLoader.GetAttribute((int)TrnNames.DataType, out m_typeId);
            iLoader.GetAttribute((int)TrnNames.IsReadOnly, out m_isReadOnly);
        } 

        #endregion

        private string m_name;

        private int m_typeId;

        private bool m_isReadOnly;
    }
}
