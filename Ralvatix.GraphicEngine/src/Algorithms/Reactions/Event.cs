using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
    /// <summary>
    /// Represents Event-object.
    /// </summary>
    [Serializable]
    public class Event : ICloneable, ISerializable, ICustomSerializable
    {
        #region Constructors
        /// <summary>
        /// Creates a new instance of Event-object
        /// </summary>
        public Event()
        {
        }

        /// <summary>
        /// Create an instance using serialized parameters
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected Event(SerializationInfo info, StreamingContext context)
        {
            // Binary-formatter constructor: reads the same three keys GetObjectData writes, and a
            // missing key throws SerializationException.
            if ( info == null )
            {
                throw new ArgumentNullException( "info", Strings.ArgumentNull );
            }
            _guid = (Guid)info.GetValue( "_guid", typeof( Guid ) );
            _name = info.GetString( "_name" );
            _ownerEventName = info.GetString( "_ownerEventName" );
        }

        #endregion
        #region Clone Members
        /// <summary>
        /// Create a deep independent copy of the object.
        /// </summary>
        /// <returns>Cloned Event-object</returns>
        public virtual object Clone()
        {
            // Shallow copy: the guid is kept, so a clone has the same GUID as its source;
            // subclasses must deep-copy their own reference fields.
            var result = (Event)MemberwiseClone();
            // Independent instances MUST not have owner, which is the context of this object ( dependency ).
            result._owner = null;
            // All independent objects are in designing mode
            result._designMode = true;
            // Clean up event handlers
            result.EventRaised = null;
            return result;
        }

        #endregion
        #region ISerializable implementation

        [SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true )]
        public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if ( info == null )
            {
                throw new ArgumentNullException( "info", Strings.ArgumentNull );
            }
            // Owner, design mode and subscribers are not written, so a loaded object starts with
            // no owner, in design mode, with no handlers.
            info.AddValue( "_guid", _guid );
            info.AddValue( "_name", _name );
            info.AddValue( "_ownerEventName", _ownerEventName );
        }

        #endregion
        #region ICustomSerializable implementation

        public virtual void Serialize( ICustomSerializer serializer )
        {
            if ( serializer == null )
            {
                throw new ArgumentNullException( "serializer", Strings.ArgumentNull );
            }
            // Format version of the base block; subclasses write their own version after it.
            serializer.Write( 1 );
            serializer.WriteGuid(_guid);
            serializer.Write( _name );
            serializer.Write( _ownerEventName );
        }
        public virtual void Deserialize( ICustomDeserializer deserializer )
        {
            if ( deserializer == null )
            {
                throw new ArgumentNullException( "deserializer", Strings.ArgumentNull );
            }
            var v = deserializer.ReadInt32();
            if ( v == 1 )
            {
                _guid = deserializer.ReadGuid();
                _name = deserializer.ReadString();
                _ownerEventName = deserializer.ReadString();
                return;
            }
            // Unknown versions stop the read here, leaving the stream partway through.
            throw new NotImplementedException();
        }

        #endregion
        #region Public Events

        /// <summary>
        /// This event raised when Event-object fired 
        /// </summary>
        public event EventHandler EventRaised;
        #endregion
        #region Event Handlers

        /// <summary>
        /// Single target for the owner's event; the same method is used in Advise and UnAdvise so
        /// removal matches the delegate added.
        /// </summary>
        private void EventHandler(object sender, EventArgs e)
        {
            OnEventRaised( sender, e );
        }

        #endregion
        #region Protected handlers

        /// <summary>
        /// Handles fired Event-object
        /// </summary>
        protected virtual void OnEventRaised(object sender, EventArgs e)
        {
            if ( EventRaised != null )
            {
                EventRaised( sender, e );
            }
        }

        protected virtual void Advise()
        {
            // Owner must be set before leaving design mode, or this throws NullReferenceException.
            EventInfo[] events = _owner.GetType().GetEvents();
            foreach ( EventInfo eventInfo in events )
            {
                // An owner event whose delegate type is not EventHandler makes AddEventHandler
                // throw.
                if ( eventInfo.Name == OwnerEventName )
                {
                    eventInfo.AddEventHandler( _owner, new EventHandler( EventHandler ) );
                }
            }
        }

        protected virtual void UnAdvise()
        {
            EventInfo[] events = _owner.GetType().GetEvents();
            foreach ( EventInfo eventInfo in events )
            {
                if ( eventInfo.Name == OwnerEventName )
                {
                    eventInfo.RemoveEventHandler( _owner, new EventHandler( EventHandler ) );
                }
            }
        }

        #endregion
        #region Private members

        /// <summary>
        /// This member consists of unique guidvalue to identify Event-object
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// This member contains name of the Event-object
        /// </summary>
        private string _name = "event";

        /// <summary>
        /// This member contains designing mode state
        /// </summary>
        private bool _designMode = true;
        #endregion

        #region Properties
        /// <summary>
        /// Represents state of the Event-object (design mode or run-time mode)
        /// </summary>
        [Browsable( false )]
        public bool DesignMode
        {
            get { return _designMode; }
            set
            {
                // Repeated sets of the same value do nothing, so handlers are never added twice by
                // this setter.
                if ( _designMode == value )
                {
                    return;
                }

                // The flag is set only after subscribing or unsubscribing succeeds, so if either
                // throws the object keeps its previous mode.
                if ( !value )
                {
                    Advise();
                }
                else
                {
                    UnAdvise();
                }
                _designMode = value;
            }
        }
        /// <summary>
        /// Returns string presentation of Event-object
        /// </summary>
        /// <returns>String repesentation of Event-object</returns>
        public override string ToString()
        {
            return _name;
        }
        /// <summary>
        /// Name of the Event-object
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Returns unique global identifier of Event-object instance
        /// </summary>
        public Guid GUID
        {
            get { return _guid; }
        }

        /// <summary>
        /// Returns owner for Event-object 'connected' to this Event, or null
        /// </summary>
        public object Owner
        {
            get { return _owner; }
            set { ChangeSubscription( () => _owner = value ); }
        }
        /// <summary>
        /// Specifies a name of event for _owner
        /// </summary>
        public string OwnerEventName
        {
            get { return _ownerEventName; }
            set { ChangeSubscription( () => _ownerEventName = value ); }
        }

        #endregion
        /// <summary>
        /// At run time the handler moves with a change of the owner or its event name.
        /// </summary>
        private void ChangeSubscription( Action change )
        {
            if ( !_designMode && _owner != null )
            {
                UnAdvise();
            }
            change();
            if ( !_designMode && _owner != null )
            {
                Advise();
            }
        }
        /// <summary>
        /// Creates a default Event-object editor dialog.
        /// </summary>
        public virtual void ShowEditor()
        {
        }

        #region Privare members
        private object _owner;
        private string _ownerEventName;
        #endregion
    }
}
