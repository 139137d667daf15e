using System;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Аргументы события изменения состояния пользователя
	/// </summary>
	public sealed class UserEventArgs : EventArgs
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <param name="action">Действие</param>
		public UserEventArgs(IProjectUser user, UserAction action)
		{
			Constraints.ParameterNotNull(user, "user");
			User = user;
			Action = action;
		}

		/// <summary>
		/// Пользователь
		/// </summary>
		public IProjectUser User
		{
			get;
			private set;
		}

		/// <summary>
		/// Действие
		/// </summary>
		public UserAction Action
		{
			get;
			private set;
		}
	}
}
