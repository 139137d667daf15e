using System;
using System.IO;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Holds one raised user event plus a copy of its dictionary entry, and carries its own binary
    /// layout for streaming.
    /// </summary>
    [Serializable]
    public class UserEvent : ICloneable
    {
        #region Fields
        private int m_number;
        private int m_systemNumber;
        private DateTime m_timeStamp;
        private string m_sender;
        private DictionaryEvent m_dictionaryEvent;
        #endregion

        #region ICloneable Members

        /// <summary>
        /// The dictionary event is cloned separately so that edits to the copy never reach the
        /// original's entry; this throws if that entry is null.
        /// </summary>
        public object Clone()
        {
            UserEvent newUserEvent = (UserEvent)MemberwiseClone();
            newUserEvent.m_dictionaryEvent = (DictionaryEvent)m_dictionaryEvent.Clone();
            return newUserEvent;
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UserEvent"/> class.
        /// </summary>
        public UserEvent()
            : this(0, 0, DateTime.UtcNow, string.Empty, string.Empty, string.Empty, new DictionaryEvent())
        { }

        #region Private Fields

        /// <summary>
        /// Initialisers run before the constructor body, which then overwrites both fields, so
        /// these defaults matter only for paths that skip the constructors.
        /// </summary>
        private string m_tagName = string.Empty;
        private string m_attributeName = string.Empty;

        #endregion // Private Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="UserEvent"/> class.
        /// </summary>
        /// <param name="systemNumber">The system number.</param>
        /// <param name="number">The user number.</param>
        /// <param name="timeStamp">The time stamp.</param>
        /// <param name="sender">The name of the event creator.</param>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="dictEvent">The dictionary event.</param>
        public UserEvent(int systemNumber, int number, DateTime timeStamp, string sender,
            string tagName, string attributeName, DictionaryEvent dictEvent)
        {
            // The argument order is systemNumber then number, while the binary layout writes
            // number first; keep the two apart when editing.
            m_systemNumber = systemNumber;
            m_number = number;
            m_timeStamp = timeStamp;
            m_sender = sender;

            // Null is accepted here; the getters below turn it into an empty string before it is
            // read or written.
            m_tagName = tagName;
            m_attributeName = attributeName;

            m_dictionaryEvent = dictEvent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserEvent"/> class.
        /// </summary>
        /// <param name="systemNumber">System number.</param>
        /// <param name="number">User number.</param>
        /// <param name="timeStamp">Time stamp.</param>
        /// <param name="sender">The name of the event creator.</param>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="message">Message.</param>
        /// <param name="type">Dictionary entry unique ID.</param>
        /// <param name="severity">Dictionary entry severity.</param>
        public UserEvent(int systemNumber, int number, DateTime timeStamp, string sender,
            string tagName, string attributeName, string message, int type, int severity)
            : this(systemNumber, number, timeStamp, sender, tagName, attributeName, new DictionaryEvent(message, type, severity, 0))
        { }

        #region Properties

        /// <summary>
        /// Gets or sets the System number.
        /// </summary>
        /// <value>The System number.</value>
        public int SystemNumber
        {
            get { return m_systemNumber; }
            set { m_systemNumber = value; }
        }

        /// <summary>
        /// Gets or sets the user number.
        /// </summary>
        /// <value>The user number.</value>
        public int Number
        {
            get { return m_number; }
            set { m_number = value; }
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        /// <summary>
        /// Gets or sets the name of the event sender.
        /// </summary>
        /// <value>The sender.</value>
        public string Sender
        {
            get { return m_sender; }
            set { m_sender = value; }
        }

        /// <summary>
        /// Gets or sets the name of the tag.
        /// </summary>
        /// <value>The name of the tag.</value>
        public string TagName
        {
            get
            {
                // Turns null into empty on read, because BinaryWriter.Write(string) throws on
                // null, and WriteBinary uses these getters.
                if (string.IsNullOrEmpty(this.m_tagName))
                    this.m_tagName = string.Empty;
                return this.m_tagName;
            }
            set { this.m_tagName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the attribute.
        /// </summary>
        /// <value>The name of the attribute.</value>
        public string AttributeName
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_attributeName))
                    this.m_attributeName = string.Empty;
                return this.m_attributeName;
            }
            set { this.m_attributeName = value; }
        }

        /// <summary>
        /// Gets the dictionary event.
        /// </summary>
        /// <value>The dictionary event.</value>
        public DictionaryEvent DictionaryEvent
        {
            get { return m_dictionaryEvent; }
        }

        #endregion

        #region Serializing/Restoring from Binary format

        /// <summary>
        /// Writes the binary.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="writer"/> is null.</exception>
        public void WriteBinary(BinaryWriter writer)
        {
            // The field order below is the wire format and must match RestoreFromBinary exactly;
            // adding, removing or reordering a field breaks every stream written before.
            Constraints.CheckNotNull(writer, "writer");

            writer.Write(m_number);
            writer.Write(m_systemNumber);
            // ToBinary keeps the DateTime Kind, so a UTC stamp comes back as UTC instead of being
            // shifted as local time.
            writer.Write(m_timeStamp.ToBinary());
            // Sender goes through the raw field, not a null-guarded getter, so a null sender
            // throws here.
            writer.Write(m_sender);
            writer.Write(TagName);
            writer.Write(AttributeName);
            // The nested entry must come last, because RestoreFromBinary reads it after the three
            // strings.
            m_dictionaryEvent.WriteBinary(writer);
        }

        /// <summary>
        /// Restores from binary.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>User event from provided binary reader.</returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="reader"/> is null.</exception>
        public static UserEvent RestoreFromBinary(BinaryReader reader)
        {
            Constraints.CheckNotNull(reader, "reader");

            // Reads mirror WriteBinary: two Int32s, one Int64, three length-prefixed strings, then
            // the dictionary entry. A truncated stream ends in EndOfStreamException.
            int number = reader.ReadInt32();
            int systemNumber = reader.ReadInt32();
            DateTime timeStamp = DateTime.FromBinary(reader.ReadInt64());
            string sender = reader.ReadString();
            string tagName = reader.ReadString();
            string attributeName = reader.ReadString();
            DictionaryEvent dictEvent = DictionaryEvent.RestoreFromBinary(reader);
            // The constructor takes systemNumber first, so the values read in number-first order
            // are passed here in a different order.
            return new UserEvent(systemNumber, number, timeStamp, sender, tagName, attributeName, dictEvent);
        }

        #endregion
    }
}
