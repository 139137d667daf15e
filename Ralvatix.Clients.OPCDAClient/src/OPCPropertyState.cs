/*
 * Pairs a property value with the error code the server returned for it, and compares two such
 * pairs by value.
 */
using System;

namespace Ralvatix.Clients.OPCDAClient
{
    public struct OPCPropertyState : IEquatable<OPCPropertyState>
    {
        public int ErrorCode;
        /// <summary>
        /// Compared with object.Equals, so boxed numbers match only when type and value both match:
        /// an int 1 and a long 1 differ.
        /// </summary>
        public object Value;

        public override bool Equals(object obj)
        {
            return obj is OPCPropertyState && Equals((OPCPropertyState)obj);
        }

        public override int GetHashCode()
        {
            // A null Value contributes 0, so two states with equal codes and null values hash
            // alike.
            return ErrorCode.GetHashCode() ^ (Value != null ? Value.GetHashCode() : 0);
        }

        public static bool operator ==(OPCPropertyState left, OPCPropertyState right)
        {
            return left.ErrorCode == right.ErrorCode && object.Equals(left.Value, right.Value);
        }

        public static bool operator !=(OPCPropertyState left, OPCPropertyState right)
        {
            return !(left == right);
        }

        public bool Equals(OPCPropertyState other)
        {
            return this == other;
        }
    }
}
