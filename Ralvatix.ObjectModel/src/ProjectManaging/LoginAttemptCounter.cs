/*
 * Tracks login attempts per user name in memory, storing an attempt count and the time of the last
 * attempt. The attempt limit (default 5) and the reset interval in minutes (default 10) are read
 * from host configuration at construction. Callers record each attempt with SetAttemptTime, test
 * IsRetriesElapsed and IsTimeOutElapsed, and clear a user with Reset or RemoveLoginedUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging
{
    /// <summary>
    /// The class counts the user login attempts 
    /// </summary>
    sealed class LoginAttemptCounter
    {
        private readonly int MaxLoginAttempt;
        public int ResetLoginAttemptInterval { get; private set; }
        private readonly List<LoginedUser> m_loginedUsers = new List<LoginedUser>();
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginAttemptCounter"/> class.
        /// </summary>
        public LoginAttemptCounter()
        {
            MaxLoginAttempt = 5;
            this.ResetLoginAttemptInterval = 10;
            if (!String.IsNullOrEmpty(HostConfiguration.Instance.RetryCount))
            {
                // Convert.ToInt32 throws on non-numeric text; zero or negative values keep the
                // default.
                var temp = Convert.ToInt32(HostConfiguration.Instance.RetryCount);
                if (temp > 0)
                    MaxLoginAttempt = temp;
            }
            if (!String.IsNullOrEmpty(HostConfiguration.Instance.LoginTimeout))
            {
                var tempTimeOut = Convert.ToInt32(HostConfiguration.Instance.LoginTimeout);
                if (tempTimeOut > 0)
                    this.ResetLoginAttemptInterval = tempTimeOut;
            }
        }
        public void Reset(string name)
        {
            Constraints.CheckNotNullOrEmpty(name, "Name");
            // SingleOrDefault would throw on duplicate names, but SetAttemptTime adds an entry
            // only when none exists.
            var user = m_loginedUsers.SingleOrDefault(u => u.Name == name);
            if (user != null)
            {
                user.AttemptCount = 0;
            }
        }
        /// <summary>
        /// An unknown name gives false. Example: interval 10 and last attempt 11 minutes ago gives
        /// true.
        /// </summary>
        public bool IsTimeOutElapsed(string name)
        {
            var user = m_loginedUsers.SingleOrDefault(u => u.Name == name);
            var timeout = false;
            if (user != null)
            {
                timeout = (DateTime.Now.ToUniversalTime() - user.LastAttempt.ToUniversalTime()).TotalMinutes > this.ResetLoginAttemptInterval;
            }
            return timeout;
        }
        /// <summary>
        /// An unknown name gives false. Example: limit 5 and 5 recorded attempts gives true.
        /// </summary>
        public bool IsRetriesElapsed(string name)
        {
            var user = m_loginedUsers.SingleOrDefault(u => u.Name == name);
            var isRetriesElapsed=false;
            if (user != null)
            {                
                isRetriesElapsed = user.AttemptCount >= MaxLoginAttempt;
            }
            return isRetriesElapsed;
        }

        /// <summary>
        /// Creates the entry on first use. A user already at the limit whose interval has passed
        /// has the count reset, so this attempt counts as 1. Otherwise the count keeps rising past
        /// the limit.
        /// </summary>
        public void SetAttemptTime(string name)
        {
            var user = m_loginedUsers.SingleOrDefault(u => u.Name == name);
            if (user == null)
            {
                // MinValue does not affect this first call, because a count of 0 is below any
                // positive limit.
                user = new LoginedUser { Name = name, AttemptCount = 0, LastAttempt = DateTime.MinValue };
                m_loginedUsers.Add(user);
            }
            if (user.AttemptCount >= MaxLoginAttempt && IsTimeOutElapsed(name))
            {
                Reset(name);
                user.LastAttempt = DateTime.Now;
            }
            user.LastAttempt = DateTime.Now;
            user.AttemptCount++;
        }
        public void RemoveLoginedUser(string name)
        {
            var user = m_loginedUsers.SingleOrDefault(u => u.Name == name);
            if (user != null)
            {
                m_loginedUsers.Remove(user);
            }
        }

        #region Nested type: LoginedUser

        private sealed class LoginedUser
        {
            public string Name { get; set; }
            public int AttemptCount { get; set; }
            public DateTime LastAttempt { get; set; }
        }

        #endregion
	}
}
