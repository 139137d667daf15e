/*
 * WtWebServiceNamespaces builds WideTrack XML namespace strings from one base constant.
 * WtWebServiceRuntimeHelper runs web service operations like WebServiceRuntimeHelper, but applies
 * extra WideTrack parameters when the endpoint runtime is obtained. Endpoints are resolved through
 * an IWtWebServiceRuntimeHelper, injected via InitializeHelper or found lazily, whose
 * WtGetEndpointRuntime receives the extParams dictionary. Name checks and single or sequence
 * execution are delegated to WebServiceRuntimeHelper's internal methods, so they run through that
 * class's own helper instance, while ExecuteOperations executes through this class's helper.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces.Registrators;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces.Resources;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack
{
    //*****************************************************************************
    public static class WtWebServiceNamespaces
    {
      private const string MainNamespace = "http://WebService.WideTrack";

      //***************************************************************************
      public static string Projects
      {
        // Appends "/Projects" to the base namespace on each read.
        get { return MainNamespace + "/Projects"; }
      }
    }
}

namespace Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack
{
    //*****************************************************************************
    /// <summary>
    /// Класс для выполнения операций с веб-сервисами с расширенными настройками WideTrack.
    /// </summary>
    public static class WtWebServiceRuntimeHelper
    {
        /// <summary>
        /// Проинициализировать объект helper'а в данной сборке.
        /// </summary>
        internal static void InitializeHelper(IWtWebServiceRuntimeHelper helper)
        {
            Constraints.CheckNotNull(helper, "IWtWebServiceRuntimeHelper");

            // Replaces any lazily found helper; later Helper reads return this instance.
            m_Helper = helper;
        }

        //***************************************************************************
        #region Private internals
        private static readonly object m_Sync = new object();
        private static IWtWebServiceRuntimeHelper m_Helper;

        /// <summary>
        /// Объект в рантайме берём, как надо нам, т.к. он автоматически проинициализируется.
        /// А в сборках, его объект нужно будет установить в ручную.
        /// </summary>
        private static IWtWebServiceRuntimeHelper Helper
        {
            get
            {
                if (m_Helper == null)
                {
                    lock (m_Sync)
                    {
                        if (m_Helper == null)
                        {
                            // Double-checked lock so only one thread performs the lookup, which is
                            // keyed by this class's type.
                            m_Helper = WebSvcHelpers.GetHelperImplementation<IWtWebServiceRuntimeHelper>(typeof(WtWebServiceRuntimeHelper));
                        }
                    }
                }
                return m_Helper;
            }
        }

        private static IWebSvcRuntimeEndpoint QueryEndpointRuntimeById(object context, IScriptModuleClient client,
            Guid serviceId, Guid endpointId, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcManager _manager = Helper.GetManager(context);
            return Helper.WtGetEndpointRuntime(client, _manager, serviceId, endpointId, extParams);
        }

        private static IWebSvcRuntimeEndpoint QueryEndpointRuntimeByName(object context, IScriptModuleClient client,
            string serviceName, string endpointName, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcManager _manager = Helper.GetManager(context);

            Guid _serviceId, _endpointId;
            // Reuses the shared name check, so unknown service or endpoint names raise the same
            // WebSvcException as the base helper.
            WebServiceRuntimeHelper.CheckBeforeQueryEndpointName(_manager, serviceName, endpointName, out _serviceId, out _endpointId);

            // The extension parameters only shape how the endpoint runtime is created; the later
            // execution steps do not receive them.
            return Helper.WtGetEndpointRuntime(client, _manager, _serviceId, _endpointId, extParams);
        }
        #endregion
        //***************************************************************************
        #region Run methods

        public static object ExecuteOperation(object context, IScriptModuleClient client, string serviceName, string endpointName,
            string operationName, IDictionary<string, object> parameters, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcRuntimeEndpoint _endpoint = QueryEndpointRuntimeByName(context, client, serviceName, endpointName, extParams);
            // Operation validation, execution and the hand-back of parameters happen in
            // WebServiceRuntimeHelper.
            return WebServiceRuntimeHelper.ExecuteOperationAsString(_endpoint, operationName, parameters);
        }

        public static IDictionary<string, object> ExecuteOperationSequence(object context, IScriptModuleClient client, string serviceName, string endpointName,
            IDictionary<string, IDictionary<string, object>> operToParameters, IDictionary<WtExtensionParam, object> extParams)
        {
            IWebSvcRuntimeEndpoint _endpoint = QueryEndpointRuntimeByName(context, client, serviceName, endpointName, extParams);
            return WebServiceRuntimeHelper.ExecuteOperationSequenceAsString(_endpoint, operToParameters);
        }

        public static void ExecuteOperations(object context, IScriptModuleClient client, string serviceName, string endpointName,
            WebRuntimeNamedOperations operations, IDictionary<WtExtensionParam, object> extParams)
        {
            // Null operations return before the endpoint is resolved, so no name checks or
            // extParams processing occur.
            if (operations == null)
                return;

            IWebSvcRuntimeEndpoint _endpoint = QueryEndpointRuntimeByName(context, client, serviceName, endpointName, extParams);
            Helper.ExecuteOperationSequence<string>(_endpoint, operations);
        }
        #endregion
    }
}
