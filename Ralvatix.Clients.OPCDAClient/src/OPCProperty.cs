/*
 * Value type for one item property: numeric ID, item ID, description and type ID. Equality
 * compares all four fields, strings via string.Equals. The hash XORs the field hashes, with null
 * strings contributing 0, so equal values hash alike.
 */
using System;

namespace Ralvatix.Clients.OPCDAClient
{
    public struct OPCProperty : IEquatable<OPCProperty>
    {
        public int Id;
        public string ItemId;
        public string Description;
        public int TypeId;

        public override bool Equals(object obj)
        {
            // Only a boxed OPCProperty can compare equal; any other object, or null, gives false.
            return obj is OPCProperty && Equals((OPCProperty)obj);
        }

        public override int GetHashCode()
        {
            return
                Id.GetHashCode() ^
                (ItemId != null ? ItemId.GetHashCode() : 0) ^
                (Description != null ? Description.GetHashCode() : 0) ^
                TypeId.GetHashCode();
        }

        /// <summary>
        /// Two null strings count as equal, so default instances compare equal.
        /// </summary>
        public static bool operator ==(OPCProperty left, OPCProperty right)
        {
            return
                left.Id == right.Id &&
                string.Equals(left.ItemId, right.ItemId) &&
                string.Equals(left.Description, right.Description) &&
                left.TypeId == right.TypeId;
        }

        public static bool operator !=(OPCProperty left, OPCProperty right)
        {
            return !(left == right);
        }

        public bool Equals(OPCProperty other)
        {
            return this == other;
        }
    }
}
