/*
 * Value-type key that pairs a Guid with an assembly full name, with equality and hashing over both
 * fields so it can serve as a dictionary or set key.
 */
using System;

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
    public struct FactoryEndpoint : IEquatable<FactoryEndpoint>
    {
        public Guid Id { get; private set; }
        public string AssembyFullName { get; private set; }
        public FactoryEndpoint(Guid id, string assemblyname) : this()
        {
            Id = id;
            AssembyFullName = assemblyname;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((FactoryEndpoint) obj);
        }

        public static bool operator==(FactoryEndpoint endp1, FactoryEndpoint endp2)
        {
            return endp1.Equals(endp2);
        }

        public static bool operator !=(FactoryEndpoint endp1, FactoryEndpoint endp2)
        {
            return !endp1.Equals(endp2);
        }

        public override int GetHashCode()
        {
            // XORs the two hashes. A null name contributes 0, which matches Equals, where two null
            // names count as equal.
            return Id.GetHashCode() ^ (AssembyFullName != null ? AssembyFullName.GetHashCode() : 0);
        }

        #region IEquatable<FactoryEndpoint> Members

        public bool Equals(FactoryEndpoint other)
        {
            // string.Equals is ordinal and case-sensitive, so names that differ only in case are
            // different endpoints.
            return Id == other.Id && string.Equals(AssembyFullName, other.AssembyFullName);
        }

        #endregion
    }
}
