using System;

namespace Ralvatix.ControlService
{
	/// <summary>
	/// Содержит полную информацию о типе объектов
	/// </summary>
	[Serializable]
	public struct SComponentTypeInfo
	{
		/// <summary>
		/// A value type marked Serializable. Its fields are public and copied on every assignment.
		/// </summary>
		public System.Guid vID;
		public string sName;
		public string sClassifer;
		public bool bIsComponentPacked;
		public string sDllName;
		public string vClassName;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="vID">Уникальный идентификатор типа компонент</param>
		/// <param name="sName">Имя типа компонент</param>
		/// <param name="sClassifer">Классификатор типа компонент</param>
		/// <param name="bIsComponentPacked">
		/// true - если компонент упакован в dll, false - если это обычная dll
		/// </param>
		/// <param name="sComName">
		/// Имя файла dll который содержит в себе компонент требуемого типа
		/// </param>
		/// <param name="vComCLSID">
		/// Идентификатор класса, который является реализацией компонента типа
		/// </param>
		public SComponentTypeInfo(
			bool bIsComponentPacked,
			string sClassifer,
			string sComName,
			string sName,
			string vComCLSID,
			System.Guid vID)
		{
			this.bIsComponentPacked = bIsComponentPacked;
			this.sClassifer = sClassifer;
			this.sDllName = sComName;
			this.sName = sName;
			this.vClassName = vComCLSID;
			this.vID = vID;
		}

        /// <summary>
        /// Формирует xml строку, 
        /// </summary>
        /// <param name="xwriter">xwriter</param>
        public void ToXML(System.Xml.XmlWriter xwriter)
        {
            xwriter.WriteStartElement("SComponentTypeInfo");
            xwriter.WriteAttributeString("bIsComponentPacked", this.bIsComponentPacked.ToString());
            xwriter.WriteAttributeString("sClassifer", this.sClassifer);
            xwriter.WriteAttributeString("sDllName", this.sDllName);
            xwriter.WriteAttributeString("sName", this.sName);
            // Writes through the plain XmlWriter. The element and attribute names match the field
            // names.
            xwriter.WriteAttributeString("vClassName", this.vClassName.ToString());
            xwriter.WriteAttributeString("vID", this.vID.ToString());
            xwriter.WriteEndElement();
        }

        #region Сериализация SComponentTypeInfo

/// <summary>
/// The numeric tags must match those read by the loading constructor below, and each tag is tied to
/// one field.
/// </summary>
public void ToXML(Ralvatix.WT.Tools.IDataSaver iSaver)
{
	iSaver.WriteStartElement(71);
	iSaver.WriteAttribute(72, this.bIsComponentPacked);
	iSaver.WriteAttribute(73, this.sClassifer);
	iSaver.WriteAttribute(74, this.sDllName);
	iSaver.WriteAttribute(14, this.sName);
	iSaver.WriteAttribute(75, this.vClassName);
	iSaver.WriteAttribute(12, this.vID);
	iSaver.WriteEndElement();
}
/// <summary>
/// Reads the fields with the same tags and in the same order as ToXML(IDataSaver) writes them.
/// </summary>
public SComponentTypeInfo(Ralvatix.WT.Tools.IDataLoadTag iLoader)
{
	iLoader.GetAttribute(72, out this.bIsComponentPacked);
	iLoader.GetAttribute(73, out this.sClassifer);
	iLoader.GetAttribute(74, out this.sDllName);
	iLoader.GetAttribute(14, out this.sName);
	iLoader.GetAttribute(75, out this.vClassName);
	iLoader.GetAttribute(12, out this.vID);
}
public override string ToString()
{
	return this.sName;
}

#endregion

	}
}
