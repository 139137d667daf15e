/*
 * Holds one key combination as three modifier flags plus a key code, with conversion to and from
 * display text, value equality, cloning and versioned custom serialization. ToString writes the
 * modifiers in the fixed order Alt, Ctrl, Shift and then the key name, which is the form the
 * string constructor parses back. Serialize writes a version number ahead of the fields.
 * Deserialize reads that number first and then reads the fields in the same order, so the two
 * methods must change together.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Global hot keys.
    /// </summary>
    [Serializable]
    public class HotKeys : ICloneable, ICustomSerializable
    {
        private bool _alt;
        private bool _control;
        private bool _shift;
        private Keys _keyCode;
        
        public HotKeys()
        {
        }

        /// <summary>
        /// Each modifier is found by a substring search anywhere in the text, and the key is parsed
        /// from the text after the last space, so "Alt + Ctrl + F5" gives Alt, Control and F5. A
        /// string with no key, such as "Ctrl + ", leaves an empty last token, and Enum.Parse throws
        /// on it.
        /// </summary>
        public HotKeys(string hotKeys)
        {   
            if (hotKeys == null)
            {
                throw new ArgumentNullException();
            }

            // Alt
            if (hotKeys.IndexOf("Alt") > -1)
            {
                _alt = true;
            }

            // Control
            if (hotKeys.IndexOf("Ctrl") > -1)
            {
                _control = true;
            }

            // Shift
            if (hotKeys.IndexOf("Shift") > -1)
            {
                _shift = true;
            }

            // KeyCode
            _keyCode = (Keys)Enum.Parse(typeof(Keys), hotKeys.Substring(hotKeys.LastIndexOf(" ") + 1));
        }

        public HotKeys(bool alt, bool control, bool shift, Keys keyCode)
        {
            _alt = alt;
            _control = control;
            _shift = shift;
            _keyCode = keyCode;
        }
        
        /// <summary>
        /// Each set modifier adds its name followed by " + ", so Ctrl with Shift and A gives "Ctrl
        /// + Shift + A", and a combination with no key ends in " + ".
        /// </summary>
        public override string ToString()
        {
            string hotKeys = "";

            if (_alt)
            {
                hotKeys += "Alt + ";
            }

            if (_control)
            {
                hotKeys += "Ctrl + ";
            }

            if (_shift)
            {
                hotKeys += "Shift + ";
            }

            if (_keyCode != Keys.None)
            {
                hotKeys += _keyCode.ToString();
            }

            return hotKeys;
        }

        /// <summary>
        /// Neutralize hot keys.
        /// </summary>
        public void Clear()
        {
            _alt = false;
            _control = false;
            _shift = false;
            _keyCode = Keys.None;
        }

        /// <summary>
        /// Requires exactly the same runtime type, so an instance of a derived class never equals a
        /// plain HotKeys.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType())) 
            {
                return false;
            }
            else
            {
                HotKeys tmp = (HotKeys)obj;

                return (_alt == tmp._alt) 
                    && (_control == tmp._control) 
                    && (_shift == tmp._shift) 
                    && (_keyCode == tmp._keyCode);
            }
        }

        /// <summary>
        /// Bool hashes are 1 or 0, so Alt+A and Ctrl+A share a hash; Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return _keyCode.GetHashCode()
                ^ _alt.GetHashCode()
                ^ _control.GetHashCode()
                ^ _shift.GetHashCode();
        }

        /// <summary>
        /// Represents key modifier - Alt.
        /// </summary>
        public bool Alt
        {
            get { return _alt; }
            set { _alt = value; }
        }

        /// <summary>
        /// Represents key modifier - Control (Ctrl).
        /// </summary>
        public bool Control
        {
            get { return _control; }
            set { _control = value; }
        }

        /// <summary>
        /// Represents key modifier - Shift.
        /// </summary>
        public bool Shift
        {
            get { return _shift; }
            set { _shift = value; }
        }

        /// <summary>
        /// Key code represents keyboard button.
        /// </summary>
        public Keys KeyCode
        {
            get { return _keyCode; }
            set { _keyCode = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// All four fields are value types, so the copy shares no state with the original.
        /// </summary>
        public object Clone()
        {
            return new HotKeys(_alt, _control, _shift, _keyCode);
        }
        #endregion
        #region ICustomSerializable Members

        public void Serialize(ICustomSerializer serializer)
        {
            // Version.
            serializer.Write(1);
            serializer.Write(_alt);
            serializer.Write(_control);
            serializer.Write(_shift);
            serializer.Write((int)_keyCode);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Version
            int version = deserializer.ReadInt32();

            // Only version 1 is known; any other number read from the stream throws
            // NotImplementedException.
            switch (version)
            {
                case 1:
                    _alt        = deserializer.ReadBoolean();
                    _control    = deserializer.ReadBoolean();
                    _shift      = deserializer.ReadBoolean();
                    _keyCode    = (Keys)deserializer.ReadInt32();
                    break;
                
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion
    }
}
