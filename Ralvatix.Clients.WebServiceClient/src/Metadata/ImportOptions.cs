/*
 * Declares the settings a metadata import reads, such as code provider, serializer mode, target
 * framework, type references and namespace mappings, plus an optional extension, surrogate and
 * validator. The validator gets the produced proxy code and the lists gathered during import.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ServiceModel.Description;
using System.Runtime.Serialization;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Clients.WebServiceClient.Metadata
{
    #region Interfaces

    /// <summary>
    /// A <see cref="IImportOptions"/> interface defines the 
    /// logic of the generated metadata.
    /// </summary>
    public interface IImportOptions
    {
        CodeDomProvider CodeProvider { get; }
        /// <summary>
        /// Only this member has a setter; every other option is read-only through the interface.
        /// </summary>
        bool IsAsyncMethods { get; set; }
        bool IsInternalTypes { get; }
        bool IsTypedMessages { get; }
        bool IsSerializableAttribute { get; }
        WebMetadataSerializerMode Serializer { get; }
        bool IsImportXmlTypes { get; }
        bool IsEnableDataBinding { get; }
        IList<Type> ReferencedTypes { get; }
        IList<Type> ReferencedCollectionTypes { get; }
        /// <summary>
        /// Holds a string-to-string map, so each source namespace maps to at most one target.
        /// </summary>
        IDictionary<string, string> NamespaceMappings { get; }
        WebMetadataFrameworkVersion TargetClientVersion { get; }
        bool IsUseSerializerForFaults { get; }
        bool IsWrapped { get; }

        IWsdlImportExtension WsdlExtension { get; }
        IDataContractSurrogate DataSurrogate { get; }
        IImportValidator Validator { get; }
    }

    /// <summary>
    /// A <see cref="IImportValidator"/> interface defines the
    /// logic of validation of the generated metadata.
    /// </summary>
    public interface IImportValidator
    {
        IList<string> ExcludedContracts { get; }

        /// <summary>
        /// The proxy code is passed by ref, so an implementation can replace the caller's string;
        /// the bool result reports the check, and the exception object is handed in instead of
        /// being returned.
        /// </summary>
        bool CheckProxyCode(
            ref string nativeProxyCode,
            IList<string> refAssemblies, IList<string> importNamespaces,
            IList<string> usedNamespaces, IList<string> usedContracts,
            CompoundException exception);
    }

    #endregion Interfaces
}
