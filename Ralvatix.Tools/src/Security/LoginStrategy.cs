using System;
using Ralvatix.Tools.Utilities;
namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Стратегия проверки безопасности
	/// </summary>
	public abstract class LoginStrategy
	{
		/// <summary>
		/// Вход пользователя (хешированный пароль)
		/// </summary>
		/// <param name="loginService">Сервис входа</param>
		/// <param name="ipAddress">Ip адрес провязки</param>
		/// <param name="clientId">ID проводника</param>
		/// <param name="name">Имя пользователя</param>
		/// <param name="hashPassword">Хеширванный пароль</param>
		public abstract void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, byte[] hashPassword);

		/// <summary>
		/// Вход задачи администрирования
		/// </summary>
		/// <param name="loginService">Сервис входа</param>
		/// <param name="ipAddress">Ip адрес провязки</param>
		/// <param name="clientId">ID проводника</param>
		/// <param name="name">Имя задачи</param>
		/// <param name="password">Пароль</param>
		/// <exception cref="System.ArgumentNullException">Параметр "name" равен null.</exception>
		public abstract void LoginUser(ILoginUser loginService, string ipAddress, Guid clientId, string name, string password);

		/// <summary>
		/// Проверка пароля
		/// </summary>
		/// <param name="loginService">Сервис входа</param>
		/// <param name="ipAddress">IP адрес входа</param>
		/// <param name="name">Имя пользователя</param>
		/// <param name="hashPassword">Хешированный пароль</param>
		/// <exception cref="System.ArgumentNullException">
		/// Параметр "name" равен null.
		/// </exception>
		public abstract bool CheckPassword(ILoginUser loginService, string ipAddress, string name, byte[] hashPassword);

		/// <summary>
		/// Выход пользователя
		/// </summary>
		/// <param name="name">Имя пользователя</param>
		/// <param name="loginService">Сервис входа</param>
		/// <param name="clientId">ID проводника</param>
		/// <exception cref="System.ArgumentNullException">Параметр "name" равен null.</exception>
		public abstract void LogoffUser(ILoginUser loginService, string name, Guid clientId);

		/// <summary>
		/// Пользователь по имени
		/// </summary>
		/// <param name="userName">Имя пользователя</param>
		public abstract IProjectUser GetUser(string userName);

		/// <summary>
		/// Пользователь по имени с сервера
		/// </summary>
		/// <param name="loginService">Сервис входа</param>
		/// <param name="userName">Имя пользователя</param>
		public abstract IProjectUser GetUserFromServer(ILoginUser loginService, string userName);

		/// <summary>
		/// Пользователь по ID
		/// </summary>
		public abstract IProjectUser GetUserPerClient(Guid clientId);

		/// <summary>
		/// Последний пользователь
		/// </summary>
		public abstract IProjectUser LastUser { get; }

		/// <summary>
		/// Имена пользователей вошедгих с каждой стороны
		/// </summary>
		public abstract string[] LoginUsers {get;}

		/// <summary>
		/// Имена зарегистрированных администраторов
		/// </summary>
		/// <param name="loginService">Сервис входа</param>
		public abstract string[] GetProjectUsers(ILoginUser loginService);

		/// <summary>
		/// Роли проекта
		/// </summary>
		/// <param name="loginService">Сервис входа</param>
		public abstract IProjectRole[] GetProjectRoles(ILoginUser loginService);


		#region Events
		/// <summary>
		/// Событие изменения пользователей
		/// </summary>
		public event EventHandler<UserEventArgs> LoginUserChanged;

		/// <summary>
		/// Вызов события LoginUserChanged
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <param name="action">Действие проводника</param>
		protected void OnLoginUserChanged(IProjectUser user, UserAction action)
		{
			EventHandler<UserEventArgs> handler = LoginUserChanged;
			if (handler != null) handler(this, new UserEventArgs(user, action));
		}
		#endregion
	}
}
