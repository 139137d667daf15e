/*
 * Finds the tagged objects below a start object that are built from one given library object.
 * FindObjects has a visitor walk from StartObject and collect elements of the requested types. It
 * then keeps each TaggedObject whose library locator's base locator resolves to a
 * TaggedObjectLibraryTreeNode holding the tagged object passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.Trees
{
    public class TaggedObjectLibraryFindHelper : IFindHelper
    {
        TaggedObject m_taggedObject;
        /// <summary>
        /// A null findTypes leaves FindTypes as an empty list; a null startObject or taggedObject
        /// leaves that field null.
        /// </summary>
        public TaggedObjectLibraryFindHelper(object startObject, List<FindTypeInfo> findTypes, TaggedObject taggedObject)
        {
            FindTypes = new List<FindTypeInfo>();
            if (findTypes != null)
                FindTypes = findTypes;
            if (startObject != null) StartObject = startObject;
            if (taggedObject != null)
                m_taggedObject = taggedObject;
        }
        public List<object> FindObjects(IList<Type> types)
        {
            SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor(VisitorWalkDirection.Reach);
            // Returns null, not an empty list, when there is no start object or no types, or when
            // the start object is not IVisitable. An empty list means the walk ran but nothing
            // matched.
            if (StartObject != null && types != null && types.Count > 0)
            {
                IVisitable visitable = StartObject as IVisitable;
                if (visitable != null)
                {
                    foreach (Type type in types)
                    {
                        visitor.TargetTypes.Add(type);
                    }
                    visitable.AcceptVisitor(visitor);
                    List<object> result = new List<object>();
                    foreach (object element in visitor.TreeElements)
                    {
                        TaggedObject taggedObject = element as TaggedObject;
                        if (taggedObject != null && taggedObject.LibraryPartLocator != null)
                        {
                            TaggedObjectLibraryTreeNode taggedObjectLibraryNode = taggedObject.LibraryPartLocator.BaseLocator.Find(taggedObject) as TaggedObjectLibraryTreeNode;
                            // Compared by reference, so only objects whose library node holds that
                            // exact instance count.
                            if (taggedObjectLibraryNode != null && taggedObjectLibraryNode.StoredObject == m_taggedObject)
                            {
                                result.Add(taggedObject);
                            }
                        }
                    }
                    return result;
                }
            }
            return null;
        }
        public List<FindTypeInfo> FindTypes { get; set; }
        public object StartObject { get; set; }
    }
}
