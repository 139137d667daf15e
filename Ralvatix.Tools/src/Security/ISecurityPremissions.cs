/*
 * Checks permission for an action name against a security object collection and an owner. The
 * check runs for the current user, for given user names, or for logged-in users, and the last two
 * are also overloaded with a leading client Guid.
 */
using System;

namespace Ralvatix.Tools.Security
{
    public interface ISecurityPremissions
    {
        bool CheckPremission(
            SecurityObjectCollection securityObjects, String actionName, Object owner);
        bool CheckPremissionForUsers(
            String[] userNames, SecurityObjectCollection securityObjects, String actionName, Object owner);
        bool CheckPermissionsForLoggedUsers(
            SecurityObjectCollection securityObjects, String actionName, Object owner);
        bool CheckPremissionForUsers(
            Guid clientId, String[] userNames, SecurityObjectCollection securityObjects, String actionName, Object owner);
        bool CheckPermissionsForLoggedUsers(
            Guid clientId, SecurityObjectCollection securityObjects, String actionName, Object owner);
    }
}
