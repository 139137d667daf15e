using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Информационная структура компонента. Задает компонент,
	/// в котором размсещается редактор компонента
	/// </summary>

	[Serializable]
	public struct SComponentEditor
	{
		/// <summary>
		/// Ид компонента
		/// </summary>
		public Guid vEditorID;
		/// <summary>
		/// Имя
		/// </summary>
		public string sName;
		/// <summary>
		/// Идентификатор типа компонента, для которого откладывается компонент
		/// </summary>
		public Guid vComponentTypeID;
		/// <summary>
		/// Платформа
		/// </summary>
		public string sPlatform;
		/// <summary>
		/// Имя библиотеки, в которой расположен компонент
		/// </summary>
		public string sDllModule;
		/// <summary>
		/// Имя класса, определяющий компонент
		/// </summary>
		public string sTypeModule;
		/// <summary>
		/// Тип конфигуратора
		/// </summary>
		public int nConfiguratorType;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="vEditorID">Ид компонента</param>
		/// <param name="vComponentTypeID">Идентификатор типа компонента, для которого откладывается компонент</param>
		/// <param name="sName">Имя</param>
		/// <param name="sPlatform">Платформа</param>
		/// <param name="sModule">Имя библиотеки, в которой расположен компонент</param>
		/// <param name="sForm">Имя класса, определяющий компонент</param>
		public SComponentEditor(Guid vEditorID,Guid vComponentTypeID, string sName,string sPlatform, string sModule, string sForm)
		{
			this.vEditorID = vEditorID;
			this.vComponentTypeID = vComponentTypeID;
			
			this.sName = sName;
			this.sPlatform = sPlatform;
			this.sDllModule = sModule;
			this.sTypeModule = sForm;
			// The configurator type always starts at zero.
			this.nConfiguratorType = 0;
		}

		/// <summary>
		/// Сохраняет в сериализованный формат
		/// </summary>
		/// <param name="iSaver">Объект записи</param>
		public void Save(IDataSaver iSaver)
		{
			// Writes attribute codes only; nConfiguratorType is not saved.
			iSaver.WriteStartElement(EDefault.Editor);
			iSaver.WriteAttribute(EDefault.sDllName, this.sDllModule);
			iSaver.WriteAttribute(EDefault.sName, this.sName);
			iSaver.WriteAttribute(EDefault.sPlatform, this.sPlatform);
			iSaver.WriteAttribute(EDefault.sClassifer, this.sTypeModule);
			iSaver.WriteAttribute(EDefault.vType, this.vComponentTypeID);
			iSaver.WriteAttribute(EDefault.vID, this.vEditorID);
			iSaver.WriteEndElement();
		}

	}
}
