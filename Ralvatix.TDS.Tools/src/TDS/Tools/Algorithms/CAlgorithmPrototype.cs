/*
 * Abstract base for algorithm prototypes that write a self-description. The description holds the
 * name, the type GUID, an icon placeholder, the output tags, then the input tags, then a "User"
 * section supplied by a derived class. There are two parallel paths: one writes to an
 * XmlTextWriter using string element names, the other writes to an IDataSaver using integer
 * TagName ids. Each GetPrototype overload fills the attributes of an element the caller has
 * already opened. Derived classes supply Name and GetTypeID, fill the tag arrays, and override
 * XMLSaveUserInfo(XmlTextWriter) and UpadatePrototype(XmlNode) to store and restore their own
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.Algorithms
{
	public abstract class CAlgorithmPrototype : IAlgorithmPrototype, INamingOperationStrategy
	{
		#region Properties: Protected/
		/// <summary>
		/// Tag policies are fixed at construction. The matching arrays below may stay null, in
		/// which case only the policy code is written.
		/// </summary>
		protected ETagPolicy m_nInputs;
		protected ETagPolicy m_nOutputs;
		protected ETagPolicy m_nRegisters;
		protected SAlgorithmTagInfo[] m_pInputs;
		protected SAlgorithmTagInfo[] m_pOutputs;
		protected SAlgorithmTagInfo[] m_pRegisters;
		#endregion

		#region IAlgorithmPrototype Implementation

		public abstract string Name { get; }
		public abstract Guid GetTypeID();
		#endregion

		protected CAlgorithmPrototype(ETagPolicy nInputs, ETagPolicy nOutputs, ETagPolicy nRegisters)
		{
			m_nInputs = nInputs;
			m_nOutputs = nOutputs;
			m_nRegisters = nRegisters;
		}

		/// <summary>
		/// Shorthand for prototypes without registers: the register policy becomes NoTag.
		/// </summary>
		protected CAlgorithmPrototype(ETagPolicy nInputs, ETagPolicy nOutputs)
			: this(nInputs, nOutputs, ETagPolicy.NoTag) { }
	
		#region IAlgorithmPrototype implementation
		/// <summary>
		/// Attributes are written before any child element, so this must run right after the caller
		/// opens the prototype element.
		/// </summary>
		public void GetPrototype(XmlTextWriter xwriter)
		{
			xwriter.WriteAttributeString("m_name", Name);
			xwriter.WriteAttributeString("vID", GetTypeID().ToString());
			xwriter.WriteAttributeString("sIcon", "null"); // Иконка

			//Сохраняем выходы и входы
			xwriter.WriteStartElement("Outputs");
			XMLSaveTags(xwriter, "Output", m_nOutputs, ref m_pOutputs);
			xwriter.WriteEndElement();

			xwriter.WriteStartElement("Inputs");
			XMLSaveTags(xwriter, "Input", m_nInputs, ref m_pInputs);
			xwriter.WriteEndElement();

			xwriter.WriteStartElement("User");
			XMLSaveUserInfo(xwriter);
			xwriter.WriteEndElement();
		}

		public void GetPrototype(IDataSaver iSaver)
		{
			iSaver.WriteAttribute(TagName.m_name, Name);
			iSaver.WriteAttribute(TagName.m_idAlg, GetTypeID());
			iSaver.WriteAttribute(TagName.m_iconName, "null"); // Иконка

			//Сохраняем выходы и входы
			iSaver.WriteStartElement(TagName.Outputs);
			XMLSaveTags(iSaver, TagName.Output, m_nOutputs, ref m_pOutputs);
			iSaver.WriteEndElement();

			iSaver.WriteStartElement(TagName.Inputs);
			XMLSaveTags(iSaver, TagName.Input, m_nInputs, ref m_pInputs);
			iSaver.WriteEndElement();

			iSaver.WriteStartElement(TagName.User);
			XMLSaveUserInfo(iSaver);
			iSaver.WriteEndElement();
		}

		private static void XMLSaveTags(XmlWriter xwriter, string sTag, ETagPolicy nTagPlicy, ref SAlgorithmTagInfo[] psTagInfo)
		{
			// Maps the policy to the stored nType code: Unlimited 1, Named 2, NoTag 0, One 3. Any
			// other value writes no nType attribute.
			switch (nTagPlicy)
			{
				case ETagPolicy.Unlimited:
					xwriter.WriteAttributeString("nType", "1");
					break;
				case ETagPolicy.Named:
					xwriter.WriteAttributeString("nType", "2");
					break;
				case ETagPolicy.NoTag:
					xwriter.WriteAttributeString("nType", "0");
					break;
				case ETagPolicy.One:
					xwriter.WriteAttributeString("nType", "3");
					break;
			}

			if (psTagInfo != null)
			{
				//Сохранение тегов
				foreach (SAlgorithmTagInfo TagInfo in psTagInfo)
				{
					xwriter.WriteStartElement(sTag);

					xwriter.WriteAttributeString("m_name", TagInfo.m_name);
					xwriter.WriteAttributeString("vDataTypeID", TagInfo.m_idType.ToString());

					// A struct built with default() has a null attribute list, hence the check.
					// Each attribute becomes an empty Attribute element that carries only its
					// name.
					if (TagInfo.m_attributes != null)
					{
						foreach (string sAttrib in TagInfo.m_attributes)
						{
							xwriter.WriteStartElement("Attribute");
							xwriter.WriteAttributeString("m_name", sAttrib);
							xwriter.WriteEndElement();
						}
					}
					xwriter.WriteEndElement();
				}
			}
		}

		private static void XMLSaveTags(IDataSaver iSaver, int nTag, ETagPolicy nTagPlicy, ref SAlgorithmTagInfo[] psTagInfo)
		{
			// Stores the enum's integer value directly, so this code follows ETagPolicy's declared
			// values rather than the mapping in the XML overload. Tag attributes are not written
			// on this path.
			iSaver.WriteAttribute(TagName.nType, (int) nTagPlicy);

			if (psTagInfo != null)
			{
				//Сохранение тегов
				foreach (SAlgorithmTagInfo TagInfo in psTagInfo)
				{
					iSaver.WriteStartElement(nTag);

					iSaver.WriteAttribute(TagName.m_name, TagInfo.m_name);
					iSaver.WriteAttribute(TagName.vDataTypeID, TagInfo.m_idType);

					iSaver.WriteEndElement();
				}
			}
		}


		public virtual void UpadatePrototype(XmlNode oXml) {}

		protected virtual void XMLSaveUserInfo(XmlTextWriter xwriter) {}
		/// <summary>
		/// Packs the XML user section into one string value: the output of the XmlTextWriter
		/// overload, wrapped in a User element. Overriding only the XML overload therefore covers
		/// both paths.
		/// </summary>
		protected virtual void XMLSaveUserInfo(IDataSaver iSaver)
		{
			iSaver.WriteValue(XMLDict.WriteXML(delegate(XmlTextWriter xwriter)
			{
				xwriter.WriteStartElement("User");
				XMLSaveUserInfo(xwriter);
				xwriter.WriteEndElement();
			}));
		}

		/// <summary>
		/// Reverses XMLSaveUserInfo(IDataSaver): reads the stored string and parses it. When the
		/// parsed node has a User child, it calls the XmlNode overload with that parsed node
		/// itself. With no User child, nothing is restored.
		/// </summary>
		public virtual void UpadatePrototype(IDataLoadTag iLoader)
		{
			string sValue;
			iLoader.GetValue(out sValue);
			XMLDict.LoadXML(sValue, delegate(XmlNode oNode)
			                        {
				                        foreach (XmlNode oChild in oNode)
				                        {
				                        	if (oChild.Name == "User")
				                        	{
				                        		UpadatePrototype(oNode);
				                        		break;
				                        	}
				                        }
			                        });
		}

		/// <summary>
		/// Default naming strategy: the output array is the same array instance as the input.
		/// </summary>
		public virtual void RenameInputs(string[] pNamesBefore, out string[] pNamesAfter) { pNamesAfter = pNamesBefore; }
		public virtual void RenameOutputs(string[] pNamesBefore, out string[] pNamesAfter) { pNamesAfter = pNamesBefore; }
		#endregion
	}
	
	public struct SAlgorithmTagInfo
	{
		public string m_name;
		public Guid m_idType;
		public List<string> m_attributes;
		public bool m_errorIfNotFound;
		/// <summary>
		/// Copies the attributes into a new list, so later changes to the source don't reach the
		/// tag. A null source gives an empty list.
		/// </summary>
		public SAlgorithmTagInfo(string mName, Guid vType, IEnumerable<string> sAttributes, bool mError)
		{
			m_name = mName;
			m_idType = vType;
			m_attributes = sAttributes == null ? new List<string>() : new List<string>(sAttributes);
			m_errorIfNotFound = mError;
		}
	}
}
