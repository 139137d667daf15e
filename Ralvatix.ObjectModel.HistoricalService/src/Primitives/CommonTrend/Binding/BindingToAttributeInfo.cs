using System;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.HistoricalService.DataSources;

using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding
{
	/// <summary>
	/// Information about binding to tag's attribute.
	/// </summary>
	[Serializable]
	public class BindingToAttributeInfo : ISerializable, ICustomSerializable, ICloneable
	{
		#region Constructors
		/// <summary>
		/// Creates new instance of <see cref="BindingToAttributeInfo"/>.
		/// </summary>
		public BindingToAttributeInfo()
		{
		}
		/// <summary>
		/// Creates new instance of <see cref="BindingToAttributeInfo"/>.
		/// </summary>
		/// <param name="attributeLocator">AttributeDescriptorLocator.</param>
		public BindingToAttributeInfo(AttributeDescriptorLocator attributeLocator)
		{
			// A null locator is allowed and means "not bound"; IsBinding reports false and the
			// string properties return empty strings.
			m_attributeLocator = attributeLocator;
		}
		/// <summary>
		/// Restores class instance from stream.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization stream context.</param>
		protected BindingToAttributeInfo(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException("info");

			m_attributeLocator = (AttributeDescriptorLocator)info.GetValue("AttributeDescriptorLocator", typeof(AttributeDescriptorLocator));
		}
		/// <summary>
		/// Restores class instance from deserializer.
		/// </summary>
		/// <param name="deserializer">Deserializer.</param>
		internal BindingToAttributeInfo(ICustomDeserializer deserializer)
		{
			// A leading flag written by Serialize tells whether a locator follows; false leaves
			// the locator null.
			bool isBinding = deserializer.ReadBoolean();

			if(isBinding)
			{
				m_attributeLocator = (AttributeDescriptorLocator)AttributeDescriptorLocator.Load(deserializer);
			}
		}
		#endregion

		#region Public methods of ICloneable
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public object Clone()
		{
			// Shallow copy: both instances share the same locator, which is readonly and never
			// replaced here.
			return MemberwiseClone();
		}
		#endregion

		#region Interface ISerializable
		/// <summary>
		/// Writes class instance to stream.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization stream context.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// A null locator is written as-is, so an unbound binding round-trips as unbound.
			info.AddValue("AttributeDescriptorLocator", m_attributeLocator, typeof(AttributeDescriptorLocator));
		}
		#endregion
		#region Interface ICustomSerializable
		/// <summary>
		/// Writes class instance to stream using specified serializer.
		/// </summary>
		/// <param name="serializer">Serializer to be used.</param>
		public void Serialize(ICustomSerializer serializer)
		{
			if (serializer == null)
				throw new ArgumentNullException("serializer");

			serializer.Write(m_attributeLocator != null);
			if(m_attributeLocator != null) m_attributeLocator.Serialize(serializer);
		}
		/// <summary>
		/// Not supported; instances are restored by the deserializing constructor.
		/// </summary>
		/// <param name="deserializer">Deserializer to be used.</param>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Gets a value that indicates whether a tag attribute is bound.
		/// </summary>
		public bool IsBinding
		{
			get { return m_attributeLocator != null; }
		}
		/// <summary>
		/// Gets source attribute locator.
		/// </summary>
		public AttributeDescriptorLocator AttributeLocator
		{
			get { return m_attributeLocator; }
		}
		/// <summary>
		/// Gets bound tag name.
		/// </summary>
		public string Tag
		{
			get
			{
				return m_attributeLocator == null ? string.Empty : m_attributeLocator.TagDescriptorName;
			}
		}
		/// <summary>
		/// Gets bound attribute name.
		/// </summary>
		public string Attribute
		{
			get
			{
				return m_attributeLocator == null ? string.Empty : m_attributeLocator.AttributeDescriptorName;
			}
		}
		/// <summary>
		/// Gets absolute path of the object, i.e. the whole chain of parents. 
		/// </summary>
		public string HintPath
		{
			get
			{
				return m_attributeLocator == null ? string.Empty : m_attributeLocator.SavedHintPath;
			}
		}

		/// <summary>
		/// Returns a value that indicates whether this binding is valid for the specified context.
		/// </summary>
		/// <param name="context">The context to verify this binding against.</param>
		/// <returns>True if this binding if valid for the specified context; otherwise, false.</returns>
		public bool IsValidForContext(object context)
		{
			if(m_attributeLocator != null)
			{
				// Resolves the tagged object in the given context, then requires both the tag name
				// and the attribute name to exist on it; any miss, or no locator, gives false.
				var node = (ITaggedObjectTreeNode)m_attributeLocator.ObjectLocator.Find(context);
				if (node != null && node.StoredObject != null)
				{
					ITaggedObject storedObject = node.StoredObject;
					var td = storedObject.TagDescriptors.IndexByName(
						m_attributeLocator.TagDescriptorName);
					if (td >= 0)
					{
						TagDescriptor tagDescriptor = storedObject.TagDescriptors[td];
						var atd =
							tagDescriptor.AttributeDescriptors.IndexByName(m_attributeLocator.AttributeDescriptorName);
						if (atd >= 0)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a string representation of the binding.
		/// </summary>
		/// <returns>The hint path of the bound attribute, or a "no binding" text.</returns>
		public override string ToString()
		{
			if(m_attributeLocator == null)
				return Resources.Strings.NoBinding;
			// Unlike Tag and Attribute, the text shown is the saved hint path rather than the live
			// names.
			return HintPath;
		}
		#endregion
		#region Fields
		private readonly AttributeDescriptorLocator m_attributeLocator;
		#endregion
	}
}
