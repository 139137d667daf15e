using System;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
    /// <summary>
    /// Describes an event category.
    /// </summary>
    [Serializable]
    public class EventCategory : ICloneable
    {
        public int ID { get;  set; }
        public string Name { get;  set; }
        
        public override string ToString()
        {
            // Lets lists show the category name. Returns null while Name is unset.
            return Name;
        }

        /// <summary>
        /// Makes a copy of the object.
        /// </summary>
        /// <returns>A new object with same set of properties.</returns>
        public virtual object Clone()
        {
            // ID is an int and Name an immutable string, so this shallow copy is independent.
            return this.MemberwiseClone();
        }
    }

}
