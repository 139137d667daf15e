/*
 * Imports web-service metadata into a working clone of a service descriptor. The metadata comes
 * either from a live URI through metadata exchange, or from a proxy code file with an optional
 * configuration file. Each Import first takes a fresh clone through ResetDestinationData. It then
 * runs a fixed chain of logged steps: produce proxy code, let the optional validator check it,
 * compile and run it as a script in the clone, replace the clone's contracts, and append bindings
 * and endpoints. A fatal step throws, which stops the clone's scripts and swaps in a new clone;
 * the descriptor given to the constructor is only read, as the source for clones.
 */
using System;
using System.Linq;
using System.Web.Services;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom;
using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.Clients.WebServiceClient.Metadata;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Behaviors;

namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    #region WebServiceMetadataProvider Class

    /// <summary>
    /// Provides API to work with metadata and schema data to import of web-services
    /// </summary>
    internal class WebServiceMetadataProvider : IWebMetadataProvider, IServiceProvider, ICommonMetadata, IUriImportSupport, IProxyFileImportSupport
    {
        #region Private constants

        /// <summary>
        /// Maximum waiting imported data. In minutes.
        /// </summary>
        private const int FindMexTimeout = 3;

        #endregion

        #region Private fields

        /// <summary>
        /// Proxy code created when importing
        /// </summary>
        private string m_ProxyCode = string.Empty;

        /// <summary>
        /// All imports of assemblies scripts
        /// </summary>
        private readonly List<string> m_AllImports = new List<string>();

        /// <summary>
        /// All assemblies of assemblies scripts
        /// </summary>
        private readonly List<string> m_AllAssemblies = new List<string>();

        /// <summary>
        /// Web-service we are operating with.
        /// </summary>
        private readonly ServiceDescriptor m_Service;

        /// <summary>
        /// Current web service.
        /// </summary>
        private ServiceDescriptor m_CurrentService;

        /// <summary>
        /// Reference to the whole message log from import operation.
        /// </summary>
        private readonly MessageLog m_Log = new MessageLog();

        /// <summary>
        /// Options of metadata import. Cannot be null.
        /// </summary>
        private readonly IImportOptions m_Options;

        /// <summary>
        /// Client binding to use when import from URI.
        /// </summary>
        private IClientBinding m_ClientBinding;

        /// <summary>
        /// Client behavior to use when import from URI.
        /// </summary>
        private IClientBehavior m_ClientBehavior;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceMetadataProvider"/> class.
        /// </summary>
        /// <param name="service">The web service we are importing.</param>
        /// <param name="options">Import options. Cannot be null.</param>
        internal WebServiceMetadataProvider(ServiceDescriptor service, IImportOptions options)
        {
            // Both arguments are required. The working clone is built right away, so GetService,
            // NameSpaceProxyCode and CurrentWebService can be used before any import runs.
            Constraints.CheckNotNull(service, "service");
            Constraints.CheckNotNull(options, "options");

            m_Service = service;
            m_Options = options;

            // Without this call m_CurrentService would stay null, and every member that
            // dereferences it would throw a NullReferenceException.
            ResetDestinationData();
        }
        #endregion

        #region Private properties

        // Namespace of proxy code (name of the script module)
        private string NameSpaceProxyCode
        {
            get
            {
                // Reads the script module name of the working clone, not of the original
                // descriptor. It labels the validation error groups and is the namespace handed to
                // contract generation.
                return m_CurrentService.ScriptModule.Name;
            }
        }
        #endregion

        #region IServiceProvider Members
        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <returns>
        /// A service object of type <paramref name="serviceType"/>.
        ///              - or - 
        /// A null reference if there is no service object of type <paramref name="serviceType"/>.
        /// </returns>
        /// <param name="serviceType">An object that specifies the type of service object to get. 
        /// </param><filterpriority>2</filterpriority>
        public object GetService(Type serviceType)
        {
            // Delegates to the owner manager of the current clone when that manager implements
            // IServiceProvider. Otherwise it returns null for every requested type.
            IServiceProvider res = m_CurrentService.OwnerManager as IServiceProvider;
            if (res == null)
            {
                return null;
            }
            return res.GetService(serviceType);
        }
        #endregion

        #region IMetodataProvider Members

        #region IUriImportSupport Members

        /// <summary>
        /// Discards the clone and all accumulated import state; the proxy-file interface's Reset
        /// does exactly the same.
        /// </summary>
        void IUriImportSupport.Reset()
        {
            ResetDestinationData();
        }

        /// <summary>
        /// Import metadata info from the specified URI.
        /// </summary>
        /// <param name="uriAbsoluteAddress">Absolute URI to import.</param>
        /// <param name="mode">Mode used to get metadata.</param>
        /// <param name="isAsync">True to import methods with Begin/End support.</param>
        /// <param name="cliBinding">Client binding to use when import from URI.</param>
        /// <param name="cliBehavior">Client behavior to use when import from URI.</param>
        public void Import(string uriAbsoluteAddress, MetadataModeUri mode, bool isAsync, IClientBinding cliBinding, IClientBehavior cliBehavior)
        {
            // Starting from a fresh clone keeps a second import from mixing with the first.
            // Imports, assemblies, proxy text and contracts left by a previous run are cleared.
            ResetDestinationData();
            try
            {
                // The binding check sits inside the try, so a missing binding also goes through
                // the catch and leaves a fresh clone. The behavior argument may be null.
                if (cliBinding == null)
                    throw new WebSvcException(Strings.InvalidBindingParameter);

                m_ClientBinding = cliBinding;
                m_ClientBehavior = cliBehavior;
                // Written into the shared options object, so the setting stays in force for later
                // users of the same options, including the proxy-file import.
                m_Options.IsAsyncMethods = isAsync;

                Logger.AddSection(Strings.ImportMetadataWebServices);
                // The using block disposes the progress object on both the success path and the
                // exception path. Each DoStep below reports one step name to it.
                using (var longProcess = new LongProcessUI(Strings.ImportMetadataWebServices, true))
                {
                    #region Get metadata by mex

                    Logger.AddCaption(Strings.GetMetadataWebServices);
                    LongProcessUI.DoStep(Strings.GetMetadataWebServices);

                    // The plain cast maps by numeric value, so MetadataModeUri members must line
                    // up with MetadataExchangeClientMode's MetadataExchange and HttpGet values. An
                    // out-of-range value is not rejected here.
                    MetadataExchangeClientMode clientMode = (MetadataExchangeClientMode)mode;
                    // References found in the metadata are followed with no limit on their count.
                    // The timeout is new TimeSpan(0, 3, 0), which is three minutes, taken from
                    // FindMexTimeout.
                    var mexClient = new WebSvcMetadataExchangeClient(m_ClientBinding, m_ClientBehavior)
                    {
                        ResolveMetadataReferences = true,
                        MaximumResolvedReferences = int.MaxValue,
                        OperationTimeout = new TimeSpan(0, FindMexTimeout, 0)
                    };

                    // UriBuilder parses the address. A malformed string throws a
                    // UriFormatException inside the try, so it triggers the same reset as any
                    // other failure.
                    var builder = new UriBuilder(uriAbsoluteAddress);
                    // EndGetMetadata is called right after BeginGetMetadata, so the calling thread
                    // blocks until metadata arrives or the three-minute timeout ends. The
                    // Begin/End pair adds no concurrency here.
                    var asyncMex = mexClient.BeginGetMetadata(builder.Uri, clientMode, null, null);
                    var metadata = mexClient.EndGetMetadata(asyncMex);
                    // A null metadata set is fatal, with no partial import.
                    if (metadata == null)
                    {
                        throw new WebSvcException(Strings.NoMetadata);
                    }

                    Logger.AddSuccessMessage();

                    #endregion

                    #region Import WSDL Description

                    Logger.AddCaption(Strings.ImportWsdl);
                    LongProcessUI.DoStep(Strings.ImportWsdl);
                    // This first importer only supplies the default extension lists. It is
                    // replaced a few lines below by one built from the edited copies.
                    var importer = new WsdlImporter(metadata);

                    // Place extensions in wsdl importer instead of supported extensions produced by default.
                    var wsdlImportExtensions = new List<IWsdlImportExtension>(importer.WsdlImportExtensions);
                    // The copied list is edited, not the first importer's own collection, and the
                    // copy is then handed to the rebuilt importer.
                    MetadataImportHelper.RemoveSerializerExtensions(m_Options, wsdlImportExtensions);

                    // An optional custom WSDL extension from the options is added after the
                    // filtered defaults. When none is set, only the filtered defaults are used.
                    if (m_Options.WsdlExtension != null)
                        wsdlImportExtensions.Add(m_Options.WsdlExtension);

                    var policyImportExtensions = new List<IPolicyImportExtension>(importer.PolicyImportExtensions);
                    // MetadataImporterQuotas.Max lifts the importer's default quotas, so large
                    // metadata sets are not cut off while they are read.
                    importer = new WsdlImporter(metadata, policyImportExtensions, wsdlImportExtensions, MetadataImporterQuotas.Max);

                    // Copy serialization options from import options specified before import.
                    MetadataImportHelper.ConfigureSerializerExtensions(m_Options, null, importer);

                    // With no validator the exclusion list is empty and every contract is kept.
                    IList<string> _excludedContractNames = (m_Options.Validator == null) ? new List<string>() : m_Options.Validator.ExcludedContracts;

                    // The match is case-insensitive under the invariant culture and compares only
                    // ContractDescription.Name, not the namespace. For example, an excluded
                    // "ICalculator" drops a contract named "icalculator", and it drops every
                    // same-named contract in any namespace.
                    var contracts = importer.ImportAllContracts().Where(c => _excludedContractNames.FirstOrDefault(i => i.Equals(c.Name, StringComparison.InvariantCultureIgnoreCase)) == null).ToList();
                    // Zero contracts is fatal, whether the metadata had none or all of them were
                    // excluded.
                    if (contracts.Count == 0)
                    {
                        throw new WebSvcException(Strings.NoContracts);
                    }

                    // Bindings that can be used to talk to a service hosted at the address show in the wsdl.
                    var wsdlBindingCollection = importer.ImportAllBindings();

                    // Endpoints that are exposed by the service.
                    var wsdlEndpointCollection = importer.ImportAllEndpoints();

                    // The return value of CheckConversion is ignored here, so importer errors are
                    // only logged and the import goes on. This differs from contract validation
                    // below, where a false result aborts.
                    var compoundException = new CompoundException(StringUtilities.FormatString(Strings.ErrorsValidateImporter, NameSpaceProxyCode));

                    // Check that all errors reported by the importer during the import were acceptable.
                    CodeGenerationUtility.CheckConversion(compoundException, importer.Errors);
                    if (compoundException.Count > 0)
                    {
                        Logger.AddCompoundException(compoundException);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Validate ContractDescription
                    Logger.AddCaption(Strings.VerifyMetadata);
                    LongProcessUI.DoStep(Strings.VerifyMetadata);

                    // Each remaining contract is generated into the generator's TargetCompileUnit,
                    // which the code-generation step turns into source. The generator's errors are
                    // then checked.
                    var contractGenerator = MetadataImportHelper.CreateServiceContractGenerator(m_Options, null);
                    foreach (ContractDescription contractDescription in contracts)
                    {
                        contractGenerator.GenerateServiceContractType(contractDescription);
                    }

                    var contractValidationErrors = new CompoundException(StringUtilities.FormatString(Strings.ErrorsValidateContracts, NameSpaceProxyCode));
                    // A false result aborts the import by throwing the collected errors. A true
                    // result with entries still present is only logged.
                    if (!CodeGenerationUtility.CheckConversion(contractValidationErrors, contractGenerator.Errors))
                    {
                        throw contractValidationErrors;
                    }
                    if (contractValidationErrors.Count > 0)
                    {
                        Logger.AddCompoundException(contractValidationErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Code generation proxy code and all extensions
                    Logger.AddCaption(Strings.CreateProxyCode);
                    LongProcessUI.DoStep(Strings.CreateProxyCode);
                    List<string> assemblies, imports, warnings, errors;
                    try
                    {
                        // Returns the source text and fills in the referenced assemblies,
                        // namespace imports, warnings and errors. Any exception is wrapped with
                        // the CreateProxyCode message and kept as the inner exception.
                        m_ProxyCode = CodeGenerationUtility.GenerateProxyCode(contractGenerator.TargetCompileUnit, out assemblies, out imports, out warnings, out errors);
                    }
                    catch (Exception exCpt)
                    {
                        throw new WebSvcException(Strings.CreateProxyCode, exCpt);
                    }

                    #region Check proxy code and all extensions
                    var proxyCodeErrors = new CompoundException(Strings.MetaCheckProxyCode);
                    // The validator may rewrite m_ProxyCode through the ref parameter, and a false
                    // result aborts. With no validator the proxy code is used unchecked.
                    if ((m_Options.Validator != null) && (!m_Options.Validator.CheckProxyCode(ref m_ProxyCode, assemblies, imports, warnings, errors, proxyCodeErrors)))
                    {
                        throw proxyCodeErrors;
                    }

                    // Except has set semantics, so only new, distinct entries are added. For
                    // example, with existing {A} and reported {A, B, B}, Except yields {B} and the
                    // list becomes {A, B}.
                    m_AllAssemblies.AddRange(assemblies.Except(m_AllAssemblies));
                    m_AllImports.AddRange(imports.Except(m_AllImports));
                    if (proxyCodeErrors.Count > 0)
                    {
                        Logger.AddCompoundException(proxyCodeErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion
                    #endregion

                    #region Script compile and run
                    Logger.AddCaption(Strings.ScriptCompile);
                    LongProcessUI.DoStep(Strings.ScriptCompile);

                    var exceptionScriptRun = new CompoundException(Strings.ScriptErrorAndWarnings);
                    // Compiles the proxy code together with the accumulated assemblies and
                    // imports, then runs it inside the clone. The scripts it starts are stopped
                    // again in the finally block.
                    if (!CodeGenerationUtility.ScriptCompileAndRun(m_CurrentService, m_ProxyCode, m_AllAssemblies, m_AllImports, exceptionScriptRun))
                    {
                        throw exceptionScriptRun;
                    }
                    if (exceptionScriptRun.Count > 0)
                    {
                        Logger.AddCompoundException(exceptionScriptRun);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Generate Contracts
                    Logger.AddCaption(Strings.GenerateContracts);
                    LongProcessUI.DoStep(Strings.GenerateContracts);

                    var contractErrors = new CompoundException(string.Empty);
                    // Turns the imported ContractDescriptions into the clone's contract objects,
                    // placed under the script module's namespace. It needs the script compiled and
                    // run above.
                    if (!CodeGenerationUtility.GenerateContracts(m_CurrentService, NameSpaceProxyCode, contractErrors, contracts, out IList<IWebSvcContract> webSvcContracts))
                    {
                        throw contractErrors;
                    }
                    // Contracts are replaced wholesale. Bindings and endpoints below are inserted
                    // at the current Count instead, so those already on the clone stay.
                    m_CurrentService.ContractsCollection.Clear();
                    m_CurrentService.ContractsCollection.InsertRangeItems(-1, webSvcContracts);
                    if (contractErrors.Count > 0)
                    {
                        Logger.AddCompoundException(contractErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Binding Update
                    Logger.AddCaption(Strings.MetaBindingUpdate);
                    LongProcessUI.DoStep(Strings.MetaBindingUpdate);

                    var bindingErrors = new CompoundException(string.Empty);
                    if (!CodeGenerationUtility.GenerateBindings(m_CurrentService, bindingErrors, wsdlBindingCollection, out IList<IWebSvcBinding> webSvcBindings))
                    {
                        throw bindingErrors;
                    }
                    // New bindings go after any that the clone copied from the original
                    // descriptor.
                    m_CurrentService.BindingsCollection.InsertRangeItems(m_CurrentService.BindingsCollection.Count, webSvcBindings);
                    if (bindingErrors.Count > 0)
                    {
                        Logger.AddCompoundException(bindingErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Endpoint Update

                    Logger.AddCaption(Strings.MetaEndpointsUpdate);
                    LongProcessUI.DoStep(Strings.MetaEndpointsUpdate);

                    // Update current endpoints contract list to reflect real contracts after change by user
                    var endpointErrors = new CompoundException(string.Empty);
                    // Runs after contracts were replaced and before new endpoints are added, so it
                    // checks only endpoints the clone already carried. A clean result logs nothing
                    // here; the success message at the end covers this whole stage.
                    if (!CodeGenerationUtility.VerifyEndpoints(m_CurrentService, endpointErrors))
                    {
                        throw endpointErrors;
                    }
                    if (endpointErrors.Count > 0)
                    {
                        Logger.AddCompoundException(endpointErrors);
                    }

                    // Restore Endpoints
                    endpointErrors = new CompoundException(string.Empty);
                    // A new CompoundException keeps verification issues, which are already logged,
                    // from being logged a second time with generation errors.
                    if (!CodeGenerationUtility.GenerateEndpoints(m_CurrentService, endpointErrors, wsdlEndpointCollection, out IList<IWebSvcEndpoint> webSvcEndpoints))
                    {
                        throw endpointErrors;
                    }
                    m_CurrentService.EndpointsCollection.InsertRangeItems(m_CurrentService.EndpointsCollection.Count, webSvcEndpoints);

                    if (endpointErrors.Count > 0)
                    {
                        Logger.AddCompoundException(endpointErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion
                }
            }
            catch
            {
                // Stops the failed clone's scripts before ResetDestinationData replaces it. The
                // bare throw keeps the original exception and its stack trace.
                m_CurrentService.StopScripts();
                // After this, Proxy is empty and CurrentWebService is a fresh clone, so a caller
                // sees no partly imported state after a failure.
                ResetDestinationData();
                throw;
            }
            finally
            {
                // Runs on success and failure, so scripts started by the compile step are always
                // stopped; on failure the catch has already stopped those of the discarded clone.
                m_CurrentService.StopScripts();
                ResetSourseData();
            }
        }
        #endregion

        #region IProxyFileImportSupport Members
        
        void IProxyFileImportSupport.Reset()
        {
            ResetDestinationData();
        }

        /// <summary>
        /// Actions imports file with proxy code and use it to create delegates for objects
        /// </summary>
        /// <param name="fileName">Proxy code file name.</param>
        /// <param name="configfileName">Proxy config file name.</param>
        /// <param name="coder">Binary coder to use in endpoint.</param>
        public void Import(string fileName, string configfileName, Encoding coder)
        {
            // Same reset-first rule as the URI import; this path reads a local code file and makes
            // no metadata exchange.
            ResetDestinationData();
            try
            {
                Logger.AddSection(Strings.ImportMetadataWebServices);
                using (var longProcess = new LongProcessUI(Strings.ImportMetadataWebServices, true))
                {
                    #region Read file
                    Logger.AddCaption(Strings.ReadFile);
                    LongProcessUI.DoStep(Strings.ReadFile);

                    CodeCompileUnit unit;
                    try
                    {
                        unit = CodeGenerationUtility.UnitGenerateFromFile(fileName, coder);
                    }
                    catch (Exception fileEx)
                    {
                        throw new WebSvcException(Strings.ReadFile, fileEx);
                    }

                    // Create proxy code
                    var assemblies = new List<string>();
                    // Code generation reports no assemblies on this path. The list starts empty
                    // and is handed to the validator as a mutable list before it is merged into
                    // m_AllAssemblies.
                    List<string> imports, warnings, errors;
                    try
                    {
                        m_ProxyCode = CodeGenerationUtility.CodeGenerateFromFileUnit(unit, out imports, out warnings, out errors);
                    }
                    catch (Exception exCpt)
                    {
                        throw new WebSvcException(Strings.CreateProxyCode, exCpt);
                    }

                    #region Check proxy code and all extensions
                    var proxyCodeErrors = new CompoundException(Strings.MetaCheckProxyCode);
                    // As in the URI import, the validator may rewrite the proxy text through ref,
                    // and a false result aborts.
                    if ((m_Options.Validator != null) && (!m_Options.Validator.CheckProxyCode(ref m_ProxyCode, assemblies, imports, warnings, errors, proxyCodeErrors)))
                    {
                        throw proxyCodeErrors;
                    }

                    // Set-based merge that skips entries already present; after the reset both
                    // lists start empty.
                    m_AllAssemblies.AddRange(assemblies.Except(m_AllAssemblies));
                    m_AllImports.AddRange(imports.Except(m_AllImports));
                    if (proxyCodeErrors.Count > 0)
                    {
                        Logger.AddCompoundException(proxyCodeErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion
                    #endregion

                    #region Script compile and run
                    Logger.AddCaption(Strings.ScriptCompile);
                    LongProcessUI.DoStep(Strings.ScriptCompile);

                    var scriptsRunException = new CompoundException(Strings.ScriptErrorAndWarnings);
                    // Must run before contract generation, because contracts on this path are read
                    // from the running script instance.
                    var res = CodeGenerationUtility.ScriptCompileAndRun(m_CurrentService, m_ProxyCode, m_AllAssemblies, m_AllImports, scriptsRunException);

                    if (!res)
                    {
                        throw scriptsRunException;
                    }
                    if (scriptsRunException.Count > 0)
                    {
                        Logger.AddCompoundException(scriptsRunException);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Generate contracts
                    Logger.AddCaption(Strings.GenerateContracts);
                    LongProcessUI.DoStep(Strings.GenerateContracts);

                    // Read once and used twice: to filter the generated contracts and to filter
                    // what the configuration file yields.
                    IList<string> _excludedContractNames = (m_Options.Validator == null) ? new List<string>() : m_Options.Validator.ExcludedContracts;

                    // Get contracts from script instance
                    var contractErrors = new CompoundException(string.Empty);
                    // Unlike the URI import, contracts are generated first and filtered
                    // afterwards.
                    if (!CodeGenerationUtility.GenerateContractsFromProxyCode(m_CurrentService, NameSpaceProxyCode, contractErrors, out IList<IWebSvcContract> webSvcContracts))
                    {
                        throw contractErrors;
                    }
                    // Each contract is cast to INamed to get its name, so a contract that does not
                    // implement INamed raises an InvalidCastException. Matching is
                    // case-insensitive under the invariant culture.
                    webSvcContracts = webSvcContracts.Where(c => _excludedContractNames.FirstOrDefault(i => i.Equals(((INamed)c).Name, StringComparison.InvariantCultureIgnoreCase)) == null).ToList();
                    // Fatal when nothing is left after exclusion, just as in the URI import.
                    if (webSvcContracts.Count == 0)
                    {
                        throw new WebSvcException(Strings.NoContracts);
                    }

                    m_CurrentService.ContractsCollection.Clear();
                    m_CurrentService.ContractsCollection.InsertRangeItems(-1, webSvcContracts);
                    if (contractErrors.Count > 0)
                    {
                        Logger.AddCompoundException(contractErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Binding Update
                    // Restore Custom Bindings
                    ICollection<System.ServiceModel.Channels.Binding> bindings = new Collection<System.ServiceModel.Channels.Binding>();
                    // Empty defaults mean that, without a configuration file, binding and endpoint
                    // generation receive empty inputs and only endpoint verification has work to
                    // do.
                    ICollection<IEndpointBehavior> endpointBehaviors = new Collection<IEndpointBehavior>();
                    ICollection<ServiceEndpoint> endpoints = new Collection<ServiceEndpoint>();
                    if (!string.IsNullOrEmpty(configfileName))
                    {
                        Logger.AddCaption(Strings.MetaConfigurationRead);
                        LongProcessUI.DoStep(Strings.MetaConfigurationRead);

                        var configurationErrors = new CompoundException(Strings.ErrorsOnConfigurationRead);
                        // Replaces the three empty collections through out parameters. A false
                        // result aborts, and entries reported with a true result are only logged.
                        if (!CodeGenerationUtility.ImportFromConfiguration(configfileName, _excludedContractNames, out bindings, out endpointBehaviors, out endpoints, configurationErrors))
                        {
                            throw configurationErrors;
                        }

                        if (configurationErrors.Count > 0)
                        {
                            Logger.AddCompoundException(configurationErrors);
                        }
                        else
                        {
                            Logger.AddSuccessMessage();
                        }
                    }

                    Logger.AddCaption(Strings.MetaBindingUpdate);
                    LongProcessUI.DoStep(Strings.MetaBindingUpdate);

                    var bindingErrors = new CompoundException(string.Empty);
                    // Uses bindings read from the configuration file, or the empty default, and
                    // appends the results after the clone's existing bindings.
                    if (!CodeGenerationUtility.GenerateBindings(m_CurrentService, bindingErrors, bindings, out IList<IWebSvcBinding> webSvcBindings))
                    {
                        throw bindingErrors;
                    }
                    m_CurrentService.BindingsCollection.InsertRangeItems(m_CurrentService.BindingsCollection.Count, webSvcBindings);
                    if (bindingErrors.Count > 0)
                    {
                        Logger.AddCompoundException(bindingErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion

                    #region Endpoint Update
                    // Restore Endpoints
                    Logger.AddCaption(Strings.MetaEndpointsUpdate);
                    LongProcessUI.DoStep(Strings.MetaEndpointsUpdate);

                    // Update current endpoints contract list to reflect real contracts after change by user
                    var endpointErrors = new CompoundException(string.Empty);
                    // Same check as in the URI import: endpoints already on the clone are verified
                    // against the contracts just inserted.
                    if (!CodeGenerationUtility.VerifyEndpoints(m_CurrentService, endpointErrors))
                    {
                        throw endpointErrors;
                    }
                    if (endpointErrors.Count > 0)
                    {
                        Logger.AddCompoundException(endpointErrors);
                    }

                    // Import endpoints
                    endpointErrors = new CompoundException(string.Empty);
                    // Endpoints come from the configuration file. They are appended after the
                    // clone's existing endpoints.
                    if (!CodeGenerationUtility.GenerateEndpoints(m_CurrentService, endpointErrors, endpoints, out IList<IWebSvcEndpoint> webSvcEndpoints))
                    {
                        throw endpointErrors;
                    }
                    m_CurrentService.EndpointsCollection.InsertRangeItems(m_CurrentService.EndpointsCollection.Count, webSvcEndpoints);

                    if (endpointErrors.Count > 0)
                    {
                        Logger.AddCompoundException(endpointErrors);
                    }
                    else
                    {
                        Logger.AddSuccessMessage();
                    }
                    #endregion
                }
            }
            catch
            {
                // Stops the failed clone's scripts, swaps in a fresh clone and rethrows the
                // original exception unchanged.
                m_CurrentService.StopScripts();
                ResetDestinationData();
                throw;
            }
            finally
            {
                // Runs on both paths. After a failure it acts on the fresh clone that the catch
                // block created.
                m_CurrentService.StopScripts();
                ResetSourseData();
            }
        }
        #endregion

        /// <summary>
        /// The web-service proxy used for importing;
        /// </summary>
        public string Proxy
        {
            get
            {
                // The last proxy text, as the validator may have rewritten it. It is empty after
                // any reset, including the reset after a failed import.
                return m_ProxyCode;
            }
        }

        /// <summary> 
        /// Returns always true, because all services support both sync and async ways of calls
        /// </summary>
        public virtual bool IsAsyncMethodsSupported
        {
            get
            {
                // A constant true. Being virtual, a derived class may override it.
                return true;
            }
        }

        /// <summary>
        /// Gets message log from import operation.
        /// </summary>
        public MessageLog Logger
        {
            get
            {
                // One log for the provider's whole lifetime. ResetDestinationData clears only the
                // import section, so other sections in it survive.
                return m_Log;
            }
        }

        /// <summary>
        /// Current web service.
        /// </summary>
        public ServiceDescriptor CurrentWebService
        {
            get
            {
                // Each reset replaces the clone, so a caller holding an earlier reference keeps
                // the old object, not the current one.
                return m_CurrentService;
            }
        }

        /// <summary>
        /// Resets the current web service to its initial state.
        /// </summary>
        public void ResetDestinationData()
        {
            // Sets the current web service.
            m_CurrentService = (ServiceDescriptor)m_Service.FullClone(m_Service.Owner);

            // Removes all messages from the log related to metadata importing.
            m_Log.ClearSection(Strings.ImportMetadataWebServices);

            // Resets meetadataprovider to its initial state
            m_AllImports.Clear();
            m_AllAssemblies.Clear();
            // Proxy reports an empty string until the next successful code generation.
            m_ProxyCode = string.Empty;
            // The fresh clone starts with no user script text and no contracts even if the
            // original had them. Bindings and endpoints copied from the original stay, which is
            // why both imports append to them.
            m_CurrentService.ScriptModule.LocalCodeUser = String.Empty;
            m_CurrentService.ContractsCollection.Clear();
        }

        /// <summary>
        /// Resets the source web service to its initial state.
        /// </summary>
        void ResetSourseData()
        {
        }
        #endregion

    }
    #endregion
}
