/*
 * HDA counterpart of the DA system tag descriptor. It links to one HDA tag descriptor by ID and
 * saves that link under its own attribute name, distinct from the DA one, so each type reads only
 * its own link.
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
    public class WebServiceWideTrackHDASystemTagDescriptor : WebServiceWideTrackSystemTagDescriptor
    {
        public WebServiceWideTrackHDATagDescriptor LinkedTagDescriptor { get; set; } = null;

        #region serialize
        /// <summary>
        /// This is the factory handed to ObjectFactory for this type: it builds an empty instance
        /// and gives the node to SetSerializeObject.
        /// </summary>
        public static new object Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            WebServiceWideTrackHDASystemTagDescriptor descriptor = new WebServiceWideTrackHDASystemTagDescriptor();
            descriptor.SetSerializeObject(node);

            return descriptor;
        }

        public override void Save(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            base.Save(node, serializeType);
            if (LinkedTagDescriptor != null)
                node.SetAttributeValue("LinkedWDHDATagDescriptorGuid", LinkedTagDescriptor.ID.ToString());
        }

        protected override void Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            base.Load(node, serializeType);
            // If the attribute is absent, the link stays null. A malformed ID makes the Guid
            // constructor throw, and a result that is not an HDA descriptor becomes null through
            // the as cast.
            if (node.GetAttribute<string>("LinkedWDHDATagDescriptorGuid") != null)
                LinkedTagDescriptor = TaggedObject.CreateInstance(new Guid(node.GetAttribute<string>("LinkedWDHDATagDescriptorGuid"))) as WebServiceWideTrackHDATagDescriptor;
        }
        #endregion //serialize
    }
}
