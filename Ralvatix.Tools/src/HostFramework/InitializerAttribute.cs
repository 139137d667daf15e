using System;

namespace Ralvatix.Tools.HostFramework
{
	/// <summary>
	/// Атрибут, помечающий класс инициализатора.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[Serializable]
	public sealed class InitializerAttribute : Attribute
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="InitializerAttribute"/>.
		/// </summary>
		public InitializerAttribute()
		{
		}
	}
}
