using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// Helper class providing method for searching a specific (or family of) object(s)
    /// inside the structure of another object.
    /// </summary>
    public class ScriptDescriptorTypeFindHelper : IFindHelper
    {
        /// <summary>
        /// Null arguments keep the defaults: an empty FindTypes list, a null start object and a
        /// null descriptor type.
        /// </summary>
        public ScriptDescriptorTypeFindHelper(object startObject,
            List<FindTypeInfo> findTypes, ScriptDescriptorType descriptorType)
        {
            FindTypes = new List<FindTypeInfo>();

            if (findTypes != null)
            {
                FindTypes = (findTypes);
            }

            if (startObject != null)
                StartObject = startObject;
            if (descriptorType != null)
                m_scriptDescriptorType = descriptorType;
        }

        /// <summary>
        /// Finds the script descriptors inside StartObject whose script descriptor type
        /// is the one given to this helper, walking the types in <see cref="FindTypes"/>.
        /// </summary>
        /// <param name="types">Collection of types; nothing is searched when it is null or empty.</param>
        /// <returns>The matching script descriptors, or null when nothing could be searched.</returns>
        public List<object> FindObjects(IList<Type> types)
        {
            var t = new SimpleTreeWalkerVisitor(VisitorWalkDirection.Down);

            // The types argument only gates the search; the walker targets FindTypes instead.
            if (StartObject != null && types != null && types.Count > 0)
            {
                var visitable = StartObject as IVisitable;
                // A start object that cannot be visited returns null rather than an empty list.
                if (visitable == null)
                    return null;

                foreach (var item in FindTypes)
                {
                    t.TargetTypes.Add(item.Type);
                }
                
                visitable.AcceptVisitor(t);

                List<object> treeElements = new List<object>();
                // Assumes the walker exposes its results as a List<object>; the cast throws
                // otherwise.
                foreach (object obj in (List<object>)t.TreeElements)
                {
                    ScriptDescriptor scriptDescriptor = obj as ScriptDescriptor;
                    if (scriptDescriptor != null && scriptDescriptor.ScriptDescriptorTypeLocator != null)
                    {
                        ScriptDescriptorTypeTreeNode node =
                            scriptDescriptor.ScriptDescriptorTypeLocator.BaseLocator.Find(scriptDescriptor) as ScriptDescriptorTypeTreeNode;
                        // The reference is compared with the type given to the constructor;
                        // descriptors without a type locator are skipped.
                        if(node != null && node.ScriptDescriptorType == m_scriptDescriptorType)
                        treeElements.Add(scriptDescriptor);
                    }
                }
                return treeElements;
            }

            // Null means no search happened; an empty list means a search matched nothing.
            return null;
        }

        #region Public Properties
        public List<FindTypeInfo> FindTypes { get; set; }

        public object StartObject { get; set; }
        #endregion

        private readonly ScriptDescriptorType m_scriptDescriptorType;
    }
}
