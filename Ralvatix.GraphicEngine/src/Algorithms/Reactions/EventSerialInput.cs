/*
 * Raises the Event once a set sequence of key presses, held in HotKeyses, arrives in order on the
 * owner's event named KeyDownEventName. KeyDownHandler compares each press with the entry at the
 * _nextKeyIndex cursor. It advances the cursor on a match, raises and rewinds when the sequence
 * completes, and rewinds on a mismatch. Advise and UnAdvise subscribe by KeyDownEventName instead
 * of the base OwnerEventName. The collection and both names are stored by both formats, while the
 * cursor starts at zero.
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
    [Serializable]
    public class EventSerialInput : Event
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of EventSerialInput-object
        /// </summary>
        public EventSerialInput()
        {
        }

        /// <summary>
        /// Create an instance using serialized parameters
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected EventSerialInput(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }
            _hotKeyses = (HotKeysCollection) info.GetValue("_hotKeyses", typeof (HotKeysCollection));
            _keyDownEventName = info.GetString("_keyDownEventName");
            _keyUpEventName = info.GetString("_keyUpEventName");
        }

        #endregion

        #region ISerializable members
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }
            base.GetObjectData(info, context);
            // The raw field is written, so it is null when HotKeyses was never read; after
            // deserialization the getter then creates an empty collection.
            info.AddValue("_hotKeyses", _hotKeyses);
            info.AddValue("_keyDownEventName", _keyDownEventName);
            info.AddValue("_keyUpEventName", _keyUpEventName);
        }
        #endregion

        #region ICustomSerializable members

        public override void Serialize(ICustomSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer", Strings.ArgumentNull);
            }
            base.Serialize(serializer);
            serializer.Write(1);
            // Written through the getter, so an empty collection is stored instead of null; layout
            // is base block, version 1, collection, KeyDown name, KeyUp name.
            serializer.WriteCollection(HotKeyses);
            serializer.Write(_keyDownEventName);
            serializer.Write(_keyUpEventName);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            if (deserializer == null)
            {
                throw new ArgumentNullException("deserializer", Strings.ArgumentNull);
            }
            base.Deserialize(deserializer);
            int v = deserializer.ReadInt32();
            if (v == 1)
            {
                // Entries are read into the collection returned by HotKeyses rather than a new
                // one; any version other than 1 throws NotImplementedException.
                deserializer.ReadCollection(HotKeyses, false);
                _keyDownEventName = deserializer.ReadString();
                _keyUpEventName = deserializer.ReadString();
                return;
            }
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Clone method.
        /// </summary>
        /// <returns>Event copy.</returns>
        public override object Clone()
        {
            // The base copy shares the collection, so it gets its own clone; the cursor is copied
            // as is.
            var result = (EventSerialInput) base.Clone();
            result._hotKeyses = (HotKeysCollection) HotKeyses.Clone();
            return result;
        }

        /// <summary>
        /// For the sequence [Ctrl+K, Ctrl+C], Ctrl+K moves the cursor to 1 and Ctrl+C to 2, which
        /// equals the count, so the event is raised and the cursor returns to 0. Two presses of
        /// Ctrl+K rewind to 1.
        /// </summary>
        public void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e", Strings.ArgumentNull);
            }
            var keys = new HotKeys(e.Alt, e.Control, e.Shift, e.KeyCode);
            HotKeysCollection hkc = HotKeyses;
            // With an empty sequence the index is always at or past the count, so the event never
            // fires. A cursor left past the end of a shortened sequence starts over at this key.
            if (_nextKeyIndex >= hkc.Count)
            {
                _nextKeyIndex = 0;
                if (hkc.Count == 0)
                    return;
            }
            // On a mismatch only the first entry is checked again, so the cursor becomes 1 or 0.
            if (hkc[_nextKeyIndex].Equals(keys))
            {
                // Make event
                _nextKeyIndex++;
                if (hkc.Count == _nextKeyIndex)
                {
                    // The cursor is cleared only after the raise, so if a handler throws it stays
                    // at the count and the next press starts over through the check above.
                    OnEventRaised(sender, e);
                    _nextKeyIndex = 0;
                }
            }
            else
            {
                // Reset
                _nextKeyIndex = hkc[0].Equals(keys) ? 1 : 0;
            }
        }

        public override void ShowEditor()
        {
            using (EventSerialInputEditor dlg = new EventSerialInputEditor(HotKeyses))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Replaced in place, so the object returned by HotKeyses stays the same; the
                    // cursor is not reset and may point past the new end until the next key.
                    HotKeyses.Clear();
                    foreach (HotKeys keys in dlg.HotKeyses)
                    {
                        HotKeyses.Add(keys);
                    }
                }
            }
        }

        /// <summary>
        /// The base Advise is not called; KeyDownHandler is attached to the owner's public event
        /// named KeyDownEventName, whose delegate type must accept KeyEventHandler or
        /// AddEventHandler throws.
        /// </summary>
        protected override void Advise()
        {
            EventInfo[] events = Owner.GetType().GetEvents();
            foreach (EventInfo eventInfo in events)
            {
                if (eventInfo.Name == KeyDownEventName)
                {
                    eventInfo.AddEventHandler(Owner, new KeyEventHandler(KeyDownHandler));
                }
            }
        }

        /// <summary>
        /// Looks up KeyDownEventName as it is now; its setter does not resubscribe, unlike Owner
        /// and OwnerEventName in the base.
        /// </summary>
        protected override void UnAdvise()
        {
            EventInfo[] events = Owner.GetType().GetEvents();
            foreach (EventInfo eventInfo in events)
            {
                if (eventInfo.Name == KeyDownEventName)
                {
                    eventInfo.RemoveEventHandler(Owner, new KeyEventHandler(KeyDownHandler));
                }
            }
        }

        #region Private data

        /// <summary>
        /// Index of the next expected entry; neither the binary nor the custom format stores it.
        /// </summary>
        [NonSerialized] private int _nextKeyIndex;
        private HotKeysCollection _hotKeyses;
        private string _keyDownEventName;
        private string _keyUpEventName;

        #endregion

        #region Properties

        /// <summary>
        /// HotKeyses property. Holds hot keys to fire.
        /// </summary>
        public HotKeysCollection HotKeyses
        {
            // Created on first read and never null to callers; with no setter, only Clone replaces
            // the field, on the copy.
            get { return _hotKeyses ?? (_hotKeyses = new HotKeysCollection()); }
        }

        /// <summary>
        /// Property contains name of event which is handling KeyDown event
        /// </summary>
        public string KeyDownEventName
        {
            get { return _keyDownEventName; }
            set { _keyDownEventName = value; }
        }

        /// <summary>
        /// Property contains name of event which is handling KeyUp event
        /// </summary>
        public string KeyUpEventName
        {
            get { return _keyUpEventName; }
            set { _keyUpEventName = value; }
        }

        #endregion
    }
}
