/*
 * Extension methods that fill values from a cache dictionary into strings, using each value's
 * ToString. Format replaces "{cache:key}" placeholders. FormatConnection replaces the values of
 * key=value pairs in a connection string, mapping the keys "User ID" and "Password" to "login" and
 * "password". Text whose key is absent from the cache stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging
{
    public static class ProjectCacheHelper
    {
        public static string Format(this IDictionary<string, object> cache, string formatString)
        {
            Constraints.ParameterNotNull(cache, "cache");
            Constraints.ParameterNotNull(formatString, "formatString");
            // Matches "{cache:key}" in any letter case with optional spaces. Example:
            // "Server={cache: host}" with host = "db1" gives "Server=db1".
            string pattern = @"{\s*cache\s*:\s*([\w+\s*]+)\s*}";
            var cacheRegex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Match match = cacheRegex.Match(formatString);
            StringBuilder sb = new StringBuilder(formatString);
            for (; match.Success; match = match.NextMatch())
            {
                if (match.Groups.Count == 2)
                {
                    string key = match.Groups[1].Value.Trim();
                    object valueAsString;
                    if(cache.TryGetValue(key,out valueAsString))
                    {
                        // Replace changes every occurrence of this exact placeholder text, not
                        // only the current match.
                        sb= sb.Replace(match.Groups[0].Value, valueAsString.ToString());
                    }   
                }                
            }
            return sb.ToString();
        }
        public static string FormatConnection(this IDictionary<string, object> cache, string connectionString)
        {
            Constraints.ParameterNotNull(cache, "cache");
            Constraints.ParameterNotNull(connectionString, "connectionString");
            // Example: "User ID=;Password=x" with login = "bob" and password = "p". The empty
            // value is filled at index 8, leaving offset 3. Then "x" at original index 18 is
            // replaced at 21, giving "User ID=bob;Password=p".
            string pattern = @";?\s*([\w+\s*]+)\s*=\s*([\w+\s*\.*,*:*]*)\s*;?";
            var cacheRegex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Match match = cacheRegex.Match(connectionString);
            int offset = 0;
            StringBuilder sb = new StringBuilder(connectionString);
            for (; match.Success; match = match.NextMatch())
            {
                if (match.Groups.Count == 3)
                {
                    string key = match.Groups[1].Value.Trim();
                    // The key mapping is exact and case-sensitive after trimming.
                    if (key=="User ID")
                        key = "login";
                    else if(key=="Password")
                        key = "password";
                    object valueAsString;
                    if (cache.TryGetValue(key, out valueAsString))
                    {
                        if(match.Groups[2].Value.Length>0)
                        {
                            // Swaps the old value for the new one at its shifted position; offset
                            // then grows by the length difference.
                            sb = sb.Remove(match.Groups[2].Index+offset, match.Groups[2].Length).Insert(match.Groups[2].Index+offset, valueAsString.ToString());
                            offset += valueAsString.ToString().Length - match.Groups[2].Length;
                        }
                        else
                        {
                            // Empty values are filled by inserting at the match position; offset
                            // tracks the length change of earlier edits so later positions still point at
                            // the right place.
                            sb = sb.Insert(match.Groups[2].Index+offset, valueAsString.ToString());
                            offset += valueAsString.ToString().Length;
                        }
                    }
                }
            }
            return sb.ToString();
        }
    }
}
