using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Роль проекта
	/// </summary>
	[Serializable]
	public class ProjectRole : ProjectSecurityElement, IProjectRole
	{
		#region Construction
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Идентификатор роли</param>
		/// <param name="name">Имя роли</param>
		/// <param name="description">Описание роли</param>
		public ProjectRole(Guid id, string name, string description)
			: base(id, name, description)
		{
		}

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public ProjectRole()
		{
		}

		/// <summary>
		/// Create
		/// </summary>
		public static ProjectRole Create()
		{
			return new ProjectRole(Guid.NewGuid(), Strings.NewProjectRoleName, string.Empty);
		}
		#endregion
	}
}
