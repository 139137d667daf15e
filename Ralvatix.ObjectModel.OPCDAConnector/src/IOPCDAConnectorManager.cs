/*
 * Declares a single member that returns string key/value pairs for a TaggedObject and sets an
 * isStart output flag.
 */
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
    public interface IOPCDAConnectorManager
    {
        KeyValuePair<string, string>[] GetTagNamePartsToChange(TaggedObject taggedObject, out bool isStart);
    }
}
