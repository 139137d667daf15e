/*
 * One timestamped value with a quality code, for the web data contract and the saver/loader
 * format. Save writes it as a TagValue element with timestamp, quality and value attributes, and
 * the loader constructor reads that element back. WTWebTagAttributeValue uses these objects as its
 * child elements.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebValue
    {
        #region .Constructors
        public WTWebValue(DateTime timestamp, int quality, object value)
        {
            m_timestamp = timestamp;
            m_quality = quality;
            m_value = value;
        }

        public WTWebValue(IDataLoadTag iDataLoadTag)
        {
            Load(iDataLoadTag);
        }

        #endregion

        #region .Properties

        [DataMember]
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }

        [DataMember]
        public int Quality
        {
            get
            {
                return m_quality;
            }
            set
            {
                m_quality = value;
            }
        }

        [DataMember]
        public DateTime Timestamp
        {
            get
            {
                return m_timestamp;
            }
            private set
            {
                m_timestamp = value;
            }
        }
        #endregion

        #region .Methods

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)TrnNames.TagValue);
            // The timestamp is typed as object, so the call binds to the saver's object-taking
            // overload, the same one used for Value.
            object timestamp = Timestamp;
            iSaver.WriteAttribute((int)TrnNames.TimeStamp, timestamp);
            // Quality uses an EDefault key, while the timestamp and value use
            // EWTProjectAttributeNames keys; Load reads quality back with the same key.
            iSaver.WriteAttribute(EDefault.Quality, Quality);
            iSaver.WriteAttribute((int)TrnNames.Value, Value);
            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader)
        {
            if (iLoader.Name != (int)TrnNames.TagValue)
            {
                return;
            }
            
            object val;
            iLoader.GetAttribute((int)TrnNames.TimeStamp, out val);
            // A timestamp that is missing or is not a DateTime is skipped. For an object built by
            // the loader constructor, that leaves DateTime's default value.
            if (val != null && val is DateTime)
            {
                m_timestamp = (DateTime)val;
            }
            iLoader.GetAttribute(EDefault.Quality, out m_quality);
            iLoader.GetAttribute((int)TrnNames.Value, out m_value);
        }

        #endregion

        #region Private Fields

        private object m_value;

        private int m_quality;

        private DateTime m_timestamp;

        #endregion
    }
}
