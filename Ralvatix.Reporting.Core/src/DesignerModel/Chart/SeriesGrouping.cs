/*
 * Describes a chart series grouping whose RDL form, named by RdlName, holds a DynamicSeries
 * element and a StaticSeries collection built from the inherited DynamicMembers and StaticMembers.
 * It does not override read and write methods. Instead it registers member descriptors with the
 * base, each pairing an element name with a getter and a reader delegate bound to this instance.
 * The constructor registers them. Clone registers them again on the copy, so the copy gets
 * delegates bound to itself instead of relying only on those it took from the original.
 */
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// A chart series grouping saved under the element name "SeriesGrouping" with its dynamic
    /// and static members.
    /// </summary>
    public class SeriesGrouping : DataGrouping, IXmlNameProvider
    {
        public SeriesGrouping()
        {
            RegisterXmlSerializableMembers();
        }

        public string RdlName
        {
            get
            {
                return "SeriesGrouping";
            }
        }

        public override object Clone()
        {
            SeriesGrouping result = ((SeriesGrouping)base.Clone());
            // re-register
            result.RegisterXmlSerializableMembers();

            return result;
        }

        private void RegisterXmlSerializableMembers()
        {
            // Dynamic series are written only when overridden; static series are always
            // written as a collection.
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<DynamicGroupingMember>("DynamicSeries",
                                                            delegate
                                                            {
                                                                // Each getter reads the property when it is called,
                                                                // so it follows whatever DynamicMembers holds when
                                                                // serialization runs.
                                                                return DynamicMembers;
                                                            },
                                                            delegate (XmlReader reader)
                                                            {
                                                                // Reading fills the existing DynamicMembers object;
                                                                // the property's reference itself is not replaced.
                                                                XmlDeserializationUtils.ReadXmlSerializableMember(reader, DynamicMembers);
                                                            },
                                                            delegate (DynamicGroupingMember value)
                                                            {
                                                                return value.IsOverridden;
                                                            }));

            RegisterXmlSerializableMember(
                new CollectionXmlSerializableMemberDescriptor("StaticSeries",
                                                            delegate
                                                            {
                                                                return StaticMembers;
                                                            },
                                                            delegate (XmlReader reader)
                                                            {
                                                                // Static series are read into the existing
                                                                // StaticMembers object in the same way.
                                                                XmlDeserializationUtils.ReadXmlSerializableMember(reader, StaticMembers);
                                                            }));
        }
    }
}
