/*
 * Writes an enum member as an element holding its ToString text, such as the member's name; the
 * inherited check still omits the value whose underlying number is zero.
 */
using System.Xml;

namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	internal class EnumXmlSerializableMemberDescriptor<T> : XmlSerializableMemberDescriptor<T>
	 where T : struct
	{
		public EnumXmlSerializableMemberDescriptor (string memberName, GetMemberDelegate<T> getMethod,
		                                           DeserializeSimpleMemberDelegate deserializeMethod) : 
			base(memberName, getMethod, deserializeMethod)
		{
		}

		protected override void WriteMember(XmlWriter writer, T memberValue)
		{
			writer.WriteStartElement(MemberName);
			// DeserializeEnumMember reads this text back with Enum.Parse.
			writer.WriteString(memberValue.ToString());
			writer.WriteFullEndElement();
		}
	}
}
