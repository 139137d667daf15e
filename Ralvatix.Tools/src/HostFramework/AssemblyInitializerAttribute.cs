using System;

namespace Ralvatix.Tools.HostFramework
{
	/// <summary>
	/// Атрибут, помечающий фабрику инициализаторов.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	public sealed class AssemblyInitializerAttribute : Attribute
	{
		#region Блок полей и свойств

		/// <summary>
		/// Held as a type name string, so it is not checked at compile time. Allowed once per
		/// assembly and not inherited.
		/// </summary>
		private readonly string m_factoryType;

		/// <summary>
		/// Тип класса фабрики.
		/// </summary>
		public string FactoryType
		{
			get { return m_factoryType; }
		}
		#endregion Блок полей и свойств

		#region Конструкторы

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AssemblyInitializerAttribute"/>.
		/// </summary>
		/// <param name="factoryType">
		/// Тип класса фабрики инициализаторов.
		/// </param>
		public AssemblyInitializerAttribute(string factoryType)
		{
			m_factoryType = factoryType;
		}
		#endregion Конструкторы
	}
}
