/*
 * Service provider for metadata work that also reports whether async methods are supported,
 * supplies a MessageLog, and exposes the current web service descriptor.
 */
using System;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.WebServiceBase.Services;

namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
  public interface IWebMetadataProvider : IServiceProvider
  {
    bool IsAsyncMethodsSupported { get; }
    MessageLog Logger { get; }
    ServiceDescriptor CurrentWebService { get; }
  }
}
