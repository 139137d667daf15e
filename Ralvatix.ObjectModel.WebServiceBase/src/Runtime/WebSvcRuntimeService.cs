/*
 * Resolves the descriptor's endpoints to runtime endpoints for the web service and keeps the
 * client factories they run on. A query by name finds the endpoint id and passes on to the query
 * by id. That turns the assembly argument into a full assembly name, where null or empty means the
 * owning script's executing assembly. It then gets or creates one opened factory per endpoint id
 * and assembly pair under MainSyncRoot, and builds, initializes and registers a new runtime
 * endpoint on it. RemoveEndpoint and Dispose release what was registered, and after Dispose the
 * factory collection is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Helpers;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    /// <summary>
    /// Runtime service that shares one opened factory for each endpoint id and assembly name pair;
    /// it tracks the runtime endpoints created on each factory and releases them all on Dispose.
    /// </summary>
    public class WebSvcRuntimeService : IWebSvcRuntimeService
    {
        private readonly ServiceDescriptor m_Descriptor;
        // null after Dispose();
        private ChannelFactoryCollection m_Factories;

        #region Constructor

        /// <summary>
        /// The descriptor must not be null; the factory collection made here is the only one this
        /// service uses until Dispose sets it to null.
        /// </summary>
        public WebSvcRuntimeService( ServiceDescriptor descriptor )
        {
            Constraints.CheckNotNull( descriptor, "descriptor" );
            m_Descriptor = descriptor;
            m_Factories = new ChannelFactoryCollection( this );            
        }
        #endregion !Constructor



        #region IWebSvcRuntimeService Members

        #region INamed
        /// <summary>
        /// Name and identity come from the descriptor, so the setter ignores assignments.
        /// </summary>
        public string Name
        {
            get { return m_Descriptor.Name; }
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

        public Guid Id
        {
            get { return m_Descriptor.Id; }
        }

        protected IWebSvcService Descriptor
        {
            get { return m_Descriptor; }
        }

        private IWebSvcManager Manager
        {
	        get { return m_Descriptor.OwnerManager; }
        }

    	/// <summary>
    	/// The script module name is the namespace prefix for contract type names and the namespace
    	/// filter in GetWebServiceTypes.
    	/// </summary>
    	protected internal string FullServiceName
		{
			get { return m_Descriptor.ScriptModule.Name; }
		}
        
        /// <summary>
        /// Example: with FullServiceName "Mod" and typeName "Contract", the result is
        /// "Mod.Contract, " followed by the owning script's executing assembly full name.
        /// </summary>
        protected internal string GetManagerServiceTypeQualifiedName( string typeName )
        {
            // With a null name, GetAssemblyQualifiedName falls back to the assembly of the owning
            // script.
            return FullServiceName + "." + typeName + ", " + GetAssemblyQualifiedName( null );
        }

		protected internal string GetAssemblyQualifiedName( string aFullName )
		{
			string fullNameAssembly = aFullName;
			// A null or empty name means the assembly that the owning script is running from.
			if( string.IsNullOrEmpty( aFullName ) )
			{
				IWebSvcScript owner = WebServiceScriptHelper.GetWebServicesOwner( m_Descriptor );
				// Without an owning script there is no assembly to fall back to, so the call fails
				// instead of returning null.
				if( owner == null )
				{
					throw new WebSvcException( StringUtilities.FormatString( Strings.ServiceNotFound,
					                                                         typeof(IWebSvcScript).Name ) );
				}
				fullNameAssembly = owner.ExecutingAssemblyFullName;
			}
			return fullNameAssembly;
		}

        protected IEnumerable<Type> GetWebServiceTypes( string qFullNameAssembly, string namespaceWebService )
        {
            // Only assemblies already loaded in the current AppDomain are searched; nothing is
            // loaded here, and an assembly that isn't found gives an empty list.
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault( a => a.FullName.Equals( qFullNameAssembly ) );
            if( assembly == null )
            {
                return new Type[0];
            }

            // The filter adds a dot to the namespace, so with "Mod" it takes "Mod.Contract" and
            // "mod.Inner.Type" (case is ignored) but not "Module.Type". ToList runs the query
            // once, at call time.
            return assembly.GetTypes()
                .Where( t => t.FullName != null && t.FullName.StartsWith( namespaceWebService + ".", StringComparison.OrdinalIgnoreCase ) ).ToList();
        }


		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
		protected virtual IWebSvcClientChannelFactory CreateChannelFactory( IWebSvcEndpoint endpoint,
		                                                                    string qFullNameAssembly )
        {
            // An empty assembly name is treated as an uncompiled web assembly; the message names
            // the service, the endpoint and its address.
            if( string.IsNullOrEmpty( qFullNameAssembly ) )
            {
                throw new WebSvcException( StringUtilities.FormatString( Strings.WebAssemblyNotCompiled, m_Descriptor.Name, endpoint.Name, endpoint.Address ) );
            }

            // Builds an assembly-qualified contract type name of the form "Module.Contract,
            // AssemblyName".
            string fullNameQType = FullServiceName + "." + endpoint.Contract.NativeName + ", " + qFullNameAssembly;
            // Address, binding and behavior are cast with "as", so an endpoint part that does not
            // implement the client interface is passed as null. The factory is returned unopened,
            // and the caller opens it.
            var factory = new WebSvcClientChannelFactory( new FactoryEndpoint( endpoint.Id, qFullNameAssembly ),
                                        endpoint as IClientEndpointAddress,
                                        endpoint.Binding as IClientBinding,
                                        endpoint.Behavior as IClientBehavior,
                                        fullNameQType
                                        );
            return factory;
        }

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
		protected virtual IWebSvcClientChannelFactory CreateClientFactory( IWebSvcEndpoint endpoint, 
									string qFullNameAssembly )
        {
            if( string.IsNullOrEmpty( qFullNameAssembly ) )
            {
                throw new WebSvcException( StringUtilities.FormatString( Strings.WebAssemblyNotCompiled, m_Descriptor.Name, endpoint.Name, endpoint.Address ) );
            }
            
            string fullNameQType = FullServiceName + "." + endpoint.Contract.NativeName + ", " + qFullNameAssembly;
            // Same as CreateChannelFactory, but the client factory also gets the types of the
            // assembly that lie under the service's namespace.
            var factory = new WebSvcClientFactory( new FactoryEndpoint( endpoint.Id, qFullNameAssembly ),
                                        endpoint as IClientEndpointAddress,
										endpoint.Binding as IClientBinding,
										endpoint.Behavior as IClientBehavior,
                                        fullNameQType,
                                        GetWebServiceTypes(qFullNameAssembly, FullServiceName)
                                        );
            return factory;
        }        

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
		protected IWebSvcRuntimeEndpoint CreateChannelFactoryEndpoint( IWebSvcEndpoint endpoint, 
                                                                   string qualifiedNameAssembly, 
                                                                   Func<IWebSvcClientChannelFactory, IWebSvcRuntimeEndpoint> constructorEndpoint )
        {
            // Gets or creates the shared factory for the endpoint and assembly pair, then builds a
            // new runtime endpoint on it with the supplied constructor delegate. Initialization
            // happens outside the lock, and registration of the endpoint in the factory's list
            // happens under it.
            IWebSvcClientChannelFactory channelFactory;

            // Lookup, creation and registration share one lock, so two callers cannot each create
            // a factory for the same key.
            lock( m_Factories.MainSyncRoot )
            {
                // A new FactoryEndpoint key is built for each lookup; a null result means no
                // factory is registered yet for this endpoint id and assembly.
                channelFactory = m_Factories[new FactoryEndpoint( endpoint.Id, qualifiedNameAssembly )];
                if( channelFactory == null )
                {
                    try
                    {
                        channelFactory = CreateChannelFactory( endpoint, qualifiedNameAssembly );

                        // The factory is added before Open so that the catch block can remove it;
                        // if Open fails, the factory is closed, removed and disposed, and the
                        // original exception is thrown again.
                        m_Factories.Add( channelFactory );
                        channelFactory.Open();
                    }
                    catch
                    {
                        // The factory is still null when CreateChannelFactory itself threw, and
                        // then there is nothing to close or remove.
                        if( channelFactory != null )
                        {
                            channelFactory.Close();
                            m_Factories.Remove( channelFactory );
                            channelFactory.Dispose();
                        }
                        throw;
                    }
                }
            }
            // creating Endpoint proxy
            IWebSvcRuntimeEndpoint rtEndpoint = constructorEndpoint( channelFactory );
            ( (WebSvcRuntimeEndpoint)rtEndpoint ).Initialize();
            // Registered under MainSyncRoot, as RemoveEndpoint and Dispose take it.
            lock( m_Factories.MainSyncRoot )
            {
                // If the constructor delegate or Initialize throws, no endpoint is registered, but
                // the opened factory stays in the collection and is reused by the next query.
                m_Factories.GetEndpoints( channelFactory ).Add( rtEndpoint );
            }
            return rtEndpoint;
        }

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected IWebSvcRuntimeEndpointAsyncEvents CreateClientFactoryEndpoint( IWebSvcEndpoint endpoint, 
                                                                                 string qualifiedNameAssembly,
                                                                                 IWebSvcRuntimeAsyncCallback callback,
                                                                                 ISynchronizeInvoke synchronize )
        {
            // Same as CreateChannelFactoryEndpoint, except that a client factory is created when
            // none exists and the endpoint is always a WebSvcRuntimeEndpointAsyncEvents built with
            // the given callback and synchronizer.
            IWebSvcClientChannelFactory clientFactory;

            lock( m_Factories.MainSyncRoot )
            {
                // The factory cache is keyed the same way as CreateChannelFactoryEndpoint, so for
                // a given endpoint and assembly, whichever kind of factory is created first is the
                // one reused.
                clientFactory = m_Factories[new FactoryEndpoint( endpoint.Id, qualifiedNameAssembly )];
                if( clientFactory == null )
                {
                    try
                    {
                        clientFactory = CreateClientFactory( endpoint, qualifiedNameAssembly );

                        m_Factories.Add( clientFactory );
                        clientFactory.Open();
                    }
                    catch
                    {
                        if( clientFactory != null )
                        {
                            clientFactory.Close();
                            m_Factories.Remove( clientFactory );
                            clientFactory.Dispose();
                        }
                        throw;
                    }
                }
            }
            // creating Endpoint proxy
            var rtEndpoint = new WebSvcRuntimeEndpointAsyncEvents( this, endpoint, clientFactory, callback, synchronize );
            // Initialize runs before the endpoint is added to the factory's list, so only
            // initialized endpoints are registered.
            rtEndpoint.Initialize();
            lock( m_Factories.MainSyncRoot )
            {
                m_Factories.GetEndpoints( clientFactory ).Add( rtEndpoint );
            }
            return rtEndpoint;
        }

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
		public virtual IWebSvcRuntimeEndpoint QueryEndpointByName( string name, string assemblyFullName )
		{
			// The endpoint is looked up by name in the descriptor; an unknown name throws with
			// that name in the message.
			IWebSvcEndpoint endpoint = m_Descriptor.Endpoints[ name ];

            if( endpoint == null )
            {
                throw new WebSvcException( StringUtilities.FormatString( Strings.InvalidEndpointName, name ) );
            }
            // Goes through the query by id, so both ways of querying share the same factory cache
            // and registration.
            return QueryEndpointById(endpoint.Id, assemblyFullName);
        }

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2" )]
		public virtual IWebSvcRuntimeEndpoint QueryEndpointById( Guid id, string assemblyFullName )
		{
			// An unknown id throws WebSvcException without naming the id.
			IWebSvcEndpoint _endpoint = m_Descriptor.Endpoints[ id ];
			if( _endpoint == null )
			{
				throw new WebSvcException(Strings.InvalidEndpointId );
			}

            // Each call builds a new runtime endpoint, even when the factory is reused; each
            // endpoint must later be released by RemoveEndpoint or Dispose.
            return CreateChannelFactoryEndpoint( _endpoint, GetAssemblyQualifiedName( assemblyFullName ), 
                                                 ( cliChannelFactory ) => new WebSvcRuntimeEndpoint( this, _endpoint, cliChannelFactory ) );
        }

        public virtual IWebSvcRuntimeEndpointAsync QueryAsyncEndpointByName( string name, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize )
        {
            IWebSvcEndpoint endpoint = m_Descriptor.Endpoints[ name ];

            if( endpoint == null )
            {
                throw new WebSvcException( StringUtilities.FormatString( Strings.InvalidEndpointName, name ) );
            }
            // The callback and synchronizer go unchanged to the async endpoint that the query by
            // id creates.
            return QueryAsyncEndpointById( endpoint.Id, assemblyFullName, callback, synchronize );
        }

		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2" )]
        public virtual IWebSvcRuntimeEndpointAsync QueryAsyncEndpointById( Guid id, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize )
        {
            IWebSvcEndpoint _endpoint = m_Descriptor.Endpoints[ id ];
            if ( _endpoint == null ) 
            { 
                throw new WebSvcException(Strings.InvalidEndpointId ); 
            }

            // The cast holds because the constructor delegate always builds a
            // WebSvcRuntimeEndpointAsync.
            return (IWebSvcRuntimeEndpointAsync)CreateChannelFactoryEndpoint( _endpoint, GetAssemblyQualifiedName( assemblyFullName ), 
                                                                              ( cliChannelFactory ) => 
                                                        new WebSvcRuntimeEndpointAsync( this, _endpoint, cliChannelFactory, callback, synchronize ) );
        }

        public void RemoveEndpoint(IWebSvcRuntimeEndpoint endpoint)
        {
			// A null endpoint is ignored without an error.
			if( endpoint == null) {
				return;
			}
        	// The endpoint is cast to WebSvcRuntimeEndpoint to find its factory, so another
        	// implementation throws InvalidCastException.
        	bool removed;
        	lock( m_Factories.MainSyncRoot )
        	{
        		// Only an endpoint found in its factory's list is disposed, so a second call or an
        		// unknown endpoint disposes nothing.
        		removed = m_Factories.GetEndpoints( ( (WebSvcRuntimeEndpoint)endpoint ).Factory ).Remove( endpoint );
        	}
        	if( removed )
        	{
        		// Disposal runs outside the lock, so a slow endpoint Dispose does not block other
        		// threads that query or remove endpoints.
        		DisposeEndpoint( endpoint );
        	}
        }

        private void DisposeEndpoint(IWebSvcRuntimeEndpoint endp)
        {
            // Errors are traced, not thrown, so that one failed endpoint does not stop the release
            // of the others during Dispose.
            try
            {
                ( (WebSvcRuntimeEndpoint)endp ).Dispose();
            }
            catch( Exception exp )
            {
                // The failure is wrapped in a WebSvcException that names the endpoint and keeps
                // the original exception as the inner one; event id 0 is used.
                WebServiceClientLog.Trace.TraceData( TraceEventType.Error, 0,
                                                  new WebSvcException( StringUtilities.FormatString( Strings.RtErrorOnRemoveEndpointFromFactory,
                                                                                                       endp.FullName ),
                                                                     exp ) );
            }
        }

	    public virtual void Dispose()
		{
			// A second Dispose does nothing, because the field is set to null at the end.
			if( m_Factories == null )
			{
				return;
			}
			// The lock is held for the whole release, so queries and removals on other threads
			// wait until every endpoint and factory is disposed.
			lock( m_Factories.MainSyncRoot )
			{
			    m_Factories.ForEach( f =>
			                         {
			                             IRuntimeEndpointCollection endpoints = m_Factories.GetEndpoints( f );
			                             // Endpoints are disposed before their factory, because
			                             // they were created on it.
			                             endpoints.ForEach( DisposeEndpoint );
			                             // The list is cleared after the endpoints are disposed,
			                             // so none of them stays registered to a disposed factory.
			                             endpoints.Clear();
			                             try
			                             {
			                                 // A factory that fails to dispose is traced, not
			                                 // thrown, and the loop goes on with the next factory.
			                                 f.Dispose();
			                             }
			                             catch( Exception exp )
			                             {
			                                 WebServiceClientLog.Trace.TraceData( TraceEventType.Error, 0,
			                                                      new WebSvcException( Strings.RtErrorOnRemoveFactory, exp ) );
			                             }
			                         } );
			    // Clearing after the loop empties the collection even when some factory's Dispose
			    // failed.
			    m_Factories.Clear();
			}
			// Cleared after the lock; any later call that uses m_Factories, except Dispose, throws
			// NullReferenceException.
			m_Factories = null;
		}
        #endregion

    }
}
