/*
 * Describes a WideTrack web service as a serializable ServiceDescriptor that adds little state of
 * its own. Its custom serialization writes a format version after the base data and checks that
 * version on read. Binding and behavior factories are fetched by this type from the registries
 * that AssemblyInitializer fills. GetService adds a configuration object and an error provider,
 * and GetRuntime creates a WideTrack runtime service. New instances, deserialized instances and
 * clones all pass through DoAfterCreate, and clones are also marked dirty.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Base;

using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Services;

using Ralvatix.ObjectModel.WebServiceWideTrack.Errors;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Factory;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceWideTrack
{
    [Serializable]
    [TypeConverter( typeof (ExpandablePropertiesConverter) )]
    internal sealed class WtServiceDescriptor : ServiceDescriptor, IWtWebSvcService
    {

        #region Private Variables.

        /// <summary>
        /// Written after the base data and compared by Constraints.CheckVersion with the value read
        /// back.
        /// </summary>
        private const Int32 Version = 1;
    
        #endregion
        #region Public Methods.

        public WtServiceDescriptor( IModelItemOwner owner ): this( owner, null )
        {
        }

        public WtServiceDescriptor( IModelItemOwner owner, String name ): base( owner, name )
        {
            DoAfterCreate();
        }

        /// <summary>
        /// This hook is empty, and it runs after construction, after OnDeserialization and on every
        /// clone. Per-instance setup placed here therefore covers all three paths.
        /// </summary>
        private void DoAfterCreate()
        {
        }
        #endregion

        #region Serialization

        /// <summary>
        /// The binary serialization path adds nothing beyond the base, and neither does
        /// GetObjectData, so the version number exists only in the custom format.
        /// </summary>
        internal WtServiceDescriptor( SerializationInfo info, StreamingContext context ) : base( info, context )
        {
        }

        [SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        /// <summary>
        /// Used only by Create. The base constructor reads its data first, and then the version is
        /// read.
        /// </summary>
        private WtServiceDescriptor( ICustomDeserializer deserializer ) : base( deserializer )
        {
            DeserializeImpl( deserializer );
        }

        public override void Serialize( ICustomSerializer serializer )
        {
            base.Serialize( serializer );
            // Written after the base data, so each reader must consume the base data first;
            // Deserialize and the private constructor both do.
            serializer.Write( Version );
        }

        public override void Deserialize( ICustomDeserializer deserializer )
        {
            base.Deserialize( deserializer );
            DeserializeImpl( deserializer );
        }

        private void DeserializeImpl( ICustomDeserializer deserializer )
        {
            Constraints.CheckVersion( deserializer.ReadInt32(), Version );
        }

        /// <summary>
        /// This is the delegate registered with ObjectFactory. It calls OnDeserialization with a
        /// null sender so that the base hook and DoAfterCreate run for objects built this way.
        /// </summary>
        public static Object Create( ICustomDeserializer deserializer )
        {
            WtServiceDescriptor service = new WtServiceDescriptor( deserializer );
            service.OnDeserialization( null );

            return service;
        }

        public override void OnDeserialization( Object sender )
        {
            base.OnDeserialization( sender );

            DoAfterCreate();
        }

        #endregion

        #region Protected Properties

        [Browsable( false )]
        protected override IBindingDescriptorFactory BindingFactory
        {
            get { return BaseBindingFactory.GetFactory( typeof ( WtServiceDescriptor ) ); }
        }

        [Browsable( false )]
        protected override IBehaviorDescriptorFactory BehaviorFactory
        {
            get { return BaseBehaviorFactory.GetFactory( typeof ( WtServiceDescriptor ) ); }
        }
        #endregion

        #region Public Methods
        public override Object GetService(Type serviceType)
        {
            // Each request builds a new configuration object. Any exception from its constructor
            // is swallowed and null is returned, so callers must handle null.
            if ( serviceType == typeof (IWtWebServiceConfiguration) )
            {
                try
                {
                    return new WtWebServiceConfiguration( this );
                }
                catch
                {
                    return null;
                }
            } 
            else if(serviceType == typeof (IWebSvcWin32ErrorProvider) )
            {
                // The shared WtWebSvcErrors instance is returned, not a new object.
                return WtWebSvcErrors.Instance;
            }
            return base.GetService( serviceType );
        }
        #endregion

        #region Clone

        /// <summary>
        /// Clone and FullClone both end here, so every copy gets DoAfterCreate and is flagged
        /// dirty.
        /// </summary>
        private void CloneCore( WtServiceDescriptor clonedObject )
        {
            clonedObject.DoAfterCreate();
            clonedObject.m_IsDirty = true;
        }

        public override Object Clone()
        {
            // The cast requires base.Clone to return an instance of the runtime type and throws
            // otherwise.
            WtServiceDescriptor clone = (WtServiceDescriptor)base.Clone();
            CloneCore( clone );
            return clone;
        }

        public override IWebSvcServiceDescriptor FullClone( IModelItemOwner owner )
        {
            WtServiceDescriptor clone = (WtServiceDescriptor)base.FullClone( owner );
            CloneCore( clone );
            return clone;
        }
        #endregion

        #region Runtime

        protected internal override WebSvcRuntimeService GetRuntime()
        {
            // A new runtime service is created on each call.
            return new WtWebSvcRuntimeService( this );
        }

        #endregion
    }   //class
}   //namespace
