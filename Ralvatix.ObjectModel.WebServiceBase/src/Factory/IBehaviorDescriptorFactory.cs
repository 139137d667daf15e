/*
 * A behavior descriptor factory, with its own Id and Name, creates descriptors from a type Guid
 * and an owner, lists created behaviors as Guid-to-name pairs, and builds a default descriptor.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
  public interface IBehaviorDescriptorFactory
  {
    Guid Id { get; }
    string Name { get; }
    IWebSvcBehaviorDescriptor Create(Guid typeid, IModelItemOwner behavior);
    IDictionary<Guid, string> GetCreatedBehaviors();
    IWebSvcBehaviorDescriptor CreateDefaultBehaviorDescriptor(IModelItemOwner owner);
  }
}
