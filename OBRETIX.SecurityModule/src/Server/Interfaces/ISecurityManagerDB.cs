namespace OBRETIX.SecurityModule.Server.Interfaces
{
    /// <summary>
    /// Интерфейс БД модуля безопасности: пользователи, роли и сеансы.
    /// </summary>
    public interface ISecurityManagerDB : IUsersManagerDB, IRolesManagerDB, ISessionManagerDB
    {
    }
}
