/*
 * Describes a tag for the web data contract (name, system ID, read-only flag and its attribute
 * descriptors). It converts to and from a Tag element whose children are Attribute elements. Save
 * writes every attribute, SaveOnlyChoisenAttributes writes a filtered subset, and the loader
 * constructor rebuilds the descriptor from such an element. The attribute list is copied both on
 * the way in and on the way out, so callers cannot edit it through Attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebTagDescriptor
    {
        private string m_name;

        private Guid m_id;

        private bool m_isReadOnly;

        private List<WTWebTagAttributeDescriptor> m_attributes = new List<WTWebTagAttributeDescriptor>();

        public WTWebTagDescriptor(
            string name,
            Guid id,
            List<WTWebTagAttributeDescriptor> attributes,
            bool isReadOnly)
        {
            Name        = name;
            Id          = id;
            // ToArray and the Attributes setter each make a copy, so the descriptor never shares
            // the caller's list. A null list throws here.
            Attributes  = attributes.ToArray();
            IsReadOnly  = isReadOnly;
        }

        public WTWebTagDescriptor(IDataLoadTag iLoader)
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
        public Guid Id
        {
            get
            {
                return m_id;
            }
            private set
            {
                m_id = value;
            }
        }

        [DataMember]
        public WTWebTagAttributeDescriptor[] Attributes
        {
            get
            {
                return m_attributes.ToArray();
            }
            private set
            {
                // Unlike the other web descriptors, this setter replaces the list instead of
                // appending to it. That also covers deserialization, where the field initializer
                // never runs.
                m_attributes = new List<WTWebTagAttributeDescriptor>(value);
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

        #region Public Methods

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)TrnNames.Tag);
            iSaver.WriteAttribute((int)TrnNames.Name, m_name);
            iSaver.WriteAttribute((int)TrnNames.TagSystemId, m_id);
            iSaver.WriteAttribute((int)TrnNames.IsReadOnly, m_isReadOnly);

            foreach (WTWebTagAttributeDescriptor attr in m_attributes)
            {
                attr.Save(iSaver);
            }

            iSaver.WriteEndElement();
        }

        public void SaveOnlyChoisenAttributes(IDataSaver iSaver, string[] choisenAttribute)
        {
            iSaver.WriteStartElement((int)TrnNames.Tag);
            iSaver.WriteAttribute((int)TrnNames.Name, m_name);
            iSaver.WriteAttribute((int)TrnNames.TagSystemId, m_id);
            iSaver.WriteAttribute((int)TrnNames.IsReadOnly, m_isReadOnly);
            // A null or empty filter means no filtering: every attribute is written, just as Save
            // does.
            if (choisenAttribute == null || choisenAttribute.Count() == 0)
            {
                foreach (WTWebTagAttributeDescriptor attr in m_attributes)
                {
                    attr.Save(iSaver);
                }
            }
            else
            {
                foreach (WTWebTagAttributeDescriptor attr in m_attributes)
                {
                    // Names must match exactly, including case. With attributes A, B and C and the
                    // filter ["B", "X"], only B is written and "X" is ignored.
                    if (choisenAttribute.Contains(attr.Name))
                    {
                        attr.Save(iSaver);
                    }
                }
            }
            iSaver.WriteEndElement();
        } 
        #endregion

        #region Private Methods

        /// <summary>
        /// This is reached only from the loader constructor. For any element other than Tag it
        /// leaves the defaults in place, including an empty attribute list.
        /// </summary>
        private void Load(IDataLoadTag iLoader)
        {
            if (iLoader.Name != (int)TrnNames.Tag)
            {
                return;
            }

            string name;
            iLoader.GetAttribute((int)TrnNames.Name, out name);
            m_name = name;

            Guid id;
            iLoader.GetAttribute((int)TrnNames.TagSystemId, out id);
            m_id = id;

            bool isReadOnly;
            iLoader.GetAttribute((int)TrnNames.IsReadOnly, out isReadOnly);
            m_isReadOnly = isReadOnly;

            IEnumerable<IDataLoadTag> attributes = iLoader.GetTags((int)TrnNames.Attribute);

            foreach (IDataLoadTag attribute in attributes)
            {
                // Each child Attribute tag becomes a descriptor through that type's loader
                // constructor and is appended to the list created by the field initializer.
                m_attributes.Add(new WTWebTagAttributeDescriptor(attribute));
            }
        } 

        #endregion
    }
}
