/*
 * Hashing is checked against SHA256 computed directly, encryption through reflection on the
 * internal CryptHelper, and persistence by saving ProjectSecuritySettings to a temporary XML file
 * through SecuritySettingsHelper and loading it back. The round trip covers the project id check,
 * roles, a roles group, and a user with a password and role ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Project users, roles and groups saved to XML load back equal; passwords are SHA-256 of UTF-8.
    public class SecuritySettingsTests
    {
        [Fact]
        public void PasswordHashIsSha256OfUtf8()
        {
            byte[] expected;
            using (var sha = SHA256.Create())
                expected = sha.ComputeHash(Encoding.UTF8.GetBytes("пароль1"));
            Assert.Equal(expected, SecurityHelper.HashPassword("пароль1".ToCharArray()));
        }

        [Fact] // CryptHelper is internal: equal texts under one password encrypt differently and decrypt back.
        public void EncryptingTheSameTextTwiceGivesDifferentCiphertexts()
        {
            // CryptHelper is internal, so it is found by full name in the SecurityHelper assembly;
            // Encrypt and Decrypt are static, hence the null target.
            Type crypt = typeof(SecurityHelper).Assembly.GetType("Ralvatix.Tools.Security.CryptHelper");
            var encrypt = crypt.GetMethod("Encrypt", new[] { typeof(string), typeof(string) });
            var first = (string)encrypt.Invoke(null, new object[] { "setpoint 42", "pw" });
            var second = (string)encrypt.Invoke(null, new object[] { "setpoint 42", "pw" });
            Assert.NotEqual(first, second);
            // The second, differing ciphertext still decrypts with the same password, so whatever
            // varies between the two calls travels inside the ciphertext.
            Assert.Equal("setpoint 42", crypt.GetMethod("Decrypt", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { second, "pw" }));
        }

        [Fact]
        public void SettingsSavedToXmlLoadBackEqual()
        {
            var operators = new ProjectRole(Guid.NewGuid(), "Operators", "plant operators");
            var engineers = new ProjectRole(Guid.NewGuid(), "Engineers", "");
            var shift = new ProjectRolesGroup(Guid.NewGuid(), "Shift", "", new List<ProjectRole> { operators });
            // Created with an empty hash, two role ids and no group ids; SetPassword then fills
            // the hash.
            var user = new ProjectUser(Guid.NewGuid(), "ivanov", new byte[0], AuthenticationType.Local, "first shift",
                new List<Guid> { operators.Id, engineers.Id }, new List<Guid>());
            user.SetPassword("secret");
            var settings = new ProjectSecuritySettings
            {
                Users = new List<ProjectUser> { user },
                Roles = new List<ProjectRole> { operators, engineers },
                RolesGroups = new List<ProjectRolesGroup> { shift },
                IsEditUsersRuntime = true,
                ProjectId = Guid.NewGuid(),
            };

            // A unique temporary name keeps runs apart; finally deletes the file even when an
            // assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "ralvatix-security-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                SecuritySettingsHelper.SaveSettingsToFile(settings, path);
                ProjectSecuritySettings loaded;
                SecuritySettingsHelper.LoadSettingsFromFile(path, out loaded);

                Assert.True(SecuritySettingsHelper.CheckProjectId(settings.ProjectId, loaded));
                // Any id other than the saved one is refused.
                Assert.False(SecuritySettingsHelper.CheckProjectId(Guid.NewGuid(), loaded));
                Assert.True(loaded.IsEditUsersRuntime);
                Assert.Equal(new[] { "Operators", "Engineers" }, loaded.Roles.ConvertAll(role => role.Name));
                Assert.Equal("plant operators", loaded.GetRole(operators.Id).Description);

                ProjectUser copy = loaded.GetUser("ivanov");
                Assert.Equal(user.Id, copy.Id);
                Assert.Equal("first shift", copy.Description);
                // The file keeps the hash of "secret", never the text.
                Assert.Equal(SecurityHelper.HashPassword("secret".ToCharArray()), copy.HashPassword);
                Assert.Equal(new[] { operators.Id, engineers.Id }, copy.RolesId);
                // Loading adds the groups of a user's roles (CheckUsersRolesGroups).
                Assert.Equal(new[] { shift.Id }, copy.RolesGroupsId);
                // The group keeps its own list of roles.
                Assert.Equal(new[] { operators.Id }, loaded.GetRolesGroup(shift.Id).RolesId);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
