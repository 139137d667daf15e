/*
 * Immutable value naming an OPC server by class id, program id and name, with value equality over
 * all three fields.
 */
using System;

namespace Ralvatix.Clients.OPCClient
{
	public struct OPCServerInfo : IEquatable<OPCServerInfo>
	{
		public readonly Guid Id;
		public readonly string ProgramId;
		public readonly string Name;

		public OPCServerInfo(Guid id, string programId, string name)
		{
			Id = id;
			ProgramId = programId;
			Name = name;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is OPCServerInfo))
			{
				return false;
			}

			return (this == (OPCServerInfo)obj);
		}

		public override int GetHashCode()
		{
			// XORs the three field hashes, with a null string counting as 0, so values equal under
			// == hash alike.
			return Id.GetHashCode() ^ (ProgramId != null ? ProgramId.GetHashCode() : 0) ^ (Name != null ? Name.GetHashCode() : 0);
		}

		public static bool operator ==(OPCServerInfo left, OPCServerInfo right)
		{
			return (left.Id.Equals(right.Id) && string.Equals(left.ProgramId, right.ProgramId) && string.Equals(left.Name, right.Name));
		}

		public static bool operator !=(OPCServerInfo left, OPCServerInfo right)
		{
			return !(left == right);
		}

		public bool Equals(OPCServerInfo other)
		{
			return this == other;
		}
	}
}
