/*
 * Downloads a service's metadata in MetadataExchange mode and turns it into endpoint records and
 * generated C# proxy source. GenerateEndpoints must run first: it picks an HTTP or TCP binding
 * from the address scheme, keeps the downloaded MetadataSet in a field, and passes each imported
 * endpoint through the caller's two delegates. CheckEndpoints and GenerateProxyCode both read that
 * stored metadata and do nothing while it is null. GenerateProxyCode fills a contract generator
 * through CheckEndpoints and returns the full proxy. Through its out parameters it also gives a
 * namespace-free copy of the code body and the list of its using imports.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.CodeDom;
using System.Net.Security;
using System.Collections.ObjectModel;

using WcfNet = System.ServiceModel.Description;

using Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints;
using WebServiceEndpoint = Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints.WebServiceEndpoint;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Design
{
    /// <summary>
    /// Построитель портов соединения для заданного веб-сервиса
    /// </summary>
    internal sealed class EndpointCollectionAutoBuilder
    {
        #region Constants...

        /// <summary>
        /// Amount of minutes that will search MEX
        /// </summary>
        private const int FindMexTimeout = 3;

        #endregion

        #region Private fields ...

        /// <summary>
        /// .Net proxies namespace
        /// </summary>
        private readonly string m_NameSpaceProxyCode;

        /// <summary>
        /// Current service metadata
        /// </summary>
        private MetadataSet m_Metadata;

        /// <summary>
        /// Путь к NET сервису, который предоставляет информацию о службах
        /// </summary>
        private string m_AbsoluteAddressMex = String.Empty;

        #endregion

        #region Internal API ...

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="proxyNameSpace">Пространство имён прокси</param>
        internal EndpointCollectionAutoBuilder(string proxyNameSpace)
        {
            Constraints.ParameterNotNullOrEmpty(proxyNameSpace, "proxyNameSpace");
            // The namespace is used only to format the error message that CheckEndpoints throws.
            m_NameSpaceProxyCode = proxyNameSpace;
        }

        /// <summary>
        /// Полный Url на NET сервис, который предоставляет информацию о службах
        /// </summary>
        public String AbsoluteAddressMex
        {
            get
            {
                return m_AbsoluteAddressMex;
            }
            set
            {
                // The value is not checked here. An empty value makes GenerateEndpoints and
                // GenerateProxyCode return without work. A malformed address fails only when
                // GenerateEndpoints builds a Uri from it.
                m_AbsoluteAddressMex = value;
            }
        }

        /// <summary>
        /// Построить порты соединения
        /// </summary>
        /// <param name="createDelegate"></param>
        /// <param name="newEndpointDelegate"> </param>
        public void GenerateEndpoints(Func<WebServiceEndpoint> createDelegate, Action<WebServiceEndpoint> newEndpointDelegate)
        {
            // An earlier metadata set is not cleared here, so CheckEndpoints and GenerateProxyCode
            // still see the result of any previous run.
            if (String.IsNullOrEmpty(AbsoluteAddressMex)) return;
            // Паспорт MEX
            var passportMex = new Uri(AbsoluteAddressMex);

            // Выбор нужного типа биндинга
            MetadataExchangeClient mexClient;
            if (passportMex.Scheme.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
            {
                // Quotas are set to the maximum so large metadata documents are not rejected, and
                // security is off for http so plain metadata endpoints can be read, while https
                // uses transport security only. The timeout is three minutes.
                mexClient = new MetadataExchangeClient(
                    new WSHttpBinding
                    {
                        MaxReceivedMessageSize = Int32.MaxValue,
                        MaxBufferPoolSize = Int32.MaxValue,
                        ReaderQuotas =
                        {
                            MaxDepth = Int32.MaxValue,
                            MaxStringContentLength = Int32.MaxValue,
                            MaxNameTableCharCount = Int32.MaxValue,
                            MaxArrayLength = Int32.MaxValue,
                            MaxBytesPerRead = Int32.MaxValue,
                        },
                        Security =
                        {
                            Mode = String.Equals(passportMex.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)
                                ? SecurityMode.Transport
                                : SecurityMode.None,
                            Transport =
                            {
                                    ClientCredentialType = HttpClientCredentialType.None,
                                    ProxyCredentialType = HttpProxyCredentialType.None,
                                    Realm = String.Empty,
                            },
                            Message =
                            {
                                    ClientCredentialType = MessageCredentialType.None,
                                    AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default,
                                    NegotiateServiceCredential = false,
                                    EstablishSecurityContext = true
                            }
                        }
                    }) {ResolveMetadataReferences = true, OperationTimeout = new TimeSpan(0 ,FindMexTimeout, 0)};
            }
            else
            {
                // TCP metadata is read with all security off. MaxBufferSize is raised here as
                // well, matching MaxReceivedMessageSize. The timeout is the same FindMexTimeout,
                // giving TimeSpan(0, 3, 0), which is three minutes.
                mexClient = new MetadataExchangeClient(
                    new NetTcpBinding
                    {
                        MaxReceivedMessageSize = Int32.MaxValue,
                        MaxBufferPoolSize = Int32.MaxValue,
                        MaxBufferSize = Int32.MaxValue,
                        ReaderQuotas =
                        {
                            MaxDepth = Int32.MaxValue,
                            MaxStringContentLength = Int32.MaxValue,
                            MaxNameTableCharCount = Int32.MaxValue,
                            MaxArrayLength = Int32.MaxValue,
                            MaxBytesPerRead = Int32.MaxValue,
                        },
                        Security =
                        {
                            Mode = SecurityMode.None,
                            Transport =
                            {
                                    ClientCredentialType = TcpClientCredentialType.None,
                                    ProtectionLevel = ProtectionLevel.None
                            },
                            Message = {
                                    ClientCredentialType = MessageCredentialType.None,
                                    AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default
                            }
                        }
                    }) {ResolveMetadataReferences = true, OperationTimeout = new TimeSpan(0, FindMexTimeout, 0)};
            }

            // This call blocks for up to the three-minute OperationTimeout, and any communication
            // failure propagates to the caller. ResolveMetadataReferences makes the client follow
            // referenced documents as well. The result is kept in the field for the later methods.
            m_Metadata = mexClient.GetMetadata(new Uri(m_AbsoluteAddressMex), MetadataExchangeClientMode.MetadataExchange);
            if (m_Metadata == null) return;

            // A WsdlImporter is created from the full metadata set, and ImportAllEndpoints yields
            // one ServiceEndpoint per described port, each carrying its address, binding and
            // contract.
            WsdlImporter wsdlImporter = new WsdlImporter(m_Metadata);
            var bindings = wsdlImporter.ImportAllEndpoints();

            // Генерация точек входа
            foreach (ServiceEndpoint epd in bindings)
            {
                // The binding type name is taken from the binding's ToString text and shortened by
                // one fixed prefix. For example, "System.ServiceModel.BasicHttpBinding" becomes
                // "BasicHttpBinding", and "System.ServiceModel.Channels.CustomBinding" becomes
                // "Channels.CustomBinding".
                var type = epd.Binding.ToString();
                // The prefix is removed only when it starts the text, compared without regard to
                // case.
                if (type.IndexOf("System.ServiceModel.", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    type = type.Substring("System.ServiceModel.".Length);
                }

                // Each metadata endpoint gets a fresh object from createDelegate, and no
                // duplicates are filtered. Only the address, the binding type name and the
                // contract name are filled.
                var endpoint = createDelegate();
                endpoint.AbsoluteAddress = epd.Address.ToString();
                endpoint.BindingType = type;
                endpoint.ContractName = epd.Contract.Name;

                // What happens to the endpoint, such as adding it to a collection, is left
                // entirely to the caller's delegate.
                newEndpointDelegate(endpoint);
            }
        }

        /// <summary>
        /// Check endpoints for errors
        /// </summary>
        /// <param name="endpGenerator"></param>
        public void CheckEndpoints(ServiceContractGenerator endpGenerator)
        {
            // Without metadata from GenerateEndpoints there is nothing to validate, so the method
            // returns without an exception.
            if (m_Metadata == null)
            {
                return;
            }

            // The compound exception is prepared up front but thrown only if the generator reports
            // errors.
            CompoundException ce = new CompoundException(StringUtilities.FormatString(Resources.Strings.ErrorsValidateWebService, m_NameSpaceProxyCode));

            // Contracts are imported from the stored metadata by a new importer.
            WsdlImporter wsdlImporter = new WsdlImporter(m_Metadata);
            Collection<ContractDescription> contracts = wsdlImporter.ImportAllContracts();

            foreach (ContractDescription cd in contracts)
            {
                // Besides validating, this call adds each contract's code to
                // endpGenerator.TargetCompileUnit. GenerateProxyCode depends on that side effect
                // to have anything to print.
                endpGenerator.GenerateServiceContractType(cd);
            }

            // Any entry in Errors triggers the throw, because the list is not filtered by
            // MetadataConversionError.IsWarning.
            if (endpGenerator.Errors.Count != 0)
            {
                foreach (MetadataConversionError error in endpGenerator.Errors)
                {
                    ce.Add(new Exception(error.Message));
                }
                // The generator's error list is emptied before throwing, so it holds no stale
                // entries afterward.
                endpGenerator.Errors.Clear();
                throw ce;
            }
        }

        /// <summary>
        /// Generate C# endpoint proxy code from given metadata link
        /// </summary>
        public string GenerateProxyCode(out string scriptProxyCode, out List<string> scriptProxyImports)
        {
            string serviceProxyCode = String.Empty;
            // All outputs are set before the early return, so callers always receive non-null
            // strings and a list.
            scriptProxyCode = String.Empty;
            scriptProxyImports = new List<string>();
            // Both the address and the metadata from an earlier GenerateEndpoints call are
            // required.
            if (String.IsNullOrEmpty(AbsoluteAddressMex) || m_Metadata == null)
            {
                return serviceProxyCode;
            }

            // The generator is asked for synchronous and asynchronous methods, event-based
            // asynchronous methods, the channel interface and a client class.
            ServiceContractGenerator endpGenerator = new ServiceContractGenerator
            {
                Options = ServiceContractGenerationOptions.AsynchronousMethods |
                         ServiceContractGenerationOptions.ChannelInterface |
                         ServiceContractGenerationOptions.ClientClass |
                         ServiceContractGenerationOptions.EventBasedAsynchronousMethods,
            };

            // check errors
            CheckEndpoints(endpGenerator);

            // generate proxy
            StringBuilder sb = new StringBuilder(String.Empty);
            // The "C" bracing style places braces on their own lines. That matters later, because
            // the code is processed line by line.
            CodeGeneratorOptions cgo = new CodeGeneratorOptions { BracingStyle = "C", VerbatimOrder = false };
            CodeDomProvider cdp = CodeDomProvider.CreateProvider("C#");
            var writer = new IndentedTextWriter(new StringWriter(sb));
            // The first pass prints the compile unit with its namespaces into sb, which becomes
            // the returned full proxy. sb is then emptied so the same writer can be reused.
            cdp.GenerateCodeFromCompileUnit(endpGenerator.TargetCompileUnit, writer, cgo);
            serviceProxyCode = sb.ToString();
            sb.Length = 0;

            // --------------------------------------------------
            // generate proxy code without namespaces
            var clrNamespaceGlobalName = new List<string>(endpGenerator.TargetCompileUnit.Namespaces.Count);
            // Names are collected and then blanked on the compile unit itself, so the generator's
            // compile unit stays without namespaces after this call.
            foreach (CodeNamespace ns in endpGenerator.TargetCompileUnit.Namespaces)
            {
                if (!String.IsNullOrEmpty(ns.Name))
                {
                    clrNamespaceGlobalName.Add(ns.Name);
                }
                ns.Name = String.Empty;
            }

            // The second pass writes the namespace-free version into the emptied sb. Closing the
            // writer afterward flushes it.
            cdp.GenerateCodeFromCompileUnit(endpGenerator.TargetCompileUnit, writer, cgo);
            writer.Close();

            foreach (string ns in clrNamespaceGlobalName)
            {
                // This is a plain text replace on every occurrence. With a namespace "Svc",
                // "Svc.IOrder" becomes "IOrder", and "MySvc.X" would become "MyX".
                sb.Replace(ns + ".", String.Empty);
            }

            // --------------------------------------------------
            // dividing proxy code
            var lines = sb.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            sb.Length = 0;
            foreach (string line in lines)
            {
                var ln = line.Trim();
                // Lines starting with "//" after trimming are dropped, including the generated
                // file header.
                if (ln.IndexOf("//") == 0) continue;

                // "using System.ServiceModel;" yields the import "System.ServiceModel". A "using "
                // line with no semicolon is neither recorded nor kept in the body.
                if (ln.IndexOf("using ", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    var idxStart = "using ".Length;
                    var idxEnd = ln.IndexOf(';', idxStart);
                    if (idxEnd > -1)
                    {
                        scriptProxyImports.Add(ln.Substring(idxStart, idxEnd - idxStart).Trim());
                    }
                }
                else
                {
                    // The untrimmed line is appended so the generated indentation is kept.
                    sb.AppendLine(line);
                }
            }

            // The script text holds only code, without usings or comments. The return value is the
            // full first-pass proxy with namespaces.
            scriptProxyCode = sb.ToString();
            return serviceProxyCode;
        }

        #endregion
    }
}
