/*
 * Describes a DA tag that also carries an ordered list of settings property descriptors. The list
 * is saved as values under a PropertyDescriptors child node and read back from it after the base
 * fields.
 */
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.WebServiceHelper;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using System.Collections.ObjectModel;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging
{
    public class WebServiceWideTrackDATagDescriptor : WebServiceWideTrackTagDescriptor
    {
        public ObservableCollection<WTDASettingsPropertyDescriptor> SettingsPropertyDescriptors { get; set; } = new ObservableCollection<WTDASettingsPropertyDescriptor>();

        #region serialization

        public static new object Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            WebServiceWideTrackDATagDescriptor descriptor = new WebServiceWideTrackDATagDescriptor();
            descriptor.SetSerializeObject(node);

            return descriptor;
        }

        protected override void Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            base.Load(node, serializeType);

            // The parameter is reused to point at the child node, so any base-level reads added
            // below this line would read the child instead.
            node = node.GetNode("PropertyDescriptors");
            if (node != null)
            {
                foreach (ICustomSerializeNode child in node.Nodes)
                {
                    // Each child's value is cast directly, so a non-null value of another type
                    // throws InvalidCastException. Items are appended to whatever the collection
                    // already holds.
                    SettingsPropertyDescriptors.Add((WTDASettingsPropertyDescriptor)child.Value);
                }
            }
        }


        public override void Save(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            base.Save(node, serializeType);

            // An empty list writes no child node, and Load treats that as no descriptors, so the
            // round trip keeps the list empty.
            if (SettingsPropertyDescriptors.Count > 0)
            {
                ICustomSerializeNode child = node.AddNode("PropertyDescriptors", cachedChildNodes);
                foreach (WTDASettingsPropertyDescriptor propertyDescriptor in SettingsPropertyDescriptors)
                {
                    child.AddValue("PropertyDescriptor", propertyDescriptor);
                }
            }
        }

        #endregion //serialization
    }
}
