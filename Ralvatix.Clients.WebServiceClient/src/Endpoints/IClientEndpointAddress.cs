using System;
using System.ServiceModel;
using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient.Endpoints
{
    #region Interfaces

    /// <summary>
    /// A <see cref="IClientEndpointAddress"/> interface defines the 
    /// logic of any newly created endpoint address class.
    /// </summary>
    public interface IClientEndpointAddress
    {
        /// <summary>
        /// NativeType names the type behind this wrapper; UnWrap yields the EndpointAddress itself.
        /// </summary>
        Type NativeType { get; }

        /// <summary>
        /// Gets <see cref="EndpointAddress"/> instance.
        /// </summary>
        EndpointAddress UnWrap();
    }

    #endregion Interfaces
}
