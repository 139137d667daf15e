/*
 * Describes a chart category grouping for XML persistence. It adds no data of its own; it only
 * registers how the inherited dynamic and static member collections are written and read, under
 * the element names DynamicCategories and StaticCategories. Construction and Clone both run the
 * same registration, so each instance gets descriptors bound to itself.
 */
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    public class CategoryGrouping : DataGrouping, IXmlNameProvider
    {
        public CategoryGrouping()
        {
            RegisterXmlSerializableMembers();
        }

        public string RdlName
        {
            get
            {
                // A constant name supplied through IXmlNameProvider; it does not depend on any
                // instance state.
                return "CategoryGrouping";
            }
        }

        public override object Clone()
        {
            // Delegates registered by the source capture the source instance, so they cannot serve
            // the clone. Registering again creates descriptors whose delegates refer to the
            // clone's own collections.
            CategoryGrouping result = ((CategoryGrouping)base.Clone());
            // re-register
            result.RegisterXmlSerializableMembers();

            return result;
        }

        private void RegisterXmlSerializableMembers()
        {
            // The dynamic member goes through a conditional descriptor whose third delegate
            // returns IsOverridden, giving the descriptor a per-value test. On read, the existing
            // DynamicMembers object is handed to the reader and nothing new is assigned.
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<DynamicGroupingMember>("DynamicCategories",
                                                            delegate
                                                            {
                                                                return DynamicMembers;
                                                            },
                                                            delegate (XmlReader reader)
                                                            {
                                                                XmlDeserializationUtils.ReadXmlSerializableMember(reader, DynamicMembers);
                                                            },
                                                            delegate (DynamicGroupingMember value)
                                                            {
                                                                return value.IsOverridden;
                                                            }));

            // Static members use a collection descriptor with no condition. As with the dynamic
            // member, reading passes the existing StaticMembers collection instead of assigning a
            // new one.
            RegisterXmlSerializableMember(
                new CollectionXmlSerializableMemberDescriptor("StaticCategories",
                                                            delegate
                                                            {
                                                                return StaticMembers;
                                                            },
                                                            delegate (XmlReader reader)
                                                            {
                                                                XmlDeserializationUtils.ReadXmlSerializableMember(reader, StaticMembers);
                                                            }));
        }
    }
}
