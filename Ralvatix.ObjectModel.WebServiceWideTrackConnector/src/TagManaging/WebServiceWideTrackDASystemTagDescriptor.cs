/*
 * Describes a DA system tag that can point to one DA tag descriptor. The link is stored in the
 * saved node as the linked descriptor's ID under an attribute.
 */
using Ralvatix.Clients.WebServiceClient.dataHubService;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.WebServiceHelper;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.ViewControllers;
using System;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging
{
    public class WebServiceWideTrackDASystemTagDescriptor : WebServiceWideTrackSystemTagDescriptor
    {
        public WebServiceWideTrackDATagDescriptor LinkedTagDescriptor { get; set; } = null;

        #region serialize
        /// <summary>
        /// This is the factory registered with ObjectFactory: it creates an empty descriptor,
        /// passes the node to SetSerializeObject and returns the descriptor as an object.
        /// </summary>
        public static new object Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            WebServiceWideTrackDASystemTagDescriptor descriptor = new WebServiceWideTrackDASystemTagDescriptor();
            descriptor.SetSerializeObject(node);

            return descriptor;
        }

        public override void Save(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            base.Save(node, serializeType);
            // Nothing is written when there is no link, and Load reads that back as a null
            // LinkedTagDescriptor.
            if (LinkedTagDescriptor != null)
                node.SetAttributeValue("LinkedWDDATagDescriptorGuid", LinkedTagDescriptor.ID.ToString());
        }

        protected override void Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            base.Load(node, serializeType);
            // The stored string must parse as a Guid, or the constructor throws FormatException.
            // An instance whose type is not the DA tag descriptor becomes null through the as
            // cast.
            if (node.GetAttribute<string>("LinkedWDDATagDescriptorGuid") != null)
                LinkedTagDescriptor = TaggedObject.CreateInstance(new Guid(node.GetAttribute<string>("LinkedWDDATagDescriptorGuid"))) as WebServiceWideTrackDATagDescriptor;
        }
        #endregion //serialize
    }
}
