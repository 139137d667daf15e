/*
 * Raises the Event when the owner delivers a key press whose Alt, Control and Shift flags and key
 * code equal Hotkeys. Advise and UnAdvise replace the base subscription: they attach
 * KeyEventHandler as a KeyEventHandler delegate to the owner event named OwnerEventName, and that
 * handler calls the base raise on a match. Hotkeys is created on first read, so the handler,
 * Clone, Name and the serializers never see null. Both formats store it after the base fields.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
    /// <summary>
    /// Represents Event, which fires, when given HotKeys were pressed.
    /// </summary>
    [Serializable]
    public class EventKeyInput : Event
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of EventKeyInput-object
        /// </summary>
        public EventKeyInput()
        {
        }

        /// <summary>
        /// Create an instance using serialized parameters
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected EventKeyInput(SerializationInfo info, StreamingContext context ) : base( info, context )
        {
            if ( info == null )
            {
                throw new ArgumentNullException( "info", Strings.ArgumentNull );
            }
            // Reads the HotKeys entry that GetObjectData writes through the Hotkeys property.
            Hotkeys = (HotKeys)info.GetValue( "HotKeys", typeof( HotKeys ) );
        }
        #endregion

        #region ISerializable implemenation

        [SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if ( info == null )
            {
                throw new ArgumentNullException( "info", Strings.ArgumentNull );
            }
            base.GetObjectData( info, context );
            info.AddValue( "HotKeys", Hotkeys );
        }

        #endregion
        #region ICustomSerializable implementation

        public override void Serialize( ICustomSerializer serializer )
        {
            if ( serializer == null )
            {
                throw new ArgumentNullException( "serializer", Strings.ArgumentNull );
            }
            base.Serialize( serializer );
            // Layout is the base block, then version 1, then the hotkey object; Deserialize reads
            // the same order and throws NotImplementedException for any other version.
            serializer.Write( 1 );
            serializer.WriteObject(Hotkeys);
        }
        public override void Deserialize( ICustomDeserializer deserializer )
        {
            if ( deserializer == null )
            {
                throw new ArgumentNullException( "deserializer", Strings.ArgumentNull );
            }
            base.Deserialize( deserializer );
            int v = deserializer.ReadInt32();
            if ( v == 1 )
            {
                // The existing instance from the Hotkeys getter is handed to ReadObject and no new
                // object is assigned.
                deserializer.ReadObject(Hotkeys);
                return;
            }
            throw new NotImplementedException();
        }

        #endregion
        
        public override object Clone()
        {
            // The base copy shares the HotKeys reference with this object, so cloning Hotkeys
            // keeps edits to the copy from reaching the original.
            var result = base.Clone() as EventKeyInput;
            result.Hotkeys = (HotKeys)Hotkeys.Clone();
            return result;
        }

        #region Private data
        private HotKeys _hotKeys;
        #endregion
        #region Public methods

        public void KeyEventHandler(object sender,KeyEventArgs e)
        {
            if ( e == null )
            {
                throw new ArgumentNullException( "e", Strings.ArgumentNull );
            }
            // For Ctrl+S the comparison is against HotKeys(false, true, false, Keys.S); on a match
            // the raise passes the original sender and KeyEventArgs through.
            var keys = new HotKeys( e.Alt, e.Control, e.Shift, e.KeyCode );
            if ( Hotkeys.Equals( keys ) )
            {
                // Make event
                OnEventRaised( sender, e );
            }
        }

        /// <summary>
        /// Returns string presentation for EventKeyInput object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets name of the Event-object. Overriden base member.
        /// </summary>

        public override string Name
        {
            // Reads append a space and the hotkey text to the stored name, so a stored "event"
            // reads as "event " plus the Hotkeys string; the setter stores only the given text.
            get { return base.Name + " " + Hotkeys; }
            set { base.Name = value; }
        }

        public override void ShowEditor()
        {
            // On OK the property is replaced with the dialog's object; Cancel leaves it unchanged,
            // and the base editor is not called.
            using ( EventKeyInputEditor dlg = new EventKeyInputEditor( Hotkeys ) )
            {
                if ( dlg.ShowDialog() == DialogResult.OK )
                {
                    Hotkeys = dlg.Hotkeys;
                }
            }
        }

        /// <summary>
        /// The base Advise is not called; the matched event's delegate type must accept
        /// KeyEventHandler, or AddEventHandler throws.
        /// </summary>
        protected override void Advise()
        {
            EventInfo[] events = Owner.GetType().GetEvents();
            foreach ( EventInfo eventInfo in events )
            {
                if ( eventInfo.Name == OwnerEventName )
                {
                    eventInfo.AddEventHandler( Owner, new KeyEventHandler( KeyEventHandler ) );
                }
            }
        }

        protected override void UnAdvise()
        {
            EventInfo[] events = Owner.GetType().GetEvents();
            foreach ( EventInfo eventInfo in events )
            {
                if ( eventInfo.Name == OwnerEventName )
                {
                    eventInfo.RemoveEventHandler( Owner, new KeyEventHandler( KeyEventHandler ) );
                }
            }
        }

        #endregion
        #region Public properties
        /// <summary>
        /// Property corresponds hot-keys which fires this Event.
        /// </summary>
        public HotKeys Hotkeys
        {
            // Assigning null is allowed; the next read then creates a new default HotKeys.
            get { return _hotKeys ?? (_hotKeys = new HotKeys()) ; }
            set { _hotKeys = value; }
        }
        #endregion

    }
}
