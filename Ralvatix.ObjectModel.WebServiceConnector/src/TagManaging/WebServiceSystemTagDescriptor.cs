using System;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.WebServiceConnector.TagManaging
{
	/// <summary>
	/// Defines a set of system parameters for <see cref="WebServiceTagDescriptor"/>.
	/// </summary>
	[Serializable]
	internal sealed class WebServiceSystemTagDescriptor : TagDescriptor
	{
		#region WebServiceSystemTagDescriptor(string name, TagDescriptorType type)
		/// <summary>
		/// Creates a new instance of the WebServiceSystemTagDescriptor object.
		/// </summary>
		/// <param name="name">The wanted Name property value.</param>
		/// <param name="type">The wanted Type property value.</param>
		public WebServiceSystemTagDescriptor(string name, TagDescriptorType type)
			: base(name, type)
		{
		}
		#endregion

		#region Deserialization logic
		#region WebServiceSystemTagDescriptor(ICustomDeserializer)
		// Constructor for deserialization.
		private WebServiceSystemTagDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The version is read after the base state, which mirrors Serialize, where it is
			// written after base.Serialize. Changing either order breaks loading.
			int version = deserializer.ReadInt32();
			// Rejects streams whose version does not match VERSION.
			Constraints.CheckVersion(version, VERSION);
		}
		#endregion

		#region Load(ICustomDeserializer deserializer)
		/// <summary>
		/// Creates an object and sets its state.
		/// </summary>
		/// <param name="deserializer">Object that implementes the deserialization.</param>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new WebServiceSystemTagDescriptor(deserializer);
		}
		#endregion
		#endregion

		#region Serialization
		#region Serialize(ICustomSerializer serializer)
		/// <summary>
		/// Serializes the object.
		/// </summary>
		/// <param name="serializer">The serializer that will be used for serialization.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(VERSION);
		}
		#endregion
		#endregion

		#region Overrides
		#region Name
		/// <summary>
		/// Gets or sets the name of the tag. 
		/// This property cannot be changed if current system tag descriptor is a part of read-only tags set.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Condition: value == null.</exception>
		/// <exception cref="System.ArgumentException">Condition: value == string.Empty.</exception>
		/// <exception cref="System.InvalidOperationException">This property cannot be changed 
		/// if current system tag descriptor is a part of read-only tags set.</exception>
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// Only a real change of name is rejected on read-only sets. Assigning the current
				// name again passes.
				Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
				base.Name = value;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Raise this whenever fields are added to Serialize, and read them in the deserializing
		/// constructor.
		/// </summary>
		private const int VERSION = 1;
	}
}
