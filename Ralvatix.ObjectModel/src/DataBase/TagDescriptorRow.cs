/*
 * An immutable value type holding an id, a name and a type Guid, with field-by-field equality so
 * rows compare equal exactly when all three fields match.
 */
using System;

namespace Ralvatix.ObjectModel.DataBase {
    public struct TagDescriptorRow : IEquatable<TagDescriptorRow> {

        public readonly long Id;
        public readonly string Name;
        public readonly Guid TypeId;

        public TagDescriptorRow(long id, string name, Guid typeId) {
            Id = id;
            Name = name;
            TypeId = typeId;
        }

        public override int GetHashCode() {
            // XOR of the three field hashes; a null Name contributes 0, consistent with Equals
            // treating two null names as equal.
            return Id.GetHashCode() ^
                   (Name != null ? Name.GetHashCode() : 0) ^
                   TypeId.GetHashCode();
        }

        public override bool Equals(object obj) {
            // Null or any other type yields false; a boxed row is unboxed and compared by fields.
            return obj is TagDescriptorRow && Equals((TagDescriptorRow)obj);
        }

        public bool Equals(TagDescriptorRow other) {
            return Id.Equals(other.Id) &&
                   string.Equals(Name, other.Name) &&
                   TypeId.Equals(other.TypeId);
        }

        /// <summary>
        /// Both operators route through Equals, keeping them consistent with GetHashCode.
        /// </summary>
        public static bool operator ==(TagDescriptorRow right, TagDescriptorRow left) {
            return right.Equals(left);
        }

        public static bool operator !=(TagDescriptorRow right, TagDescriptorRow left) {
            return !right.Equals(left);
        }
    }
}
