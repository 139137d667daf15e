using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Группа ролей проекта
	/// </summary>
	[Serializable]
	public class ProjectRolesGroup : ProjectSecurityElement
	{
		#region Construction
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Id ProjectRolesGroup</param>
		/// <param name="name">Имя ProjectRolesGroup</param>
		/// <param name="description">Описание ProjectRolesGroup</param>
		/// <param name="rolesId">Идентификаторы ролей</param>
		public ProjectRolesGroup(Guid id, string name, string description, List<Guid> rolesId)
			: base(id, name, description)
		{
			m_rolesId = rolesId;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Id ProjectRolesGroup</param>
		/// <param name="name">Имя ProjectRolesGroup</param>
		/// <param name="description">Описание ProjectRolesGroup</param>
		public ProjectRolesGroup(Guid id, string name, string description)
			: this(id, name, description, new List<Guid>())
		{
		}

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public ProjectRolesGroup()
		{
			m_rolesId = new List<Guid>();
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Id ProjectRolesGroup</param>
		/// <param name="name">Имя ProjectRolesGroup</param>
		/// <param name="description">Описание ProjectRolesGroup</param>
		/// <param name="roles">Роли</param>
		public ProjectRolesGroup(Guid id, string name, string description, List<ProjectRole> roles)
			: this(id, name, description, SecurityHelper.GetIdentifiers(roles))
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Идентификаторы ролей группы
		/// </summary>
		[XmlIgnore]
		public List<Guid> RolesId
		{
			get { return m_rolesId; }
			set { m_rolesId = value; }
		}

		/// <summary>
		/// Идентификатор роли
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Guid[] Roles_Id
		{
			get { return m_rolesId.ToArray(); }
			set { m_rolesId = new List<Guid>(value); }
		}

		/// <summary>
		/// Create
		/// </summary>
		public static ProjectRolesGroup Create()
		{
			return new ProjectRolesGroup(Guid.NewGuid(), Strings.NewProjectRoleGroupName, string.Empty);
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Copy objects
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ProjectRolesGroup _objClone = (ProjectRolesGroup)base.Clone();
			_objClone.m_rolesId = new List<Guid>(m_rolesId);
			return _objClone;
		}
		#endregion

		#region ProtectedFields
		private List<Guid> m_rolesId;
		#endregion
	}
}
