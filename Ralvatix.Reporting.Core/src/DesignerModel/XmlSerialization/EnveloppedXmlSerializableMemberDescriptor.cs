/*
 * Wraps a member's element in an extra outer element on write and unwraps it on read, reporting
 * malformed XML as a ReportingException. MemberName reports the outer name, while the inner
 * element written by the base keeps the name given to the constructor.
 */
using System.Xml;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	/// <summary>
	/// Descriptor for an xml serializable member which should be enveloped in a separate xml element.
	/// Element name is specified in the constructor.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal class EnveloppedXmlSerializableMemberDescriptor<T> : XmlSerializableMemberDescriptor<T>
	{
		private readonly string _envelopingElementName;

		public EnveloppedXmlSerializableMemberDescriptor(string memberName, string envelopingElementName, GetMemberDelegate<T> getMethod, 
		                                                 DeserializeSimpleMemberDelegate deserializeMethod) : 
			base(memberName, getMethod, deserializeMethod)
		{
			Constraints.CheckNotNull(envelopingElementName, "envelopingElementName");
			_envelopingElementName = envelopingElementName;
		}

		public override string MemberName
		{
			get
			{
				return _envelopingElementName;
			}
		}

		protected override void WriteMember(XmlWriter writer, T memberValue)
		{
			writer.WriteStartElement(_envelopingElementName);
			// Example: memberName Inner and envelope Outer with value 5 give
			// <Outer><Inner>5</Inner></Outer>; a default value writes neither element.
			base.WriteMember(writer, memberValue);
			writer.WriteEndElement();
		}

		public override void XmlDeserialize(XmlReader reader)
		{
			try
			{
				if(reader.IsEmptyElement)
				{
					// An empty outer element is consumed whole, and the member is left as it was.
					reader.Skip();
				}
				else
				{
					reader.ReadStartElement(_envelopingElementName);
					base.XmlDeserialize(reader);
					reader.ReadEndElement();
				}
			}
			catch(XmlException exception)
			{
				throw new ReportingException(Strings.DeserializationError, exception);
			}
		}
	}
}
