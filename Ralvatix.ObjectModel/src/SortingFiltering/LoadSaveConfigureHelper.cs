/*
 * Saves and loads sort-and-filter settings as a binary-serialized list in a file named
 * SortingFiltering.sfcfg. The file is kept in two places: the folder of the open project file and
 * the folder of the host module's local settings file. SaveConfigure splits the given list by
 * VisibilityType, writing project entries to the project folder and global entries to the settings
 * folder. LoadConfigures reads both files back and restamps each entry with the scope of the file
 * it came from. LoadConfigure reads a named file of SortFilterConfigure records and passes each to
 * SortFilterRegistrator. Most read and write failures are logged through ObjectModelLog and come
 * back as empty or false results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.IO;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Помощник загрузки и сохранения файла конфигурации схемы сортировки и фильтрации
    /// </summary>
    public static class LoadSaveConfigureHelper
    {
        /// <summary>
        /// Имя расширения файла конфигурации
        /// </summary>
        private const string ConfigureFileExtention = "sfcfg";

        /// <summary>
        /// Имя файла конфигурации
        /// </summary>
        private const string ConfigureFileName = "SortingFiltering.sfcfg";

        /// <summary>
        /// Получить список доступных файлов в папке, которые содержать файлы конфигурации
        /// </summary>
        /// <returns>
        /// <para>ИМЯ конфигурации </para>
        /// </returns>
        public static List<KeyValuePair<string, SortFilterConfigureType>> GetAvailableConfigures()
        {
            List<KeyValuePair<string, SortFilterConfigureType>> result = new List<KeyValuePair<string, SortFilterConfigureType>>();
            string projectFolderPath = LoadSaveConfigureHelper.GetPathToProjectFolder();
            string settingsFolderPath = LoadSaveConfigureHelper.GetPathToSettingsFolder();
            return result;
        }

        /// <summary>
        /// Сохранить параметры системы сортировки и фильтрации.
        /// </summary>
        /// <param name="settings">Настройки системы</param>
        public static void SaveConfigure(List<SortFilterSettings> settings)
        {
            // Project entries are written first, so if the global save below throws on an empty
            // settings path, the project file has already been replaced.
            SaveProjectSettings(settings);
            SaveGlobalSettings(settings);
        }

        /// <summary>
        /// Сохранить глобальные настройки
        /// </summary>
        /// <param name="settings">Список настроек</param>
        private static void SaveGlobalSettings(List<SortFilterSettings> settings)
        {
            string globalFolder = GetPathToSettingsFolder();
            // Unlike the project save, an empty settings folder path is an error here: the
            // ArgumentException reaches the caller of SaveConfigure.
            if (string.IsNullOrEmpty(globalFolder))
            {
                throw new ArgumentException("The path is empty.");
            }
            // Only entries marked Global are kept, but the file is rewritten even when none are,
            // so an empty list then replaces the earlier global settings.
            List<SortFilterSettings> globalSettings = new List<SortFilterSettings>();
            foreach (SortFilterSettings setting in settings)
            {
                if (setting.VisibilityType == SortFilterConfigureType.Global)
                {
                    globalSettings.Add(setting);
                }
            }
            SaveConfigures(globalFolder, globalSettings);
        }

        /// <summary>
        /// Сохранить локальные настройки
        /// </summary>
        /// <param name="settings">Список настроек</param>
        private static void SaveProjectSettings(List<SortFilterSettings> settings)
        {
            string projectFolder = GetPathToProjectFolder();
            // With no open project the path is empty and project entries are dropped without
            // error.
            if (string.IsNullOrEmpty(projectFolder))
            {
                return;
            }
            List<SortFilterSettings> localSettings = new List<SortFilterSettings>();
            foreach (SortFilterSettings setting in settings)
            {
                if (setting.VisibilityType == SortFilterConfigureType.Project)
                {
                    localSettings.Add(setting);
                }
            }
            SaveConfigures(projectFolder, localSettings);
        }

        /// <summary>
        /// Сохранить конфигурацию
        /// </summary>
        /// <param name="folder">Папка, в которую сохранен файл</param>
        /// <param name="settings">Настройки</param>
        private static void SaveConfigures(string folder, List<SortFilterSettings> settings)
        {
            // The folder is created if needed; if it can't be created, nothing is written and no
            // error reaches the caller.
            if (!DirectoryExists(folder))
            {
                return;
            }
            string pathToFile = Path.Combine(folder,ConfigureFileName);
            FileStream fs = null;
            try
            {
                // The list goes to a .tmp sibling first and is copied over the real file only
                // after serialization finishes, so a failure mid-write leaves the previous file
                // intact.
                fs = new FileStream(pathToFile + ".tmp", FileMode.Create);
                BinaryFormatter bfSaver = new BinaryFormatter();
                bfSaver.Serialize(fs, settings);
                // The stream is closed and cleared before the copy so the .tmp file can be copied
                // and deleted, and so the cleanup code below does not close it again.
                fs.Close();
                fs = null;
                File.Copy(pathToFile + ".tmp", pathToFile, true);
                File.Delete(pathToFile + ".tmp");
            }
            catch (Exception ex)
            {
                // Any failure is logged at Information level, the stream is closed and the partial
                // .tmp file removed; the exception is not rethrown.
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, (int)0, ex);
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                if (File.Exists(pathToFile + ".tmp"))
                {
                    File.Delete(pathToFile + ".tmp");
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Папка существует?
        /// </summary>
        /// <param name="folder">Путь к папке</param>
        /// <returns>
        /// <c>true</c>-папка существует. <c>false</c>-папка НЕ существует,
        /// но не создана.
        /// </returns>
        private static bool DirectoryExists(string folder)
        {
            // Returns true when the folder already exists or is created here, and false only when
            // Create throws, after logging the exception.
            DirectoryInfo di = new DirectoryInfo(folder);
            if (di.Exists)
            {
                return true;
            }
            try
            {
                if (!di.Exists)
                {
                    di.Create();
                }
                return true;
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, (int)0, ex);
                return false;
            }
        }

        /// <summary>
        /// Получить путь к папке проекта
        /// </summary>
        /// <returns>Путь к папке проекта</returns>
        private static string GetPathToProjectFolder()
        {
            // An empty string means no open project; callers test for it with IsNullOrEmpty.
            if (Project.Instance == null)
            {
                return string.Empty;
            }
            // The project folder is the directory part of the project file name, e.g. a project at
            // C:\Work\Plant.prj gives C:\Work.
            return Path.GetDirectoryName(Project.Instance.FileName);
        }

        /// <summary>
        /// Получить путь к папке с настройками пользователя
        /// </summary>
        /// <returns>Путь к папке с настройками пользователя</returns>
        private static string GetPathToSettingsFolder()
        {
            // Asks the host for the local settings file path of the current module, passing the
            // file-name part of the module name, and keeps only its directory; an empty answer
            // yields an empty string.
            string path = HostConfiguration.Instance.GetLocalSettingsFileName(Path.GetFileName(HostConfiguration.GetModuleName()));
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            path = Path.GetDirectoryName(path);
            return path;
        }

        /// <summary>
        /// Загрузить сохраненные настройки
        /// </summary>
        /// <returns>Сохраненные настройки</returns>
        public static List<SortFilterSettings> LoadConfigures()
        {
            // Project entries come first in the result, then global ones.
            List<SortFilterSettings> result = new List<SortFilterSettings>();
            List<SortFilterSettings> projectSettings = LoadSettings(GetForSettingsFilePath(SortFilterConfigureType.Project));
            // VisibilityType is overwritten from the file's location, so the type stored in an
            // entry does not decide which group it joins on load.
            projectSettings.ForEach(delegate(SortFilterSettings setting){ setting.VisibilityType = SortFilterConfigureType.Project; });
            result.AddRange(projectSettings);
            projectSettings = LoadSettings(GetForSettingsFilePath(SortFilterConfigureType.Global));
            projectSettings.ForEach(delegate(SortFilterSettings setting) { setting.VisibilityType = SortFilterConfigureType.Global; });
            result.AddRange(projectSettings);
            return result;
        }

        /// <summary>
        /// Получить путь к файлу настроек
        /// </summary>
        /// <param name="visibilityType">Тип видимости файла настроек</param>
        /// <returns>Путь к файлу настроек</returns>
        private static string GetForSettingsFilePath(SortFilterConfigureType visibilityType)
        {
            // Returns the full path of SortingFiltering.sfcfg for the given scope. It returns an
            // empty string when there is no project, when the scope is neither Project nor Global,
            // or when path combining throws; that exception is swallowed.
            try
            {
                switch (visibilityType)
                {
                    case SortFilterConfigureType.Project:
                        return string.IsNullOrEmpty(GetPathToProjectFolder()) ? string.Empty : Path.Combine(GetPathToProjectFolder(), ConfigureFileName);
                    case SortFilterConfigureType.Global:
                        return Path.Combine(GetPathToSettingsFolder(), ConfigureFileName);
                }
            }
            catch {}
            return string.Empty;
        }

        /// <summary>
        /// Загрузить настройки из файла
        /// </summary>
        /// <param name="pathToFile">Путь к файлу, содержащего настройки</param>
        /// <returns>Список загруженных настроек</returns>
        private static List<SortFilterSettings> LoadSettings(string pathToFile)
        {
            // An empty path and a missing file both give an empty list, so a first run with no
            // saved settings loads nothing without error.
            if (string.IsNullOrEmpty(pathToFile))
            {
                return new List<SortFilterSettings>();
            }
            if (!File.Exists(pathToFile))
            {
                return new List<SortFilterSettings>();
            }
            List<SortFilterSettings> settings = new List<SortFilterSettings>();
            FileStream fs = null;
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                fs = new FileStream(pathToFile, FileMode.Open, FileAccess.Read);
                // If reading or the cast to List<SortFilterSettings> fails, the exception is
                // logged and the empty list created above is returned.
                settings = (List<SortFilterSettings>)bf.Deserialize(fs);
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, (int)0, ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return settings;
        }

        /// <summary>
        /// Загрузить конфигурацию
        /// </summary>
        /// <param name="configure">Имя конфигурациии и её тип</param>
        /// <returns>Результат успешности операции</returns>
        /// <exception cref="InvalidOperationException">
        /// Настройки не загружены
        /// </exception>
        /// <exception cref="InvalidCastException">
        /// Ошибка формата файла конфигурации.
        /// </exception>
        public static bool LoadConfigure(KeyValuePair<string, SortFilterConfigureType> configure)
        {
            string path = string.Empty;
            // Global reads from the settings folder; every other value, Project included, reads
            // from the project folder.
            if (configure.Value == SortFilterConfigureType.Global)
            {
                path = GetPathToSettingsFolder();
            }
            else
            {
                path = GetPathToProjectFolder();
            }
            // configure.Key is the file name within that folder.
            string pathToFile = Path.Combine(path, configure.Key);
            if (!File.Exists(pathToFile))
            {
                return false;
            }
            // The stream is opened before the try, so a failure to open propagates to the caller;
            // once it is open, the finally block closes it.
            FileStream fs = new FileStream(pathToFile, FileMode.Open, FileAccess.Read);
            BinaryFormatter bfLoader = new BinaryFormatter();
            List<SortFilterConfigure> savers = new List<SortFilterConfigure>();
            try
            {
                // The file is read as a list of SortFilterConfigure records, not the
                // SortFilterSettings list that SaveConfigure writes. A failed read or cast, or an
                // exception from the registrator, is logged and returns false.
                savers = (List<SortFilterConfigure>)bfLoader.Deserialize(fs);
                LoadSortFilterToRegistrator(savers);
            }
            catch(Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, (int)0, ex);
                return false;
            }
            finally
            {
                fs.Close();
            }
            return true;
        }

        /// <summary>
        /// Способ подгрузки сохраненных настроек в регистратор различных настроек ScriptInfo
        /// </summary>
        /// <param name="savers">Список сохраненных настроек</param>
        private static void LoadSortFilterToRegistrator(List<SortFilterConfigure> savers)
        {
            // Records go to SortFilterRegistrator.ReplaceFiltersSorters one at a time in list
            // order, each with its FilterType, sorter, filter and selector.
            foreach (SortFilterConfigure saver in savers)
            {
                SortFilterRegistrator.ReplaceFiltersSorters(
                    saver.FilterType,
                    saver.Sorter,
                    saver.Filter,
                    saver.Selector);
            }
        }
    }
}
