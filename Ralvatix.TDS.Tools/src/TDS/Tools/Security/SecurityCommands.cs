using System;

namespace Ralvatix.TDS.Tools.Security
{
	/// <summary>
	/// Команда изменения списка пользователей проекта
	/// </summary>
	public class SecurityCommands
	{
		public SecurityCommands()
		{
		}
		/// <summary>
		/// Fixed id shared by senders and receivers of this command; changing it breaks matching.
		/// </summary>
		public static Guid Command = new Guid("AABB1777-593C-46f5-9F30-61389381059A");
	}
}
