using System;
using System.Net.Mail;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Static class that contains some methods for working with Email
    /// </summary>
    public static class EmailUtilities
    {
        //FXCOP: EmailUtilities.VerifyEmail
        /// <summary>
        /// Verify email (do not check is email for real)
        /// </summary>
        /// <param name="email">Email</param>
        /// <returns>
        ///	Is email in correct format
        /// </returns>
        public static bool VerifyEmail(string email)
        {
	        email.ParameterNotNull(nameof(email));

            try
            {
                // The MailAddress constructor throws on a malformed address; that is reported as
                // false rather than as an exception.
                MailAddress ma = new MailAddress(email);
                return ma.Address == email;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
