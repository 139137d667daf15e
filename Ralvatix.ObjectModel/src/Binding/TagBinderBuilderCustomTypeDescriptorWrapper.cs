/*
 * Shows a TagBinderBuilder in a property grid. Its Locator property is replaced by one string
 * property per attribute of the binding tag, and each value names the target-tag attribute that
 * attribute is bound to. The constructor builds the builder, reusing the tag's existing binder
 * only when its locator still finds the same target tag, and fills the properties from the
 * builder's pairs; Create then initializes the wrapper. Reading Unwrap turns the edited property
 * values back into attribute pairs on the builder and skips empty values. A nested converter
 * offers the selectable target attributes, filtered by data direction and by value-type
 * conversion.
 */
namespace Ralvatix.ObjectModel.Binding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.ObjectModel.AttributeManaging;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.ObjectModel.TagManaging;
    using static Ralvatix.Tools.AttributeValue;
    using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

    /// <summary>
    /// Both tags are kept for the wrapper's lifetime: the binding tag's attributes decide which
    /// properties exist, and the target tag's attributes are the values those properties may take.
    /// </summary>
    public class TagBinderBuilderCustomTypeDescriptorWrapper : ObjectBinderBuilderCustomTypeDescriptorWrapper
    {
        private readonly TagDescriptor m_bindingTag;
        private readonly TagDescriptor m_bindTargetTag;

        /// <summary>
        /// Create calls this constructor and then Initialize. The read-only state of the binding
        /// tag's TagBinder property is applied both to the wrapper and to every attribute property
        /// added below.
        /// </summary>
        protected TagBinderBuilderCustomTypeDescriptorWrapper(TagDescriptor bindingTag, TagDescriptor bindTargetTag)
            : base(CreateTagBinderBuilder(bindingTag, bindTargetTag), bindingTag.GetPropertyReadOnlyState("TagBinder"))
        {
            this.m_bindingTag = bindingTag;
            this.m_bindTargetTag = bindTargetTag;

		    var propertiesStrategy = PropertiesStrategy as MutablePropertiesStrategy;
		
		    // Удаляем ненужные параметры
		    for (int i = 0; i < propertiesStrategy.Properties.Count; i++)
		    {
		        if (propertiesStrategy.Properties[i].Name.Equals("Locator"))
		        {
		            // Only the first property named Locator is removed. The break matters because
		            // removing at i shifts the later entries down, so the loop must not keep
		            // stepping through the list.
		            ArrayUtilities.RemoveAtTroubleShooter(propertiesStrategy.Properties, i);
		            break;
		        }
		    }
		
            var tagBinderBuilder = RawUnwrap;
            var pairs = tagBinderBuilder.GetAttributePairs();

            // Properties are appended in the order of bindingTag.AttributeDescriptors. Unwrap
            // relies on this order to match each property with the descriptor at the same index.
            foreach (AttributeDescriptor attributeDescriptor in bindingTag.AttributeDescriptors)
            {
                // An empty value means unbound. It stays empty when no pair names this attribute,
                // or when the pair's target attribute is missing from the target tag.
                var initialValume = "" ;
                for (int j = 0 ; j < pairs.Length ; j++)
                {
                    // Example: the binding attribute Speed with the pair (Speed, Velocity) starts
                    // with the value Velocity if the target tag has an attribute named Velocity.
                    if (pairs[j].First.Equals(attributeDescriptor.Name))
                    {
                        var bindAttributeDesccriptor = bindTargetTag.AttributeDescriptors[pairs[j].Second];
                        if (bindAttributeDesccriptor == null)
                        break;
                        initialValume = bindAttributeDesccriptor.Name;
                        break;
                        
                    }
                }
                propertiesStrategy.Properties.Add(new AttributePropertyDescriptor(attributeDescriptor, initialValume, bindTargetTag, bindingTag.GetPropertyReadOnlyState("TagBinder")));
            }
        }


        /// <summary>
        /// Initialize runs only after the constructor has added all the attribute properties, and
        /// it receives the builder as the wrapped object.
        /// </summary>
        public static TagBinderBuilderCustomTypeDescriptorWrapper Create(TagDescriptor bindingTag, TagDescriptor bindTargetTag)
        {
            var result = new TagBinderBuilderCustomTypeDescriptorWrapper(bindingTag, bindTargetTag);
            result.Initialize(result.RawUnwrap);
            return result;
        }

        /// <summary>
        /// Returns the base wrapped builder directly, without the pair rebuilding that the Unwrap
        /// override performs.
        /// </summary>
        protected TagBinderBuilder RawUnwrap
        {
            get
            {
                return (TagBinderBuilder)base.Unwrap;
            }
        }

        /// <summary>
        /// This is evaluated as the first base-constructor argument, so these null checks run
        /// before bindingTag is used for the read-only state argument.
        /// </summary>
        private static TagBinderBuilder CreateTagBinderBuilder(TagDescriptor bindingTag, TagDescriptor bindTargetTag)
        {
            if (bindingTag == null)
            {
                throw new ArgumentNullException("bindingTag", Strings.ArgumentNull);
            }

            if (bindTargetTag == null)
            {
                throw new ArgumentNullException("bindTargetTag", Strings.ArgumentNull);
            }

            TagBinderBuilder result = null;
            // The existing binder is copied only when its locator, resolved from the owner of the
            // binding tag's owner, finds the same target tag. Its pairs are then filtered through
            // TagBinder.GetValidPairs.
            if (bindingTag.TagBinder != null && bindingTag.TagBinder.Locator.Find(bindingTag.Owner.Owner) == bindTargetTag)
            {
                result = new TagBinderBuilder(bindingTag.TagBinder);
                result.SetAttributePairs(TagBinder.GetValidPairs(bindingTag, bindTargetTag, result.GetAttributePairs()));

            }

            // When there is no binder, or it points at another tag, a fresh builder gets the pairs
            // from TagBinder.GetPairs.
            if (result == null)
            {
                result = new TagBinderBuilder();
                var validPairs = TagBinder.GetPairs(bindingTag, bindTargetTag);
                result.SetAttributePairs(validPairs);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the pairs on every read. The i-th AttributePropertyDescriptor maps to the i-th
        /// binding-tag attribute, and only non-empty values produce pairs. Example: binding
        /// attributes A, B and C with values X, empty and Y give the pairs (A, X) and (C, Y). The
        /// new pairs replace whatever the builder held before.
        /// </summary>
        public override object Unwrap
        {
            get
            {
                var builder = (TagBinderBuilder)base.Unwrap;

                int i = 0;
                var list = new List<StringPair>(m_bindingTag.AttributeDescriptors.Count);

                var propertiesStrategy = PropertiesStrategy as MutablePropertiesStrategy;

                foreach (var item in propertiesStrategy.Properties)
                {
                    var propertyAttributeType = item as AttributePropertyDescriptor;
                    if (propertyAttributeType != null)
                    {
                        if (propertyAttributeType.Value.Length != 0)
                        {
                            string targetName = string.Empty;
                            // A value that names no target attribute still produces a pair, with
                            // an empty target name.
                            foreach (AttributeDescriptor attributeDescriptor in m_bindTargetTag.AttributeDescriptors)
                            {
                                if (attributeDescriptor.Name.Equals(propertyAttributeType.Value))
                                {
                                    targetName = attributeDescriptor.Name;
                                    break;
                                }
                            }
                            list.Add(new StringPair(m_bindingTag.AttributeDescriptors[i].Name, targetName));
                        }
                        // i advances for every attribute property, including empty ones, so it
                        // stays aligned with the descriptor list.
                        i++;
                    }
                }

                builder.SetAttributePairs(list.ToArray());
                return builder;
            }
        }

        public override PathType PreferredPathType
        {
            get
            {
                // The binding tag serves as the context, so path types are judged between the
                // target tag's node and the binding tag. IsPathTypeSupported below uses the same
                // arguments.
                return TagDescriptorLocator.GetPreferredPathType(m_bindTargetTag, m_bindingTag);
            }
        }

        public override bool IsPathTypeSupported(PathType pathType)
        {
            return TagDescriptorLocator.IsPathTypeSupported(m_bindTargetTag, m_bindingTag, pathType);
        }

        /// <summary>
        /// Supplies drop-down choices for an attribute property. The cached list holds every target
        /// attribute name, led by an empty entry that means unbound.
        /// </summary>
        private class AttributePropertyDescriptorConverter : TypeConverter
        {
            private readonly List<string> m_attributeNames;

            public AttributePropertyDescriptorConverter(TagDescriptor bindTargetTag)
            {
                m_attributeNames = new List<string>(bindTargetTag.AttributeDescriptors.Count){""};
                foreach (AttributeDescriptor item in bindTargetTag.AttributeDescriptors)
                {
                    m_attributeNames.Add(item.Name);
                }
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Outside a wrapper, the full cached list is returned. Reading Unwrap here rebuilds
            /// the builder's pairs from the current property values, so the filters below see the
            /// edits made so far.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var tagBinderTypeDescriptor = context.Instance as TagBinderBuilderCustomTypeDescriptorWrapper;
                if (tagBinderTypeDescriptor == null)
                {
                    return new StandardValuesCollection(m_attributeNames);
                }
                var tagBinder = (TagBinderBuilder)tagBinderTypeDescriptor.Unwrap;
                // For GetFromRemote, target names already used as a target by any pair are left
                // out. Every other direction starts from the full list.
                List<string> attributeNames = tagBinder.Direction == DataExchangeDirection.GetFromRemote ? GetNoBindedAttributesNames(tagBinder.GetAttributePairs()) : m_attributeNames;

                var propertyValue = context.PropertyDescriptor as AttributePropertyDescriptor;
                if (propertyValue != null)
                {
                    // For an attribute property, the choices are narrowed to target attributes
                    // whose type code passes the direction's conversion check against this
                    // attribute's type.
                    TypeCode bindingTagAttributeType = GetAttributeTypeCode(tagBinderTypeDescriptor.m_bindingTag, propertyValue.Name);
                    var bindTargetTagAttributes = GetAttributes(tagBinderTypeDescriptor.m_bindTargetTag, attributeNames);
                    var strings = GetSuitableAttributesNames(bindingTagAttributeType, bindTargetTagAttributes, tagBinder.Direction);

                    return new StandardValuesCollection(strings);
                }

                return new StandardValuesCollection(attributeNames);
            }



            /// <summary>
            /// Keeps the order of the cached list. Its leading empty entry stays unless some pair
            /// has an empty target name.
            /// </summary>
            private List<string> GetNoBindedAttributesNames(StringPair[] pairs)
            {
                var alreadyBindedAtrributes = GetAlreadyBindedAttributes(pairs);

                var attributeNames = new List<string>(m_attributeNames.Count);
                foreach (var attributeName in m_attributeNames)
                {
                    if (alreadyBindedAtrributes.Contains(attributeName))
                    {
                        continue;
                    }

                    attributeNames.Add(attributeName);
                }

                return attributeNames;
            }


            private TypeCode GetAttributeTypeCode(TagDescriptor tag, string attributeName)
            {
				// First throws InvalidOperationException if no attribute has that name. The
				// property names are taken from the binding tag's attribute names.
				TypeCode type = tag.AttributeDescriptors.Where((a) => a.Name == attributeName).Select((a) => a.ValueType).First();
                return type;
            }

            private List<AttributeDescriptor> GetAttributes(TagDescriptor tag, List<string> attributeNames)
            {
                // No descriptor is expected to match the leading empty entry;
                // GetSuitableAttributesNames adds the blank choice back afterwards.
                var result = tag.AttributeDescriptors.Where((a) => attributeNames.Contains(a.Name)).ToList();
                return result;
            }

            /// <summary>
            /// Collects each pair's target name once and skips duplicates.
            /// </summary>
            private static List<string> GetAlreadyBindedAttributes(IEnumerable<StringPair> pairs)
            {
                List<string> result = new List<string>();

                foreach (var pair in pairs)
                {
                    if (!result.Contains(pair.Second))
                    {
                        result.Add(pair.Second);
                    }
                }

                return result;
            }


            /// <summary>
            /// The direction selects the check. GetFromRemote tests CanConvertType(target type,
            /// binding type), SetToRemote tests the reverse order, and two-way exchange requires
            /// identical type codes. Any other direction leaves only the inserted blank.
            /// </summary>
            private List<string> GetSuitableAttributesNames(TypeCode bindingTagAttributeType, List<AttributeDescriptor> bindTargetTagAttributeDescriptors, DataExchangeDirection direction)
            {
                List<string> result = new List<string>();

                

                switch (direction)
                {
                    case DataExchangeDirection.GetFromRemote:
                        result =
                            bindTargetTagAttributeDescriptors.Select(
                                attributeDescriptor => 
                                    new {attributeDescriptor, canConvertType = AttributeValueTypeCodeConvertionHelper.CanConvertType(attributeDescriptor.ValueType, bindingTagAttributeType)})
                                .Where(a => a.canConvertType)
                                .Select(a => a.attributeDescriptor.Name)
                                .ToList();
                        break;
                    case DataExchangeDirection.SetToRemote:
                        result =
                            bindTargetTagAttributeDescriptors.Select(
                                attributeDescriptor =>
                                    new { attributeDescriptor, canConvertType = AttributeValueTypeCodeConvertionHelper.CanConvertType(bindingTagAttributeType, attributeDescriptor.ValueType) })
                                .Where(a => a.canConvertType)
                                .Select(a => a.attributeDescriptor.Name)
                                .ToList();
                        break;
                    case DataExchangeDirection.GetFromRemoteAndSetToRemote:
                        result =
                            bindTargetTagAttributeDescriptors.Select(
                                attributeDescriptor =>
                                    new { attributeDescriptor, canConvertType = bindingTagAttributeType == attributeDescriptor.ValueType })
                                .Where(a => a.canConvertType)
                                .Select(a => a.attributeDescriptor.Name)
                                .ToList();
		                break;
                }

                // The blank choice goes first so that the drop-down can always unbind the
                // attribute.
                result.Insert(0,"");
                return result;
            }
        }


        /// <summary>
        /// A string property that stores the chosen target attribute name itself instead of reading
        /// it from the component. The component is used only when raising the change event.
        /// </summary>
        private class AttributePropertyDescriptor : PropertyDescriptorWrapper
        {
            private string m_value = "";
            private readonly string m_initialValue = "";

            private readonly AttributePropertyDescriptorConverter m_converter;
            private readonly bool m_isReadOnly;


            public AttributePropertyDescriptor(AttributeDescriptor attribute, string initialValue, TagDescriptor bindTargetTag, bool isReadOnly)
                : base(attribute.Name, new Attribute[0])
            {
                m_value = initialValue;
                // Kept so that ResetValue can restore the name the wrapper started with.
                m_initialValue = initialValue;
                m_converter = new AttributePropertyDescriptorConverter(bindTargetTag);
                m_isReadOnly = isReadOnly;

                // The grid shows the attribute's user name as the description, while the property
                // name stays the attribute's name.
                SetDescription(attribute.UserName);
            }

            public string Value
            {
                get
                {
                    return m_value;
                }
            }

            public override TypeConverter Converter
            {
                get
                {
                    return m_converter;
                }
            }

            public override bool CanResetValue (object component)
            {
                return true;
            }

            public override object GetValue (object component)
            {
                return m_value;
            }

            public override void ResetValue (object component)
            {
                m_value = m_initialValue;
            }

            /// <summary>
            /// The cast throws InvalidCastException for values that are not strings. An equal value
            /// returns early, so OnValueChanged fires only on an actual change.
            /// </summary>
            public override void SetValue (object component, object value)
            {
                var tempValue = (string)value;
                if (Object.Equals(tempValue, m_value))
                {
                    return;
                }

                m_value = tempValue;
                OnValueChanged (component, EventArgs.Empty);
            }

            public override string Category
            {
                get
                {
                    return Strings.Binded_attributes;
                }
            }

            public override Type ComponentType
            {
                get
                {
                    return typeof(string);
                }
            }

            public override bool IsReadOnly
            {
				get
				{
					return m_isReadOnly;
				}
            }
            public override Type PropertyType
            {
                get
                {
                    return typeof(string);
                }
            }
        }
    }
}
