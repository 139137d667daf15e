/*
 * Carries a named attribute's values together with an error code, for the web data contract and
 * the saver/loader format. Save writes an AttributeValue element whose children are the values as
 * TagValue elements, and Load rebuilds the same shape. This lets WTWebTagValue nest these objects
 * under its own element.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebTagAttributeValue
    {
        public WTWebTagAttributeValue(string name, int errorCode, List<WTWebValue> values)
        {
            Name = name;
            ErrorCode = errorCode;
            // Values is filled through its appending setter, so the list ends up holding the
            // passed values in order; the caller's list object itself is not kept.
            Values = values.ToArray();
        }

        public WTWebTagAttributeValue(IDataLoadTag iDataLoadTag)
        {
            Load(iDataLoadTag);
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
        public WTWebValue[] Values
        {
            get
            {
                return m_values.ToArray();
            }
            // The setter appends instead of replacing. It creates the list first because
            // deserialization skips the field initializer.
            private set
            {
                if (m_values == null)
                {
                    m_values = new List<WTWebValue>();
                }
                m_values.AddRange(value);
            }
        }

        #region Public Methods

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)TrnNames.AttributeValue);

            iSaver.WriteAttribute((int)TrnNames.Name, Name);
            // The error code is stored under the TagValueError key here, while
            // WTWebTagAttributeValueWrite uses the ErrorCode key.
            iSaver.WriteAttribute((int)TrnNames.TagValueError, ErrorCode);
            foreach (WTWebValue value in Values)
            {
                value.Save(iSaver);
            }

            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader)
        {
            if (iLoader.Name != (int)TrnNames.AttributeValue)
            {
                return;
            }
            
            string name;
            iLoader.GetAttribute((int)TrnNames.Name, out name);
            Name = name;

            int errorCode;

            iLoader.GetAttribute((int)TrnNames.TagValueError, out errorCode);
            ErrorCode = errorCode;

            IEnumerable<IDataLoadTag> tags = iLoader.GetTags((int)TrnNames.TagValue);

            List<WTWebValue> list = new List<WTWebValue>();

            foreach (IDataLoadTag iDataLoadTag in tags)
            {
                WTWebValue readvalue = new WTWebValue(iDataLoadTag);
                list.Add(readvalue);
            }
            // Because the setter appends, calling Load again on the same object adds these values
            // after the ones it already holds.
            Values = list.ToArray();
        } 
        #endregion

        private string m_name;

        private int m_errorCode;

        private List<WTWebValue> m_values = new List<WTWebValue>();
    }
}
