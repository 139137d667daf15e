using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// A parameter set that can be compared as a whole and round-tripped through report definition
    /// XML.
    /// </summary>
    public interface IParameterDescriptorsCollection : ICollection<IParameterDescriptor>, IEquatable<IParameterDescriptorsCollection>
    {
        /// <summary>
        /// Returns the XML text that WriteRdl would produce, for callers that need a string.
        /// </summary>
        string GetRdlPresentation();
        
        /// <summary>
        /// Writes xml representation of ParameterDescriptorsCollection.
        /// </summary>
        void WriteRdl(XmlWriter writer);

        /// <summary>
        /// Restores ParameterDescriptorsCollection from its xml representation.
        /// </summary>
        void RestoreFromRdlPresentation(XmlNodeList parametersNodes);
    }
}
