/*
 * User session contract. It logs users in by hashed or plain password, checks passwords, logs
 * users off per client Guid, and looks up users. It also lists logged-in users, project users and
 * roles, and raises LoginUserChanged.
 */
using System;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Security
{
	public interface ILoginUser
	{
		void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, byte[] hashPassword);
		void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, string password);
		bool CheckPassword(bool isLocal, string ipAddress, string name, byte[] hashPassword);
		void LogoffUser(bool isLocal, string name, Guid clientId);
        IProjectUser GetUser(string userName);
        IProjectUser GetCurrentUserPerClient(Guid clientId);

		string[] LoginUsers { get; }
		IProjectUser LastUser { get; }
		string[] ProjectUsers { get; }
		IProjectRole[] ProjectRoles { get; }
		bool IsProtected { get; }
		Guid ClientId { get; }

		event EventHandler<UserEventArgs> LoginUserChanged;
	} // interface ILoginUser
} // namespace Ralvatix.Tools.Security
