/*
 * Builds the full path of a protocol export file from a folder, a file-name template and an output
 * format. GetOutputFilePath keeps a rooted folder as given. A relative or empty folder is placed
 * under the directory of the macro-expanded project element path, or else under the current
 * directory. It expands the name template with GenerateNameFromTemplate at the current local time
 * and appends the format's display name as the extension. Placeholders are the first word of each
 * localized part description, extracted by GetNameTemplatePartFormDescription.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.FileExport
{
    /// <summary>
    /// Представляет набор утилит, используемых для экспорта событий протокола в файл
    /// </summary>
    public static class FileExportUtilities
    {
        /// <summary>
        /// Возвращает путь к файлу экспорта
        /// </summary>
        /// <param name="exportFolder">Шаблон пути к папке с экспортируемыми файлами</param>
        /// <param name="fileNameTemplate">Шаблон имени экспортируемого файла</param>
        /// <param name="optionsName">Базовое имя файла экспорта</param>
        /// <param name="outputFormat">Формат файла экспорта</param>
        /// <param name="projectElementName">Имя элемента (виджета или сервера), в котором требуется выполнить экспорт</param>
        public static string GetOutputFilePath(
            string exportFolder,
            string fileNameTemplate,
            string optionsName,
            ExportFileFormats outputFormat,
            string projectElementName)
        {
            var folderPath = exportFolder;
            if (!Path.IsPathRooted(folderPath))
            {
                // GenerateFolderFromTemplate returns the text unchanged, so folderPath is still
                // relative when the check below runs.
                folderPath = GenerateFolderFromTemplate(exportFolder);
            }

            // The name uses the current local time, so two calls a second apart can give different
            // file names.
            var fileName = GenerateNameFromTemplate(fileNameTemplate, optionsName, DateTime.Now);
            // A relative folder is anchored to the directory of the expanded project element path.
            // For example, folder "Logs" and element path "C:\Proj\a.prj" give "C:\Proj\Logs",
            // while an empty folder gives "C:\Proj". When GetDirectoryName returns null, the
            // folder stays as it was.
            if (!Path.IsPathRooted(folderPath) && !string.IsNullOrEmpty(projectElementName))
            {
                var projectFileName = PathMacroses.ProcessPathMacroses(projectElementName);
                var projectDirectory = Path.GetDirectoryName(projectFileName);
                if (projectDirectory != null)
                {
                    folderPath = string.IsNullOrEmpty(folderPath) ? projectDirectory : Path.Combine(projectDirectory, folderPath);
                }
            }

            // With no folder and no project directory, the result depends on the process working
            // directory at call time.
            if (string.IsNullOrEmpty(folderPath))
            {
                folderPath = Environment.CurrentDirectory;
            }

            // The extension is the enum's display name, not its identifier: display name D and
            // file name N give "N.D".
            var extension = TypeUtilities.GetEnumValueDisplayName(outputFormat, typeof(ExportFileFormats));

            return Path.Combine(folderPath, fileName + "." + extension);
        }

        /// <summary>
        /// Заменяет в шаблоне имени экспортируемого файла специльные строки на конкретные значения
        /// </summary>
        public static string GenerateNameFromTemplate(string template, string name, DateTime date)
        {
            Constraints.CheckNotNull(template, "template");
            Constraints.CheckNotNull(name, "name");
            // Only UTC values are converted; Local and Unspecified values are used as they are.
            DateTime localDate = date;
            if (date.Kind == DateTimeKind.Utc)
            {
                localDate = date.ToLocalTime();
            }

            // Each Replace scans the whole buffer, including text inserted by earlier steps. If
            // the name argument contains a later token, that token is expanded too.
            var result = new StringBuilder(template);
            // The folder token becomes "Export\". The backslash survives the cleanup below, so the
            // name can place the file in an Export subfolder.
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartFileExportFolder), "Export\\");
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartFileExportName), name);
            // Culture-formatted date and time strings may contain ':' or '/'. The cleanup below
            // turns these into '.', so a time of "14:05:09" ends up as "14.05.09".
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartFullDate), localDate.ToLongDateString());
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartDate), localDate.ToShortDateString());
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartTime), localDate.ToLongTimeString());
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartYear), localDate.Year.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartFullMonth), localDate.ToString("MMMM", CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartMonth), localDate.Month.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartDay), localDate.Day.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartHour), localDate.Hour.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartMinute), localDate.Minute.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartSecond), localDate.Second.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartMillisecond), localDate.Millisecond.ToString(CultureInfo.CurrentUICulture));
            result.Replace(GetNameTemplatePartFormDescription(Strings.PartDayOfWeekFull), localDate.ToString("dddd", CultureInfo.CurrentUICulture));
            // Invalid path characters become '.', so the result keeps the same length as the
            // expanded template.
            var invalidChars = Path.GetInvalidPathChars();
            foreach (var invalidChar in invalidChars)
            {
                result.Replace(invalidChar, '.');
            }

            // Path.GetInvalidPathChars does not include ':', '*', '?', '/' or ';', so these are
            // replaced explicitly. '\' is deliberately left as a folder separator.
            result.Replace(':', '.');
            result.Replace('*', '.');
            result.Replace('?', '.');
            result.Replace('/', '.');
            result.Replace(';', '.');

            return result.ToString();
        }

        /// <summary>
        /// Возвращает сгенерированный из шаблона относительный путь до папки с файлами экспорта
        /// </summary>
        public static string GenerateFolderFromTemplate(string template)
        {
            Constraints.CheckNotNull(template, "template");
            var result = new StringBuilder(template);
            return result.ToString();
        }

        /// <summary>
        /// Возвращает имя части шаблона без описания
        /// </summary>
        public static string GetNameTemplatePartFormDescription(string description)
        {
            // The token is the text before the first space or hyphen. A description "X - text"
            // yields "X"; a description with no separator is returned whole.
            string[] barParts = description.Split(new[] { ' ', '-' });
            if (barParts.Length == 0)
            {
                return string.Empty;
            }

            return barParts[0];
        }

        /// <summary>
        /// Возвращает массив со всеми возможными частями имени файла экспорта
        /// </summary>
        public static string[] FileExportNameTemplateParts
        {
            get
            {
                // Each get builds a new array, so callers may change it freely. It holds full
                // descriptions rather than tokens, and its order differs from the replacement
                // order in GenerateNameFromTemplate.
                return new[]
                {
                    Strings.PartFileExportName,
                    Strings.PartFileExportFolder,
                    Strings.PartFullDate,
                    Strings.PartDate,
                    Strings.PartTime,
                    Strings.PartYear,
                    Strings.PartFullMonth,
                    Strings.PartMonth,
                    Strings.PartDay,
                    Strings.PartDayOfWeekFull,
                    Strings.PartHour,
                    Strings.PartMinute,
                    Strings.PartSecond,
                    Strings.PartMillisecond
                };
            }
        }
    }
}
