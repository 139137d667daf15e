/*
 * Holds a single value to write into a named attribute, with an error code, for the web data
 * contract and the saver/loader format. Save and Load use an AttributeValueWrite element whose
 * attributes are the name, the error code and the value. A saved element therefore reads back into
 * the same three fields.
 */
using System.Runtime.Serialization;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebTagAttributeValueWrite
    {
        private object m_value;

        private string m_name;

        private int m_errorCode;

        public WTWebTagAttributeValueWrite(string name, int errorCode, object value)
        {
            Name = name;
            ErrorCode = errorCode;
            Value = value;
        }

        public WTWebTagAttributeValueWrite(IDataLoadTag iLoader)
        {
            Load(iLoader);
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
        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            set
            {
                m_errorCode = value;
            }
        }

        [DataMember]
        public object Value
        {
            get
            {
                return m_value;
            }
            private set
            {
                m_value = value;
            }
        }

        #region Public Methods

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)TrnNames.AttributeValueWrite);

            iSaver.WriteAttribute((int)TrnNames.Name, m_name);
            // The error code is stored under the ErrorCode key, unlike WTWebTagAttributeValue,
            // which uses TagValueError.
            iSaver.WriteAttribute((int)TrnNames.ErrorCode, m_errorCode);
            iSaver.WriteAttribute((int)TrnNames.Value, m_value);

            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader)
        {
            // Any other element name leaves the object unchanged; through the loader constructor
            // that means a null name, error code 0 and a null value.
            if (iLoader.Name != (int)TrnNames.AttributeValueWrite)
            {
                return;
            }
            iLoader.GetAttribute((int)TrnNames.Name, out m_name);
            iLoader.GetAttribute((int)TrnNames.ErrorCode, out m_errorCode);
            iLoader.GetAttribute((int)TrnNames.Value, out m_value);
        } 
        #endregion
    }
}
