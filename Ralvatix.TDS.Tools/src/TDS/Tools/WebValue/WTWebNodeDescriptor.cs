/*
 * Data-contract description of a node in a tree: a name, an ID, the tags at the node and its child
 * nodes, plus a separately stored tag count. Tags and Children expose array copies for
 * serialization, while ListTags and ListChilds hand out the live lists for direct editing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralvatix.TDS.Tools.WebValue
{
    [DataContract]
    public class WTWebNodeDescriptor
    {
        /// <summary>
        /// Tags and children are copied element by element into the node's own lists, so later
        /// changes to the caller's lists do not show here. Neither argument may be null.
        /// </summary>
        public WTWebNodeDescriptor(string name, Guid id, List<WTWebTagDescriptor> tags, List<WTWebNodeDescriptor> children)
        {
            Name = name;
            Id = id;
            ListTags.AddRange(tags);
            ListChilds.AddRange(children);
        }

        [DataMember]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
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
        public WTWebTagDescriptor[] Tags
        {
            get
            {
                return m_tags.ToArray();
            }
            private set
            {
                if (m_tags == null) m_tags = new List<WTWebTagDescriptor>();
                m_tags.AddRange(value);
            }
        }

        [DataMember]
        public WTWebNodeDescriptor[] Children
        {
            get
            {
                return m_children.ToArray();
            }
            // The private setters append rather than replace; deserialization skips the field
            // initializers, so the setters create the lists first when they are missing.
            private set
            {
                if (m_children == null) m_children = new List<WTWebNodeDescriptor>();
                m_children.AddRange(value);
            }
        }

        /// <summary>
        /// This count is stored on its own and is not derived from Tags; nothing here keeps it
        /// equal to the number of tags.
        /// </summary>
        [DataMember]
        public int TagsCount
        {
            get
            {
                return m_tagsCount;
            }
            set
            {
                m_tagsCount = value;
            }
        }

        private int m_tagsCount;

        private string m_name;

        private Guid m_id;

        private List<WTWebTagDescriptor> m_tags = new List<WTWebTagDescriptor>();

        private List<WTWebNodeDescriptor> m_children = new List<WTWebNodeDescriptor>();

        /// <summary>
        /// Replacing the list through this setter also changes what Children returns, since both
        /// read the same field.
        /// </summary>
        public List<WTWebNodeDescriptor> ListChilds
        {
            get { return m_children; }
            set { m_children = value; }
        }

        public List<WTWebTagDescriptor> ListTags
        {
            get { return m_tags; }
            set { m_tags = value; }
        }
    }
}
