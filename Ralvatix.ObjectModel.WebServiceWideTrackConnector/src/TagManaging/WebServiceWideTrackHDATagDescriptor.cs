/*
 * Describes an HDA tag and adds nothing to its base except the static Load factory registered with
 * ObjectFactory; saving and reading its fields is left to WebServiceWideTrackTagDescriptor.
 */
using Ralvatix.Clients.WebServiceClient.dataHubService;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.WebServiceHelper;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging
{
    public class WebServiceWideTrackHDATagDescriptor : WebServiceWideTrackTagDescriptor
    {
        #region serialization

        public static new object Load(ICustomSerializeNode node, CustomSerializeType serializeType)
        {
            WebServiceWideTrackHDATagDescriptor descriptor = new WebServiceWideTrackHDATagDescriptor();
            descriptor.SetSerializeObject(node);

            return descriptor;
        }

        #endregion //serialization
    }
}
