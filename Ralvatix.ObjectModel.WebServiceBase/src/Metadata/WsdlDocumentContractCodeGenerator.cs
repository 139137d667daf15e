/*
 * Contract-level WCF behaviour created with a WSDL port type's documentation text.
 * GenerateContract only records its first call, and the IContractBehavior members do nothing.
 * Namespaces and Assemblies expose two lists that start empty and can be changed by callers.
 */
using System.Collections.Generic;
using System.ServiceModel.Channels;

namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
  using System.ServiceModel.Description;
  using System.ServiceModel.Dispatcher;
  using Ralvatix.Clients.WebServiceClient.Metadata.CodeGeneration;

  public class WsdlDocumentContractCodeGenerator : WsdlDocumentBaseCodeGenerator, IServiceContractGenerationExtension, IContractBehavior
  {
    /// <summary>
    /// Set by the first GenerateContract call and never reset, so one instance handles a contract
    /// at most once.
    /// </summary>
    private bool m_Processed;

    /// <summary>
    /// Without documentation text, an empty string is passed to the base.
    /// </summary>
    public WsdlDocumentContractCodeGenerator()
      : this(string.Empty)
    {
    }

    private IList<string> m_Namespaces = new List<string>();
    private IList<string> m_Assemblies = new List<string>();

    public WsdlDocumentContractCodeGenerator(string text)
      : base(text)
    {
    }

    /// <summary>
    /// Returns the same mutable list every time, not a copy.
    /// </summary>
    public IList<string> Namespaces
    {
      get { return m_Namespaces; }
    }

    public IList<string> Assemblies
    {
      get { return m_Assemblies; }
    }

    public virtual void GenerateContract(ServiceContractGenerationContext context)
    {
      // Later calls, such as one from each operation generator, return at once.
      if (m_Processed)
        return;

      m_Processed = true;
    }
    public virtual void AddBindingParameters(ContractDescription description, ServiceEndpoint endpoint, BindingParameterCollection parameters)
    {
    }

    public virtual void ApplyClientBehavior(ContractDescription description, ServiceEndpoint endpoint, ClientRuntime proxy)
    {
    }

    public virtual void ApplyDispatchBehavior(ContractDescription description, ServiceEndpoint endpoint, DispatchRuntime dispatch)
    {
    }

    public virtual void Validate(ContractDescription description, ServiceEndpoint endpoint)
    {
    }
  }
}
