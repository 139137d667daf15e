/*
 * Runtime view of a web service contract bound to one runtime endpoint. At construction it builds
 * one runtime operation per descriptor operation through a supplied factory delegate, and its name
 * and id properties read through to the descriptor. Execute and ExecuteBackground resolve every
 * requested operation name before running any on the endpoint, and CheckConnectionOnOperation runs
 * a single operation only to find out whether the endpoint can be reached, walking the exception's
 * inner chain to tell connection failures from other errors.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    internal class WebSvcRuntimeContract<T>: IWebSvcRuntimeContract<T>
        where T : class, IWebSvcRuntimeOperation
    {
        #region Fields

        private readonly IWebSvcContract m_Descriptor;
        private readonly WebSvcRuntimeEndpoint m_RuntimeEndpoint;
        private readonly WebRuntimeOperationCollection<T> m_OperationsCollection;
        #endregion

        #region Ctor

        internal WebSvcRuntimeContract(WebSvcRuntimeEndpoint endpoint, IWebSvcContract descriptor, Func<IWebSvcOperation, T> constructor)
        {
            Constraints.CheckNotNull(endpoint, "endpoint");
            Constraints.CheckNotNull(descriptor, "descriptor");

            m_RuntimeEndpoint = endpoint;
            m_Descriptor = descriptor;
            // The factory is called once per descriptor operation, in descriptor order, so the
            // runtime operations keep the descriptor's order and count.
            List<T> operations = new List<IWebSvcOperation>(m_Descriptor.Operations).ConvertAll<T>(
                delegate(IWebSvcOperation o)
                {
                    return constructor(o);
                }
                );

            m_OperationsCollection = new WebRuntimeOperationCollection<T>(operations);
        }

        #endregion

        #region IWebSvcRuntimeContract Members

        public Guid Id
        {
            get { return m_Descriptor.Id; }
        }

        public IWebSvcRuntimeOperationCollection<T> Operations
        {
            get { return m_OperationsCollection; }
        }

        protected internal WebSvcRuntimeEndpoint RuntimeEndpoint
        {
            get { return m_RuntimeEndpoint; }
        }

        #endregion

        #region INamed Members

        public string Name
        {
            get { return m_Descriptor.Name; }
            // The name comes from the descriptor, so assignments are ignored.
            set { } //do nothing
        }

        public string FullName
        {
            get { return m_Descriptor.FullName; }
        }

        public Boolean IsVisibleName
        {
            get { return m_Descriptor.IsVisibleName; }
        }

        #endregion

        #region INativeNamed Members

        public string NativeName
        {
            get { return m_Descriptor.NativeName; }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Before the run operation
        /// </summary>
        /// <param name="operationNames">
        /// The operation names.
        /// </param>
        private IEnumerable<T> BeforeRunOperation(ICollection<string> operationNames)
        {
            // All names are resolved before anything runs, so one unknown name throws and none of
            // the operations execute.
            List<T> opers = new List<T>(operationNames.Count);
            foreach (string operationName in operationNames)
            {
                T operation = m_OperationsCollection[operationName];
                if (operation == null)
                {
                    throw new WebSvcException(
                        StringUtilities.FormatString(
                              Ralvatix.ObjectModel.WebServiceBase.Resources.Strings.InvalidOperationName,
                                 new object[] { operationName, m_RuntimeEndpoint.FullName }));
                }
                opers.Add(operation);
            }
            return opers;
        }

        protected Boolean IsConnectionException(System.Exception exception)
        {
            Boolean isConnectionFailed = false;
            CheckInnerException(exception, ref isConnectionFailed);
            return isConnectionFailed;
        }

        protected void CheckInnerException(System.Exception exception, ref Boolean isConnectionFailed)
        {
            // FaultException is tested first because it derives from CommunicationException; a
            // fault means the service answered, so it is not a connection failure. Otherwise a
            // CommunicationException or TimeoutException sets the flag, and any other exception
            // recurses into its inner exception; for example a wrapper holding a TimeoutException
            // yields true.
            if (exception == null || exception is System.ServiceModel.FaultException)
            {
            }
            else if (((exception is System.ServiceModel.CommunicationException) || (exception is System.TimeoutException)))
            {
                isConnectionFailed = true;
            }
            else if (exception.InnerException != null)
            {
                CheckInnerException(exception.InnerException, ref isConnectionFailed);
            }
        }

        #endregion

        #region IWebSvcRuntimeContract<T> Members

        public void CheckConnectionOnOperation(string name)
        {
            // The endpoint's contract must have operations; with a null or empty name the first
            // operation in this collection is used.
            if (m_RuntimeEndpoint.Contract.Operations.Count == 0)
            {
                throw new WebSvcException(Ralvatix.ObjectModel.WebServiceBase.Resources.Strings.NoOperationsOnWebContract);
            }

            T runtimeOperation = m_OperationsCollection[(String.IsNullOrEmpty(name)) ? m_OperationsCollection[0].Name : name];
            if (runtimeOperation == null)
            {
                throw new WebSvcException(
                    StringUtilities.FormatString(
                          Ralvatix.ObjectModel.WebServiceBase.Resources.Strings.InvalidOperationName,
                             new object[] { name, m_RuntimeEndpoint.FullName }));
            }

            // The operation is run only as a probe: connection or timeout errors found anywhere in
            // the inner exception chain are rethrown, while faults and all other errors are
            // swallowed and the check counts as passed.
            try
            {
                m_RuntimeEndpoint.Execute(runtimeOperation);
            }
            catch (System.Exception ex)
            {
                if (this.IsConnectionException(ex))
                {
                    throw;
                }
            } 

        }

        /// <summary>
        /// Runs the named operations one at a time in list order; an exception from one stops the
        /// ones after it.
        /// </summary>
        public void Execute(IList<String> operations)
        {
            foreach (T operation in BeforeRunOperation(operations))
            {
                m_RuntimeEndpoint.Execute(operation);
            }
        }

        /// <summary>
        /// Same name resolution as Execute, but each operation is handed to the endpoint's
        /// ExecuteBackground.
        /// </summary>
        public void ExecuteBackground(IList<String> operations)
        {
            foreach (T operation in BeforeRunOperation(operations))
            {
                m_RuntimeEndpoint.ExecuteBackground(operation);
            }
        }

        #endregion
    }
}
