/*
 * For a DA connector, yields one verification result when none of the objects attached to it is a
 * DA group; any other instance yields nothing.
 */
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.CustomActions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Licensing;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.VerificationService
{
    public class WebServiceWideTrackDAConnectorObjectRule : Rule
    {
        public override IEnumerable<VerificationResult> Verify(object instance)
        {
            WebServiceWideTrackDAConnectorObject connector = instance as WebServiceWideTrackDAConnectorObject;

            if (connector == null)
                yield break;

            HashSetList<TaggedObject> attachedObjects = ActionLink.GetAllAttachedObjects(connector);
            // A null from FindType is how the code decides that no group is attached; the message
            // includes the connector's name.
            if(attachedObjects.FindType<WebServiceWideTrackDAGroup>() == null)
                yield return new VerificationResult("WorldWideData DA Connector " + connector.Name + " has no WorldWideData DA Connector Group", true);
        }
    }
}
