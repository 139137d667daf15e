/*
 * Tracks users logged in through a login service. It keeps a login count per name, a list of the
 * returned project users in login order, and the most recent one as LastUser. Both LoginUser
 * overloads differ only in taking a hashed or plain password. Each passes false as the first
 * argument, turns any failure other than ProjectSecurityException into one, and counts the login
 * only after the service succeeds. LogoffUser undoes one login and picks the new LastUser from the
 * list.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Security;


namespace Ralvatix.SCADA.WebControl.Process
{
	internal sealed class WebControlLoginStrategy : ClientLoginStrategy
    {
        private readonly Dictionary<string, int> m_usersToCountMap =
            new Dictionary<string, int>();

        private readonly List<IProjectUser> m_projectUsersList =
            new List<IProjectUser>();

        private IProjectUser m_lastUser = null;

        public override void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, byte[] hashPassword)
        {
            try
            {
                loginService.LoginUser(false, ipAddress, clientId, name, hashPassword);

				// LastUser can be null; it is still appended, the name lookups skip null items,
				// and the login event is raised only when it is non-null.
				this.m_lastUser = loginService.LastUser;
				this.m_projectUsersList.Add(this.m_lastUser);
            }
            catch (ProjectSecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
				throw new ProjectSecurityException(
					Strings.RemoteProjectConnectionError, ex);
            }
            // The same name logged in twice has a count of 2, so it needs two log-offs to leave
            // LoginUsers.
            if (!m_usersToCountMap.ContainsKey(name))
            {
                m_usersToCountMap[name] = 1;
            }
            else
            {
                m_usersToCountMap[name]++;
            }

            if (this.m_lastUser != null)
            {
				this.OnLoginUserChanged(
					this.m_lastUser, UserAction.Login);            
            }
        }

        public override void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, string password)
        {
            try
            {
                loginService.LoginUser(false, ipAddress, clientId, name, password);

				this.m_lastUser = loginService.LastUser;
				this.m_projectUsersList.Add(this.m_lastUser);
			}
            catch (ProjectSecurityException)
            {
                throw;
            }
			catch (Exception ex)
			{
				throw new ProjectSecurityException(
					Strings.RemoteProjectConnectionError, ex);				
			}
            if (!m_usersToCountMap.ContainsKey(name))
            {
                m_usersToCountMap[name] = 1;
            }
            else
            {
                m_usersToCountMap[name]++;
            }

            if (this.m_lastUser != null)
			{
				this.OnLoginUserChanged(
					this.m_lastUser, UserAction.Login);            
            }
        }

        public override void LogoffUser(ILoginUser loginService, string name, Guid clientId)
        {
            try
            {
                // A name never logged in, or already fully logged off, returns without calling the
                // service.
                if (!m_usersToCountMap.ContainsKey(name))
                {
                    return;
                }

				loginService.LogoffUser(false, name, Guid.Empty);

                if (m_usersToCountMap[name] == 1)
                {
                    m_usersToCountMap.Remove(name);
                }
                else
                {
                    m_usersToCountMap[name]--;
                }

                // Removes the first list entry with this name, and LastUser becomes the last
                // remaining entry. For example, logins A, B, A leave [A, B, A]; a log-off of A
                // leaves [B, A], with LastUser A and A's count at 1.
                var user = m_projectUsersList.Find(item => item != null && item.Name == name);
                if (user != null)
                {
					m_projectUsersList.Remove(user);
					this.m_lastUser = this.m_projectUsersList.Count != 0
						? this.m_projectUsersList[this.m_projectUsersList.Count - 1] : null;
					this.OnLoginUserChanged(user, UserAction.Logoff);
                }
            }
            catch (ProjectSecurityException)
            {
                throw;
            }
			catch (Exception ex)
			{
				throw new ProjectSecurityException(
					Strings.RemoteProjectConnectionError, ex);
			}
        }

        public override IProjectUser GetUser(string userName)
		{
			// Returns the earliest logged-in user with that name, or null.
			return this.m_projectUsersList.Count != 0
				? this.m_projectUsersList.Find(item => item != null && item.Name == userName)
				: null;
        }

        public override IProjectUser LastUser
		{
			get
			{
				return this.m_lastUser;
			}
        }

        public override string[] LoginUsers
        {
            get
            {
                // Holds one entry per distinct logged-in name, however many times that name logged
                // in.
                var result = new string[m_usersToCountMap.Count];
                m_usersToCountMap.Keys.CopyTo(result, 0);

                return result;
            }
        }
	}
}
