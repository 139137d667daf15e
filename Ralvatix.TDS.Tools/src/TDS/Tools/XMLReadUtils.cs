/*
 * Parses an XML string and passes its top-level node named RootEntry to the callback. If no such
 * node exists, the callback is not called. Malformed XML makes LoadXml throw XmlException before
 * any callback runs.
 */
using System.Xml;

namespace Ralvatix.TDS.Tools
{
    public class XMLReadUtils
    {
        #region Load

        public static void LoadXML(string xml, LoadXMLInnerDelegete func)
        {
            XmlDocument myDoc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            myDoc.XmlResolver = null;
            myDoc.LoadXml(xml);

            foreach (XmlNode myNode in myDoc.ChildNodes)
	        {
                if(myNode.Name=="RootEntry")
                {
                    func(myNode);
                    break;
                }
	        }


        }
        #endregion //Load
    }
}
