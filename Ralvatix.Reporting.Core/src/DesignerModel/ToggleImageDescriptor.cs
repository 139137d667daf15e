/*
 * Holds the initial state of a toggle image as a model item that is serialized to XML as
 * "InitialState". It exposes no external services. Clone re-registers the serialization member so
 * the copy reads and writes its own field.
 */
using System;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Class holds information about toggle image.
	/// </summary>
	public sealed class ToggleImageDescriptor : ModelItem
	{
		public ToggleImageDescriptor(bool initialState)
		{
			_initialState = initialState;
			RegisterXmlSerializableMembers();
		}

		public override IServiceProvider ExternalServices
		{
			get
			{
				return null;
			}
		}

		public bool InitialState
		{
			get
			{
				return _initialState;
			}
		}

		/// <summary>
		/// Returns the same field as InitialState.
		/// </summary>
		public bool IsOverridden
		{
			get
			{
				return _initialState;
			}
		}

		public override object Clone()
		{
			var descriptor = (ToggleImageDescriptor)base.Clone();
			descriptor.RegisterXmlSerializableMembers();
			return descriptor;
		}

		private void RegisterXmlSerializableMembers()
		{
			// The field has no public setter but is overwritten when this member is deserialized.
			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<bool>(
					"InitialState",
					() => _initialState,
					delegate(XmlReader reader) { _initialState = XmlDeserializationUtils.DeserializeBoolMember(reader); }));
		}

		private bool _initialState;
	}
}
