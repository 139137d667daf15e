/*
 * Narrows a tag binder builder's property view to the bound attributes. The constructor strips
 * every PropertyDescriptorWrapper outside the Binded_attributes category from the mutable property
 * list. Create then initializes the wrapper with its unwrapped ObjectBinderBuilder.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    public sealed class TagAttributesBinderBuilderCustomTypeDescriptorWrapper : TagBinderBuilderCustomTypeDescriptorWrapper
    {
        #region ctor

        private TagAttributesBinderBuilderCustomTypeDescriptorWrapper(TagDescriptor bindingTag, TagDescriptor bindTargetTag)
            : base(bindingTag, bindTargetTag)
        {
            BindingTag = bindingTag;

            var strategy = (MutablePropertiesStrategy)PropertiesStrategy;
            // Matches are copied into a list first so the property collection is not changed while
            // the query enumerates it; properties that are not wrappers are kept.
            var wrapperProperties =
                (from object property in strategy.Properties
                 let wrapper = property as PropertyDescriptorWrapper
                 where wrapper != null && wrapper.Category != Strings.Binded_attributes
                 select wrapper).ToList();

            foreach (var wrapperProperty in wrapperProperties)
                strategy.Properties.Remove(wrapperProperty);
        }

        #endregion

        public static TagAttributesBinderBuilderCustomTypeDescriptorWrapper Create(TagDescriptor bindingTag, TagDescriptor bindTargetTag)
        {
            TagAttributesBinderBuilderCustomTypeDescriptorWrapper descriptorWrapper =
                new TagAttributesBinderBuilderCustomTypeDescriptorWrapper(bindingTag, bindTargetTag);
            // Initialize must follow construction, which has already pruned the properties.
            descriptorWrapper.Initialize((ObjectBinderBuilder)descriptorWrapper.RawUnwrap);

            return descriptorWrapper;
        }

        public TagDescriptor BindingTag { get; private set; }
    }
}
