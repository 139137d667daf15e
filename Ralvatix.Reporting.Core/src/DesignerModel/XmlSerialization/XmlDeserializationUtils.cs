using System;
using System.Xml;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	/// <summary>
	/// Provides common routines for deserialization of simple and complex types.
	/// </summary>
	internal static class XmlDeserializationUtils
	{
		/// <summary>
		/// Deserializes an optional member of string type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>Member contents.</returns>
		public static string DeserializeStringMember(XmlReader reader)
		{
			// Empty content is turned into null so that an empty element and an absent one read
			// the same way.
			string result = reader.ReadElementContentAsString();
			if (result != null && result.Length == 0)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Deserializes an optional member of int type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>Member contents.</returns>
		public static int DeserializeIntMember(XmlReader reader)
		{
			// Non-numeric content makes the reader throw; it is not wrapped in a
			// ReportingException.
			int result = reader.ReadElementContentAsInt();
			return result;
		}

		/// <summary>
		/// Deserializes an optional member of bool type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>Member contents.</returns>
		public static bool DeserializeBoolMember(XmlReader reader)
		{
			// Follows XML Schema boolean rules, so "true", "false", "1" and "0" are accepted.
			bool result = reader.ReadElementContentAsBoolean();
			return result;
		}

		/// <summary>
		/// Deserializes an optional member of enumeration value type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>Member contents.</returns>
		public static T DeserializeEnumMember<T> (XmlReader reader) where T : struct
		{
			// Enum names are matched case-sensitively; empty content becomes null, which
			// Enum.Parse rejects, so it lands in the catch.
			try
			{
				return (T)Enum.Parse(typeof(T), DeserializeStringMember(reader));
			}
			catch(Exception exception)
			{
				// Every failure, including a bad reader position, is reported as an RDL
				// deserialization error.
				throw new ReportingException(Strings.RdlDeserializationError, exception);
			}
		}

		/// <summary>
		/// Deserializes an optional IXmlSerializable member of complex type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>Member contents.</returns>
		public static T DeserializeXmlSerializableMember<T> (this XmlReader reader) where T : IXmlSerializable, new()
		{
			// Reads from the member's start element through its end element, leaving the reader on
			// the next sibling.
			T result = new T();
			reader.ReadStartElement();
			result.ReadXml(reader);
			reader.ReadEndElement();
			return result;
		}

		/// <summary>
		/// Deserializes an optional IXmlSerializable member of complex type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <returns>Member contents.</returns>
		public static T DeserializeNameAttributedMember<T>(XmlReader reader) where T : class, IXmlSerializable, INamed, new()
		{
			T result = new T();
			ReadNameAttributedMember(reader, result);
			return result;
		}


		/// <summary>
		/// Deserializes an optional IXmlSerializable member of complex type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <param name="member">Member being modified.</param>
		/// <returns>Member contents.</returns>
		public static void ReadXmlSerializableMember(XmlReader reader, IXmlSerializable member)
		{
			// The member object is filled in place instead of a new instance being created.
			Constraints.CheckNotNull(member, "member");
			reader.ReadStartElement();
			member.ReadXml(reader);
			reader.ReadEndElement();
		}

		/// <summary>
		/// Deserializes an optional IXmlSerializable member of complex type.
		/// </summary>
		/// <param name="reader">xml reader.</param>
		/// <param name="member">Member being modified.</param>
		/// <returns>Member contents.</returns>
		public static void ReadNameAttributedMember<T>(XmlReader reader, T member) where T : class, INamed, IXmlSerializable
		{
			// The Name attribute must be captured before ReadXmlSerializableMember consumes the
			// start element.
			Constraints.CheckNotNull(member, "member");
			member.Name = reader.GetAttribute("Name");
			// A missing or empty Name attribute aborts deserialization.
			if(string.IsNullOrEmpty(member.Name))
			{
				throw new ReportingException(Strings.ReportitemNameIsMissing);
			}
			ReadXmlSerializableMember(reader, member);
		}
	}
}
