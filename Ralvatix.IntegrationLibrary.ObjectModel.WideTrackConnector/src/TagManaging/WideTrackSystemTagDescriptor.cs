/*
 * Tag descriptor for a connector's system tag that adds a version number to the base serialization
 * and guards its Name setter. Serialize writes the base data and then Version; the deserializing
 * constructor reads the base data and then checks the next Int32 against Version, so both must
 * keep this order. Load is the factory that builds an instance from a custom deserializer.
 */
using System;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.TagManaging;

using Ralvatix.Tools.Utilities;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging
{
    [Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class WideTrackSystemTagDescriptor : TagDescriptor
	{
		#region Private Constants

		private const Int32 Version = 1;

		#endregion

		#region Construction and Destruction

		internal WideTrackSystemTagDescriptor(string name, Ralvatix.ObjectModel.TagManaging.TagDescriptorType type) :
			base(name, type)
		{

		}

        public WideTrackSystemTagDescriptor(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}


		private WideTrackSystemTagDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
		}

		#endregion

		#region Public Properties

		public override string Name
		{
			get
			{
				return	base.Name;
			}
			set
			{
				// The check gets true only when the new value differs from the current name;
				// assigning the same name passes false.
				Constraints.CheckNotIsReadOnly(value!=base.Name ,"Name");
				base.Name = value;
			}
		}

		#endregion

		#region Public Methods

		public static object Load(ICustomDeserializer deserializer)
		{
			return new WideTrackSystemTagDescriptor(deserializer);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
		}
		#endregion
	}
}
