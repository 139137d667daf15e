using System;

namespace Ralvatix.SCADA.WebControl.Lib.Alarms
{
	/// <summary>
	/// Класс описывает информацию об аварии и её именовании.
	/// </summary>
	[Serializable]
	public class AlarmNodeInfo 
	{

		/// <summary>
		/// Представляет имя аварии.
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// Представляет имя приложения.
		/// </summary>
		public readonly string ProjectItemName;

		/// <summary>
		/// Представляет индекс аварии.
		/// </summary>
		public readonly int AlarmIndex;

		/// <summary>
		/// Представляет тип узла электронной карты справочника аварий.
		/// </summary>
		public readonly AlarmNodeType NodeType;

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="projectItemName">Имя приложения.</param>
		/// <param name="index">Индекс аварии.</param>
		/// <param name="name">Имя аварии.</param>
		/// <param name="nodeType">Тип узла справочника аварий.</param>
		public AlarmNodeInfo(string projectItemName, int index, string name, AlarmNodeType nodeType)
		{
			// All fields are readonly and set only here, so they cannot be reassigned after
			// construction.
			ProjectItemName = projectItemName;
			AlarmIndex = index;
			Name = name;
			NodeType = nodeType;
		}
	}
}
