/*
 * Data-contract result of checking one tag: the tag ID, an error code and a list of node strings.
 * It is built once through the constructor and is read-only afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebTagVerificationResult
    {
        #region Constructors

        /// <summary>
        /// The nodes are copied into the object's own list, so later changes to the caller's list
        /// are not seen. A null list throws.
        /// </summary>
        public WTWebTagVerificationResult(Guid tagId, int errorCode, List<string> nodes)
        {
            TagId = tagId;
            ErrorCode = errorCode;
            Nodes = nodes.ToArray();
        }

        #endregion

        #region properties

        [DataMember]
        public Guid TagId
        {
            get
            {
                return m_tagId;
            }
            private set
            {
                m_tagId = value;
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

        [DataMember]
        public string[] Nodes
        {
            get
            {
                return m_nodes.ToArray();
            }
            // The private setter appends to the existing list, so deserialization adds onto the
            // empty list created by the field initializer or, when deserializing, by OnDeserializing.
            private set
            {
                m_nodes.AddRange(value);
            }
        }
        #endregion

        #region private fields

        private Guid m_tagId;

        private int m_errorCode;

        private List<string> m_nodes = new List<string>();

        /// <summary>
        /// Without this step, a deserialized object would have a null list and the Nodes setter
        /// would throw.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            m_nodes = new List<string>();
        }

        #endregion
    }
}
