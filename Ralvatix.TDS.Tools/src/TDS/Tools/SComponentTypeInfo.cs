using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Свойства типа компонента
	/// </summary>
	public struct SComponentTypeInfo
	{
		/// <summary>
		/// Идентификатор типа компонента
		/// </summary>
		public Guid vID;
		/// <summary>
		/// Имя типа компоеннта
		/// </summary>
		public string sName;
		/// <summary>
		/// Классификатор типа компонента
		/// </summary>
		public string sClassifer;
		/// <summary>
		/// Признак упакованности компонента
		/// </summary>
		public bool bIsComponentPacked;
		/// <summary>
		/// Имя библиотеки, в которой расположен тип компонента
		/// </summary>
		public string sDllName;
		/// <summary>
		/// Имя класса, определяющий тип компонента
		/// </summary>
		public string vClassName;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="bIsComponentPacked">Признак упакованности компонента</param>
		/// <param name="sClassifer">Классификатор компонента</param>
		/// <param name="sComName">Имя библиотеки, в которой расположен тип компонента</param>
		/// <param name="sName">Имя типа компонента</param>
		/// <param name="vComCLSID">Имя класса, определяющий тип компонента</param>
		/// <param name="vID">ID типа компонента</param>
		public SComponentTypeInfo(bool bIsComponentPacked, string sClassifer, string sComName, string sName, string vComCLSID, Guid vID)
		{
			this.bIsComponentPacked = bIsComponentPacked;
			this.sClassifer = sClassifer;
			this.sDllName = sComName;
			this.sName = sName;
			this.vClassName = vComCLSID;
			this.vID = vID;
		}

		/// <summary>
		/// Заполнение XML, определяющий тип компонента
		/// </summary>
		/// <param name="iSaver">Объект записи</param>
		public void ToXML(IDataSaver iSaver)
		{
			// Numeric codes name the element and attributes; the constructor from IDataLoadTag
			// reads the same attribute codes, so both sides must change together.
			iSaver.WriteStartElement(EDefault.SComponentTypeInfo);
			iSaver.WriteAttribute(EDefault.bIsComponentPacked, this.bIsComponentPacked);
			iSaver.WriteAttribute(EDefault.sClassifer, this.sClassifer);
			iSaver.WriteAttribute(EDefault.sDllName, this.sDllName);
			iSaver.WriteAttribute(EDefault.sName, this.sName);
			iSaver.WriteAttribute(EDefault.vClassName, this.vClassName);
			iSaver.WriteAttribute(EDefault.vID, this.vID);
			iSaver.WriteEndElement();
		}
		/// <summary>
		/// Восстановление объекта из XML
		/// </summary>
		/// <param name="iLoader">Объект загрузки</param>
		public SComponentTypeInfo(IDataLoadTag iLoader)
		{
			// Attributes are fetched by code, so their read order need not match the write order
			// in ToXML.
			iLoader.GetAttribute(EDefault.bIsComponentPacked, out this.bIsComponentPacked);
			iLoader.GetAttribute(EDefault.sClassifer, out this.sClassifer);
			iLoader.GetAttribute(EDefault.sDllName, out this.sDllName);
			iLoader.GetAttribute(EDefault.sName, out this.sName);
			iLoader.GetAttribute(EDefault.vClassName, out this.vClassName);
			iLoader.GetAttribute(EDefault.vID, out this.vID);
		}

		/// <summary>
		/// Возвращает имя типа компонента
		/// </summary>
		/// <returns>Имя типа компонента</returns>
		public override string ToString()
		{
			return this.sName;
		}

	}

}
