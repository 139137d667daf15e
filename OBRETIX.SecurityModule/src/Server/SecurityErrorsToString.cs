/*
 * Converts a SecurityErrors code into display text. Most codes map to localized resource strings,
 * OK maps to a fixed literal, and any code without its own case falls through to a generic text
 * that ends with the numeric value.
 */
namespace OBRETIX.SecurityModule.Server
{
    /// <summary>Описывает как переводить код ошибки в текст.</summary>
    internal class SecurityErrorsToString
    {
        /// <summary>Проинтерпретированный в текст код ошибки модуля безопасности.</summary>
        /// <param name="nError">Код ошибки для интерпретации.</param>
        /// <returns>Строка с описанием ошибки.</returns>
        public static string GetText(SecurityErrors nError)
        {
            // InvalidUserID shares the invalid user name text.
            switch (nError)
            {
                // OK is not localized.
                case SecurityErrors.OK: return "OK";
                case SecurityErrors.AccessDenie: return Properties.Resources.AccessDenie;
                case SecurityErrors.InvalidUserName: return Properties.Resources.InvalidUserName;
                case SecurityErrors.UserAlreadyExsist: return Properties.Resources.UserAlreadyExsist;
                case SecurityErrors.InvalidUserID: return Properties.Resources.InvalidUserName;
                case SecurityErrors.DataBaseError: return Properties.Resources.DataBaseError;
                case SecurityErrors.UserNotFound: return Properties.Resources.UserNotFound;

                case SecurityErrors.InvalidRoleID: return Properties.Resources.InvalidRoleID;
                case SecurityErrors.InvalidRoleName: return Properties.Resources.InvalidRoleName;
                case SecurityErrors.RoleAlreadyExsist: return Properties.Resources.RoleAlreadyExsist;
                case SecurityErrors.RoleNotFound: return Properties.Resources.RoleNotFound;

                case SecurityErrors.ObjectNotFound: return Properties.Resources.ObjectNotFound;
                case SecurityErrors.ActionNotFound: return Properties.Resources.ActionNotFound;
                case SecurityErrors.SessionNotFound: return Properties.Resources.SessionNotFound;
                // A code without its own case gets this text followed by its integer value. For
                // example, a value of 42 ends in "№42".
                default: return "--== UNCNOWN ERROR ==-- №" + (int)nError;
            }
        }
    }
}
