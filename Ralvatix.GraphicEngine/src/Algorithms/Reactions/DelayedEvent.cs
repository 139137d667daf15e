/*
 * Postpones the raise of an owner event by EventDelaySeconds. The base class subscribes to the
 * owner's event at run time and routes each firing into OnEventRaised, which this class overrides
 * to start a Windows Forms timer. The timer's Tick then delivers the stored sender and arguments
 * through the base raise. An optional second owner event, named by OwnerResetDelayEventName,
 * cancels a pending raise. The timer, sender and arguments are shared by OnEventRaised, the tick
 * and reset handlers, and UnAdvise, which disposes the timer.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
    /// <summary>
    /// Represents event with a predefined delay 
    /// </summary>
    [Serializable]
    public sealed class DelayedEvent : Event
    {
        public DelayedEvent()
        {
        }

        private DelayedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            EventDelaySeconds = info.GetDouble("EventDelaySeconds");
            OwnerResetDelayEventName = info.GetString("OwnerResetDelayEventName");
        }

        #region Constants

        /// <summary>
        /// Specifies the minimum event delay seconds.
        /// </summary>
        public const double MIN_DELAY_SECONDS = 1.0;
        /// <summary>
        /// Specifies the maximum event delay seconds.
        /// </summary>
        public const double MAX_DELAY_SECONDS = 60.0;

        #endregion

        #region Privare members
        /// <summary>
        /// Created on the first delayed raise and then reused by later raises; UnAdvise stops it,
        /// disposes it and sets it back to null.
        /// </summary>
        private Timer _delayTimer;
        /// <summary>
        /// Sender and arguments of the raise waiting for the timer; each new raise overwrites them,
        /// so a tick delivers only the latest pair.
        /// </summary>
        private object _sender;
        private EventArgs _eventArgs;
        #endregion

        #region ISerializable implementation

        [SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
            info.AddValue( "EventDelaySeconds", EventDelaySeconds );
            info.AddValue( "OwnerResetDelayEventName", OwnerResetDelayEventName );
        }

        #endregion

        #region ICustomSerializable implementation

        public override void Serialize( ICustomSerializer serializer )
        {
            base.Serialize( serializer );
            // Layout is the base block, then version 1, then delay, reset event name and help
            // topic id; Deserialize must read in exactly this order.
            serializer.Write( 1 );
            serializer.Write( EventDelaySeconds );
            serializer.Write( OwnerResetDelayEventName );
            serializer.Write(HelpTopicId);
        }

        public override void Deserialize( ICustomDeserializer deserializer )
        {
            base.Deserialize( deserializer );
            // Any version other than 1 throws NotImplementedException after the base fields have
            // already been read.
            var v = deserializer.ReadInt32();
            if ( v == 1 )
            {
                EventDelaySeconds = deserializer.ReadDouble();
                OwnerResetDelayEventName = deserializer.ReadString();
                HelpTopicId = deserializer.ReadString();
                return;
            }
            throw new NotImplementedException();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets delay seconds value of the Event-object
        /// </summary>
        public double EventDelaySeconds { get; set; }

        /// <summary>
        /// Specifies the owner event name that will reset delay if fired before the delay timer expires (zero for none)
        /// </summary>
        public string OwnerResetDelayEventName { get; set; }

        /// <summary>
        /// Gets or sets help topic id for this DelayedEvent
        /// </summary>
        public string HelpTopicId { get; set; }

        #endregion

        /// <summary>
        /// Shows editor for this DelayedEvent
        /// </summary>
        public override void ShowEditor()
        {
            base.ShowEditor();
            // The dialog is bounded to MIN_DELAY_SECONDS and MAX_DELAY_SECONDS (1 to 60) and
            // starts from the current delay; only the delay is copied back, and only on OK.
            using ( DelayedEventEditor editor = new DelayedEventEditor()
                                                 {
                                                     MinimumEventDelaySeconds = MIN_DELAY_SECONDS, 
                                                     MaximumEventDelaySeconds = MAX_DELAY_SECONDS, 
                                                     EventDelaySeconds = EventDelaySeconds, 
                                                 } )
            {
                editor.InitializeHelp(HelpTopicId);
                if ( editor.ShowDialog() == DialogResult.OK )
                {
                    EventDelaySeconds = editor.EventDelaySeconds;
                }
            }
        }

        protected override void Advise()
        {
            base.Advise();
            if ( string.IsNullOrEmpty( OwnerResetDelayEventName ) )
            {
                return;
            }
            if ( Owner == null )
            {
                throw new InvalidOperationException( Strings.EventOwnerNotSet );
            }
            // Takes the first public event of the owner's runtime type with exactly this name; a
            // missing event throws after the base subscription is already in place.
            var eventInfo = Owner.GetType().GetEvents().FirstOrDefault( evi => evi.Name == OwnerResetDelayEventName );
            if ( eventInfo == null )
            {
                throw new InvalidOperationException( string.Format( Strings.OwnerDontContainEvent,
                                                                    OwnerResetDelayEventName ) );
            }
            eventInfo.AddEventHandler( Owner, new EventHandler( ResetEventHandler ) );
        }

        protected override void UnAdvise()
        {
            base.UnAdvise();
            // Stopping and disposing the timer drops any raise still pending, so nothing fires
            // after leaving run time.
            if ( _delayTimer != null )
            {
                _delayTimer.Stop();
                _delayTimer.Dispose();
                _delayTimer = null;
            }
            _sender = _eventArgs = null;
            if ( string.IsNullOrEmpty( OwnerResetDelayEventName ) )
            {
                return;
            }
            if ( Owner == null )
            {
                throw new InvalidOperationException( Strings.EventOwnerNotSet );
            }
            var eventInfo = Owner.GetType().GetEvents().FirstOrDefault( evi => evi.Name == OwnerResetDelayEventName );
            if ( eventInfo == null )
            {
                throw new InvalidOperationException( string.Format( Strings.OwnerDontContainEvent,
                                                                    OwnerResetDelayEventName ) );
            }
            // A new delegate over the same method and instance equals the one added in Advise,
            // which lets the removal find it.
            eventInfo.RemoveEventHandler( Owner, new EventHandler( ResetEventHandler ) );
        }

        protected override void OnEventRaised(object sender, EventArgs e)
        {
            // Seconds become whole milliseconds by truncation: 2.5 gives 2500, while 0.0004 gives
            // 0 and makes the raise immediate through the base call below.
            int interval = (int)(EventDelaySeconds * 1000);
            if ( interval > 0 )
            {
                _sender = sender;
                _eventArgs = e;
                if ( _delayTimer == null )
                {
                    _delayTimer = new Timer();
                    _delayTimer.Tick+=DelayTimerOnTick;
                }
                _delayTimer.Interval = interval;
                _delayTimer.Start();
                return;
            }
            base.OnEventRaised( sender, e );
        }

        private void DelayTimerOnTick(object sender, EventArgs eventArgs)
        {
            _delayTimer.Stop();
            // Goes to the base raise directly, since calling the override would start the timer
            // again.
            base.OnEventRaised( _sender, _eventArgs );
            _sender = _eventArgs = null;
        }

        private void ResetEventHandler(object sender, EventArgs e)
        {
            // With no timer there is nothing pending; otherwise stopping it and clearing the
            // stored pair cancels the waiting raise and keeps the timer for reuse.
            if ( _delayTimer == null )
            {
                return;
            }
            _delayTimer.Stop();
            _sender = _eventArgs = null;
        }
    }
}
