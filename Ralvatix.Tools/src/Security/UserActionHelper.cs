namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Действия с пользователем системы
	/// </summary>
	public static class UserActionHelper
	{
		public static bool Is(this UserAction action, UserAction chekedAction)
		{
			return (action & chekedAction) == chekedAction;
		}
	}
}
