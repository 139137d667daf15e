/*
 * Turns an operation descriptor plus a runtime endpoint into an operation that can be run and that
 * holds its own parameter values. The constructor wraps each descriptor parameter in a runtime
 * parameter owned by this operation. If no parameter has the Return direction, it adds a void
 * return placeholder, so a return slot is always present. Name, ids and flags are read through
 * from the descriptor, while Execute and ExecuteBackground pass this operation to the endpoint.
 * The atomic busy flag is what WebSvcRuntimeParameter.Value checks to refuse writes during a run.
 * FromRtOperation and ToRtOperation copy values by parameter name between this operation and an
 * RtOperation.
 */
using System.Collections.Generic;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using System;
using System.Linq;
using Sys = System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	internal class WebSvcRuntimeOperation : Ralvatix.ObjectModel.WebServicesInterfaces.Runtime.IWebSvcRuntimeOperation
    {
        // Safe variables
        private readonly IWebSvcOperation m_Descriptor;
        /// <summary>
        /// Built once in the constructor and never replaced; it always contains exactly one entry
        /// added for the return slot when the descriptor has none.
        /// </summary>
        private readonly WebRuntimeParameterCollection m_ParametersCollection;
        private readonly WebSvcRuntimeEndpoint m_RuntimeEndpoint;
        // !Safe variables

        private int m_IsBusy;


        #region Constructor

        internal WebSvcRuntimeOperation( IWebSvcOperation descriptor, WebSvcRuntimeEndpoint endpoint )
        {
			Constraints.CheckNotNull( descriptor, "descriptor" );
			Constraints.CheckNotNull( endpoint, "endpoint" );
	        m_Descriptor = descriptor;
            m_RuntimeEndpoint = endpoint;
            // The query form `from IWebSvcParameter p` casts each descriptor element, so an
            // element of another type throws InvalidCastException here.
            var paramsColl = new List<Ralvatix.ObjectModel.WebServicesInterfaces.Runtime.IWebSvcRuntimeParameter>( from IWebSvcParameter p in m_Descriptor.Parameters
                                                                                                               select new WebSvcRuntimeParameter( this, p ) );
            // Example: a descriptor with two Input parameters and no Return yields three entries,
            // with the void return placeholder inserted at index 0 ahead of them.
            if( paramsColl.FirstOrDefault( p => p.Direction == WebParameterDirection.Return ) == null )
            {
                paramsColl.Insert( 0, WebSvcRuntimeParameter.CreateWebSvcRuntimeReturnVoidParameter( this ) );
            }
            m_ParametersCollection = new WebRuntimeParameterCollection( paramsColl );
            // Zero means idle; the IsBusy setter only ever stores 0 or 1.
            m_IsBusy = 0;
        }
        
        #endregion !Constructor



        #region Properties

        protected WebSvcRuntimeEndpoint RuntimeEndpoint
        {
            get
            {
                return m_RuntimeEndpoint;
            }
        }

        public bool IsBusy
        {
            get
            {
                // CompareExchange with 0 and 0 never changes the field; it serves as an atomic,
                // fenced read, and only a stored 1 counts as busy.
                return ( 1 == Interlocked.CompareExchange( ref m_IsBusy, 0, 0 ) );
            }
            internal set
            {
                // Written atomically so other threads reading IsBusy, such as parameter Value
                // setters, see the new state.
                Interlocked.Exchange( ref m_IsBusy, value ? 1 : 0 );
            }
        }

        public WebRuntimeParameterCollection ParametersCollection
        {
            get
            {
                return m_ParametersCollection;
            }
        }

        protected internal string BeginMethod
        {
            get
            {
                // Assumes the descriptor is an OperationDescriptor; any other IWebSvcOperation
                // makes this getter throw InvalidCastException.
                return ( (OperationDescriptor)m_Descriptor ).NativeBeginMethod;
            }
        }

		protected internal string EndMethod
        {
            get
            {
                // Same cast as BeginMethod, with the same requirement on the descriptor type.
                return ( (OperationDescriptor)m_Descriptor ).NativeEndMethod;
            }
        }

        protected internal virtual string ExtendedInfo
        {
            get { return m_RuntimeEndpoint.ExtendedInfo; }
        }

        #region WebSvcOperation INamed
        public string Name
        {
            get { return m_Descriptor.Name; }
            // Assignments are discarded; the name always comes from the descriptor.
            set { }
        }

        public string FullName
        {
            get { return m_Descriptor.FullName; }
        }

        public bool IsVisibleName
        {
            get { return m_Descriptor.IsVisibleName; }
        }
        #endregion

        #region WebSvcOperation INativeNamed
        public string NativeName
        {
            get
            {
                return m_Descriptor.NativeName;
            }
        }
        #endregion

        #region WebSvcOperation Operation
        public Guid Id
        {
            get { return m_Descriptor.Id; }
        }

        // Указывает, поддреживаеться ли данная операция с Developer контрактом
        protected internal bool IsContractAsyncSupported
        {
            get
            {
                // Reads only the descriptor's own flag, unlike IsAsyncSupported, which leaves the
                // decision to the endpoint.
                return m_Descriptor.IsAsyncSupported;
            }
        }

        public bool IsAsyncSupported
        {
            // The endpoint decides for this operation, so the answer can differ from
            // IsContractAsyncSupported.
            get { return m_RuntimeEndpoint.IsOperationAsyncSupported( this ); }
        }

        public bool IsOneWay
        {
            get { return m_Descriptor.IsOneWay; }
        }
        #endregion

        #endregion !Properties

        #region IWebSvcRuntimeOperation Members
        
        IWebSvcParameterCollection IWebSvcOperation.Parameters
        {
	        // The descriptor-typed view is not offered; callers must use the runtime Parameters
	        // property below, which exposes the same collection built in the constructor.
	        get { throw new NotSupportedException(); }
        }

        public IWebSvcRuntimeParameterCollection Parameters
        {
            get { return m_ParametersCollection; }
        }

        public void Execute()
        {
			// The endpoint receives this operation and works with its parameter collection;
			// nothing is run here directly.
			m_RuntimeEndpoint.Execute( this );
        }

        public void ExecuteBackground()
        {
			m_RuntimeEndpoint.ExecuteBackground( this );
        }
        #endregion

        #region Operation INNER InterModel funcs
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
        internal void FromRtOperation<T>( RtOperation<T> rtOper )
        {
            // Requires rtOper.Parameters to be a WebRuntimeReadOnlyParameters. Each value is
            // matched by Name and written through the Value setter, which in
            // WebSvcRuntimeParameter throws while the operation is busy.
            foreach( RtParam p in (WebRuntimeReadOnlyParameters)rtOper.Parameters )
            {
                Parameters[p.Name].Value = p.Value;
            }
        }

        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
        internal void ToRtOperation<T>( RtOperation<T> rtOper )
        {
            foreach( RtParam p in (WebRuntimeReadOnlyParameters)rtOper.Parameters )
            {
                // Copies in the opposite direction. The return value is then read from the Return
                // parameter, which is the placeholder when the descriptor declares no return.
                p.Value = Parameters[p.Name].Value;
            }
            rtOper.ReturnValue = Parameters.Return.Value;
        }
        #endregion
    }
}
