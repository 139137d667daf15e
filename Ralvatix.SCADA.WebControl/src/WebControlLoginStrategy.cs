using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Security;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Задает политику взаимодействия между компонентами системы при доступе к сервисам удаленного проекта.
	/// </summary>
	internal sealed class WebControlLoginStrategy : ClientLoginStrategy
	{
		/// <summary>
		/// Counts logins per name, so a name stays in LoginUsers until it has logged off as many
		/// times as it logged in.
		/// </summary>
		private readonly Dictionary<string, Int32> m_usersToCountMap = new Dictionary<string, Int32>();
		private readonly List<IProjectUser> m_projectUsersList = new List<IProjectUser>();
		private IProjectUser m_lastUser;

		/// <summary>
		/// Производит возможную предобработку данных при входе пользователя в систему.
		/// </summary>
		/// <param name="loginService">Объект удаленной службы входа в рабочее пространство.</param>
		/// <param name="ipAddress">IP адрес рабочей станции.</param>
		/// <param name="clientId">Идентификатор клиента.</param>
		/// <param name="name">Имя вошедшего пользователя.</param>
		/// <param name="hashPassword">Хэш пароля вошедшего пользователя.</param>
		/// <remarks>Для успешного входа также необходимо включить это имя в перечень вошедших пользователей <see cref="ClientLoginStrategy.LoginUsers"/>.</remarks>
		public override void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, byte[] hashPassword)
		{
			try
			{
				loginService.LoginUser(false, ipAddress, clientId, name, hashPassword);
				this.m_lastUser = loginService.LastUser;
				if (this.m_lastUser != null)
				{
					m_projectUsersList.Add(this.m_lastUser);
				}
			}
			catch (ProjectSecurityException)
			{
				// Security exceptions pass through unchanged; any other failure is wrapped as a
				// remote connection error.
				throw;
			}
			catch (Exception ex)
			{
				throw new ProjectSecurityException(Strings.RemoteProjectConnectionError, ex);
			}
			// The counter is updated only after the remote login has succeeded.
			if (!m_usersToCountMap.ContainsKey(name))
			{
				m_usersToCountMap[name] = 1;
			}
			else
			{
				m_usersToCountMap[name] = m_usersToCountMap[name] + 1;
			}
			if (m_lastUser != null)
			{
				OnLoginUserChanged(m_lastUser, UserAction.Login);
			}
		}

		/// <summary>
		/// Производит возможную предобработку данных при выходе пользователя из системы.
		/// </summary>
		/// <param name="name">Имя выходящего пользователя.</param>
		/// <param name="clientId">Идентификатор клиента.</param>
		/// <param name="loginService">Объект удаленной службы входа в рабочее пространство.</param>
		/// <remarks>Для успешного выхода также необходимо удалить это имя из перечня вошедших пользователей <see cref="ClientLoginStrategy.LoginUsers"/>.</remarks>
		public override void LogoffUser(ILoginUser loginService, string name, Guid clientId)
		{
			try
			{
				// Names that were never counted are ignored without calling the remote service.
				if (!m_usersToCountMap.ContainsKey(name))
				{
					return;
				}
				loginService.LogoffUser(false, name, clientId);
				if (m_usersToCountMap[name] == 1)
				{
					m_usersToCountMap.Remove(name);
				}
				else
				{
					m_usersToCountMap[name] = m_usersToCountMap[name] - 1;
				}
				// Only the first user found with this name is removed, even if the same name
				// logged in more than once.
				var removeUser = this.m_projectUsersList.Find(item => item.Name == name);
				if (removeUser != null)
				{
					m_projectUsersList.Remove(removeUser);
					// LastUser falls back to the most recently added user still in the list, or
					// null when the list is empty.
					this.m_lastUser = m_projectUsersList.Count == 0
											? null
											: m_projectUsersList[m_projectUsersList.Count - 1];
					OnLoginUserChanged(removeUser, UserAction.Logoff);
				}
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ProjectSecurityException(Strings.RemoteProjectConnectionError, ex);
			}
		}

		public override IProjectUser GetUser(string userName)
		{
			// Returns the first user with a matching name, or null when none is found.
			return m_projectUsersList.Count == 0
				? null
					: this.m_projectUsersList.Find(item => item.Name == userName);
		}

		/// <summary>
		/// Получает последнего вошедшего пользователя.
		/// </summary>
		/// <returns>Последний вошедший пользователь. Если вошедших пользователей никогда не было либо все вошедшие пользователи вышли из системы, то возвращает null.</returns>
		public override IProjectUser LastUser
		{
			get
			{
				return this.m_lastUser;
			}
		}

		/// <summary>
		/// Получает имена зарегистрированных в системе пользователей.
		/// </summary>
		/// <returns>Имена зарегистрированных в системе пользователей.</returns>
		public override string[] LoginUsers
		{
			get
			{
				string[] loginUsers = new string[m_usersToCountMap.Count];
				m_usersToCountMap.Keys.CopyTo(loginUsers, 0);
				return loginUsers;
			}
		}
	}
}
