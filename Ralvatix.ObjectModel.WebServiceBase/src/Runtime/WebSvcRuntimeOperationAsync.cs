/*
 * Adds the synchronous, sync-as-async, async and cancel entry points to the runtime operation.
 * Each call goes to the endpoint cast to WebSvcRuntimeEndpointAsync. The three execute calls pass
 * m_TransactionId by reference, so the endpoint can update the id that TransactionId later
 * reports. They return a success flag and give any failure through the out parameter.
 */
using System;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	using Ralvatix.ObjectModel.WebServicesInterfaces;
	using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Асинхронный контракт Операции Runtime-Клиента
	/// </summary>
	internal class WebSvcRuntimeOperationAsync : WebSvcRuntimeOperation, IWebSvcRuntimeOperationAsync
	{
		// Internal variables
        private int m_TransactionId;
		#region Constructor

            internal WebSvcRuntimeOperationAsync( IWebSvcOperation descriptor, WebSvcRuntimeEndpoint endpoint ) : base( descriptor, endpoint ) { }
		#endregion

		#region Properties

        protected WebSvcRuntimeEndpointAsync RuntimeEndpointAsync
        {
            // The cast happens on every access, so an endpoint that is not a
            // WebSvcRuntimeEndpointAsync fails with InvalidCastException only when one of these
            // methods is called, not at construction.
            get { return (WebSvcRuntimeEndpointAsync)RuntimeEndpoint; }            
        }

        protected internal int TransactionId
        {
            get { return m_TransactionId; }
        }
		#endregion

		#region IWebSvcRuntimeOperationAsync Members

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
	    public bool ExecuteSync(out Exception error)
        {
            return RuntimeEndpointAsync.ExecuteSync( this, out error, ref m_TransactionId );
        }

        public bool ExecuteSyncAsAsync( object context, out Exception error )
        {
            return RuntimeEndpointAsync.ExecuteSyncAsAsync( this, context, out error, ref m_TransactionId );
        }

        public bool ExecuteAsync( object context, out Exception error)
        {
            return RuntimeEndpointAsync.ExecuteAsync( this, context, out error, ref m_TransactionId );
        }

        public bool ExecuteAsyncCancel()
        {
            // Cancellation passes only the operation, not the transaction id.
            return RuntimeEndpointAsync.CancelAsync( this );
        }
		#endregion IWebSvcRuntimeOperationAsync Members



    }
}
