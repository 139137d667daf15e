/*
 * Operation-level WCF behaviour that carries a WSDL operation's documentation text. When code is
 * generated for an operation, it passes the call on to the contract's documentation generator. Its
 * IOperationBehavior members do nothing.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
  using System.ServiceModel.Channels;
  using System.ServiceModel.Description;
  using System.ServiceModel.Dispatcher;

  using Ralvatix.Clients.WebServiceClient.Metadata.CodeGeneration;

  public class WsdlDocumentOperationCodeGenerator : 
    WsdlDocumentBaseCodeGenerator, IOperationContractGenerationExtension, IOperationBehavior
  {
    public WsdlDocumentOperationCodeGenerator()
      : this(string.Empty)
    {
    }

    public WsdlDocumentOperationCodeGenerator(string text)
      : base(text)
    {
    }

    public virtual void GenerateOperation(OperationContractGenerationContext context)
    {
      // Found on the owning contract's behaviours; when it is present, GenerateContract's flag
      // makes only the first operation's call take effect.
      WsdlDocumentContractCodeGenerator wsdlContract =
        context.Contract.Contract.Behaviors.Find<WsdlDocumentContractCodeGenerator>();
      if (wsdlContract != null)
      {
        wsdlContract.GenerateContract(context.Contract);
      }
    }

    public virtual void AddBindingParameters(OperationDescription description, BindingParameterCollection parameters)
    {
    }

    public virtual void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
    {
    }

    public virtual void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
    {
    }

    public virtual void Validate(OperationDescription description)
    {
    }
  }
}
