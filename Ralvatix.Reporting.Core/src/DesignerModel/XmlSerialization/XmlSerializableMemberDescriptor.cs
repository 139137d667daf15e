/*
 * Writes and reads one member of a report object as an XML element, using a getter and an optional
 * read delegate. XmlSerialize fetches the value, asks ShouldSerialize, then calls WriteMember.
 * Subclasses override those two steps and MemberName to change when and how the element appears.
 * XmlDeserialize hands a non-empty element to the delegate, which must consume it.
 */
using System.Xml;
using System.Xml.Serialization;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	/// <summary>
	/// This is a helper class for handling serialization of complex report items
	/// conforming to RDL specification. Serialization methods have to be customized
	/// on a per member basis.
	/// </summary>
	internal class XmlSerializableMemberDescriptor<T> : IXmlSerializableMemberDescriptor
	{
		public delegate void DeserializeSimpleMemberDelegate(XmlReader reader);
		public delegate ReturnType GetMemberDelegate<ReturnType>();

		private readonly string _memberName;
		private readonly GetMemberDelegate<T> _getMethod;
		private readonly DeserializeSimpleMemberDelegate _deserializeMethod;

		private XmlSerializableMemberDescriptor(string memberName)
		{
			Constraints.CheckNotNullOrEmpty(memberName, "memberName");
			_memberName = memberName;
		}
		
		public XmlSerializableMemberDescriptor(string memberName, GetMemberDelegate<T> getMethod, DeserializeSimpleMemberDelegate deserializeMethod) :
			this(memberName)
		{
			Constraints.CheckNotNull(getMethod, "getMethod");
			_getMethod = getMethod;
			// The read delegate is not checked and may be null; reading then skips the element.
			_deserializeMethod = deserializeMethod;
		}

		public virtual string MemberName
		{
			get
			{
				return _memberName;
			}
		}

		public void XmlSerialize(XmlWriter writer)
		{
			T memberValue = GetMethod();
			if (ShouldSerialize(memberValue))
			{
				WriteMember(writer, memberValue);
			}
		}

		#region IXmlSerializableMemberDescriptor implementation.

		public virtual void XmlDeserialize(XmlReader reader)
		{
			DeserializeSimpleMemberDelegate deserializeMethod = null;
			// An empty element and a missing delegate both end in Skip, which moves past the
			// element without changing the member.
			if(!reader.IsEmptyElement)
			{
				deserializeMethod = DeserializeMethod;
			}
			if(deserializeMethod != null)
			{
				deserializeMethod(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		#endregion

		#region Protected methods.

		protected DeserializeSimpleMemberDelegate DeserializeMethod
		{
			get
			{
				return _deserializeMethod;
			}
		}

		protected GetMemberDelegate<T> GetMethod
		{
			get
			{
				return _getMethod;
			}
		}

		protected virtual void WriteMember(XmlWriter writer, T memberValue)
		{
			writer.WriteStartElement(_memberName);
			IXmlSerializable serializable = memberValue as IXmlSerializable;
			if (serializable != null)
			{
				serializable.WriteXml(writer);
			}
			else
			{
				// A null value that is not IXmlSerializable leaves an element with no content.
				if(!object.Equals(memberValue, null))
				{
					writer.WriteValue(memberValue);
				}
			}
			writer.WriteEndElement();
		}

		protected virtual bool ShouldSerialize(T memberValue)
		{
			// Example: an int member at 0, a false bool or a null string is not written, while 5
			// or an empty string is.
			return !object.Equals(memberValue, default (T));
		}
		#endregion
	}
}
