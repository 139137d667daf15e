/*
 * Client-side login bookkeeping that forwards each request to an ILoginUser service, always
 * passing false as its first argument. It keeps the logged-in names, the user objects in login
 * order, a map from client id to user and the last user. A successful login adds to all of these
 * and raises the login event. Logoff removes them and makes the most recently added remaining user
 * the last user. Project user names and roles are fetched once and cached. Service failures other
 * than ProjectSecurityException reach callers as a connection-error ProjectSecurityException.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	public class ClientLoginStrategy : LoginStrategy
	{
		#region Methods
		/// <summary>
		/// If the service call throws, nothing is recorded locally. The string-password overload
		/// below follows the same steps.
		/// </summary>
		public override void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, byte[] hashPassword)
		{
			// A name may be logged in only once at a time; a second login with the same name
			// throws before anything is recorded.
			if(m_loginUsersNames.Contains(name))
				throw new ProjectSecurityException(string.Format(Strings.UserAlreadyEnterInSystem, name));
			try
			{
				loginService.LoginUser(false, ipAddress, clientId, name, hashPassword);
				m_lastUser = loginService.LastUser;
				m_projectUsersList.Add(m_lastUser);
			    // A client id already mapped keeps its first user; a later login from the same
			    // client does not replace it.
			    if (!m_users2Clients.ContainsKey(clientId))
			        m_users2Clients.Add(clientId, LastUser);
			}
			catch (ProjectSecurityException)
			{
				throw;
			}
			catch(Exception ex)
			{
				throw new ProjectSecurityException(Strings.RemoteProjectConnectionError, ex);
			}
			// The name is recorded only after the service accepts the login, and the event follows
			// it.
			m_loginUsersNames.Add(name);
			OnLoginUserChanged(m_lastUser, UserAction.Login);
		}
        public override void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, string password)
        {
            if (m_loginUsersNames.Contains(name))
                throw new ProjectSecurityException(string.Format(Strings.UserAlreadyEnterInSystem, name));
            try
            {
                loginService.LoginUser(false, ipAddress, clientId, name, password);
                m_lastUser = loginService.LastUser;
                m_projectUsersList.Add(m_lastUser);
                if (!m_users2Clients.ContainsKey(clientId))
                    m_users2Clients.Add(clientId, LastUser);
            }
            catch (ProjectSecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ProjectSecurityException(Strings.RemoteProjectConnectionError, ex);
            }
            m_loginUsersNames.Add(name);
            OnLoginUserChanged(m_lastUser, UserAction.Login);
        }
		/// <summary>
		/// A rejected password comes back as false rather than an exception; other failures are
		/// wrapped.
		/// </summary>
		public override bool CheckPassword(ILoginUser loginService, string ipAddress, string name, byte[] hashPassword)
		{
			try
			{
				return loginService.CheckPassword(false, ipAddress, name, hashPassword);
			}
			catch(ProjectSecurityException)
			{
				return false;
			}
			catch(Exception ex)
			{
				throw new ProjectSecurityException(Strings.RemoteProjectConnectionError, ex);
			}
		}
		/// <summary>
		/// Errors are published, not thrown. If the service call fails, local state is left as it
		/// was.
		/// </summary>
		public override void LogoffUser(ILoginUser loginService, string name, Guid clientId)
		{
		    try
		    {
		        loginService.LogoffUser(false, name, clientId);
                if (m_users2Clients.ContainsKey(clientId))
                {
                    m_users2Clients.Remove(clientId);                    
                }
		        // The name is dropped even when no user object matches, but the logoff event fires
		        // only when one does.
		        m_loginUsersNames.Remove(name);
				IProjectUser user = m_projectUsersList.Find(item => item.Name == name);
				if (user != null)
				{
					m_projectUsersList.Remove(user);
					// LastUser falls back to the user added most recently among those still logged
					// in, or null when none remain.
					m_lastUser = m_projectUsersList.Count > 0 ? m_projectUsersList[m_projectUsersList.Count - 1] : null;
					OnLoginUserChanged(user, UserAction.Logoff);
				}    
		    }
		    catch(Exception ex)
		    {
		        RemoteErrorPublisher.Publish(this, ex);
		    }
		}
		/// <summary>
		/// Asks the service each time; nothing is cached.
		/// </summary>
		public override IProjectUser GetUserFromServer(ILoginUser loginService, string userName)
		{
			IProjectUser user = loginService.GetUser(userName);
			return user;
		}
		/// <summary>
		/// Searches only locally logged-in users; the first match by name wins, and null means
		/// none.
		/// </summary>
		public override IProjectUser GetUser(string userName)
		{
			if (m_projectUsersList.Count > 0)
			{
				return m_projectUsersList.Find(item => item.Name == userName);
			}
			return null;
		}
		public override IProjectUser GetUserPerClient(Guid clientId)
		{
			if(!m_users2Clients.ContainsKey(clientId))
                return null;
			return m_users2Clients[clientId];	
		}
		#endregion

		#region Properties
		public override IProjectUser LastUser
		{
			get
			{
				return m_lastUser;
			}
		}
		public override string[] LoginUsers
		{
			get
			{
				// Returns a copy, so callers cannot change the internal list.
				return m_loginUsersNames.ToArray();
			}
		}
		/// <summary>
		/// A failure publishes the error and returns an empty array without caching it, so the next
		/// call asks the service again.
		/// </summary>
		public override string[] GetProjectUsers(ILoginUser loginService)
		{
			if (m_projectUsers == null)
			{
				try
				{
					m_projectUsers = loginService.ProjectUsers;
				}
				catch(Exception ex)
				{
					RemoteErrorPublisher.Publish(this, ex);
					return new string[0];
				}
			}
			return m_projectUsers;
		}
		/// <summary>
		/// Same caching and retry behaviour as GetProjectUsers.
		/// </summary>
		public override IProjectRole[] GetProjectRoles(ILoginUser loginService)
		{
			if (m_projectRoles == null)
			{
				try
				{
					m_projectRoles = loginService.ProjectRoles;
				}
				catch (Exception ex)
				{
					RemoteErrorPublisher.Publish(this, ex);
					return new ProjectRole[0];
				}
			}
			return m_projectRoles;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Protected so derived strategies can see who is logged in.
		/// </summary>
		protected readonly List<string> m_loginUsersNames = new List<string>();
		private readonly List<IProjectUser> m_projectUsersList = new List<IProjectUser>();
	    private Dictionary<Guid, IProjectUser> m_users2Clients = new Dictionary<Guid, IProjectUser>();
		private IProjectUser m_lastUser;
		private string[] m_projectUsers;
		private IProjectRole[] m_projectRoles;
		#endregion
	}
}
