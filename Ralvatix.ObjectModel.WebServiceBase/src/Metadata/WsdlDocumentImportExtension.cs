/*
 * Attaches documentation carriers to contracts during WCF WSDL import. For each contract, the port
 * type's documentation goes into a WsdlDocumentContractCodeGenerator behaviour. Each WSDL
 * operation whose name matches a contract operation gets a WsdlDocumentOperationCodeGenerator. The
 * behaviours are added once for each contract name, and the import-validator members accept
 * everything as it is.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
  using System;
  using System.Collections.Generic;
  using System.ServiceModel.Description;
  using System.Web.Services.Description;
  using System.Xml;
  using System.Xml.Schema;

  using Ralvatix.Clients.WebServiceClient.Metadata;
  using Ralvatix.Tools.Logging;

  public class WsdlDocumentImportExtension : IWsdlImportExtension, IImportValidator
  {
    /// <summary>
    /// Contract names already handled. Matching uses Name alone, so a later contract with the same
    /// name is skipped.
    /// </summary>
    protected readonly List<string> m_ContractNames = new List<string>();

    public virtual void BeforeImport(ServiceDescriptionCollection wsdlDocuments, XmlSchemaSet xmlSchemas, ICollection<XmlElement> policy)
    {
    }

    public virtual void ImportContract(WsdlImporter importer, WsdlContractConversionContext context)
    {
      // Prevents duplicate behaviours when the same contract reaches this method more than once.
      if (m_ContractNames.Contains(context.Contract.Name))
        return;

      context.Contract.Behaviors.Add(
        new WsdlDocumentContractCodeGenerator(
          (context.WsdlPortType.Documentation ?? string.Empty)));

      foreach (Operation op in context.WsdlPortType.Operations)
      {
        // Matching is by operation name; a WSDL operation with no matching contract operation gets
        // no generator.
        var contractOp = context.Contract.Operations.Find(op.Name);
        if (contractOp != null)
        {
          contractOp.Behaviors.Add(
              new WsdlDocumentOperationCodeGenerator(
                (op.Documentation ?? string.Empty)));
        }
      }

      m_ContractNames.Add(context.Contract.Name);
    }

    public virtual void ImportEndpoint(WsdlImporter importer, WsdlEndpointConversionContext context)
    {
      if (m_ContractNames.Contains(context.ContractConversionContext.Contract.Name))
        return;

      // An endpoint whose contract was not yet handled gets the contract processed here.
      ImportContract(importer, context.ContractConversionContext);
    }

    public virtual IList<string> ExcludedContracts
    {
      // A new empty list on each call, so no contract is excluded.
      get { return new List<string>(); }
    }

    public virtual bool CheckProxyCode(
      ref string nativeProxyCode,
      IList<string> refAssemblies,
      IList<string> importNamespaces,
      IList<string> usedNamespaces,
      IList<string> usedContracts,
      CompoundException exception)
    {
      // Accepts the proxy code and leaves it unchanged.
      return true;
    }
  }
}
