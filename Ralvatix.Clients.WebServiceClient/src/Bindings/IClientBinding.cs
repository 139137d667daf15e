using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient.Bindings
{
    #region Interfaces

#pragma warning disable 1591

    /// <summary>
    /// A <see cref="IClientBinding"/> interface defines the 
    /// logic of any newly created binding class.
    /// </summary>
    public interface IClientBinding
    {
        /// <summary>
        /// NativeType names the wrapped binding type; UnWrap gives a general Binding, and
        /// UnWrapCustom gives a CustomBinding for element-level access.
        /// </summary>
        Type NativeType { get; }
        

        /// <summary>
        /// Gets binding as a <see cref="Binding"/> instance.
        /// </summary>
        Binding UnWrap();

        /// <summary>
        /// Gets custom binding as a <see cref="CustomBinding"/> instance.
        /// </summary>
        CustomBinding UnWrapCustom();
    }

    #endregion Interfaces
}
