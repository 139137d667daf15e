/*
 * Contract for checking a user's password and administrator rights by user name.
 */
namespace Ralvatix.SCADA.WebControl.Security
{
    /// <summary>
    /// Проверка подлинности пользователей.
    /// </summary>
    public interface IAuthenticator
    {
        bool Authenticate(string userName, char[] password);

        bool IsAdministrator(string userName);
    }
}
