using System;
using System.Drawing;

using Ralvatix.Tools.PropertyGridCustomize;

using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Serializable so that event types can travel with the objects that hold them; the colours and
    /// name are the whole state.
    /// </summary>
    [Serializable]
    public class EventType : ICloneable
    {
        #region Fields
        private string m_name;
        private Color m_textColor;
        private Color m_backColor;
        #endregion

        #region Constructors
        /// <summary>
        /// Both shared instances are built once per AppDomain, so their names come from the UI
        /// culture active on first use of the type.
        /// </summary>
        static EventType()
        {
            // The system type draws white text on black, the reverse of the default type, so
            // system entries stand out in event lists.
            SystemEventType = new EventType(Strings.SystemEventType, Color.White, Color.Black);
            DefaultEventType = new EventType(Strings.DefaultEventTypeName, Color.Black, Color.White);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventType"/> class.
        /// </summary>
        /// <param name="name">The type name.</param>
        /// <param name="textColor">The text color.</param>
        /// <param name="backColor">The back color.</param>
        public EventType(
            string name,
            Color textColor,
            Color backColor
            )
        {
            // No validation here: a null name or Color.Empty is stored as given, which is exactly
            // what the parameterless constructor does.
            m_name = name;
            m_textColor = textColor;
            m_backColor = backColor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventType"/> class.
        /// </summary>
        public EventType()
            : this(string.Empty, Color.Empty, Color.Empty)
        {
        }
        #endregion

        #region Public static properties
        /// <summary>
        /// Shared instances; a caller that changes them through the internal setters changes them
        /// for every user, so clone before editing.
        /// </summary>
        public static EventType SystemEventType
        {
            get;
            private set;
        }

        public static EventType DefaultEventType
        {
            get;
            private set;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <value>The name.</value>
        [LCategory("General")]
        [SortIndex(0)]
        [LDisplayName("Property_TypeName")]
        public string Name
        {
            get { return m_name; }
            // Setters are internal so that only this assembly can rename or recolour a type once
            // it exists.
            internal set { m_name = value; }
        }

        /// <summary>
        /// Gets the text color.
        /// </summary>
        /// <value>The color of the text.</value>
        [LCategory("General")]
        [SortIndex(1)]
        [LDisplayName("Property_TypeTextColor")]
        public Color TextColor
        {
            get { return m_textColor; }
            internal set { m_textColor = value; }
        }

        /// <summary>
        /// Gets the color of the back.
        /// </summary>
        /// <value>The color of the back.</value>
        [LCategory("General")]
        [SortIndex(2)]
        [LDisplayName("Property_TypeBackColor")]
        public Color BackColor
        {
            get { return m_backColor; }
            internal set { m_backColor = value; }
        }
        #endregion

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return m_name;
        }

        #region ICloneable Members

        /// <summary>
        /// A shallow copy is enough because string and Color never change in place, so the clone
        /// shares nothing mutable.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

    }
}
