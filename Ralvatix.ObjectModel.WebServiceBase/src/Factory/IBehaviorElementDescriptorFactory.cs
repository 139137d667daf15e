/*
 * Behavior element descriptor factory that creates descriptors from a type Guid and an
 * INamelessModelItem and lists created elements by Guid and name; unlike the behavior factory, it
 * has no default creator.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
  public interface IBehaviorElementDescriptorFactory
  {
    Guid Id { get; }
    string Name { get; }
    IWebSvcBehaviorElementDescriptor Create(Guid typeid, INamelessModelItem behavior);
    IDictionary<Guid, string> GetCreatedBehaviorElements();
  }
}
