/*
 * Finds the tags whose type locator resolves to one given tag type. FindObjects walks the tree
 * below StartObject with a downward visitor that targets the FindTypes entries. It keeps each
 * visited TagDescriptor whose TagDescriptorTypeLocator finds a TagDescriptorTypeTreeNode holding
 * exactly that type, compared by reference.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class TagDescriptorTypeFindHelper : IFindHelper
    {
        private TagDescriptorType m_tagDescriptorType;

        /// <summary>
        /// Null arguments leave defaults: FindTypes stays an empty list, while StartObject and the
        /// tag type stay null.
        /// </summary>
        public TagDescriptorTypeFindHelper(object startObject, List<FindTypeInfo> findTypes, TagDescriptorType descriptorType)
        {
            FindTypes = new List<FindTypeInfo>();
            if (findTypes != null)
            {
                FindTypes = findTypes;
            }
            if (startObject != null)
            {
                StartObject = startObject;
            }
            if (descriptorType != null)
            {
                m_tagDescriptorType = descriptorType;
            }
        }

        /// <summary>
        /// Returns null when StartObject is null, types is null or empty, or StartObject is not
        /// visitable. The types list only gates the search; FindTypes decides what the visitor
        /// collects.
        /// </summary>
        public List<object> FindObjects(IList<Type> types)
        {
            SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor(VisitorWalkDirection.Down);
            if (StartObject != null &&
                types != null && types.Count > 0)
            {
                IVisitable visitable = StartObject as IVisitable;
                if (visitable == null)
                {
                    return null;
                }

                foreach (FindTypeInfo findType in FindTypes)
                {
                    visitor.TargetTypes.Add(findType.Type);
                }
                visitable.AcceptVisitor(visitor);


                List<object> results = new List<object>();
                // Skips items with no type locator and items whose locator resolves to anything
                // other than a node holding the wanted type. For example, a tag of type A is
                // dropped when searching for type B.
                foreach (object item in ((List<object>)visitor.TreeElements))
                {
                    TagDescriptor descriptor = item as TagDescriptor;
                    if (descriptor != null && descriptor.TagDescriptorTypeLocator != null)
                    {
                        object linkedObject = descriptor.TagDescriptorTypeLocator.BaseLocator.Find(descriptor);
                        TagDescriptorTypeTreeNode node = linkedObject as TagDescriptorTypeTreeNode;
                        if(node!=null && node.TagDescriptorType == m_tagDescriptorType) 
                            results.Add(descriptor);
                    }

                }

                return results;
            }

            return null;
        }

        public List<FindTypeInfo> FindTypes
        {
            get;
            set;
        }

        public object StartObject
        {
            get;
            set;
        }
    }
}
