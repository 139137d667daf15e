/*
 * Groups the attribute values read for one tag, with the tag ID and an error code, for the web
 * data contract and the saver/loader format. Save writes the tag as one element with ID and error
 * attributes and nests each attribute value through WTWebTagAttributeValue.Save; Load reverses
 * this. AddAttribute and AddAttributes let a caller add values after construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebTagValue
    {
        public WTWebTagValue(Guid tagId, List<WTWebTagAttributeValue> attributes, int errorCode)
        {
            TagId = tagId;
            // The values are copied into the object's own list through the appending setter; a
            // null list throws.
            Attributes = attributes.ToArray();
            ErrorCode = errorCode;
        }

        public WTWebTagValue(IDataLoadTag dataLoadTag)
        {
            Load(dataLoadTag);
        }

        [DataMember]
        public Guid TagId
        {
            get
            {
                return m_tagId;
            }
            set
            {
                m_tagId = value;
            }
        }

        [DataMember]
        public WTWebTagAttributeValue[] Attributes
        {
            get
            {
                return m_attributes.ToArray();
            }
            private set
            {
                if (m_attributes == null)
                {
                    m_attributes = new List<WTWebTagAttributeValue>();
                }
                m_attributes.AddRange(value);
            }
        }

        [DataMember]
        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            private set
            {
                m_errorCode = value;
            }
        }

        #region Public Methods

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement(EDefault.WTWebTagValue);

            iSaver.WriteAttribute((int)TrnNames.TagValueId, m_tagId);
            iSaver.WriteAttribute((int)TrnNames.TagValueError, m_errorCode);

            // The Attributes getter returns a new array, so this loop runs over a snapshot of the
            // list.
            foreach (WTWebTagAttributeValue aval in Attributes)
            {
                aval.Save(iSaver);
            }

            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader)
        {
            // Load leaves the object untouched for any other element name. A tag read through the
            // loader constructor then keeps an empty ID, error 0 and no attributes.
            if (iLoader.Name != 597)
            {
                return;
            }

            Guid tagId;
            iLoader.GetAttribute((int)TrnNames.TagValueId, out tagId);
            m_tagId = tagId;

            int error;
            iLoader.GetAttribute((int)TrnNames.TagValueError, out error);
            m_errorCode = error;

            IEnumerable<IDataLoadTag> list = iLoader.GetTags((int)TrnNames.AttributeValue);
            List<WTWebTagAttributeValue> attributes = new List<WTWebTagAttributeValue>();

            foreach (IDataLoadTag iDataLoadTag in list)
            {
                WTWebTagAttributeValue attribute = new WTWebTagAttributeValue(iDataLoadTag);
                attributes.Add(attribute);
            }
            // This replaces the list, unlike the setter, so loading again discards earlier
            // attributes instead of adding to them.
            m_attributes = attributes;
        }

        /// <summary>
        /// Both add methods write to the live list, so the added values show up in Attributes and
        /// in the next Save.
        /// </summary>
        public void AddAttribute(WTWebTagAttributeValue attribute)
        {
            m_attributes.Add(attribute);
        }

        public void AddAttributes(List<WTWebTagAttributeValue> attributes)
        {
            m_attributes.AddRange(attributes);
        } 
        #endregion

        #region Private Fields

        private Guid m_tagId;

        private int m_errorCode;

        private List<WTWebTagAttributeValue> m_attributes = new List<WTWebTagAttributeValue>(); 

        #endregion
    }
}
