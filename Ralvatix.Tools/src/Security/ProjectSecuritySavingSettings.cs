using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Контейнер настроек безопасности проекта, сохраняемый в слежатом представлении
	/// </summary>
	[Serializable]
	public class ProjectSecuritySavingSettings
	{
		#region Construction

		/// <summary>
		/// Конструктор
		/// </summary>
		public ProjectSecuritySavingSettings(ProjectSecuritySettings settings)
		{
			Users = settings.Users.ToArray();
			Roles = settings.Roles.ToArray();
			RolesGroups = settings.RolesGroups.ToArray();
			IsEditUsersRuntime = settings.IsEditUsersRuntime;
			EditHashPassword = settings.EditHashPassword;
			ProjectId = settings.ProjectId;
		}

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public ProjectSecuritySavingSettings()
		{
			Users = new ProjectUser[0];
			Roles = new ProjectRole[0];
			RolesGroups = new ProjectRolesGroup[0];
			IsEditUsersRuntime = false;
			EditHashPassword = new byte[0];
			ProjectId = new Guid();
		}
		#endregion

		#region Members
		/// <summary>
		/// Настройки безопасности проекта
		/// </summary>
		public ProjectSecuritySettings GetSecuritySettings()
		{
			var securitySettings = new ProjectSecuritySettings
																									{
																										Users = new List<ProjectUser>(Users),
																										Roles = new List<ProjectRole>(Roles),
																										RolesGroups = new List<ProjectRolesGroup>(RolesGroups),
																										IsEditUsersRuntime = IsEditUsersRuntime,
																										EditHashPassword = EditHashPassword,
																										ProjectId = ProjectId
																									};
			securitySettings.CheckUsersRolesGroups();
			return securitySettings;
		}
		#endregion


		#region ProtectedFields
		/// <summary>
		/// Идентификатор проекта 
		/// </summary>
		public Guid ProjectId;

		/// <summary>
		/// Учетные записи
		/// </summary>
		public ProjectUser[] Users;

		/// <summary>
		/// Роли
		/// </summary>
		public ProjectRole[] Roles;

		/// <summary>
		/// Группы ролей
		/// </summary>
		public ProjectRolesGroup[] RolesGroups;

		/// <summary>
		/// Редактирование учетных записей
		/// </summary>
		public bool IsEditUsersRuntime;

		/// <summary>
		/// Пароль для доступа к редактированию учетных записей во время выполнения
		/// </summary>
		public byte[] EditHashPassword;


		#endregion
	}
}
