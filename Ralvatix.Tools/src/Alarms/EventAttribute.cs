/*
 * Describes an event attribute by numeric ID, name and data type, with value equality over all
 * three fields and a shallow clone.
 */
using System;

namespace Ralvatix.Tools.Alarms
{
    [Serializable]
    public class EventAttribute : ICloneable
    {
        public int ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public Type DataType
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals( object obj )
        {
            if ( obj == null || GetType() != obj.GetType() )
                return false;
            return Name == ( (EventAttribute)obj ).Name && ID == ( (EventAttribute)obj ).ID && DataType == ( (EventAttribute)obj ).DataType;
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares, so equal instances hash alike;
            // a null Name or DataType throws here.
            return Name.GetHashCode() ^ ID.GetHashCode() ^ DataType.GetHashCode();
        }

        #region ICloneable Members

        public virtual object Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the same Type
            // reference.
            return MemberwiseClone();
        }

        #endregion ICloneable Members
    }
}
