using System.Xml.Serialization;

using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Объект, хранящий сведения о локальном элементе проекта.
	/// Используется для сохранения ссылки на локальный элемент проекта.
	/// </summary>
	public class LocalItem
	{
		#region Fields
		/// <summary>
		/// Имя локального файла.
		/// </summary>
		private string m_fileName = string.Empty;
		#endregion Fields
		#region Properties
		/// <summary>
		/// Полный путь + имя локального файла
		/// </summary>
		[XmlAttribute]
		public string Path
		{
			get { return m_fileName; }
			set { m_fileName = value; }
		}

		#endregion Properties
	}
}
