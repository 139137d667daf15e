/*
 * Holds a fixed set of FTP publishing settings in readonly fields: a name, passive-mode flag,
 * server, login, password, target folder, name template, export type and page settings. Both
 * constructors require a non-empty name, name template and server, and use
 * PrintHelper.CreatePageSettings when no page settings are given. GetFtpUri builds a full address
 * from the escaped login, the real or masked password, the server and the folder. GetFtpServerUri
 * returns the server with the FTP prefix. The INamed members expose the name as read-only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Publishing
{
    [Serializable]
    public sealed class FtpPublishOptions : INamed
    {
        private readonly string m_name;
        private readonly bool m_ftpPassiveMode;
        private readonly string m_ftpServer;
        private readonly string m_ftpLogin;
        private readonly string m_ftpPassword;
        private readonly string m_nameTemplate;
        private readonly ExportType m_exportType;
        private readonly System.Drawing.Printing.PageSettings m_pageSettings;
        private readonly string m_ftpFolder;

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The constraint is checked")]
        public FtpPublishOptions(string name, bool ftpPassiveMode, string ftpServer, string ftpLogin,
            string ftpPassword, string ftpFolder, string nameTemplate, ExportType exportType, System.Drawing.Printing.PageSettings pageSettings)
        {
            // Login, password and folder are not checked and may be null or empty; GetFtpUri turns
            // a null login or password into an empty string.
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
            Constraints.CheckNotNullOrEmpty(nameTemplate, nameof(nameTemplate));
            Constraints.CheckNotNullOrEmpty(ftpServer, nameof(ftpServer));
            m_name = name;
            m_ftpPassiveMode = ftpPassiveMode;
            m_ftpServer = ftpServer;
            m_ftpLogin = ftpLogin;
            m_ftpPassword = ftpPassword;
            m_ftpFolder = ftpFolder;
            m_nameTemplate = nameTemplate;
            m_exportType = exportType;
            // A null argument is replaced with new default settings, so PageSettings is not null
            // after this constructor runs.
            m_pageSettings = pageSettings ?? PrintHelper.CreatePageSettings();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The constraint is checked")]
        public FtpPublishOptions(string name, bool ftpPassiveMode, string ftpServer, string ftpLogin,
            string ftpPassword, string ftpFolder, string nameTemplate, ExportType exportType)
        {
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
            Constraints.CheckNotNullOrEmpty(nameTemplate, nameof(nameTemplate));
            Constraints.CheckNotNullOrEmpty(ftpServer, nameof(ftpServer));
            m_name = name;
            m_ftpPassiveMode = ftpPassiveMode;
            m_ftpServer = ftpServer;
            m_ftpLogin = ftpLogin;
            m_ftpPassword = ftpPassword;
            m_ftpFolder = ftpFolder;
            m_nameTemplate = nameTemplate;
            m_exportType = exportType;
            // This overload always starts from default page settings, the same as passing null to
            // the other constructor.
            m_pageSettings = PrintHelper.CreatePageSettings();
        }

        public string Name
        {
            get { return m_name; }
        }

        public bool FtpPassiveMode
        {
            get { return m_ftpPassiveMode; }
        }

        public string FtpServer
        {
            get { return m_ftpServer; }
        }

        public string FtpLogin
        {
            get { return m_ftpLogin; }
        }

        public string FtpPassword
        {
            get { return m_ftpPassword; }
        }

        public string FtpFolder
        {
            get { return m_ftpFolder; }
        }

        public string NameTemplate
        {
            get { return m_nameTemplate; }
        }

        public ExportType ExportType
        {
            get { return m_exportType; }
        }

        public System.Drawing.Printing.PageSettings PageSettings
        {
            get { return m_pageSettings; }
        }

        /// <summary>
        /// When isMaskPassword is true, the text from Strings.Password goes where the password
        /// would be, so the real password is left out of the result.
        /// </summary>
        public string GetFtpUri(bool isMaskPassword)
        {
            // Escaping keeps characters such as ':' or '@' in the login from breaking the
            // user:password@host layout. With a null login and password "p", this gives ":p".
            string authentication = Uri.EscapeDataString(m_ftpLogin ?? string.Empty) + ":";
            if (isMaskPassword)
                authentication += Strings.Password;
            else
                authentication += Uri.EscapeDataString(m_ftpPassword ?? string.Empty);

            // The login and password are escaped and the folder is put in as it is; with login
            // "u", password "p", server "host" and folder "out" the body is "u:p@host/out", and
            // the prefix from Strings.FtpUriStarting is then added unless the result already
            // starts with it.
            var server = m_ftpServer.StartsWith(Strings.FtpUriStarting)
                ? m_ftpServer.Substring(Strings.FtpUriStarting.Length)
                : m_ftpServer;
            // A null folder joins as an empty string. With login "u", password "p", server "host"
            // and no folder, the body is "u:p@host/".
            var result = authentication + "@" + server + "/" + m_ftpFolder;
            // A prefix already held by the server value is removed above, so it appears only once.
            if (!result.StartsWith(Strings.FtpUriStarting))
                result = Strings.FtpUriStarting + result;
            return result;
        }

        public string GetFtpServerUri()
        {
            // Unlike GetFtpUri, this leaves out credentials and folder and returns the server
            // only, adding the prefix unless the server already starts with it.
            if (m_ftpServer.StartsWith(Strings.FtpUriStarting))
                return m_ftpServer;
            return Strings.FtpUriStarting + m_ftpServer;
        }

        #region INamed Members

        string INamed.Name
        {
            get { return Name; }
            // The name is set only in the constructor, so any attempt to set it through INamed
            // throws.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// FullName is the same as Name because the options have no enclosing scope.
        /// </summary>
        public string FullName
        {
            get { return Name; }
        }

        public bool IsVisibleName
        {
            // Always true, whatever the options hold.
            get { return true; }
        }

        #endregion
    }
}
