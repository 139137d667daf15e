using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.SQLConnector
{
	/// <summary>
	/// Class describing system tag.
	/// </summary>
	[Serializable]
	internal sealed class SQLSystemTagDescriptor : TagDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SQLSystemTagDescriptor"/> class.
		/// </summary>
		/// <param name="name">The name of tag.</param>
		/// <param name="type">The tag type</param>
		/// <exception cref="System.ArgumentNullException"> <i>name</i> is null.</exception>
		/// <exception cref="Ralvatix.Tools.ArgumentEmptyException"> <i>name</i> is empty.</exception>
		public SQLSystemTagDescriptor(string name, TagDescriptorType type) : base(name, type) { }

		#region Serialization

		// current serialization version
		private const int Version = 1;

		/// <summary>
		/// Create a new instance of the <see cref="SQLSystemTagDescriptor"/> class with specified serialization
		/// information and streaming context.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		private SQLSystemTagDescriptor(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// check argnuments
			if (info == null)
			{
				// This check runs only after the base constructor has already received info, so it
				// guards this class's own body rather than the base call.
				throw new ArgumentNullException("info", Strings.ArgumentNull);
			}
		}

		/// <summary>
		/// Create a new instance of the <see cref="SQLSystemTagDescriptor"/> class with specified serialization
		/// information and streaming context.
		/// </summary>
		/// <param name="deserializer">The contextual information about the source or destination.</param>
		private SQLSystemTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
		{
			// constraints
			int version = deserializer.ReadInt32();
			// The version integer is read after the base fields, matching Serialize, which writes
			// it after base.Serialize; reordering either side breaks loading of saved projects.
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
			// No fields of its own, so the base data is all that is written; the override keeps
			// the security demand on this type.
			base.GetObjectData(info, context);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets value indicating a tag binder associated with tag.
		/// </summary>
		/// <remarks>
		/// The <see cref="TagDescriptor"/> object does not store or maintain value binding objects - they are just
		/// description of the tag.
		/// </remarks>
		/// <exception cref="InvalidOperationException">Set operation.</exception>
		///
		/// <inheritdoc />
		public override TagBinder TagBinder
		{
			get { return base.TagBinder; }
			// Binding a system tag is refused outright; GetPropertyReadOnlyState reports TagBinder
			// as read-only so the property grid does not offer the edit.
			set { throw new InvalidOperationException(Strings.NotSupported_ReadOnly); }
		}

		/// <summary>
		/// Gets or sets a <see cref="String"/> value representing the SQLSystemTagDescriptor object name.
		/// </summary>
		///
		/// <inheritdoc />
		public override string Name
		{
			get { return base.Name; }
			set
			{
				// Assigning the current name is a silent no-op, so rebinding or reloading the same
				// value never throws.
				if (base.Name.Equals(value))
				{
					return;
				}

				// A rename to "System" passes without error but is not stored; any other new name
				// throws through the read-only check.
				if (value != "System")
				{
					Constraints.CheckNotIsReadOnly(true, "Name");
				}
			}
		}

		/// <summary>
		/// Gets a value indicating
		/// whether the SQLSystemTagDescriptor object is read-only.
		/// </summary>
		/// <value>The following table lists the return value for each type.</value>
		/// <list type="table">
		///		<item>
		///			<term>SQLSystemTagDescriptor</term>
		///			<description><b>true</b>.</description>
		///		</item>
		/// </list>
		public override bool IsReadOnly
		{
			get { return true; }
		}

		#endregion

		/// <summary>
		/// Deserialize the <see cref="SQLSystemTagDescriptor"/> object.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			SQLSystemTagDescriptor tag = new SQLSystemTagDescriptor(deserializer);
			return tag;
		}

		/// <summary>
		/// Indicates whether a specified <i>name</i> is a read-only.
		/// </summary>
		public override bool GetPropertyReadOnlyState(string name)
		{
			// Only TagBinder is forced read-only here; all other properties follow the base rules.
			if (name.Equals("TagBinder"))
			{
				return true;
			}

			return base.GetPropertyReadOnlyState(name);
		}

		/// <exclude />
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// Version goes last, after the base data; the deserializing constructor reads it in
			// the same position.
			serializer.Write(Version);
		}
	}
}
