/*
 * Turns a script-side call context into an executed web service operation. GetManager resolves the
 * web service manager from a context through the Locator and a service provider;
 * GetEndpointRuntime or GetAsyncEndpointRuntime then check that the service exists and the runtime
 * is ready and query an endpoint, tagged with the calling script module's compiled name when a
 * client is given. Execute matches an RtOperation against the endpoint's contract, copies its
 * values into the runtime operation, runs it and copies the results back, and the ExecuteOperation
 * methods wrap this so the endpoint is released even on failure.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Base;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities; 
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.Binding;

#endregion


namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    internal class WebServiceRuntimeHelperImpl : IWebServiceRuntimeHelper
    {
        /// <summary>
        /// Checks before query endpoint 
        /// </summary>
        /// <param name="manager">
        /// The manager.
        /// </param>
        /// <param name="serviceId">
        /// The service id.
        /// </param>
        /// <param name="endpointId">
        /// The endpoint id.
        /// </param>
        /// <returns>
        /// The runtime manager.
        /// </returns>
        protected virtual IWebSvcRuntimeManager CheckBeforeQueryEndpoint(
            IWebSvcManager manager,
            Guid serviceId,
            Guid endpointId)
        {
            // The service must be known to the manager and the manager's runtime must be ready;
            // either failure throws a WebSvcException instead of returning null.
            if (manager.Services[serviceId] == null)
            {
                throw new WebSvcException(Strings.InvalidWebserviceId);
            }

            IWebSvcRuntimeManager managerRuntime = manager.Runtime;
            if (managerRuntime == null)
            {
                throw new WebSvcException(Strings.WebSvcManagerRuntimeNotReady);
            }
            return managerRuntime;
        }

        /// <summary>
        /// Finds the runtime operation and checks its parameter names
        /// </summary>
        /// <param name="endpoint">
        /// The endpoint.
        /// </param>
        /// <param name="oper">
        /// The operation.
        /// </param>
        /// <returns>
        /// The runtime operation.
        /// </returns>
        protected IWebSvcRuntimeOperation GetRuntimeOperation<T>(
            IWebSvcRuntimeEndpoint endpoint,
            RtOperation<T> oper)
        {
            // A string id is used as an operation name key; any other id type is turned to text
            // and parsed as a Guid, so a Guid id looks up by Guid and an id whose text is not a
            // Guid makes the Guid constructor throw FormatException.
            IWebSvcRuntimeOperation resOperation = (typeof(T) == typeof(string))
                ? endpoint.Contract.Operations[oper.Id.ToString()]
                : endpoint.Contract.Operations[new Guid(oper.Id.ToString())];

            if (resOperation == null)
            {
                throw new WebSvcException(
                    StringUtilities.FormatString(
                        Strings.InvalidOperationId,
                        new object[]
                            {
                                oper.Id.ToString(),
                                endpoint.FullName
                            }));
            }
            // Every parameter name supplied in oper must exist on the runtime operation; the first
            // unknown name throws, naming the parameter, the operation and the endpoint.
            foreach (RtParam item in oper.Parameters)
            {
                if (resOperation.Parameters[item.Name] == null)
                {
                    throw new WebSvcException(
                        StringUtilities.FormatString(
                            Strings.InvalidParameterName,
                            new object[]
                                {
                                    item.Name,
                                    resOperation.NativeName,
                                    endpoint.FullName
                                })); 
                }
            }
            return resOperation;
        }        

        protected IScriptModuleClient GetScriptModuleClient(object client)
        {
            // Adjusts the caller's object to an IScriptModuleClient and throws when that is not
            // possible, so callers never get null.
            IScriptModuleClient scriptModuleClient = Locator.AdjustContext(typeof(IScriptModuleClient), client) as IScriptModuleClient;
            if (scriptModuleClient == null)
            {
                throw new WebSvcException(String.Format(Strings.ServiceNotFound, "IScriptModuleClient"));
            }
            return scriptModuleClient;
        }

        #region IWebServiceRuntimeHelper Members

        public IWebSvcManager GetManager(object context)
        {
            // The context is first adjusted to the tree node type; if that succeeds but the result
            // is not an IServiceProvider, the fallback lookup is not tried and the method throws.
            object valid = Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, context);
            IServiceProvider serviceProvider = null;
            if (valid != null)
            {
                serviceProvider = valid as IServiceProvider;
            }
            else
            {
                serviceProvider = Locator.AdjustContext(typeof(IServiceProvider), context) as IServiceProvider;
            }
            if (serviceProvider == null)
            {
                throw new WebSvcException(String.Format(Strings.ServiceNotFound, "IServiceProvider"));
            }
            IWebSvcManager manager = serviceProvider.GetService(typeof(IWebSvcManager)) as IWebSvcManager;
            if (manager == null)
            {
                throw new WebSvcException(String.Format(Strings.ServiceNotFound, "IWebSvcManager"));
            }
            return manager; 
        }

        public IWebSvcRuntimeEndpoint GetEndpointRuntime(object client, IWebSvcManager manager, Guid serviceId, Guid endpointId)
        {
            string moduleName = null;
            if (client != null)
            {
                // Names the endpoint query after the calling script module's compiled assembly;
                // with no client the name stays null.
                moduleName = GetScriptModuleClient(client).ScriptModule.ScriptAssembly.CompiledFullName;
            }
            // Runs the checks first so Services[serviceId] is only indexed on a runtime manager
            // that exists.
            IWebSvcRuntimeManager mgrRuntime = CheckBeforeQueryEndpoint(manager, serviceId, endpointId);
            return mgrRuntime.Services[serviceId].QueryEndpointById(endpointId, moduleName);
        }        
        
        public IWebSvcRuntimeEndpointAsync GetAsyncEndpointRuntime(object client, IWebSvcManager manager, Guid serviceId, Guid endpointId, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize)
        {
            string moduleName = null;
            if (client != null)
            {
                moduleName = GetScriptModuleClient(client).ScriptModule.ScriptAssembly.CompiledFullName;
            }
            IWebSvcRuntimeManager mgrRuntime = CheckBeforeQueryEndpoint(manager, serviceId, endpointId);
            return mgrRuntime.Services[serviceId].QueryAsyncEndpointById(endpointId, moduleName, callback, synchronize);
        }

        public void Execute<T>(IWebSvcRuntimeEndpoint endpoint, RtOperation<T> oper, bool isAsync)
        {
            // Steps run in order: validate and find the operation, load values from oper, run
            // synchronously or via ExecuteBackground, then write results back into oper. The casts
            // assume the contract holds WebSvcRuntimeOperation instances.
            IWebSvcRuntimeOperation resOperation = GetRuntimeOperation<T>(endpoint, oper);
            ((WebSvcRuntimeOperation)resOperation).FromRtOperation(oper);
            
            if (isAsync)
            {
                ((WebSvcRuntimeOperation)resOperation).ExecuteBackground();
            }
            else
            {
                ((WebSvcRuntimeOperation)resOperation).Execute();
            }

            ((WebSvcRuntimeOperation)resOperation).ToRtOperation(oper);
        }
        
        public void ExecuteOperation<T>(IWebSvcRuntimeEndpoint endpoint, RtOperation<T> oper)
        {
            // The endpoint is released in finally, so it is given back whether the operation
            // succeeds or throws; a null endpoint skips the release.
            try
            {
                Execute(endpoint, oper, false);
            }
            finally
            {
                if (endpoint != null)
                {
                    endpoint.Release();
                }
            }
        }

        public void ExecuteOperationSequence<T>(IWebSvcRuntimeEndpoint endpoint, IEnumerable<RtOperation<T>> opers)
        {
            // Operations run one after another on the same endpoint; the first failure stops the
            // rest, and the endpoint is released once at the end either way.
            try
            {
                foreach (RtOperation<T> op in opers)
                {
                    Execute(endpoint, op, false);
                }
            }
            finally
            {
                endpoint.Release();
            }
        }
        #endregion
    }
}
