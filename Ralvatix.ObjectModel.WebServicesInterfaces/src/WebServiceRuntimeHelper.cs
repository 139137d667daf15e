/*
 * Runs named web service operations from script code: a public Run method takes a context plus
 * service and endpoint names, resolves the endpoint's runtime object and executes one operation or
 * a sequence through an IWebServiceRuntimeHelper. That helper is either injected through
 * InitializeHelper or, on first use, found by WebSvcHelpers.GetHelperImplementation, and is then
 * shared by every call. Names are checked before anything runs, and unknown service, endpoint or
 * operation names raise WebSvcException with a localized message. The internal Execute methods are
 * also reused by the WideTrack helper, which resolves endpoints differently but executes through
 * these.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.WebServicesInterfaces.Registrators;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces.Resources;

namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    //*****************************************************************************
    /// <summary>
    /// Класс для выполнения операций с веб-сервисами.
    /// </summary>
    public static class WebServiceRuntimeHelper
    {
        /// <summary>
        /// Проинициализировать объект helper'а в данной сборке.
        /// </summary>
        internal static void InitializeHelper(IWebServiceRuntimeHelper helper)
        {
            Constraints.CheckNotNull(helper, "IWebServiceRuntimeHelper");

            // Once set, the Helper getter sees a non-null field and skips its own lookup; a later
            // call replaces the instance.
            m_Helper = helper;
        }

        //***************************************************************************
        #region Private internals
        private static readonly object m_Sync = new object();
        /// <summary>
        /// Shared by InitializeHelper and the Helper getter; null until one of them assigns it.
        /// </summary>
        private static IWebServiceRuntimeHelper m_Helper;

        /// <summary>
        /// Объект в рантайме берём, как надо нам, т.к. он автоматически проинициализируется.
        /// А в сборках, его объект нужно будет установить в ручную.
        /// </summary>
        private static IWebServiceRuntimeHelper Helper
        {
            get
            {
                if (m_Helper == null)
                {
                    lock (m_Sync)
                    {
                        // The second check inside the lock stops two threads that both saw null
                        // from each running the lookup.
                        if (m_Helper == null)
                        {
                            m_Helper = WebSvcHelpers.GetHelperImplementation<IWebServiceRuntimeHelper>(typeof(WebServiceRuntimeHelper));
                        }
                    }
                }
                return m_Helper;
            }
        }
        #endregion
        //***************************************************************************
        #region Utilities

        /// <summary>
        /// Проверяет наличие сервиса и точки и формирует один список guid'ов.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="serviceName"></param>
        /// <param name="endpointName"></param>
        /// <param name="serviceId"></param>
        /// <param name="endpointId"></param>
        internal static void CheckBeforeQueryEndpointName(
            IWebSvcManager manager, string serviceName, string endpointName,
            out Guid serviceId, out Guid endpointId)
        {
            // A null from either name lookup becomes a WebSvcException naming the missing item;
            // the out ids are produced only when both lookups succeed.
            IWebSvcService service = manager.Services[serviceName];
            if (service == null)
                throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidWebserviceName, serviceName));

            IWebSvcEndpoint endpoint = service.Endpoints[endpointName];
            if (endpoint == null)
                throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidEndpointName, endpointName, serviceName));

            serviceId = service.Id;
            endpointId = endpoint.Id;
        }

        /// <summary>
        /// Проверяет наличие операций на данной точке и формиреут словарь <имя-id>.
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="operationNames"></param>
        /// <returns></returns>
        internal static IDictionary<string, Guid> CheckBeforeRunOperation(IWebSvcRuntimeEndpoint endpoint,
            ICollection<string> operationNames)
        {
            // Each name is resolved against the endpoint contract's operations: the first unknown
            // name throws before any operation runs, a repeated name overwrites its own entry, and
            // an empty collection yields an empty map.
            var _mapOperations = new Dictionary<string, Guid>(operationNames.Count);
            foreach (string _oper in operationNames)
            {
                var _operRt = endpoint.Contract.Operations[_oper];
                if (_operRt == null)
                    throw new WebSvcException(StringUtilities.FormatString(Strings.InvalidOperationName, _oper, endpoint.FullName));
                _mapOperations[_oper] = _operRt.Id;
            }
            return _mapOperations;
        }

        internal static object ExecuteOperationAsString(IWebSvcRuntimeEndpoint endpoint, string operationName,
                        IDictionary<string, object> parameters)
        {
            // The returned map is discarded; the call serves to throw for an unknown operation
            // name before the operation is built.
            CheckBeforeRunOperation(endpoint, new List<string>() { operationName });

            var _operation = new RtOperation<string>(operationName, new WebRuntimeParameters(parameters));

            // Runs through the shared Helper; afterwards the same caller dictionary is handed to
            // ToUserParams and the operation's ReturnValue is returned as object.
            Helper.ExecuteOperation<string>(endpoint, _operation);

            _operation.ToUserParams(parameters);
            return _operation.ReturnValue;
        }

        internal static object ExecuteOperationAsGuid(IWebSvcRuntimeEndpoint endpoint, string operationName,
                        IDictionary<string, object> parameters)
        {
            // Here the operation is identified by its contract Guid rather than its name; the
            // single-entry map built for the one name supplies it through First().
            var _operation = new RtOperation<Guid>(
              CheckBeforeRunOperation(endpoint, new List<string>() { operationName }).First().Value,
              new WebRuntimeParameters(parameters));

            Helper.ExecuteOperation<Guid>(endpoint, _operation);

            _operation.ToUserParams(parameters);
            return _operation.ReturnValue;
        }

        internal static IDictionary<string, object> ExecuteOperationSequenceAsString(IWebSvcRuntimeEndpoint endpoint,
                        IDictionary<string, IDictionary<string, object>> operToParameters)
        {
            // All keys are validated up front, so one bad name stops the whole sequence before any
            // operation executes.
            var _mapOperations = CheckBeforeRunOperation(endpoint, operToParameters.Keys.ToList());

            var _operations = new WebRuntimeOperations<string>(operToParameters);

            Helper.ExecuteOperationSequence<string>(endpoint, _operations);

            _operations.ToOpersUserParams(operToParameters);
            return _operations.ReturnValuesToDictionary;
        }

        internal static IDictionary<string, object> ExecuteOperationSequenceAsGuid(IWebSvcRuntimeEndpoint endpoint,
                        IDictionary<string, IDictionary<string, object>> operToParameters)
        {
            var _mapOperations = CheckBeforeRunOperation(endpoint, operToParameters.Keys.ToList());

            // Rekeys the caller's per-operation parameters by operation Guid, e.g. {"Get": p} with
            // Get mapped to g becomes {g: p}; two names resolving to the same Guid make
            // ToDictionary throw ArgumentException.
            var __operToParameters = operToParameters.ToDictionary(
              k => _mapOperations[k.Key],
              v => v.Value);
            var _operations = new WebRuntimeOperations<Guid>(__operToParameters);

            Helper.ExecuteOperationSequence<Guid>(endpoint, _operations);

            _operations.ToOpersUserParams(__operToParameters);

            // Maps each result back from Guid to operation name by searching the name map, e.g.
            // {g: r} becomes {"Get": r}; each lookup scans the whole map.
            var _result = _operations.ReturnValuesToDictionary.ToDictionary(
              k => _mapOperations.FirstOrDefault(x => x.Value == k.Key).Key,
              v => v.Value);
            return _result;
        }

        private static IWebSvcRuntimeEndpoint QueryEndpointRuntimeById(object context, IScriptModuleClient client,
          Guid serviceId, Guid endpointId)
        {
            IWebSvcManager _manager = Helper.GetManager(context);
            return Helper.GetEndpointRuntime(client, _manager, serviceId, endpointId);
        }
        private static IWebSvcRuntimeEndpoint QueryEndpointRuntimeByName(object context, IScriptModuleClient client,
          string serviceName, string endpointName)
        {
            // Names are turned into ids against the manager for this context before the runtime
            // endpoint is requested by id.
            IWebSvcManager _manager = Helper.GetManager(context);

            Guid _serviceId, _endpointId;
            CheckBeforeQueryEndpointName(_manager, serviceName, endpointName, out _serviceId, out _endpointId);

            return Helper.GetEndpointRuntime(client, _manager, _serviceId, _endpointId);
        }
        #endregion
        //***************************************************************************
        #region Run methods

        public static object ExecuteOperation(object context, IScriptModuleClient client, string serviceName, string endpointName, 
            string operationName, IDictionary<string, object> parameters)
        {
            IWebSvcRuntimeEndpoint _endpoint = QueryEndpointRuntimeByName(context, client, serviceName, endpointName);
            return ExecuteOperationAsString(_endpoint, operationName, parameters);
        }

        public static IDictionary<string, object> ExecuteOperationSequence(object context, IScriptModuleClient client, string serviceName, string endpointName,
            IDictionary<string, IDictionary<string, object>> operToParameters)
        {
            IWebSvcRuntimeEndpoint _endpoint = QueryEndpointRuntimeByName(context, client, serviceName, endpointName);
            return ExecuteOperationSequenceAsString(_endpoint, operToParameters);
        }

        public static void ExecuteOperations(object context, IScriptModuleClient client, string serviceName, string endpointName,
            WebRuntimeNamedOperations operations)
        {
            // A null operations object returns at once, without resolving the endpoint or checking
            // names; operation names here are not checked against the contract before execution.
            if (operations == null)
                return;

            IWebSvcRuntimeEndpoint _endpoint = QueryEndpointRuntimeByName(context, client, serviceName, endpointName);
            Helper.ExecuteOperationSequence<string>(_endpoint, operations);
        }
        #endregion
    }
}
