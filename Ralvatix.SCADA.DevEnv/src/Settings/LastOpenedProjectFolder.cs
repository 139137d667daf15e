using System.Configuration;
using System.IO;

namespace Ralvatix.SCADA.Devenv.Settings
{
    /// <summary>
    /// Класс ConfigurationSection для запоминания последней открытой папки
    /// </summary>
    internal class LastOpenedProjectFolder : ConfigurationSection
    {
        public const string SectionName = @"lastOpenedProjectFolder";

        #region ConstructorsDestructors

        /// <summary>
        /// Инициализировать экземпляр класса
        /// </summary>
        public LastOpenedProjectFolder()
        {
            SectionInformation.AllowExeDefinition =
                ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        #endregion // ConstructorsDestructors

        /// <summary>
        /// Keeps the three most recent paths, newest first; for example, with the list A,B,C,
        /// opening B gives B,A,C and opening D gives D,A,B. Comparison is case-sensitive and
        /// ordinal, and fileName must not be null.
        /// </summary>
        public void SetRecentProject(string fileName)
        {
            // The folder is remembered even when the order of the list does not change.
            PathToDir = Path.GetDirectoryName(fileName);
            if (fileName.Equals(RecentProject1)) return;
            if (fileName.Equals(RecentProject2))
            {
                RecentProject2 = RecentProject1;
                RecentProject1 = fileName;
            }
            else
            {
                RecentProject3 = RecentProject2;
                RecentProject2 = RecentProject1;
                RecentProject1 = fileName;
            }
        }

        /// <summary>
        /// Получить или задать папку последнего открытого проекта
        /// </summary>
        [ConfigurationProperty("lastOpenedProjectFolder")]
        public string PathToDir
        {
            // The value is stored under the section name, which matches the attribute name
            // "lastOpenedProjectFolder" declared on this property.
            get { return (string)this[SectionName]; }
            set { this[SectionName] = value; }
        }

        /// <summary>
        /// Получить или задать открывать ли welcome screen
        /// </summary>
        [ConfigurationProperty("isOpenWelcome")]
        public string IsOpenWelcome
        {
            // Returns an empty string, never null, when nothing is saved yet.
            get { return (string)this["isOpenWelcome"] ?? string.Empty; }
            set { this["isOpenWelcome"] = value; }
        }

        /// <summary>
        /// Получить или задать путь новедавно открывавшегося проекта
        /// </summary>
        [ConfigurationProperty("recentProject1")]
        public string RecentProject1
        {
            get { return (string)this["recentProject1"]; }
            set { this["recentProject1"] = value; }
        }

        /// <summary>
        /// Получить или задать путь новедавно открывавшегося проекта
        /// </summary>
        [ConfigurationProperty("recentProject2")]
        public string RecentProject2
        {
            get { return (string)this["recentProject2"]; }
            set { this["recentProject2"] = value; }
        }

        /// <summary>
        /// Получить или задать путь новедавно открывавшегося проекта
        /// </summary>
        [ConfigurationProperty("recentProject3")]
        public string RecentProject3
        {
            get { return (string)this["recentProject3"]; }
            set { this["recentProject3"] = value; }
        }
    }
}
