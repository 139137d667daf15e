/*
 * Describes a parameter with equality, prompt and hidden flags, a data type whose string form
 * alone has a setter, and XML declaration writing.
 */
using System;
using System.Xml;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    public interface IParameterDescriptor : IEquatable<IParameterDescriptor>
    {
        string Name { get; }

        string Prompt { get; set; }

        bool Hidden { get; set; }

        /// <summary>
        /// Gets data type
        /// </summary>
        Type DataType { get; }

        string DataTypeAsString { get; set; }
        
        void WriteDeclaration(XmlWriter writer);
    }
}
