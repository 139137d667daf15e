/*
 * For DA tag descriptors, yields one verification result when the descriptor's WorldWideData
 * object type is None.
 */
using Ralvatix.Clients.WebServiceClient.dataHubService;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.WebServices.WebWideTrack;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.VerificationService
{
    public class WebServiceWideTrackDATagRule : Rule
    {
        public override IEnumerable<VerificationResult> Verify(object instance)
        {
            WebServiceWideTrackDATagDescriptor descriptor = instance as WebServiceWideTrackDATagDescriptor;
            // Instances that are not DA tag descriptors, and descriptors with a null Name, produce
            // no results at all, even when their object type is None.
            if (descriptor == null || descriptor.Name == null)
                yield break;

            if (descriptor.WDObjectType == WebServiceWideTrackObjectType.None)
                yield return new VerificationResult("WorldWideData Tag Descriptor " + descriptor.Name + " has no WorldWideData Object Type specified.", true);
        }
    }
}
