/*
 * Two static helpers: one collects the ids of security elements, the other turns a password into a
 * SHA-256 hash.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Ralvatix.Tools.Security
{
    public class SecurityHelper
    {
        public static List<Guid> GetIdentifiers<T>(IList<T> elements) where T : ProjectSecurityElement
        {
            // The capacity is set to the element count, since exactly one id is added for each
            // element.
            List<Guid> result = new List<Guid>(elements.Count);
            foreach (T element in elements)
            {
                result.Add(element.Id);
            }
            return result;
        }

        /// <summary>
        /// Calculate hash.
        /// </summary>
        /// <param name="clearText">Text.</param>
        /// <returns>Hash</returns>
        public static byte[] HashPassword(char[] clearText)
        {
            Encoding encoding = Encoding.UTF8;
            // GetMaxByteCount gives a buffer that is large enough for any input. For UTF-8 it is
            // (n + 1) × 3, so "abc" gets 12 bytes, and only the 3 bytes actually written are
            // hashed.
            byte[] bytes = new byte[encoding.GetMaxByteCount(clearText.Length)];
            try
            {
                int count = encoding.GetBytes(clearText, 0, clearText.Length, bytes, 0);

                using (HashAlgorithm hash = new SHA256Managed())
                {
                    return hash.ComputeHash(bytes, 0, count);
                }
            }
            finally
            {
                // The buffer holding the encoded password is zeroed even if hashing throws.
                Array.Clear(bytes, 0, bytes.Length);
            }
        }
    }
}
