/*
 * Resolves WideTrack endpoints from the service descriptor and turns each into a runtime endpoint,
 * historical reader or grouped wrapper. Lookups by name only find the endpoint's id and then call
 * the matching by-id method. Each by-id method checks that the endpoint exists, and the
 * contract-specific ones also check that it supports the contract. They then pass the inherited
 * CreateChannelFactoryEndpoint a lambda that builds the endpoint object from the channel factory
 * it receives. The overrides at the end build that factory from an assembly-qualified contract
 * type name. The config, operative and historical helpers open contract endpoints with their own
 * new callbacks and a null assembly name, and wrap them with this service. A holding time travels
 * only as the ProjectHoldingTime entry of the extension map.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.IWTWebServiceBrowse;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.IWTWebServiceRuntime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.Shared;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
    /// <summary>
    /// WideTrack service runtime: opens sync and async endpoints, contract-specific endpoints and
    /// historical readers from the service descriptor.
    /// </summary>
    internal sealed class WtWebSvcRuntimeService : WebSvcRuntimeService, IWtWebSvcRuntimeService
    {
        #region Constructors

        /// <summary>
        /// Only forwards the descriptor to the base class; this type declares no fields, so every
        /// method below works from inherited state and its arguments.
        /// </summary>
        public WtWebSvcRuntimeService(ServiceDescriptor descriptor) : base(descriptor) { }

        #endregion

        #region Override IWebSvcRuntimeService Members

        /// <summary>
        /// Overloads without extension parameters pass null, so the endpoint gets no context
        /// channel extensions.
        /// </summary>
        public override IWebSvcRuntimeEndpoint QueryEndpointByName(string name, string assemblyFullName)
        {
            // Calls this class's three-argument overload, so an unknown name still ends in
            // WebSvcException with the name in its message.
            return QueryEndpointByName(name, assemblyFullName, null);
        }

        public override IWebSvcRuntimeEndpoint QueryEndpointById(Guid id, string assemblyFullName)
        {
            // Calls the three-argument id overload; an unknown id throws WebSvcException with
            // InvalidEndpointId.
            return QueryEndpointById(id, assemblyFullName, null);
        }

        public override IWebSvcRuntimeEndpointAsync QueryAsyncEndpointByName(string name, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback,
            ISynchronizeInvoke synchronize)
        {
            // Callback and synchronize are passed through unchanged; only the extension map is
            // fixed to null.
            return QueryAsyncEndpointByName(name, assemblyFullName, callback, synchronize, null);
        }

        public override IWebSvcRuntimeEndpointAsync QueryAsyncEndpointById(Guid id, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback,
            ISynchronizeInvoke synchronize)
        {
            // Same forwarding as the name variant, straight to the five-argument id overload.
            return QueryAsyncEndpointById(id, assemblyFullName, callback, synchronize, null);
        }

        #endregion

        #region IWtWebSvcRuntimeService Members

        /// <summary>
        /// The extension map may be null; it is assigned as given to the endpoint's
        /// ContextChannelExtensionsMap.
        /// </summary>
        public IWebSvcRuntimeEndpoint QueryEndpointByName(string name, string assemblyFullName, IDictionary<WtExtensionParam, object> extParams)
        {
            // Lookup by name only resolves the id. Creation always goes through the id overload,
            // so there is a single creation path.
            IWebSvcEndpoint endpoint = Descriptor.Endpoints[name];
            // An unknown name gets a message that contains the name, while the id methods throw a
            // fixed InvalidEndpointId message with no id in it.
            if (endpoint == null) throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidEndpointName, name));
            return QueryEndpointById(endpoint.Id, assemblyFullName, extParams);
        }

        /// <summary>
        /// Builds the synchronous endpoint; its two null arguments take the places where the async
        /// variant passes callback and synchronize.
        /// </summary>
        public IWebSvcRuntimeEndpoint QueryEndpointById(Guid id, string assemblyFullName, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcEndpoint endpoint = Descriptor.Endpoints[id];
            if (endpoint == null) throw new WebSvcException(Strings.InvalidEndpointId);
            // The endpoint is created inside the factory callback so it receives the channel
            // factory built for this endpoint and assembly.
            return CreateChannelFactoryEndpoint(endpoint, GetAssemblyQualifiedName(assemblyFullName),
                cliChannelFactory => new WtWebSvcRuntimeEndpoint(this, endpoint, cliChannelFactory, null, null)
                {
                    ContextChannelExtensionsMap = extParams
                });
        }

        /// <summary>
        /// Mirrors the synchronous name lookup but delegates to the async id method, carrying
        /// callback, synchronize and extension map along.
        /// </summary>
        public IWebSvcRuntimeEndpointAsync QueryAsyncEndpointByName(string name, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback,
            ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcEndpoint endpoint = Descriptor.Endpoints[name];
            if (endpoint == null) throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidEndpointName, name));
            return QueryAsyncEndpointById(endpoint.Id, assemblyFullName, callback, synchronize, extParams);
        }

        /// <summary>
        /// The callback and synchronize object are stored in the new async endpoint; the extension
        /// map is set through the object initializer after construction.
        /// </summary>
        public IWebSvcRuntimeEndpointAsync QueryAsyncEndpointById(Guid id, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback,
            ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcEndpoint endpoint = Descriptor.Endpoints[id];
            if (endpoint == null) throw new WebSvcException(Strings.InvalidEndpointId);
            // The cast is safe because the callback always builds a WtWebSvcRuntimeEndpointAsync.
            return (IWebSvcRuntimeEndpointAsync)CreateChannelFactoryEndpoint(endpoint, GetAssemblyQualifiedName(assemblyFullName),
                cliChannelFactory => new WtWebSvcRuntimeEndpointAsync(this, endpoint, cliChannelFactory,
                    callback, synchronize)
                {
                    ContextChannelExtensionsMap = extParams
                });
        }

        /// <summary>
        /// Unlike the generic async query, the endpoint must list the browse contract, and the
        /// result is cast to the browse-specific interface.
        /// </summary>
        public IWTWebServiceBrowseEndpointAsync QueryAsyncEndpointByIdOnContract_IWTWebServiceBrowse(Guid id, string assemblyFullName,
            IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize)
        {
            // The id is resolved first, so an unknown id reports InvalidEndpointId before any
            // contract check runs.
            IWebSvcEndpoint endpoint = Descriptor.Endpoints[id];
            if (endpoint == null) throw new WebSvcException(Strings.InvalidEndpointId);
            // Checked before any channel factory is built, so an endpoint without the contract
            // fails fast with InvalidContract.
            if (!WtWebServiceConfiguration.IsSupportContract(endpoint, "IWTWebServiceBrowse"))
                throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidContract, "IWTWebServiceBrowse"));

            // The browse endpoint receives no extension parameters, unlike the runtime contract
            // endpoint.
            return (IWTWebServiceBrowseEndpointAsync)CreateChannelFactoryEndpoint(endpoint, GetAssemblyQualifiedName(assemblyFullName),
                cliChannelFactory => new WTWebServiceBrowseEndpointAsync(this, endpoint, cliChannelFactory, callback,
                    synchronize));
        }

        /// <summary>
        /// Runtime-contract variant of the browse query; it also forwards the extension map, which
        /// is how the holding-time helpers below reach the channel.
        /// </summary>
        public IWTWebServiceRuntimeEndpointAsync QueryAsyncEndpointByIdOnContract_IWTWebServiceRuntime(Guid id, string assemblyFullName,
            IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcEndpoint endpoint = Descriptor.Endpoints[id];
            if (endpoint == null) throw new WebSvcException(Strings.InvalidEndpointId);
            // The contract name is checked as a literal string, and the same literal goes into the
            // InvalidContract message.
            if (!WtWebServiceConfiguration.IsSupportContract(endpoint, "IWTWebServiceRuntime"))
                throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidContract, "IWTWebServiceRuntime"));

            return (IWTWebServiceRuntimeEndpointAsync)CreateChannelFactoryEndpoint(endpoint, GetAssemblyQualifiedName(assemblyFullName),
                cliChannelFactory =>
                    new WTWebServiceRuntimeEndpointAsync(this, endpoint, cliChannelFactory, callback, synchronize)
                    {
                        ContextChannelExtensionsMap = extParams
                    });
        }

        /// <summary>
        /// Browse is opened before runtime, so an invalid browseId throws before runtimeId is
        /// looked up at all.
        /// </summary>
        public IWtWebSvcRuntimeEndpointConfig QueryAsyncEndpointById_ConfigData(Guid browseId, Guid runtimeId)
        {
            // Each endpoint gets its own new contract-specific callback, and no synchronize object
            // is supplied.
            var callbackBrowse = new WtWebSvcAsyncCallbackOnContract_IWTWebServiceBrowse();
            // A null assembly name is passed here, so success depends on GetAssemblyQualifiedName
            // resolving one. Otherwise CreateChannelFactory throws WtWebAssemblyNotCompiled.
            IWTWebServiceBrowseEndpointAsync browseEndpoint = QueryAsyncEndpointByIdOnContract_IWTWebServiceBrowse(browseId, null, callbackBrowse, null);

            var callbackRuntime = new WtWebSvcAsyncCallbackOnContract_IWTWebServiceRuntime();
            // Unlike the operative and historical helpers, this runtime endpoint gets a null
            // extension map and so no holding time.
            IWTWebServiceRuntimeEndpointAsync runtimeEndpoint = QueryAsyncEndpointByIdOnContract_IWTWebServiceRuntime(runtimeId, null, callbackRuntime, null,
                null);

            return new WtWebSvcRuntimeEndpointConfig(this, browseEndpoint, runtimeEndpoint);
        }

        /// <summary>
        /// For example, holdingTime of five minutes becomes a one-entry map with ProjectHoldingTime
        /// set to that TimeSpan, which the endpoint receives as ContextChannelExtensionsMap.
        /// </summary>
        public IWtWebSvcRuntimeEndpointOperative QueryAsyncEndpointById_OperativeData(Guid runtimeId, TimeSpan holdingTime)
        {
            var callbackRuntime = new WtWebSvcAsyncCallbackOnContract_IWTWebServiceRuntime();
            // The holding time reaches the channel only as a context extension parameter.
            IWTWebServiceRuntimeEndpointAsync runtimeEndpoint = QueryAsyncEndpointByIdOnContract_IWTWebServiceRuntime(runtimeId, null, callbackRuntime, null,
                new Dictionary<WtExtensionParam, object> {{WtExtensionParam.ProjectHoldingTime, holdingTime}});
            // The wrapper receives this service together with the single runtime endpoint.
            return new WtWebSvcRuntimeEndpointOperative(this, runtimeEndpoint);
        }

        /// <summary>
        /// Opens the runtime endpoint exactly as the operative helper does; only the wrapper type
        /// returned differs.
        /// </summary>
        public IWtWebSvcRuntimeEndpointHistorical QueryAsyncEndpointById_HistoricalData(Guid runtimeId, TimeSpan holdingTime)
        {
            var callbackRuntime = new WtWebSvcAsyncCallbackOnContract_IWTWebServiceRuntime();
            IWTWebServiceRuntimeEndpointAsync runtimeEndpoint = QueryAsyncEndpointByIdOnContract_IWTWebServiceRuntime(runtimeId, null, callbackRuntime, null,
                new Dictionary<WtExtensionParam, object> {{WtExtensionParam.ProjectHoldingTime, holdingTime}});
            return new WtWebSvcRuntimeEndpointHistorical(this, runtimeEndpoint);
        }

        /// <summary>
        /// The reader is returned unopened. It receives the runtime id and holding time and opens
        /// its own endpoint.
        /// </summary>
        public IHistorySyncReader QueryEndpointHistoricalSyncReader(Guid runtimeId, WtTagItem tag, string attributeName, bool isRefresh, TimeSpan holdingTime)
        {
            // No endpoint is resolved or validated here, so a bad runtimeId surfaces only once the
            // reader itself uses it.
            var reader = new WtWebSvcRuntimeHistoricalSyncReader(this, runtimeId, tag, attributeName,
                new Dictionary<WtExtensionParam, object> {{WtExtensionParam.ProjectHoldingTime, holdingTime}})
            {
                // IsRefresh is set by the object initializer, after the constructor has already
                // run.
                IsRefresh = isRefresh
            };
            return reader;
        }

        /// <summary>
        /// Asynchronous counterpart of the sync reader, built with the same arguments and the same
        /// one-entry holding-time map.
        /// </summary>
        public IHistoryAsyncReader QueryEndpointHistoricalAsyncReader(Guid runtimeId, WtTagItem tag, string attributeName, bool isRefresh, TimeSpan holdingTime)
        {
            var reader = new WtWebSvcRuntimeHistoricalAsyncReader(this, runtimeId, tag, attributeName,
                new Dictionary<WtExtensionParam, object> {{WtExtensionParam.ProjectHoldingTime, holdingTime}})
            {
                IsRefresh = isRefresh
            };
            return reader;
        }

        #endregion

        #region WebSvcRuntimeService Overrides

        /// <summary>
        /// Example: FullServiceName "Svc.Ns", contract NativeName "IFoo" and assembly "Client" give
        /// the type name "Svc.Ns.IFoo, Client". FactoryEndpoint pairs the endpoint id with that
        /// assembly name.
        /// </summary>
        protected override IWebSvcClientChannelFactory CreateChannelFactory(IWebSvcEndpoint endpoint, string qFullNameAssembly)
        {
            // An empty qualified assembly name means no client assembly is available for this
            // endpoint, so the type name cannot be formed.
            if (string.IsNullOrEmpty(qFullNameAssembly))
                throw new WebSvcException(StringUtilities.FormatString(Strings.WtWebAssemblyNotCompiled, Descriptor.Name, endpoint.Name, endpoint.Address));
            // The name has the form "<FullServiceName>.<contract NativeName>, <assembly>", an
            // assembly-qualified type name for the contract interface.
            string serviceType = FullServiceName + "." + endpoint.Contract.NativeName + ", " + qFullNameAssembly;
            // Address, binding and behavior are cast with as. A descriptor that does not implement
            // the client interfaces passes null on to the factory.
            return new WtWebSvcClientChannelFactory(new FactoryEndpoint(endpoint.Id, qFullNameAssembly), endpoint as IClientEndpointAddress,
                endpoint.Binding as IClientBinding, endpoint.Behavior as IClientBehavior, serviceType);
        }

        /// <summary>
        /// Same guard and type name as CreateChannelFactory; the result is a client factory instead
        /// of a channel factory.
        /// </summary>
        protected override IWebSvcClientChannelFactory CreateClientFactory(IWebSvcEndpoint endpoint, string qFullNameAssembly)
        {
            // The message carries the descriptor name and the endpoint's name and address so the
            // failing endpoint can be identified.
            if (string.IsNullOrEmpty(qFullNameAssembly))
                throw new WebSvcException(StringUtilities.FormatString(Strings.WtWebAssemblyNotCompiled, Descriptor.Name, endpoint.Name, endpoint.Address));
            // This must stay in step with CreateChannelFactory so both factories resolve the same
            // contract type for one endpoint.
            string serviceType = FullServiceName + "." + endpoint.Contract.NativeName + ", " + qFullNameAssembly;
            // Unlike CreateChannelFactory, this path also passes the service types found in the
            // assembly.
            return new WtWebSvcClientFactory(new FactoryEndpoint(endpoint.Id, qFullNameAssembly), endpoint as IClientEndpointAddress,
                endpoint.Binding as IClientBinding, endpoint.Behavior as IClientBehavior, serviceType, GetWebServiceTypes(qFullNameAssembly, FullServiceName));
        }

        #endregion
    }
}
