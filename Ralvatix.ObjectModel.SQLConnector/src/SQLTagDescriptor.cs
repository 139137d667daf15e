using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.SQLConnector
{
	/// <summary>
	/// Class describing tag.
	/// </summary>
	[Serializable]
	internal class SQLTagDescriptor : TagDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SQLTagDescriptor"/> class.
		/// </summary>
		/// <param name="name">The name of tag.</param>
		/// <param name="type">The tag type</param>
		/// <exception cref="System.ArgumentNullException"> <i>name</i> is null.</exception>
		/// <exception cref="Ralvatix.Tools.ArgumentEmptyException"> <i>name</i> is empty.</exception>
		public SQLTagDescriptor(string name, TagDescriptorType type)
			: base(name, type) { }

		#region Serialization

		// current serialization version
		private const int Version = 1;

		/// <summary>
		/// Create a new instance of the <see cref="SQLTagDescriptor"/> class with specified serialization
		/// information and streaming context.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="System.ArgumentNullException"> <i>info</i> is null.</exception>
		protected SQLTagDescriptor(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// check argnuments
			if (info == null)
			{
				// Same guard as the system tag: the base constructor has already used info before
				// this runs.
				throw new ArgumentNullException("info", Strings.ArgumentNull);
			}
		}

		/// <summary>
		/// Create a new instance of the <see cref="SQLTagDescriptor"/> class with specified serialization
		/// information and streaming context.
		/// </summary>
		/// <param name="deserializer">The contextual information about the source or destination.</param>
		protected SQLTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
		{
			// constraints
			int version = deserializer.ReadInt32();
			// Reads the trailing version written by Serialize and rejects a mismatch with Version
			// 1.
			Constraints.CheckVersion(version, Version);
		}

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a <see cref="String"/> value representing the SQLTagDescriptor object name.
		/// </summary>
		/// <exception cref="ArgumentException">Set operation and <i>value</i> differs from the current name.</exception>
		///
		/// <inheritdoc />
		public override string Name
		{
			get { return base.Name; }
			set
			{
				// Assigning the same name is allowed and any other value throws.
				if (value != base.Name)
				{
					throw new ArgumentException(Strings.NotSupported_ReadOnly, "Name");
				}
			}
		}

		#endregion

		/// <summary>
		/// Deserialize the <see cref="SQLTagDescriptor"/> object.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			SQLTagDescriptor tag = new SQLTagDescriptor(deserializer);
			return tag;
		}

		/// <exclude />
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// Written after base data to match the read order in the deserializing constructor.
			serializer.Write(Version);
		}
	}
}
