using System;


namespace Ralvatix.ControlService.DBSettingsInterfaces
{
    /// <summary>
	/// Интерфейс для управления информацией о зарегистрированных типов компонент в контрольном сервере
	/// </summary>
	public interface IComponentTypesDBManager
	{
		/// <summary>
		/// Регистрация типа компонента
		/// </summary>
		/// <param name="vType">Информация о типе</param>
		void RegisterComponentType(SComponentTypeInfo vType);

		/// <summary>
		/// Снятие регистрации компонента
		/// </summary>
		/// <remarks>Должны быть сняты регистрации всех компонент данного типа</remarks>
		/// <param name="vTypeID">Идентификатор регистрации</param>
		void UnregisterComponentType(System.Guid vTypeID);

		/// <summary>
		/// Перечисление зарегистрированных типов компонент
		/// </summary>
		/// <param name="pTypes">Отсортированый по имени массив с идентификаторами
		/// контролируемых компонент</param>
		void EnumComponentTypes(out SComponentTypeInfo[] pTypes);

		/// <summary>
		/// Получение информации о типе компонента
		/// </summary>
		/// <param name="vTypeID">Идентификатор типа</param>
		/// <param name="vTypeInfo">Идентификатор типа</param>
		void GetComponentType(System.Guid vTypeID, out SComponentTypeInfo vTypeInfo);

        /// <summary>
        /// No comment describes this member, and no implementation of it is shown.
        /// </summary>
        Int32 GetValue { get; }
        Int32 GetValue2 { get; }
	}
}
