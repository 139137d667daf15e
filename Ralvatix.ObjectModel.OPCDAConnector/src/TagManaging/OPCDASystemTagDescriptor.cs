/*
 * Extends the base tag descriptor's custom serialization by adding a version number. Serialize
 * writes the base data and then Version. The private constructor that Load uses reads the base
 * data and then checks that integer, so the two orders must stay aligned.
 */
using System;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector.TagManaging
{
	[Serializable]
	internal sealed class OPCDASystemTagDescriptor : TagDescriptor
	{
		private const int Version = 1;

		internal OPCDASystemTagDescriptor(string name, TagDescriptorType type)
			: base(name, type) {}

		public OPCDASystemTagDescriptor(SerializationInfo info, StreamingContext context)
			: base(info, context) {}

		private OPCDASystemTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
		{
			// Reads the integer that Serialize wrote last and compares it with Version through
			// Constraints.CheckVersion.
			Constraints.CheckVersion (deserializer.ReadInt32(), Version);
		}

		public override string Name
		{
			get { return base.Name; }
			set
			{
				// Before the assignment, passes CheckNotIsReadOnly a flag saying whether the new
				// name differs from the current one.
				Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
				base.Name = value;
			}
		}

		public static object Load(ICustomDeserializer deserializer)
		{
			return new OPCDASystemTagDescriptor(deserializer);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
		}
	}
}
