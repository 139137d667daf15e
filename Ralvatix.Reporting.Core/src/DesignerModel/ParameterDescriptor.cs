/*
 * Describes one report parameter (name, prompt, hidden flag and data type) and writes it as an RDL
 * ReportParameter element. The data type is held as a Type and converted to and from its RDL text
 * form through ReportParametersHelper. Parameters read back from RDL get their type through that
 * text form.
 */
#region Using directives

using System;
using System.Xml;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Resources;
using Strings = Ralvatix.Reporting.Core.Resources.Strings;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
    #region ParameterDescriptor definition

    internal class ParameterDescriptor : IParameterDescriptor, IEquatable<IParameterDescriptor>
    {
        #region properties

        public string Name { get; private set; }
        public string Prompt { get; set; }
        public bool Hidden { get; set; }

        public Type DataType { get; private set; }

        /// <summary>
        /// The setter replaces DataType, so assigning text is the path by which imported parameters
        /// change type even though DataType's own setter is private.
        /// </summary>
        public string DataTypeAsString
        {
            get { return ReportParametersHelper.DataTypeAsTypeToString(DataType); }
            set { DataType = ReportParametersHelper.DataTypeAsStringToType(value); }
        }

        #endregion

        #region constructors

        public ParameterDescriptor(string name, string prompt, bool hidden, Type dataType)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNullOrEmpty(prompt, "prompt");
            Constraints.CheckNotNull(dataType, "dataType");

            Name = name;
            Prompt = prompt;
            Hidden = hidden;
            DataType = dataType;
        }

        #endregion

        #region IRdlPresentable interface imlementation

        public void WriteDeclaration(XmlWriter writer)
        {
            writer.WriteStartElement("ReportParameter");
            writer.WriteAttributeString("Name", Name);
            writer.WriteElementString("DataType", DataTypeAsString);
            // Every written parameter is declared blank-allowed and nullable; neither value is
            // kept on the descriptor.
            writer.WriteElementString("AllowBlank", "true");
            writer.WriteElementString("Nullable", "true");
            writer.WriteElementString("Prompt", Prompt);

            // Hidden is written only when set, and a missing element reads back as not hidden.
            if (Hidden)
            {
                writer.WriteElementString("Hidden", "true");                
            }

            writer.WriteEndElement();
        }
        #endregion

        #region IEquatable<ParameterDescriptors> members

        /// <summary>
        /// Hidden is not compared, so two descriptors that differ only in that flag are equal; the
        /// collection's Contains and Equals inherit this.
        /// </summary>
        public bool Equals(IParameterDescriptor other)
        {
           return Name == other.Name &&
                  Prompt == other.Prompt &&
                  DataType == other.DataType;
        }
        #endregion
    }
    #endregion

}
