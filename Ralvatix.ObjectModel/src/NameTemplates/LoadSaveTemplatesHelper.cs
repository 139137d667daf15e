/*
 * Splits name templates into project-only and global sets and stores each with BinaryFormatter in
 * a file named NameTemplates.tmpls. The project-only file sits beside the open project file, and
 * the global file sits in the directory of the host's local settings file. SaveTemplates sorts
 * templates by VisibleOnlyProject and writes the project file before the global one. LoadTemplates
 * reads both files in the same order and joins them, project templates first, setting each
 * template's flag from the file it came from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.NameTemplates;
using Exception = System.Exception;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.NameTemplates
{
  public class LoadSaveTemplatesHelper : ILoadSaveTemplateHelper
  {
    /// <summary>
    /// Any failure while opening or writing either file is logged as a warning and shown to the
    /// user instead of being thrown. If the project file fails, the global file is not written.
    /// </summary>
    public void SaveTemplates(List<Template> templatesForSave)
    {
      var workTemplatesList = new List<Template>();

      foreach (Template template in templatesForSave)
      {
        if (template.VisibleOnlyProject)
        {
          workTemplatesList.Add(template);
        }
      }

      // With no open project the folder is empty, so Path.Combine yields just "NameTemplates" and
      // the file is NameTemplates.tmpls, relative to the current directory.
      string path = GetPathToProjectFolder();
      path = Path.Combine(path, "NameTemplates");
      path = path + "." + "tmpls";

      FileStream templatesFile = null;
      try
      {
        templatesFile = new FileStream(path, FileMode.Create);

        var binaryFormatter = new BinaryFormatter();
        binaryFormatter.Serialize(templatesFile, workTemplatesList);
        // The stream is closed here because the variable is reused for the second stream below,
        // and the finally block only closes whatever stream the variable holds last.
        templatesFile.Close();

        // The same list is reused for the global set, which holds the templates whose
        // VisibleOnlyProject is false.
        workTemplatesList.Clear();
        foreach (var template in templatesForSave)
        {
          if (!template.VisibleOnlyProject)
          {
            workTemplatesList.Add(template);
          }
        }

        path = GetPathToSettingsFolder();
        path = Path.Combine(path, "NameTemplates");
        path = path + "." + "tmpls";

        templatesFile = new FileStream(path, FileMode.Create);

        binaryFormatter = new BinaryFormatter();
        binaryFormatter.Serialize(templatesFile, workTemplatesList);
      }
      catch (Exception ex)
      {
        var exception = new Exception(Strings.ProjectProbablyNotSaved,  ex);        
        Log.TraceWarning(ObjectModelLog.Trace, exception);
        MessageBox.Show(Strings.ProjectProbablyNotSaved, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        if (templatesFile != null)
          templatesFile.Close();
      }
    }

    public List<Template> LoadTemplates()
    {
      List<Template> templatesForLoad = new List<Template>();

      string path = GetPathToProjectFolder();
      path = Path.Combine(path, "NameTemplates");
      path = path + "." + "tmpls";
      List<Template> localTemplates;

      // The lock only serializes loads made through this instance.
      lock (_sync)
      {
        localTemplates = LoadTemplates(path, TemplateVisibilityType.Project);
      }

      templatesForLoad.AddRange(localTemplates);

      path = GetPathToSettingsFolder();
      path = Path.Combine(path, "NameTemplates");
      path = path + "." + "tmpls";

      lock (_sync)
      {
        localTemplates = LoadTemplates(path, TemplateVisibilityType.Global);
      }

      templatesForLoad.AddRange(localTemplates);

      return templatesForLoad;
    }

    /// <summary>
    /// Returns an empty list when the file is missing or when one of the three caught exception
    /// types occurs. Other exceptions, such as an IOException on open, reach the caller, and the
    /// finally block still closes the stream.
    /// </summary>
    private List<Template> LoadTemplates(string pathToTemplatesFile, TemplateVisibilityType visibilityType)
    {
      bool visibleOnlyProject = (visibilityType == TemplateVisibilityType.Project);

      if (!File.Exists(pathToTemplatesFile))
      {
        return new List<Template>();
      }

      FileStream templatesFile = null;
      List<Template> loadedTemplates = new List<Template>();

      try
      {
        templatesFile = new FileStream(pathToTemplatesFile, FileMode.Open, FileAccess.Read);
        var binaryFormatter = new BinaryFormatter();

        loadedTemplates = (List<Template>)binaryFormatter.Deserialize(templatesFile);
        // Whatever flag was stored in the file is overwritten, so a template found in the global
        // file always loads with VisibleOnlyProject false.
        loadedTemplates.ForEach(template =>
        {
          template.VisibleOnlyProject = visibleOnlyProject;
        }
        );
      }
      catch (ArgumentNullException ex)
      {
        ObjectModelLog.Trace.TraceData
          (
          System.Diagnostics.TraceEventType.Information,
          0,
          ex
          );

        return new List<Template>();
      }
      catch (System.Runtime.Serialization.SerializationException ex)
      {
        ObjectModelLog.Trace.TraceData
          (
          System.Diagnostics.TraceEventType.Information,
          0,
          ex
          );

        return new List<Template>();
      }
      catch (System.Security.SecurityException ex)
      {
        ObjectModelLog.Trace.TraceData
          (
          System.Diagnostics.TraceEventType.Information,
          0,
          ex
          );

        return new List<Template>();
      }
      finally
      {
        if (templatesFile != null)
          templatesFile.Close();
      }

      return loadedTemplates;
    }

    private static string GetPathToProjectFolder()
    {
      if (Project.Instance == null)
        return String.Empty;
      string pathToProjectFolder = Path.GetDirectoryName(Project.Instance.FileName);

      return pathToProjectFolder;
    }

    private static string GetPathToSettingsFolder()
    {
      // Takes the directory of this module's local settings file. A null or empty settings path
      // gives an empty folder, which then becomes a relative path as in SaveTemplates.
      string pathToProjectFolder = HostConfiguration.Instance.GetLocalSettingsFileName(Path.GetFileName(HostConfiguration.GetModuleName()));

      if (String.IsNullOrEmpty(pathToProjectFolder))
      {
        return String.Empty;
      }

      pathToProjectFolder = Path.GetDirectoryName(pathToProjectFolder);

      return pathToProjectFolder;
    }

    private readonly object _sync = new object();
  }
}
