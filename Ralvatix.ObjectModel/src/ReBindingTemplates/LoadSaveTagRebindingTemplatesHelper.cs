/*
 * Stores rebinding templates as a BinaryFormatter-serialized List<TagRebindingTemplate> in files
 * named TagRebindingTemplates.rbmpls. Templates flagged VisibleOnlyProject go to the folder of the
 * open project's file, and the rest go to the folder of this module's local settings file.
 * LoadTemplates reads both files and sets each template's flag from the file it came from.
 * SaveTemplates splits the list by that flag and rewrites both files. Export and import work on
 * any path. Read failures of the caught kinds return an empty list, write failures are logged as
 * warnings, and the Sync lock serializes loading and saving.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using System.Linq;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
    public static class LoadSaveTagRebindingTemplatesHelper
	{
        /// <summary>
        /// Appended after a dot to FileName to form the stored file name.
        /// </summary>
        public const string Extention = "rbmpls";
		public const string FileName = "TagRebindingTemplates";
        /// <summary>
        /// Monitor locks are re-entrant, so Save can take this lock again while a SaveTemplatesTo…
        /// method already holds it on the same thread.
        /// </summary>
        private static readonly object Sync = new object();

        public static void ExportTemplates(List<TagRebindingTemplate> templatesForSave,
            string path, bool visibleOnlyProject)
	    {
            List<TagRebindingTemplate> templates = new List<TagRebindingTemplate>(); 
            // Only one group is written; the other is dropped. Example: with two project-only
            // templates and one global template, passing true writes a list of two.
            templates.AddRange(visibleOnlyProject
                ? templatesForSave.Where(template => template.VisibleOnlyProject)
                : templatesForSave.Where(template => !template.VisibleOnlyProject));

            Save(templates, path);
	    }

        public static List<TagRebindingTemplate> ImportTemplates(string path)
        {
            List<TagRebindingTemplate> result = new List<TagRebindingTemplate>();
            // Flags are kept as they were serialized, unlike the private LoadTemplates, which
            // overrides them.
            result.AddRange(Load(path));
            return result;
        }

	    private static string GetPathToProjectFolder()
        {
            // With no project open this is an empty string, so Path.Combine yields the bare file
            // name, which resolves against the current directory.
            return Project.Instance == null ? string.Empty : Path.GetDirectoryName(Project.Instance.FileName);
        }

        private static string GetPathToSettingsFolder()
        {
            // Only the directory of the module's local settings file is used; an empty answer
            // falls back to the bare file name, as above.
            string result = HostConfiguration.Instance.GetLocalSettingsFileName(Path.GetFileName(HostConfiguration.GetModuleName()));
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }
            result = Path.GetDirectoryName(result);
            return result;
        }

        public static List<TagRebindingTemplate> LoadTemplates()
        {
            lock (Sync)
            {
                List<TagRebindingTemplate> result = new List<TagRebindingTemplate>();

                string path = GetPathToProjectFolder();
                path = Path.Combine(path, FileName);
                path = path + "." + Extention;
                // Project templates come first in the result, followed by global ones.
                List<TagRebindingTemplate> templates = LoadTemplates(path, TemplateVisibilityType.Project);
                result.AddRange(templates);

                path = GetPathToSettingsFolder();
                path = Path.Combine(path, FileName);
                path = path + "." + Extention;
                templates = LoadTemplates(path, TemplateVisibilityType.Global);
                result.AddRange(templates);

                return result;

            }
        }

        private static List<TagRebindingTemplate> LoadTemplates(string pathToTemplatesFile, TemplateVisibilityType visibilityType)
        {
            bool visibleOnlyProject = visibilityType == TemplateVisibilityType.Project;

            // A missing file is not an error; it just yields no templates.
            if (!File.Exists(pathToTemplatesFile))
            {
                return new List<TagRebindingTemplate>();
            }
            FileStream fs = null;
            List<TagRebindingTemplate> templates;
            try
            {
                fs = new FileStream(pathToTemplatesFile, FileMode.Open, FileAccess.Read);
                BinaryFormatter bf = new BinaryFormatter();
                templates = (List<TagRebindingTemplate>)bf.Deserialize(fs);
                // The stored flag is replaced by the file's location, so a template read from the
                // project file is always project-only.
                templates.ForEach(template => template.VisibleOnlyProject = visibleOnlyProject);
            }
            catch (ArgumentNullException exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exc);
                return new List<TagRebindingTemplate>();
            }
            catch (System.Runtime.Serialization.SerializationException exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exc);
                return new List<TagRebindingTemplate>();
            }
            catch (SecurityException exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exc);
                return new List<TagRebindingTemplate>();
            }
            finally
            {
                // The finally block also runs on the early returns in the catch blocks, so the
                // stream is closed on every path.
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return templates;          
 
        }

        private static List<TagRebindingTemplate> Load(string path)
        {
            if (!File.Exists(path))
            {
               return new List<TagRebindingTemplate>();
            }
            List<TagRebindingTemplate> templates;
            FileStream fs = null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                templates = (List<TagRebindingTemplate>)bf.Deserialize(fs);
            }
            catch (ArgumentNullException exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exc);
                return new List<TagRebindingTemplate>();
            }
            catch (System.Runtime.Serialization.SerializationException exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exc);
                return new List<TagRebindingTemplate>();
            }
            catch (SecurityException exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exc);
                return new List<TagRebindingTemplate>();
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return templates;
        }

		public static void SaveTemplates(List<TagRebindingTemplate> templatesForSave)
		{
            // Both files are rewritten on every call. If one group is empty, an empty list is
            // serialized and replaces that file's previous contents.
            SaveTemplatesToProjectFolder(templatesForSave);               
            SaveTemplatesToSettingsFolder(templatesForSave);            
		}

        private static void SaveTemplatesToProjectFolder(List<TagRebindingTemplate> templatesForSave)
        {
            lock (Sync)
            {
                List<TagRebindingTemplate> templatesForSaveToProjectFolder = new List<TagRebindingTemplate>();
                foreach (TagRebindingTemplate template in templatesForSave)
                {
                    // Templates go only to the project file if the flag is set, and only to the
                    // settings file if it is not, so none is stored twice.
                    if (template.VisibleOnlyProject)
                    {
                        templatesForSaveToProjectFolder.Add(template);
                    }
                }
                string path = GetPathToProjectFolder();
                path = Path.Combine(path, FileName);
                path = path + "." + Extention;
                Save(templatesForSaveToProjectFolder, path);
            }
        }

        private static void SaveTemplatesToSettingsFolder(List<TagRebindingTemplate> templatesForSave)
        {
            lock (Sync)
            {
                List<TagRebindingTemplate> templatesForSaveToSettingsFolder = new List<TagRebindingTemplate>();
                foreach (TagRebindingTemplate template in templatesForSave)
                {
                    if (!template.VisibleOnlyProject)
                    {
                        templatesForSaveToSettingsFolder.Add(template);
                    }
                }
                string path = GetPathToSettingsFolder();
                path = Path.Combine(path, FileName);
                path = path + "." + Extention;
                Save(templatesForSaveToSettingsFolder, path);
            }            
        }

        private static void Save(List<TagRebindingTemplate> templates, string path)
        {
            lock (Sync)
            {
                FileStream fs = null;
                try
                {
                    // FileMode.Create truncates an existing file before serialization begins.
                    fs = new FileStream(path, FileMode.Create);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fs, templates);
                }
                catch (Exception e)
                {
                    // Every exception is logged and swallowed, so callers get no signal that the
                    // save failed.
                    Log.TraceWarning(ObjectModelLog.Trace, e);
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
            
        }
    }
}
