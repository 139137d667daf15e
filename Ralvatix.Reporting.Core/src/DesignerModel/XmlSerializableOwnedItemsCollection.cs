#region using directives

using System.Collections.Generic;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using System.Xml;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Adds XML reading and writing through a helper that is bound to this collection.
	/// </summary>
	public class XmlSerializableOwnedItemsCollection<OwnerType, ItemType, SynchronizerType> :
		OwnedItemsCollection<OwnerType, ItemType, SynchronizerType>, IXmlSerializable
		where OwnerType : class, IUndoPolicyProvider
		where ItemType : class, ICustomDirtyState, IXmlSerializable, IXmlNameProvider, IOwnedObject<OwnerType>, IDesignMode, new()
		where SynchronizerType : ISynchronizer, new()
	{
		private readonly CollectionXmlSerializationHelper<ItemType> _serializationHelper;

		public XmlSerializableOwnedItemsCollection()
		{
			// Every constructor must create the helper, because the field is readonly and used by
			// ReadXml and WriteXml.
			_serializationHelper = new CollectionXmlSerializationHelper<ItemType>(this);
		}

		public XmlSerializableOwnedItemsCollection(OwnerType owner)
			: base(owner)
		{
			_serializationHelper = new CollectionXmlSerializationHelper<ItemType>(this);
		}

		public XmlSerializableOwnedItemsCollection(IList<ItemType> items)
			: base(items)
		{
			_serializationHelper = new CollectionXmlSerializationHelper<ItemType>(this);
		}

		public XmlSerializableOwnedItemsCollection(OwnerType owner, IList<ItemType> items)
			: base(owner, items)
		{
			_serializationHelper = new CollectionXmlSerializationHelper<ItemType>(this);
		}

		private bool _isLoading;
		public bool IsLoading
		{
			get
			{
				return _isLoading;
			}
		}

		/// <summary>
		/// Gets an XSD schema that describes the XML representation of the object that is produced by the
		/// <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"></see> 
		/// method and consumed by the 
		/// <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"></see>
		/// method.
		/// </summary>
		/// <returns>An <see cref="T:System.Xml.Schema.XmlSchema"></see> that describes the XML representation of the object that is produced by
		/// the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"></see> method and consumed by 
		/// the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"></see> method.
		/// </returns>
		System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// IsLoading is true during reading and OnFinishedLoading. The finally block resets it
			// even if reading throws.
			_isLoading = true;
			try
			{
				_serializationHelper.ReadXml(reader);
				// Called only after a successful read, and while IsLoading is still true.
				OnFinishedLoading();
			}
			finally
			{
				_isLoading = false;
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			_serializationHelper.WriteXml(writer);
		}

		protected virtual void OnFinishedLoading()
		{
		}
	}
}
