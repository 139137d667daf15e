/*
 * Binding descriptor factory, identified by Id and Name, that creates descriptors from a type
 * Guid, lists created bindings by Guid and name, and builds a default descriptor for a URI
 * address.
 */
using System;
using System.ServiceModel.Channels;

using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
  public interface IBindingDescriptorFactory
  {
    Guid Id { get; }
    string Name { get; }
    IWebSvcBindingDescriptor Create(Guid typeid, IModelItemOwner behavior);
    /// <summary>
    /// A second route that wraps an existing WCF Binding instance under a native name;
    /// IsSystemBindingSupported answers the matching question for a binding Type.
    /// </summary>
    IWebSvcBindingDescriptor Create(System.ServiceModel.Channels.Binding binding, IModelItemOwner behavior, string nativename);
    bool IsSystemBindingSupported(Type sysBindingType);
    IDictionary<Guid, string> GetCreatedBindings();
    IWebSvcBindingDescriptor CreateDefaultBindingDescriptor(IModelItemOwner owner, string uriAddress);
  }
}
