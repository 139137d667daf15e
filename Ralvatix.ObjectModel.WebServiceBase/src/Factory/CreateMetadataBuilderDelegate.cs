/*
 * Factory signature that produces a web metadata builder for a given metadata provider owner.
 */
using Ralvatix.Clients.WebServiceClient.Metadata.Builder;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
  public delegate IWebMetadataBuilder CreateMetadataBuilderDelegate(IWebMetadataProvider owner);
}
