/*
 * Holds a subscription's settings and round-trips them through the custom serializer in a fixed
 * field order, preceded by a version number. The deserializing constructor and Deserialize both
 * read exactly what Serialize writes, so a new field must be written and read at the same position
 * in all three places.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;

	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.CustomSerialize;

	#endregion

	[Serializable]
	public class SubscriptionState : ICloneable, ICustomSerializable
	{
		#region Private Constants

		private const int Version = 1;

		#endregion

		#region Public Constructors

		/// <summary>
		/// The version read first is checked against Version through Constraints.CheckVersion
		/// before any field is read.
		/// </summary>
		public SubscriptionState(ICustomDeserializer deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			this.Name = deserializer.ReadString();
			this.ClientHandle = CustomSerializerHelper.ReadGuid(deserializer);
			this.Active = deserializer.ReadBoolean();
			this.BufferTime = deserializer.ReadInt32();
			this.MaxSize = deserializer.ReadInt32();
			this.KeepAlive = deserializer.ReadInt32();
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Shallow copy; the members are value types or strings, so the clone's fields are
		/// independent.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

		#region Public Members

		public string Name { get; set; }
		public Guid ClientHandle { get; set; }
		public bool Active { get; set; }
		public int BufferTime { get; set; }
		public int MaxSize { get; set; }
		public int KeepAlive { get; set; }

		#endregion

		#region Public Constructors

		/// <summary>
		/// A new state starts active, and each default instance gets its own newly generated
		/// ClientHandle.
		/// </summary>
		public SubscriptionState()
		{
			this.Active = true;
			this.ClientHandle = Guid.NewGuid();
		}

		#endregion
		#region ICustomSerializable Members

		public void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(Version);
			serializer.Write(this.Name);
			CustomSerializerHelper.WriteGuid(serializer, this.ClientHandle);
			serializer.Write(this.Active);
			serializer.Write(this.BufferTime);
			serializer.Write(this.MaxSize);
			serializer.Write(KeepAlive);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			this.Name = deserializer.ReadString();
			this.ClientHandle = CustomSerializerHelper.ReadGuid(deserializer);
			this.Active = deserializer.ReadBoolean();
			this.BufferTime = deserializer.ReadInt32();
			this.MaxSize = deserializer.ReadInt32();
			this.KeepAlive = deserializer.ReadInt32();
		}

		#endregion
	}
}
