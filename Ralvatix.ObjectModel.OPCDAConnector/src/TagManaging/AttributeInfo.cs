/*
 * Carries an attribute's id, name and type code as a serializable value that is compared by all
 * three fields. Equals(object), Equals(AttributeInfo) and != all go through ==, so that operator
 * defines equality.
 */
using System;

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.OPCDAConnector.TagManaging
{
	[Serializable]
	internal struct AttributeInfo : IEquatable<AttributeInfo>
	{
		public int Id;
		public string Name;
		public AttributeValue.TypeCode TypeId;

		public AttributeInfo(int id, string name, AttributeValue.TypeCode typeId)
		{
			Id = id;
			Name = name;
			TypeId = typeId;
		}

		public override bool Equals(object obj)
		{
			return obj is AttributeInfo && Equals((AttributeInfo) obj);
		}

		public override int GetHashCode()
		{
			// Combines the three field hashes with XOR, and a null name adds 0. Equal fields
			// always give equal hashes, as == requires.
			return Id.GetHashCode() ^ TypeId.GetHashCode() ^ (Name != null ? Name.GetHashCode() : 0);
		}

		public static bool operator ==(AttributeInfo left, AttributeInfo right)
		{
			// The static string.Equals treats two null names as equal.
			return left.Id.Equals(right.Id) && left.TypeId == right.TypeId && string.Equals(left.Name, right.Name);
		}

		public static bool operator !=(AttributeInfo left, AttributeInfo right)
		{
			return !(left == right);
		}

		public bool Equals(AttributeInfo other)
		{
			return this == other;
		}
	}
}
