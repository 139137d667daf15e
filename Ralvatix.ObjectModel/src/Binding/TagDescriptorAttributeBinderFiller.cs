/*
 * Helps a binding selector build attribute binders for TagDescriptor items. GetListAttributes
 * lists a tag's attribute descriptors and records the tag's name. CreateWrapper builds a
 * type-descriptor wrapper around an AttributeBinderBuilder for the chosen attribute, computes a
 * hint path and keeps the wrapper and context. CreateBinder then uses that stored state to load
 * the final locator and create the binder, so CreateWrapper must succeed first or CreateBinder
 * returns null.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using static Ralvatix.ObjectModel.Binding.Design.AttributeSelectorControl;

namespace Ralvatix.ObjectModel.Binding
{
    internal class TagDescriptorAttributeBinderFiller : IProjectItemBinderFiller
    {
        public TagDescriptorAttributeBinderFiller()
        {
            this.HintPath = string.Empty;
            this.AdditionalProperty = true;
            this.ProjectItemBoundObjectName = string.Empty;
            // Stays null until CreateWrapper stores a wrapper; while it is null, CreateBinder
            // returns null.
            this.SelectedObject = null;
        }
        private object SelectedObject
        {
            get;
            set;
        }
        public Type ObjectBinderType
        {
            get { return typeof(TagDescriptor); }
        }
        public string HintPath
        {
            get;
            private set;
        }
        public bool AdditionalProperty
        {
            get;
            private set;
        }
        public string ProjectItemBoundObjectName
        {
            get;
            private set;
        }
        public bool CheckType(object node)
        {
            return (node is TagDescriptor);
        }
        /// <summary>
        /// Context from the last CreateWrapper call, reused by CreateBinder when it loads the final
        /// locator.
        /// </summary>
        private object m_context;
        public object CreateWrapper(object itemm, ObjectBinder binder, object context, string attribute, bool readOnly)
        {
            // Items that are not TagDescriptor produce null and also clear SelectedObject.
            ProjectItemBoundObject item = itemm as ProjectItemBoundObject;
            object res = null;
            TagDescriptor tagDescriptor = item as TagDescriptor;
            if (tagDescriptor != null)
            {
                var attributeBinder = binder as AttributeBinder;
                // The hint path is built with the tag's owner's owner as context, not with the
                // context passed in.
                HintPath = AttributeDescriptorLocator.GetHintPathFromItem(tagDescriptor, tagDescriptor.Owner.Owner, attribute);
                m_context = context;
                var selectedObject = AttributeBinderBuilderCustomTypeDescriptorWrapper.Create(attributeBinder, tagDescriptor, attribute, context, readOnly);
                var attributeBinderBuilder = selectedObject.Unwrap as AttributeBinderBuilder;
                if (attributeBinderBuilder != null)
                {
                    try
                    {
                        // If loading the locator throws, the exception text replaces HintPath so
                        // the selector can display it.
                        attributeBinderBuilder.Locator = AttributeDescriptorLocator.Load(tagDescriptor, selectedObject.AttributeName, context, selectedObject.PathType);
                    }
                    catch(Exception ex)
                    {
                        HintPath = ex.Message;
                    }
                    // The wrapper is returned and kept only when the builder ends up with a
                    // locator; otherwise null.
                    res = attributeBinderBuilder.Locator == null ? null : selectedObject;
                }
            }
            SelectedObject = res;
            return res;
        }
        public string GetAttributeName(Locator binderLocator)
        {
            string attributeName = string.Empty;
            // Locators of any other type give an empty name.
            var locator = binderLocator as AttributeDescriptorLocator;
            if (locator != null)
            {
                attributeName = locator.AttributeDescriptorName;
            }
            return attributeName;
        }

        public ObjectBinder CreateBinder()
        {
            
            var desc = SelectedObject as AttributeBinderBuilderCustomTypeDescriptorWrapper;
            if (desc != null)
            {
                var abb = desc.Unwrap as AttributeBinderBuilder;
                // Reads the attribute name and path type from the wrapper as it is now, not the
                // values used in CreateWrapper; an unsupported path type gives null.
                if (abb != null && desc.IsPathTypeSupported(desc.PathType))
                {
                    abb.Locator = AttributeDescriptorLocator.Load(
                        desc.TagDescriptor, desc.AttributeName, m_context, desc.PathType);
                    return abb.Create();
                }
            }
            return null;
        }

        public List<object> GetListAttributes(object item)
        {
            List<object> attributeInfoList = new List<object>();
            // Reset first so a non-tag item leaves the name empty.
            ProjectItemBoundObjectName = string.Empty;
            if (item is TagDescriptor)
            {
                TagDescriptor itemTag = (item as TagDescriptor);
                ProjectItemBoundObjectName = itemTag.Name;

                foreach (AttributeDescriptor attrDesc in itemTag.AttributeDescriptors)
                {
                    // Each entry holds the descriptor's name, user name and value-type name, in
                    // descriptor order.
                    attributeInfoList.Add(new AttributeInfo(attrDesc.Name, attrDesc.UserName, attrDesc.ValueType.ToString()));
                }
            }
            return attributeInfoList;
        }
    }
}
