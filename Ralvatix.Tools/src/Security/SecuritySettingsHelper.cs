using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Implements utilities to perform storage and loading of the <see cref="ProjectSecuritySettings"/>
    /// </summary>
    public static class SecuritySettingsHelper
    {
        static bool SaveDictionaryStream(string filter, out Stream stream, out int filterIndex)
        {
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.Filter = filter;
                saveDialog.FilterIndex = 1;
                saveDialog.RestoreDirectory = true;
                // The dialog opens in the language-specific Dictionaries folder under the global
                // settings path.
                saveDialog.InitialDirectory = PathUtilities.Combine(HostConfiguration.Instance.GlobalSettingsPath, "Dictionaries", HostConfiguration.Instance.Language);
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // FileMode.Create overwrites an existing file; any open failure is
                        // reported as false with no stream.
                        stream = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.Write);
                        filterIndex = saveDialog.FilterIndex;
                        return true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        stream = null;
                        filterIndex = -1;
                        return false;
                    }

                }
                else
                {
                    stream = null;
                    filterIndex = -1;
                    return false;
                }
            }

        }

        static bool SaveDictionaryStream(string path, out Stream stream)
        {
            try
            {
                stream = new FileStream(path, FileMode.Create, FileAccess.Write);
                return true;
            }
            catch (Exception)
            {
                stream = null;
                return false;
            }

        }


        /// <summary>
        /// Saves the active directory and rights settings to the file
        /// </summary>
        /// <param name="settings">Security settings object</param>
        public static void SaveSettingsToFile(ProjectSecuritySettings settings)
        {
            Stream stream;
            int filterIndex;
            if (SaveDictionaryStream(Strings.SecuritySettings_Filters, out stream, out filterIndex))
            {
                // The stream is disposed even when serialization fails; errors are shown to the user,
                // and a partial file may be left.
                using (stream)
                {
                    try
                    {
                        ProjectSecuritySavingSettings savingSettings = new ProjectSecuritySavingSettings(settings);
                        XmlSerializer ser = new XmlSerializer(typeof(ProjectSecuritySavingSettings));
                        ser.Serialize(stream, savingSettings);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Saves the active directory and rights settings to the file
        /// </summary>
        /// <param name="settings">Security settings object</param>
        /// <param name="path"> The directory path for saving of the settings</param>
        public static void SaveSettingsToFile(ProjectSecuritySettings settings, string path)
        {
            Stream stream;
            if (SaveDictionaryStream(path, out stream))
            {
                using (stream)
                {
                    ProjectSecuritySavingSettings savingSettings = new ProjectSecuritySavingSettings(settings);
                    XmlSerializer ser = new XmlSerializer(typeof(ProjectSecuritySavingSettings));
                    ser.Serialize(stream, savingSettings);
                }
            }


        }


        /// <summary>
        /// Gets the active directory and rights settings from the file
        /// </summary>
        /// <param name="path">The path to the data structure</param>
        /// <param name="settings"><see cref="ProjectSecuritySettings"/></param>
        public static void LoadSettingsFromFile(string path, out ProjectSecuritySettings settings)
        {
            // Settings start as a new default object, which is kept when the file cannot be
            // opened.
            settings = new ProjectSecuritySettings();
            Stream stream;
            if (OpenDictionaryStream(path, out stream))
            {

                using (stream)
                {
                    // Deserialization errors are not caught here and reach the caller.
                    XmlSerializer deser = new XmlSerializer(typeof(ProjectSecuritySavingSettings));
                    ProjectSecuritySavingSettings savingSettings =
                            (ProjectSecuritySavingSettings)deser.Deserialize(stream);
                    settings = savingSettings.GetSecuritySettings();
                }
            }

        }

        static bool OpenDictionaryStream(string path, out Stream stream)
        {
            try
            {
                stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                return true;
            }
            catch (IOException)
            {
                stream = null;
                return false;
            }
        }

        /// <summary>
        /// To check the storage and application projects on identifire.
        /// </summary>
        /// <param name="projectId">Current project id.</param>
        /// <param name="loadProjectSecuritySettings">The storage saved security settings</param>
        /// <returns>True - if the id's match; False - id's conflicted</returns>
        public static bool CheckProjectId(Guid projectId, ProjectSecuritySettings loadProjectSecuritySettings)
        {
            return (projectId.Equals(loadProjectSecuritySettings.ProjectId));
        }
    }
}
