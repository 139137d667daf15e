using System;
using System.Collections.Generic;
using System.ServiceModel.Description;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.WebServiceClient.Behaviors
{
    #region Interfaces

    /// <summary>
    /// A <see cref="IClientBehaviorElement"/> interface defines the 
    /// logic of any newly created behavior class.
    /// </summary>
    public interface IClientBehaviorElement
    {
        /// <summary>
        /// Common root so endpoint and operation behaviors can share one list.
        /// </summary>
        Type NativeType { get; }
    }

    /// <summary>
    /// A <see cref="IEndpointClientBehaviorElement"/> interface defines the
    /// logic of any newly created endpoint behavior class.
    /// </summary>
    public interface IEndpointClientBehaviorElement : IClientBehaviorElement
    {
        /// <summary>
        /// The target ServiceEndpoint is passed in, so the behavior is built for that endpoint.
        /// </summary>
        IEndpointBehavior UnWrap(ServiceEndpoint se);
    }

    /// <summary>
    /// A <see cref="IOperationClientBehaviorElement"/> interface defines the
    /// logic of any newly created operation behavior class.
    /// </summary>
    public interface IOperationClientBehaviorElement : IClientBehaviorElement
    {
        IOperationBehavior UnWrap(OperationDescription od);
    }

    /// <summary>
    /// A <see cref="IClientBehavior"/> interface defines the
    /// logic of any newly created behaviors collection class.
    /// </summary>
    public interface IClientBehavior
    {
        /// <summary>
        /// The list holds both endpoint and operation elements, so a caller must test each item for
        /// the derived interface to know which UnWrap applies.
        /// </summary>
        IList<IClientBehaviorElement> ClientElements { get; }
    }

    #endregion Interfaces
}
