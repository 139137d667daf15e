/*
 * Stores lists of tag-to-trend binding templates as binary-serialized files named
 * TagToTrendTemplates.tmpls in two places. The folder of the open project file holds templates
 * flagged VisibleOnlyProject, and the folder of the host's local settings file holds the rest.
 * LoadTemplates reads both files and sets each template's flag from the file it came from, and
 * SaveTemplates writes the two filtered subsets back. ExportTemplates and ImportTemplates use the
 * same serialization on a path the caller chooses. A missing file, or one that fails to
 * deserialize, gives an empty list instead of an exception.
 */
namespace Ralvatix.ObjectModel.TagBindingTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security;

    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.NameTemplates;

    public static class LoadSaveTagToTrendTemplatesHelper
    {
        /// <summary>
        /// Lock shared by LoadTemplates, the two folder-specific saves and Save; the saves re-enter
        /// it through Save, which works because Monitor locks are reentrant on the same thread.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// Appended after a dot to FileName, giving TagToTrendTemplates.tmpls in each folder.
        /// </summary>
        public const string Extention = "tmpls";

        public const string FileName = "TagToTrendTemplates";

        /// <summary>
        /// Writes only one side of the split. Example: three templates flagged true, false, true
        /// with visibleOnlyProject false write just the second one. Save logs write failures and
        /// does not throw them.
        /// </summary>
        public static void ExportTemplates(List<TagToTrendBindingTemplate> templatesForSave, string path, bool visibleOnlyProject)
        {
            var templates = new List<TagToTrendBindingTemplate>();

            templates.AddRange(visibleOnlyProject ? templatesForSave.Where(template => template.VisibleOnlyProject) : templatesForSave.Where(template => !template.VisibleOnlyProject));

            Save(templates, path);
        }

        /// <summary>
        /// Unlike LoadTemplates, the VisibleOnlyProject flags keep whatever values were serialized
        /// in the file.
        /// </summary>
        public static List<TagToTrendBindingTemplate> ImportTemplates(string path)
        {
            var templates = new List<TagToTrendBindingTemplate>();

            templates.AddRange(Load(path));
            return templates;
        }

        /// <summary>
        /// An empty string when no project is open makes the later Path.Combine yield a bare file
        /// name, which resolves against the process's current directory.
        /// </summary>
        private static string GetPathToProjectFolder()
        {
            if (Project.Instance == null)
                return string.Empty;

            return Path.GetDirectoryName(Project.Instance.FileName);
        }

        private static string GetPathToSettingsFolder()
        {
            // Asks the host for the current module's local settings file and keeps only its
            // directory.
            string path = HostConfiguration.Instance.GetLocalSettingsFileName(Path.GetFileName(HostConfiguration.GetModuleName()));
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            path = Path.GetDirectoryName(path);

            return path;
        }
        /// <summary>
        /// Project-folder templates come first in the result, followed by the settings-folder ones.
        /// </summary>
        public static List<TagToTrendBindingTemplate> LoadTemplates()
        {
            lock (Sync)
            {
                var templatesForLoad = new List<TagToTrendBindingTemplate>();

                var path = GetPathToProjectFolder();
                path = Path.Combine(path, FileName);
                path = path + '.' + Extention;
                var templatesFromFile = LoadTemplates(path, TemplateVisibilityType.Project);
                templatesForLoad.AddRange(templatesFromFile);

                path = GetPathToSettingsFolder();
                path = Path.Combine(path, FileName);
                path = path + '.' + Extention;
                templatesFromFile = LoadTemplates(path, TemplateVisibilityType.Global);
                templatesForLoad.AddRange(templatesFromFile);

                return templatesForLoad;
            }
        }

        /// <summary>
        /// After deserializing, every template's VisibleOnlyProject is overwritten: true for the
        /// Project source, false for Global. This way the next SaveTemplates writes each template
        /// back to the file it was read from, whatever flag was stored.
        /// </summary>
        private static List<TagToTrendBindingTemplate> LoadTemplates(string pathToTemplatesFile, TemplateVisibilityType visibilityType)
        {
            var visibleOnlyProject = visibilityType == TemplateVisibilityType.Project;

            // A missing file yields an empty list and logs nothing.
            if (!File.Exists(pathToTemplatesFile))
                return new List<TagToTrendBindingTemplate>();

            FileStream fileStream = null;
            List<TagToTrendBindingTemplate> outputTemplatesList;
            try
            {
                fileStream = new FileStream(pathToTemplatesFile, FileMode.Open, FileAccess.Read);
                BinaryFormatter binFormatter = new BinaryFormatter();

                // Only ArgumentNullException, SerializationException and SecurityException are
                // caught below; any other exception, such as an I/O error, reaches the caller
                // after the finally block runs.
                outputTemplatesList = (List<TagToTrendBindingTemplate>)binFormatter.Deserialize(fileStream);

                outputTemplatesList.ForEach(template => template.VisibleOnlyProject = visibleOnlyProject);
            }
            catch (ArgumentNullException argumentNull)
            {
                // Each of the three handlers logs at Information level and returns a new empty
                // list, so callers see no templates instead of an error.
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, argumentNull);
                return new List<TagToTrendBindingTemplate>();
            }
            catch (System.Runtime.Serialization.SerializationException serializationEx)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, serializationEx);
                return new List<TagToTrendBindingTemplate>();
            }
            catch (SecurityException security)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, security);
                return new List<TagToTrendBindingTemplate>();
            }
            finally
            {
                // The stream stays null if the FileStream constructor itself threw, so there is
                // nothing to close.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return outputTemplatesList;
        }

        /// <summary>
        /// Same reading and error handling as LoadTemplates(string, TemplateVisibilityType), but
        /// the flags are left as stored; used by ImportTemplates and takes no lock.
        /// </summary>
        private static List<TagToTrendBindingTemplate> Load(string path)
        {
            if (!File.Exists(path))
                return new List<TagToTrendBindingTemplate>();

            List<TagToTrendBindingTemplate> outputTemplatesList;
            FileStream fileStream = null;
            try
            {
                var binFormatter = new BinaryFormatter();
                fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                outputTemplatesList = (List<TagToTrendBindingTemplate>)binFormatter.Deserialize(fileStream);
            } 
            catch (ArgumentNullException argumentNull)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, argumentNull);
                return new List<TagToTrendBindingTemplate>();
            }
            catch (System.Runtime.Serialization.SerializationException serializationEx)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, serializationEx);
                return new List<TagToTrendBindingTemplate>();
            }
            catch (SecurityException security)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, security);
                return new List<TagToTrendBindingTemplate>();
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return outputTemplatesList;
        }

        /// <summary>
        /// Project file first, then settings file; each save takes the lock on its own. Each file
        /// is overwritten in full with its subset, so templates missing from the list are dropped,
        /// and an empty subset still writes an empty list.
        /// </summary>
        public static void SaveTemplates(List<TagToTrendBindingTemplate> templatesForSave)
        {
            SaveTemplatesToProjectFolder(templatesForSave);

            SaveTemplatesToSettingsFolder(templatesForSave);
        }

        /// <summary>
        /// Keeps only templates flagged VisibleOnlyProject; with no project open the target is a
        /// relative file name.
        /// </summary>
        private static void SaveTemplatesToProjectFolder(List<TagToTrendBindingTemplate> templatesForSave)
        {
            lock (Sync)
            {
                var projectTemplates = new List<TagToTrendBindingTemplate>();

                foreach (TagToTrendBindingTemplate template in templatesForSave)
                {
                    if (template.VisibleOnlyProject)
                    {
                        projectTemplates.Add(template);
                    }
                }

                string path = GetPathToProjectFolder();
                path = Path.Combine(path, FileName);
                path = path + '.' + Extention;
                Save(projectTemplates, path);
            }
        }

        /// <summary>
        /// Keeps the templates not flagged VisibleOnlyProject, the ones shared through the settings
        /// folder.
        /// </summary>
        private static void SaveTemplatesToSettingsFolder(List<TagToTrendBindingTemplate> templatesForSave)
        {
            lock (Sync)
            {
                var allTemplates = new List<TagToTrendBindingTemplate>();

                foreach (TagToTrendBindingTemplate template in templatesForSave)
                {
                    if (!template.VisibleOnlyProject)
                        allTemplates.Add(template);
                }

                string path = GetPathToSettingsFolder();
                path = Path.Combine(path, FileName);
                path = path + '.' + Extention;
                Save(allTemplates, path);
            }
        }

        /// <summary>
        /// FileMode.Create creates or truncates the file, so it ends up holding only this list. Any
        /// exception, including failure to open, is logged as a warning with no owner window and
        /// swallowed, so callers cannot tell whether the write succeeded.
        /// </summary>
        private static void Save(List<TagToTrendBindingTemplate> templates, string path)
        {
            lock (Sync)
            {
                FileStream fileStream = null;

                try
                {
                    fileStream = new FileStream(path, FileMode.Create);
                    BinaryFormatter binFormatter = new BinaryFormatter();
                    binFormatter.Serialize(fileStream, templates);
                }
                catch (Exception ex)
                {
                    Ralvatix.Tools.Logging.Log.TraceWarning(ObjectModelLog.Trace, ex, (System.Windows.Forms.IWin32Window)null);
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
        }
    }
}
