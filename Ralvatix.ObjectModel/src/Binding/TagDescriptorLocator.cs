/*
 * Locates a TagDescriptor with two parts: an object-tree-node locator finds the owning node, and
 * the tag's name picks the descriptor from that node's stored object. It persists either through
 * standard serialization or through a versioned custom serializer, each paired with a matching
 * constructor. Load builds and initializes a locator from a tag. Conversions between absolute and
 * relative paths rebuild the locator from the found tag, and ChangeName and SetProjectItemId
 * return modified clones. Relative finds behave exactly like absolute ones, because both resolve
 * through the node locator.
 */
namespace Ralvatix.ObjectModel.Binding
{
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.ObjectModel.TagManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Ralvatix.Tools.Binding;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Only ObjectTreeNode contexts are valid, matching ValidContextType.
    /// </summary>
    [Serializable]
    [ValidLocatorContext(typeof(ObjectTreeNode))]
    public class TagDescriptorLocator : Locator, IObjectTreeNodeLocator
    {
        private string m_tagDescriptorName;
        private ObjectTreeNodeLocator m_objectLocator;

        /// <summary>
        /// Stores only the tag's name. The node is the owner of the tag's owner, and when either
        /// owner is missing the node locator is created for a null node.
        /// </summary>
        protected TagDescriptorLocator(TagDescriptor tagDescriptorToLocate, object context, PathType pathType)
            : base(pathType)
        {
            if (tagDescriptorToLocate == null)
            {
                throw new ArgumentNullException("tagDescriptorToLocate", Strings.ArgumentNull);
            }
            m_tagDescriptorName = tagDescriptorToLocate.Name;
            if ((tagDescriptorToLocate.Owner == null) || (tagDescriptorToLocate.Owner.Owner == null))
            {
                m_objectLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)null, context, pathType);
            }
            else
            {
                m_objectLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)tagDescriptorToLocate.Owner.Owner, context, pathType);
            }
        }

        /// <summary>
        /// Reads the same two keys that GetObjectData writes.
        /// </summary>
        protected TagDescriptorLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }
            m_tagDescriptorName = info.GetString("TagDescriptorName");
            m_objectLocator = (ObjectTreeNodeLocator)info.GetValue("ObjectLocator", typeof(ObjectTreeNodeLocator));
        }

        public static object Load (ICustomDeserializer deserializer)
        {
            TagDescriptorLocator locator = new TagDescriptorLocator (deserializer);
            return locator;
        }


        /// <summary>
        /// Must read in the order Serialize writes after the base data: version, name, a presence
        /// flag, then the node locator when the flag is true. A false flag leaves m_objectLocator
        /// null. Any version other than 1 throws NotImplementedException with the formatted
        /// message.
        /// </summary>
        protected TagDescriptorLocator (ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull (deserializer, "deserializer");
            int version = deserializer.ReadInt32 ();
            switch (version)
            {
                case 1:
                {
                    m_tagDescriptorName = deserializer.ReadString ();
                    if (deserializer.ReadBoolean ())
                    {
                        m_objectLocator = deserializer.ReadRegisteregObject<ObjectTreeNodeLocator> ();
                    }
                }
                    break;
                default:
                    throw new NotImplementedException (
                             String.Format (
                                 CultureInfo.CurrentUICulture,
                                 Strings.UnknownSerializeVersion,
                                 version));
            }
        }

        public override Type ValidContextType
        {
            get
            {
                return ValidContextTypeForThisType;
            }
        }

        public static System.Type ValidContextTypeForThisType
        {
            get
            {
                return typeof(ObjectTreeNode);
            }
        }

        /// <summary>
        /// Initialize runs after construction with the same arguments.
        /// </summary>
        public static TagDescriptorLocator Load(TagDescriptor tagDescriptorToLocate, object context, PathType pathType)
        {
            var result = new TagDescriptorLocator(tagDescriptorToLocate, context, pathType);
            result.Initialize(tagDescriptorToLocate, context, pathType);
            return result;
        }

        /// <summary>
        /// Both helpers take the node as the owner of the tag's owner. A tag with no owner is
        /// rejected with ArgumentException before that cast is reached.
        /// </summary>
        public static PathType GetPreferredPathType(IProjectItemBoundObject targetTag, object context)
        {
            if (targetTag == null)
            {
                throw new ArgumentNullException("targetTag", Strings.ArgumentNull);
            }

            if (targetTag.Owner == null)
            {
                throw new ArgumentException(Strings.Tag_owner_is_null, "targetTag");
            }

            return ObjectTreeNodeLocator.GetPreferredPathType((ObjectTreeNode)targetTag.Owner.Owner, context);
        }

        public static bool IsPathTypeSupported(IProjectItemBoundObject targetTag, object context, PathType pathType)
        {
            if (targetTag == null)
            {
                throw new ArgumentNullException("targetTag", Strings.ArgumentNull);
            }

            if (targetTag.Owner == null)
            {
                throw new ArgumentException(Strings.Tag_owner_is_null, "targetTag");
            }

            return ObjectTreeNodeLocator.IsPathTypeSupported((ObjectTreeNode)targetTag.Owner.Owner, context, pathType);
        }

        public ObjectTreeNodeLocator ObjectLocator
        {
            get
            {
                return m_objectLocator;
            }
        }

        public string TagDescriptorName
        {
            get
            {
                return m_tagDescriptorName;
            }
        }

        /// <summary>
        /// Returns the same object as ObjectLocator.
        /// </summary>
        public ObjectTreeNodeLocator BaseLocator
        {
            get
            {
                return m_objectLocator;
            }
        }

        /// <summary>
        /// Only absolute locators carry a project item id, so a relative one returns itself. For an
        /// absolute one, the change is made on a clone that keeps the tag name and gets a node
        /// locator updated with the id.
        /// </summary>
        public IObjectTreeNodeLocator SetProjectItemId(Guid id)
        {
            if (PathType != PathType.Absolute)
            {
                return this;
            }

            TagDescriptorLocator result = (TagDescriptorLocator)Clone();
            result.m_objectLocator = (ObjectTreeNodeLocator)result.m_objectLocator.SetProjectItemId(id);
            return result;
        }

        [SecurityPermission (SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }

            base.GetObjectData(info, context);
            info.AddValue("TagDescriptorName", m_tagDescriptorName);
            info.AddValue("ObjectLocator", m_objectLocator);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull (serializer, "serializer");

            base.Serialize(serializer);
            // This version number is the one the deserializing constructor switches on.
            serializer.Write(1);
            serializer.Write (m_tagDescriptorName);

            // The presence flag comes before the node locator so that a null locator can be read
            // back.
            serializer.Write (m_objectLocator != null);
            if (m_objectLocator != null)
            {
                serializer.Write ((ICustomSerializable)m_objectLocator);
            }
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            // The cast relies on base.Equals having returned false for objects of other types.
            // Equality then needs both the tag name and the node locator to match.
            var objectLocator = (TagDescriptorLocator)obj;
            return m_tagDescriptorName.Equals(objectLocator.m_tagDescriptorName) &&
                   m_objectLocator.Equals(objectLocator.m_objectLocator);
        }

        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            // XORs the base hash with the hashes of the two fields compared in Equals, so locators
            // that compare equal there also hash alike.
            return (hashCode ^
                   m_tagDescriptorName.GetHashCode () ^
                   m_objectLocator.GetHashCode());
        }

        public override Type GetObjectType(object context)
        {
            return typeof(TagDescriptor);
        }

        /// <summary>
        /// Returns null when the node cannot be found, is not a tagged node, or stores no object.
        /// Otherwise the tag is picked by name from the stored object's descriptors.
        /// </summary>
        protected override object FindAbsolute(object context)
        {
            ObjectTreeNode node = (ObjectTreeNode)m_objectLocator.Find(context);
            if (node == null)
            {
                return null;
            }

            var taggedObjectTreeNode = node as ITaggedObjectTreeNode;

            if (taggedObjectTreeNode == null || taggedObjectTreeNode.StoredObject == null)
            {
                return null;
            }

			return taggedObjectTreeNode.StoredObject.TagDescriptors[m_tagDescriptorName];
        }

        protected override object FindRelative(object context)
        {
            return FindAbsolute(context);
        }

        /// <summary>
        /// Both conversions rebuild the locator from the found descriptor through Load instead of
        /// editing this one, so the new path type reaches the node locator too.
        /// </summary>
        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            return Load((TagDescriptor)locatedEntity, context, PathType.Absolute);
        }

        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Load((TagDescriptor)locatedEntity, context, PathType.Relative);
        }

        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            var locatedTagDescriptor = (TagDescriptor)locatedEntity;
            return GetHintPathFromItem(locatedTagDescriptor);
        }

        /// <summary>
        /// Joins the project item name, a dot, the node's full name and the tag name in brackets.
        /// For example, project item Main, node Pump.Motor and tag Speed give
        /// Main.Pump.Motor[Speed].
        /// </summary>
        public static string GetHintPathFromItem(TagDescriptor locatedTagDescriptor)
        {
            if (locatedTagDescriptor == null)
            {
                throw new ArgumentNullException("locatedTagDescriptor", Strings.ArgumentNull);
            }

            return String.Format (CultureInfo.InvariantCulture,
                                "{0}{1}{2}[{3}]",
                                locatedTagDescriptor.ProjectItem.Name,'.',
                                ((ObjectTreeNode)locatedTagDescriptor.Owner.Owner).FullName,
                                locatedTagDescriptor.Name);
        }

        /// <summary>
        /// Clones and renames the locator; the node locator is carried over from the clone.
        /// </summary>
        public static TagDescriptorLocator ChangeName(TagDescriptorLocator locator, string name)
        {
            var result = (TagDescriptorLocator)locator.Clone();
            result.m_tagDescriptorName = name;
            return result;
        }
    }
}
