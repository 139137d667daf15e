/*
 * Immutable value row holding a numeric id, a name and a type Guid, compared field by field, with
 * a hash that agrees with that equality.
 */
using System;

namespace Ralvatix.ObjectModel.DataBase
{
    public struct ConditionsLogRow : IEquatable<ConditionsLogRow>
    {
        public readonly long Id;
        public readonly string Name;
        public readonly Guid TypeId;

        public ConditionsLogRow(long id, string name, Guid typeId)
        {
            Id = id;
            Name = name;
            TypeId = typeId;
        }

        public override int GetHashCode()
        {
            // XOR of the three field hashes; a null Name adds 0, so two rows with null names hash
            // alike, as Equals treats them as equal.
            return Id.GetHashCode() ^ (Name != null ? Name.GetHashCode() : 0) ^ TypeId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A null or any other type gives false.
            return obj is ConditionsLogRow && Equals((ConditionsLogRow)obj);
        }

        public bool Equals(ConditionsLogRow other)
        {
            // Names compare ordinally and case-sensitively, so "Abc" and "abc" differ.
            return Id.Equals(other.Id) && string.Equals(Name, other.Name) && TypeId.Equals(other.TypeId);
        }

        // ReSharper disable once InconsistentNaming
        public static bool operator ==(ConditionsLogRow right, ConditionsLogRow left)
        {
            return right.Equals(left);
        }

        // ReSharper disable once InconsistentNaming
        public static bool operator !=(ConditionsLogRow right, ConditionsLogRow left)
        {
            return !right.Equals(left);
        }
    }
}
