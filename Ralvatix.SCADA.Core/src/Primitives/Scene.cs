/*
 * A dynamic primitive that stores one presentation locator and reports itself as a container. It
 * has two persistence paths that must stay in step. The .NET serialization constructor and
 * GetObjectData use the key "EmbeddedMnemoschemeLocator". The custom path has Serialize write the
 * base data, a version, a presence flag and then the locator, and the deserializing constructor
 * reads them back in that order. Create is the entry point for the custom path.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Primitives
{
	/// <summary>
	/// Missing from the first commit: the earlier scene primitive, a container that holds a copy of
	/// the primitives of the diagram its <see cref="EmbeddedMnemoschemeLocator"/> names. Kept so old
	/// diagrams load; new scenes are <see cref="Scene2"/>.
	/// </summary>
	[Serializable]
	public class Scene : DynamicPrimitive
	{
		private const int Version = 1;

		private PresentationLocator m_embeddedMnemoschemeLocator;

		public Scene()
		{
		}

		protected Scene(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_embeddedMnemoschemeLocator = (PresentationLocator)info.GetValue("EmbeddedMnemoschemeLocator", typeof(PresentationLocator));
		}

		protected Scene(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			int version = deserializer.ReadInt32();
			// The stored version is checked against Version before any field of this class is
			// read.
			Constraints.CheckVersion(version, Version);
			// The flag written by Serialize tells whether a locator follows; false restores a null
			// locator.
			m_embeddedMnemoschemeLocator = deserializer.ReadBoolean() ? (PresentationLocator)PresentationLocator.Create(deserializer) : null;
		}

		public static object Create(ICustomDeserializer deserializer)
		{
			// Post-load processing runs only after both base and derived fields have been read.
			var scene = new Scene(deserializer);
			((Primitive)scene).OnDeserialization(null);
			return scene;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("EmbeddedMnemoschemeLocator", m_embeddedMnemoschemeLocator);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// This order (version, flag, optional locator) must match the deserializing
			// constructor exactly.
			serializer.Write(Version);
			serializer.Write(m_embeddedMnemoschemeLocator != null);
			if (m_embeddedMnemoschemeLocator != null)
				m_embeddedMnemoschemeLocator.Serialize(serializer);
		}

		public override bool IsContainer
		{
			get { return true; }
		}

		public PresentationLocator EmbeddedMnemoschemeLocator
		{
			get { return m_embeddedMnemoschemeLocator; }
			// No equality check is made, so assigning the same locator again still raises the
			// notification.
			set
			{
				m_embeddedMnemoschemeLocator = value;
				OnPropertyChanged("EmbeddedMnemoschemeLocator");
			}
		}

		public ProjectItemBoundObject BaseOwnerObject
		{
			// Null when the scene sits on no diagram or that diagram's owner is not a
			// ProjectItemBoundObject.
			get { return Mnemoscheme != null ? Mnemoscheme.OwnerObject as ProjectItemBoundObject : null; }
		}
	}
}
