using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Ralvatix.TDS.Tools.BINXML;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
	public delegate void WriteXMLUtilInnerDelegete(XMLWriteUtils xw);

	/// <summary>
	/// Позволяет получить XML-документ программно, не важно, порядок открытия-закрытия тэгов, документ получится такой,
	/// как задумано.
	/// </summary>
	public class XMLWriteUtils : IDisposable
	{
		#region Intruments
		private XmlTextWriter _xwriter;
		#endregion Intruments

		#region Constructor
		/// <summary>
		/// Открывает тег sTagName
		/// </summary>
		public XMLWriteUtils(XmlTextWriter xwriter, string sTagName)
		{
			// The start tag is written before the writer is stored, so each instance owns exactly
			// one open element that Dispose closes.
			xwriter.WriteStartElement(sTagName);
			_xwriter = xwriter;
		}

		#endregion Constructor

		#region IDisposable Members
		public void Dispose()
		{
			// Closes whichever element is innermost at this moment, so instances must be disposed
			// in reverse order of creation or tags nest wrongly.
			_xwriter.WriteEndElement();
		}
		#endregion IDisposable Members

		public XmlTextWriter Writer
		{
			get
			{
				return _xwriter;
			}
		}

		/// <summary>
		/// Открывает тег с именем sTagName
		/// </summary>
		private XMLWriteUtils Tag(string sTagName)
		{
			return new XMLWriteUtils(_xwriter, sTagName);
		}

		/// <summary>
		/// Предназначена для того, чтобы сформировать документ в памяти, перед тем, как его где либо использовать.
		/// Выглядит вот так:
		/// 
		///		string theResult = XMLWriteUtils.WriteXML(delegate(XMLWriteUtils xw)
		///		{
		/// 	// код, который формирует поддерево XML-документа
		///		// благодоря XMLWriteUtils :) присваевается автоматическое "отсекание"
		///		// открывающих-закрывающих тэгов по IDisposable.
		///		// Потому код получается эстетически приятный.
		///		});
		/// </summary>
		/// <param name="pFunc">Код, который формирует поддерево XML документа.
		/// Определить, как делегат.
		/// 
		/// Вызов должен происходить внутри using(new...) {...}, благодоря этому
		/// и обеспечивается правильный порядок расстановок всех закрывающих тэгов.
		/// </param>
		public static string WriteXML(WriteXMLUtilInnerDelegete pFunc)
		{
			using (StringWriter stringWriter = new StringWriter())
			{
				XmlTextWriter xwriter = new XmlTextWriter(stringWriter);
				xwriter.Formatting = Formatting.Indented;
				xwriter.Indentation = 4;

				// Passing true writes standalone="yes" in the declaration.
				xwriter.WriteStartDocument(true);
				// All caller content is wrapped in a single RootEntry element, which gives the
				// document one root even when the delegate writes several siblings.
				using (XMLWriteUtils xw = new XMLWriteUtils(xwriter, "RootEntry"))
				{
					pFunc(xw);
				}
				// Closing the document also closes any element the delegate left open.
				xwriter.WriteEndDocument();

				xwriter.Close();
				return stringWriter.ToString();
			}
		}

		#region Other

		public void Attribute(string sName, string sValue)
		{
			_xwriter.WriteAttributeString(sName, sValue);
		}

		public void Attribute(string sName, Guid vValue)
		{
			_xwriter.WriteAttributeString(sName, vValue.ToString());
		}

		public void Attribute(string sName, DateTime vValue)
		{
			// A DateTime is stored as raw ticks in invariant culture, so its kind is lost; a
			// reader must rebuild it from ticks.
			_xwriter.WriteAttributeString(sName, vValue.Ticks.ToString(CultureInfo.InvariantCulture));
		}

		public void Attribute(string sName, TimeSpan vValue)
		{
			_xwriter.WriteAttributeString(sName, vValue.Ticks.ToString(CultureInfo.InvariantCulture));
		}

		public void Attribute(string sName, int nValue)
		{
			_xwriter.WriteAttributeString(sName, nValue.ToString(CultureInfo.InvariantCulture));
		}

		public void Attribute(string sName, long nValue)
		{
			_xwriter.WriteAttributeString(sName, nValue.ToString(CultureInfo.InvariantCulture));
		}

		public void Attribute(string sName, double nValue)
		{
			// Invariant culture keeps the decimal point fixed regardless of the server's regional
			// settings.
			_xwriter.WriteAttributeString(sName, nValue.ToString(CultureInfo.InvariantCulture));
		}

		public void Attribute(string sName, float nValue)
		{
			_xwriter.WriteAttributeString(sName, nValue.ToString(CultureInfo.InvariantCulture));
		}

		#endregion Other

	}
}
