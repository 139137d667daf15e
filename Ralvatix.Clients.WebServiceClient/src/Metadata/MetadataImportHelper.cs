using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Runtime.Serialization;
using System.Web.Services.Description;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using System.Data.Design;

namespace Ralvatix.Clients.WebServiceClient.Metadata
{
    /// <summary>
    /// Provides a helper class for metadata import.
    /// </summary>
    public class MetadataImportHelper
    {
        #region Static Methods

        #region Service Contract Generator

        /// <summary>
        /// Any Options already on the generator are overwritten, and flags are then ORed on. For
        /// example, IsAsyncMethods true with target V35 gives
        /// ChannelInterface|ClientClass|AsynchronousMethods|EventBasedAsynchronousMethods, while
        /// any other version gets only AsynchronousMethods added.
        /// </summary>
        private static void SetContractGeneratorOptions(IImportOptions options, ServiceContractGenerator contractGenerator)
        {
            // By default, both a channel interface and a client class are generated.

            contractGenerator.Options = ServiceContractGenerationOptions.ChannelInterface
                | ServiceContractGenerationOptions.ClientClass;

            if (options.IsAsyncMethods)
            {
                contractGenerator.Options |= ServiceContractGenerationOptions.AsynchronousMethods;

                // The event-based flag is only reachable inside the async branch, so it is never
                // set when IsAsyncMethods is false.
                if (options.TargetClientVersion == WebMetadataFrameworkVersion.V35)
                {
                    contractGenerator.Options |= ServiceContractGenerationOptions.EventBasedAsynchronousMethods;
                }
            }

            if (options.IsInternalTypes)
            {
                contractGenerator.Options |= ServiceContractGenerationOptions.InternalTypes;
            }

            if (options.IsTypedMessages)
            {
                contractGenerator.Options |= ServiceContractGenerationOptions.TypedMessages;
            }
        }

        #endregion

        #region Data Contract Importer

        /// <summary>
        /// Copies the boolean switches and every referenced type, collection type and namespace
        /// mapping from the caller's options into a new ImportOptions. The code provider and
        /// surrogate are assigned as given, including null.
        /// </summary>
        private static ImportOptions CreateDataContractImportOptions(IImportOptions options)
        {
            var dataContractImportOptions = new ImportOptions
            {
                GenerateSerializable = options.IsSerializableAttribute,
                GenerateInternal = options.IsInternalTypes,
                ImportXmlType = options.IsImportXmlTypes,
                EnableDataBinding = options.IsEnableDataBinding
            };

            // add referencedTypes
            foreach (Type type in options.ReferencedTypes)
            {
                dataContractImportOptions.ReferencedTypes.Add(type);
            }

            // add referencedCollectionTypes
            foreach (Type collectionType in options.ReferencedCollectionTypes)
            {
                dataContractImportOptions.ReferencedCollectionTypes.Add(collectionType);
            }

            // add namespace mappings
            foreach (var kvp in options.NamespaceMappings)
            {
                dataContractImportOptions.Namespaces.Add(kvp.Key, kvp.Value);
            }

            dataContractImportOptions.CodeProvider = options.CodeProvider;
            dataContractImportOptions.DataContractSurrogate = options.DataSurrogate;

            return dataContractImportOptions;
        }

        /// <summary>
        /// With a null compile unit, the importer uses a unit of its own, so its generated types
        /// are kept apart from the contract generator's unit.
        /// </summary>
        private static XsdDataContractImporter CreateDataContractImporter(IImportOptions options, CodeCompileUnit codeCompileUnit)
        {
            var dataContractImporter = codeCompileUnit == null
                ? new XsdDataContractImporter()
                : new XsdDataContractImporter(codeCompileUnit);
            dataContractImporter.Options = CreateDataContractImportOptions(options);

            return dataContractImporter;
        }

        /// <summary>
        /// State is a dictionary, and Add throws on an existing key. The old
        /// XsdDataContractImporter entry is therefore removed first, so repeated calls replace it
        /// instead of failing.
        /// </summary>
        private static void AddDataContractImporter(IImportOptions options,
            MetadataImporter importer,
            CodeCompileUnit codeCompileUnit)
        {
            if (importer.State.ContainsKey(typeof(XsdDataContractImporter)))
            {
                importer.State.Remove(typeof(XsdDataContractImporter));
            }

            var dataContractImporter = CreateDataContractImporter(options, codeCompileUnit);

            importer.State.Add(typeof(XsdDataContractImporter), dataContractImporter);
        }

        #endregion

        #region Xml Serializer Importer

        /// <summary>
        /// Generated XML types always get properties and Order values. EnableDataBinding is added
        /// only when the caller asks for it, and the output uses the client style with verbose
        /// output off.
        /// </summary>
        private static XmlSerializerImportOptions CreateXmlSerializerImportOptions(IImportOptions options,
            CodeCompileUnit codeCompileUnit)
        {
            var xmlSerializerImportOptions = codeCompileUnit == null
                ? new XmlSerializerImportOptions()
                : new XmlSerializerImportOptions(codeCompileUnit);
            xmlSerializerImportOptions.WebReferenceOptions = new WebReferenceOptions();
            xmlSerializerImportOptions.WebReferenceOptions.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties
                | CodeGenerationOptions.GenerateOrder;

            if (options.IsEnableDataBinding)
            {
                xmlSerializerImportOptions.WebReferenceOptions.CodeGenerationOptions |= CodeGenerationOptions.EnableDataBinding;
            }

            // Exactly one typed DataSet extension is chosen: the Fx35 variant for target V35, the
            // other one for every other version. The plain DataSet extension is added in both
            // cases.
            if (options.TargetClientVersion == WebMetadataFrameworkVersion.V35)
            {
                xmlSerializerImportOptions.WebReferenceOptions.SchemaImporterExtensions.Add(
                    typeof(TypedDataSetSchemaImporterExtensionFx35).AssemblyQualifiedName);
            }
            else
            {
                xmlSerializerImportOptions.WebReferenceOptions.SchemaImporterExtensions.Add(
                    typeof(TypedDataSetSchemaImporterExtension).AssemblyQualifiedName);
            }
            xmlSerializerImportOptions.WebReferenceOptions.SchemaImporterExtensions.Add(
                typeof(System.Data.DataSetSchemaImporterExtension).AssemblyQualifiedName);

            xmlSerializerImportOptions.WebReferenceOptions.Style = ServiceDescriptionImportStyle.Client;
            xmlSerializerImportOptions.WebReferenceOptions.Verbose = false;
            xmlSerializerImportOptions.CodeProvider = options.CodeProvider;

            string clrNamespace;
            // Only the "*" mapping is used as the CLR namespace. If no such key exists,
            // TryGetValue leaves clrNamespace null, and ClrNamespace is set to null.
            options.NamespaceMappings.TryGetValue("*", out clrNamespace);
            xmlSerializerImportOptions.ClrNamespace = clrNamespace;

            return xmlSerializerImportOptions;
        }

        /// <summary>
        /// Same remove-then-add pattern as AddDataContractImporter, keyed by
        /// XmlSerializerImportOptions, so a second call replaces the earlier options.
        /// </summary>
        private static void AddXmlImporter(IImportOptions options,
            MetadataImporter importer,
            CodeCompileUnit codeCompileUnit)
        {
            if (importer.State.ContainsKey(typeof(XmlSerializerImportOptions)))
            {
                importer.State.Remove(typeof(XmlSerializerImportOptions));
            }

            var xmlSerializerImportOptions = CreateXmlSerializerImportOptions(options, codeCompileUnit);

            importer.State.Add(typeof(XmlSerializerImportOptions), xmlSerializerImportOptions);
        }

        #endregion

        #region Fault Contract Importer

        /// <summary>
        /// Builds a FaultImportOptions with UseMessageFormat set, which
        /// ConfigureSerializerExtensions stores whenever IsUseSerializerForFaults is true.
        /// </summary>
        private static FaultImportOptions SetFaultFormatToMessageFormat()
        {
            return new FaultImportOptions { UseMessageFormat = true };
        }

        /// <summary>
        /// Replaces any FaultImportOptions already in State with the given instance.
        /// </summary>
        private static void AddFaultContractImporter(MetadataImporter importer, FaultImportOptions faultImportOptions)
        {
            if (importer.State.ContainsKey(typeof(FaultImportOptions)))
            {
                importer.State.Remove(typeof(FaultImportOptions));
            }

            importer.State.Add(typeof(FaultImportOptions), faultImportOptions);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Unlike the other helpers, an existing WrappedOptions entry is reused rather than
        /// replaced. The flag is set after the lookup, and both paths hold the object that State
        /// references, so the change is visible through State.
        /// </summary>
        private static void AddWrappedOptions(IImportOptions options, MetadataImporter importer)
        {
            var wrappedOptions = new WrappedOptions();

            object value;
            if (!importer.State.TryGetValue(typeof(WrappedOptions), out value))
            {
                importer.State.Add(typeof(WrappedOptions), wrappedOptions);
            }
            else
            {
                wrappedOptions = (WrappedOptions)value;
            }

            wrappedOptions.WrappedFlag = options.IsWrapped;
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of extensionType is not matched. Only the
        /// first match is removed, and the list is left unchanged when nothing matches.
        /// </summary>
        private static void RemoveExtension(Type extensionType, IList<IWsdlImportExtension> wsdlImportExtensions)
        {
            for (int i = 0; i < wsdlImportExtensions.Count; i++)
            {
                if (wsdlImportExtensions[i].GetType() == extensionType)
                {
                    wsdlImportExtensions.RemoveAt(i);
                    break;
                }
            }
        }

        #endregion

        #endregion

        #region CreateServiceContractGenerator

        /// <summary>
        /// Sets up a <see cref="System.ServiceModel.Description.ServiceContractGenerator"/>.
        /// </summary>
        /// <param name="options">An object with the configuration information.</param>
        /// <param name="codeCompileUnit">A <see cref="CodeCompileUnit"/>.</param>
        /// <returns>An <see cref="ServiceContractGenerator"/> object.</returns>
        public static ServiceContractGenerator CreateServiceContractGenerator(IImportOptions options,
            CodeCompileUnit codeCompileUnit)
        {
            // A null compile unit makes the generator create its own; otherwise code is generated
            // into the caller's unit.
            var contractGenerator = codeCompileUnit == null
                ? new ServiceContractGenerator()
                : new ServiceContractGenerator(codeCompileUnit);

            SetContractGeneratorOptions(options, contractGenerator);

            // Add in namespace mappings
            foreach (var kvp in options.NamespaceMappings)
            {
                // Every mapping is copied, including a "*" entry if present, which the XML
                // serializer path also reads as its CLR namespace.
                contractGenerator.NamespaceMappings.Add(kvp.Key, kvp.Value);
            }

            return contractGenerator;
        }

        #endregion

        #region Remove serializer extensions

        /// <summary>
        /// Removes serializer extensions.
        /// </summary>
        /// <param name="options">An object with the configuration information.</param>
        /// <param name="wsdlImportExtensions">An <see cref="IList{IWsdlImportExtension}"/>.</param>
        public static void RemoveSerializerExtensions(IImportOptions options,
            IList<IWsdlImportExtension> wsdlImportExtensions)
        {
            // Each single-serializer mode drops the other serializer's message contract importer.
            // Any other mode falls through the switch and leaves the list untouched, so both
            // importers stay.
            switch (options.Serializer)
            {
                case WebMetadataSerializerMode.DataContractOnly:
                    RemoveExtension(typeof(XmlSerializerMessageContractImporter), wsdlImportExtensions);
                    break;
                case WebMetadataSerializerMode.XmlOnly:
                    RemoveExtension(typeof(DataContractSerializerMessageContractImporter), wsdlImportExtensions);
                    break;
            }
        }

        #endregion

        #region Configure Serializer Extensions

        /// <summary>
        /// Adds configuration data to <see cref="System.ServiceModel.Description.WsdlImporter"/>.
        /// </summary>
        /// <param name="options">An object with the configuration information.</param>
        /// <param name="codeCompileUnit">A <see cref="CodeCompileUnit"/>.</param>
        /// <param name="importer">An <see cref="WsdlImporter"/>.</param>
        public static void ConfigureSerializerExtensions(IImportOptions options,
            CodeCompileUnit codeCompileUnit,
            WsdlImporter importer)
        {
            // Registers importer state that matches the serializer mode chosen in
            // RemoveSerializerExtensions, so it must run on the importer before its import begins.
            switch (options.Serializer)
            {
                case WebMetadataSerializerMode.DataContractOnly:
                    AddDataContractImporter(options, importer, codeCompileUnit);
                    break;
                case WebMetadataSerializerMode.XmlOnly:
                    AddXmlImporter(options, importer, codeCompileUnit);
                    // In XmlOnly mode, faults either use the message-format option or fall back to
                    // the data contract importer. The data contract importer is registered only in
                    // that fallback case.
                    if (options.IsUseSerializerForFaults)
                    {
                        AddFaultContractImporter(importer, SetFaultFormatToMessageFormat());
                    }
                    else
                    {
                        AddDataContractImporter(options, importer, codeCompileUnit);
                    }
                    break;
                // Any mode other than the two single-serializer modes registers both importers.
                // Fault options are added only when IsUseSerializerForFaults is set.
                default:
                    AddDataContractImporter(options, importer, codeCompileUnit);
                    AddXmlImporter(options, importer, codeCompileUnit);
                    if (options.IsUseSerializerForFaults)
                    {
                        AddFaultContractImporter(importer, SetFaultFormatToMessageFormat());
                    }
                    break;
            }

            // Runs after every branch, so IsWrapped is applied whatever the serializer mode.
            AddWrappedOptions(options, importer);
        }

        #endregion
    }
}
