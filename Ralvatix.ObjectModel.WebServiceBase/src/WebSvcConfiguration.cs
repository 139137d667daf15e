/*
 * Wraps one service descriptor to answer two design-time questions about an endpoint: whether
 * stored tag items still match the operations of the endpoint's contract, and whether a connection
 * to the endpoint can be made. Tag verification reads only the descriptor. The connection check
 * also needs a runtime object, which is built from the same descriptor on first use and reused on
 * later calls. Dispose releases that object and clears the field, so a later connection check
 * builds a fresh one.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.Clients.WebServiceClient;

using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    internal class WebSvcConfiguration : IWebSvcConfiguration, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Set once by the constructor and read by every member; a null result from its Endpoints
        /// indexer is treated as an unknown endpoint id.
        /// </summary>
        private readonly ServiceDescriptor m_Service;

        /// <summary>
        /// Created by EnsureRuntimeObject; null before the first connection check and again after
        /// Dispose.
        /// </summary>
        private WebSvcRuntimeServiceObject m_RuntimeObject;

        #endregion


        #region Constructor

        internal WebSvcConfiguration(ServiceDescriptor descriptor)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(descriptor, nameof(descriptor));
            m_Service = descriptor;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Reads through m_RuntimeObject without a null check, so it can only be used after
        /// EnsureRuntimeObject and before CloseRuntimeObject.
        /// </summary>
        private WebSvcRuntimeService Runtime
        {
            get { return m_RuntimeObject.Runtime; }
        }

        private void EnsureRuntimeObject()
        {
            if (m_RuntimeObject == null)
            {
                m_RuntimeObject = new WebSvcRuntimeServiceObject(m_Service);
            }
        }

        /// <summary>
        /// Does nothing when no runtime object exists, so Dispose can run more than once; clearing
        /// the field lets EnsureRuntimeObject create a new object later.
        /// </summary>
        private void CloseRuntimeObject()
        {
            if (m_RuntimeObject == null)
            {
                return;
            }

            m_RuntimeObject.Dispose();
            m_RuntimeObject = null;
        }

        #endregion


        #region IWebSvcConfiguration Members

        public IWebSvcService Descriptor
        {
            get { return m_Service; }
        }

        /// <summary>
        /// The returned map holds only items that no longer match, keyed by item; an item whose id
        /// and name still resolve to the same operation gets no entry. A vanished id is reported as
        /// OperationChanged with true; an existing id whose name resolves to nothing or to another
        /// operation is reported as OperationNameChanged with false. Example: item Id A, Name
        /// "Get", while operation A is now called "Fetch": the id lookup finds A, the name lookup
        /// for "Get" returns null, so the item maps to OperationNameChanged.
        /// </summary>
        public IDictionary<WebSvcTagItem, WebSvcTagItemVerificationResult> DoVerifyTags(Guid endpointId,
            WebSvcTagItem[] items)
        {
            var result = new Dictionary<WebSvcTagItem, WebSvcTagItemVerificationResult>();
            // Null or empty input returns an empty map before the endpoint is looked up, so the
            // endpoint id is not checked in that case.
            if (items == null || items.Length == 0)
            {
                return result;
            }

            var endpointDescriptor = m_Service.Endpoints[endpointId];
            if (endpointDescriptor == null)
            {
                throw new WebSvcException(Strings.InvalidEndpointId);
            }

            if (endpointDescriptor.Contract.Operations.Count == 0)
            {
                throw new WebSvcException(Strings.NoOperationsOnWebContract);
            }

            foreach (var item in items)
            {
                var operationDescriptor = endpointDescriptor.Contract.Operations[item.Id];
                if (operationDescriptor == null)
                {
                    result[item] = new WebSvcTagItemVerificationResult(Strings.OperationChanged, true);
                }
                else
                {
                    var checkDescriptor = endpointDescriptor.Contract.Operations[item.Name];
                    if (checkDescriptor == null || checkDescriptor.Id != operationDescriptor.Id)
                    {
                        result[item] = new WebSvcTagItemVerificationResult(Strings.OperationNameChanged, false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The endpoint id is validated before the runtime object is created, so an unknown id
        /// throws before any runtime object is started. The check itself is delegated to the
        /// runtime object, and the returned info is built only from descriptor data for the
        /// service, endpoint, address and contract.
        /// </summary>
        public WebSvcEndpointCheckInfo DoCheckConnection(Guid endpointId, Guid operationId)
        {
            var endpointDescriptor = m_Service.Endpoints[endpointId];
            if (endpointDescriptor == null)
            {
                throw new WebSvcException(Strings.InvalidEndpointId);
            }

            EnsureRuntimeObject();
            m_RuntimeObject.CheckConnection(endpointId, operationId);

            return new WebSvcEndpointCheckInfo(
                m_Service.Id, m_Service.Name, endpointDescriptor.Id, endpointDescriptor.Name,
                endpointDescriptor.Address.MessageAddress, endpointDescriptor.Contract.Id,
                endpointDescriptor.Contract.Name, endpointDescriptor.Contract.NativeName);
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            CloseRuntimeObject();
        }

        #endregion
    }
}
