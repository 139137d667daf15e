/*
 * Builds report names and folder names from templates and runs small checks used around
 * publishing. GetNameTemplatePartFormDescription cuts each localized description down to its
 * leading keyword. Parameter placeholders are resolved first, in order: snapshot parameter values,
 * then the report's runtime parameters when a descriptor provider service is present, else the
 * text "(name)". GenerateNameFromTemplate then replaces the name, folder, date, time and
 * export-type keywords and turns path-unsafe characters into dots. The remaining methods convert
 * UTC-mode snapshot columns to local time, read one parameter name from a template, test free disk
 * space and validate FTP URIs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Principal;
using System.Security;

using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core
{
    /// <summary>
    /// Утилиты для обработки отчётов
    /// </summary>
    public static class ReportingUtilities
    {
        /// <summary>
        /// Коллекция ключевых слов шаблонов имён и описаний.
        /// </summary>
        public static string[] ReportNameTemplateParts
        {
            // A new array is built on each read, so a caller may change it freely. Its entries are
            // the full localized descriptions; cut by GetNameTemplatePartFormDescription, the same
            // descriptions give the keywords GenerateNameFromTemplate replaces.
            get
            {
                return new string[]
                {
                    Strings.PartReportName,
                    Strings.PartReportFullName,
                    Strings.PartReportFolder,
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
                    Strings.PartMillisecond,
                    Strings.PartExportType,
                    Strings.PartReportParameter
                };
            }
        }

        /// <summary>
        /// Walks every cell of every table in the snapshot and rewrites DateTime values in columns
        /// whose DateTimeMode is Utc by calling ToLocalTime, which uses the machine's local zone.
        /// The snapshot is changed in place and the same object is returned.
        /// </summary>
        public static ReportDataSnapshot UtcDateTimeToLocalDateTime(
            ReportDataSnapshot snapshot,
            TimeZone timeZone)
        {
            // Преобразуем центральных времен в локальные
            foreach (DataTable table in snapshot)
            {
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        // Empty cells hold DBNull.Value, whose type code is DBNull, so they fail
                        // the test below and are left alone, as are cells of any other type.
                        object v = row[i];
                        // если поле имеет тип DateTime и значение DataSetDateTime.Utc
                        if (Type.GetTypeCode(v.GetType()) == TypeCode.DateTime
                            && table.Columns[i].DateTimeMode == DataSetDateTime.Utc)
                        {
                            DateTime temp = (DateTime)v;
                            temp = temp.ToLocalTime();
                            row[i] = temp;
                        }
                    }
                }
            }
            return snapshot;
        }

        /// <summary>
        /// Возвращает имя шаблона из его описания
        /// </summary>
        /// <param name="description">описание имени шаблона</param>
        /// <returns></returns>
        public static string GetNameTemplatePartFormDescription(string description)
        {
            //мы получаем 3 вида строк: ключевое слово(дополнительное описание),
            //полное описание и просто ключевое слово. Так что разделителями
            //могут быть только пробелы и минусы (' ', '-')
            string[] temp = description.Split(new char[] { ' ', '-' });
            if (temp.Length == 0) return String.Empty;
            // The keyword is the text before the first space or minus, so "abc(x) - text" yields
            // "abc(x)". An empty description yields an empty string, since Split then returns one
            // empty element.
            return temp[0];
        }

        /// <summary>
        /// Создаёт имя отчёта в соответствии с шаблоном
        /// </summary>
        /// <param name="template">шаблон имени отчёта</param>
        /// <param name="services">поставщик сервисов</param>
        /// <param name="report">отчёт</param>
        /// <param name="name">имя отчёта</param>
        /// <param name="date">дата отчёта</param>
        /// <param name="snapshot">снимок отчёта</param>
        /// <param name="exportType">формат экспорта</param>
        /// <returns>созданное имя</returns>
        public static string GenerateNameFromTemplate(
            string template, IServiceProvider services,
            Report report, string name, DateTime date, ReportDataSnapshot snapshot,
            ExportType exportType
        )
        {
            // Only template and name must be non-null; services, report and snapshot may each be
            // null, which selects the fallback branches below.
            Constraints.CheckNotNull(template, "template");
            Constraints.CheckNotNull(name, "name");

            DateTime datetime = date;
            // UTC dates are shown in local time; Local and Unspecified values are used as they
            // are.
            if (date.Kind == DateTimeKind.Utc)
                datetime = date.ToLocalTime();

            //в начале обрабатываем параметры
            string parsedParametersName = template;
            int pos = 0;
            while (true)
            {
                // The parameter keyword is cut to everything up to and including its first colon.
                // That prefix marks where a placeholder starts, and the text after it up to '}'
                // names the parameter.
                string parameterNameTemplate = GetNameTemplatePartFormDescription(Strings.PartReportParameter);
                string parameterNamePrefix = parameterNameTemplate.Substring(0, (parameterNameTemplate.IndexOf(':') + 1));
                // The search restarts at pos, where the previous replacement was inserted, so
                // inserted text is scanned again for the prefix.
                pos = parsedParametersName.IndexOf(parameterNamePrefix, pos);
                if (pos == -1)
                    break;
                // A placeholder ends at the first '}' after the prefix; with no '}' the loop stops
                // and the rest of the template stays as written.
                int pos1 = parsedParametersName.IndexOf('}', pos + 1);
                if ((pos1 > pos) && (pos1 != 0))
                {
                    // If the prefix were "{Param:" and the template "a{Param:Size}b", pos is 1 and
                    // pos1 is 12. Substring then gives "{Param:Size", the part after its first
                    // colon gives "Size", and Remove(1, 12) leaves "ab" with pos pointing where
                    // the value goes.
                    string parameterName = parsedParametersName.Substring(
                        pos, (pos1 - pos));
                    int p = parameterName.IndexOf(":"); //берём имя параметра, а не описание
                    if (p != -1)
                        parameterName = parameterName.Substring(p + 1);
                    parsedParametersName = parsedParametersName.Remove(pos, (pos1 - pos + 1));
                    // Snapshot values are used whenever a snapshot is given. If no snapshot
                    // parameter has that name, nothing is inserted, so the placeholder simply
                    // vanishes from the result.
                    if (snapshot != null)
                    {
                        foreach (ParameterValue parameterValue in
                            snapshot.QueryParameters())
                        {
                            if (parameterValue.Name == parameterName)
                            {
                                // A non-null value is inserted through ToString(); a null value
                                // inserts the name in parentheses, such as "(Size)".
                                parsedParametersName = (parameterValue.Value != null) ?
                                    parsedParametersName.Insert(pos, (parameterValue.Value != null) ?
                                    parameterValue.Value.ToString() : String.Empty) :
                                    parsedParametersName.Insert(pos, "(" + parameterName + ")");

                                // Only the first parameter with a matching name is used; later
                                // duplicates are ignored.
                                break;
                            }
                        }
                    }
                    else if (report != null)
                    {
                        //Если нет параметров отчета (мы только что его создали) то
                        //берем по типу параметров из провайдера параметров (передался в метод в методе services)
                        IDataSourcesAndParametersDescriptorsProvider provider =
                            (IDataSourcesAndParametersDescriptorsProvider)(services != null ? services.GetService(
                                typeof(IDataSourcesAndParametersDescriptorsProvider)) : null);
                        // The provider is only tested for presence; the value itself comes from
                        // the report's runtime parameters indexed by name. Without the provider
                        // the placeholder is dropped with nothing in its place.
                        if (provider != null)
                        {
                            //теперь подставляем параметры
                            IRuntimeParameter taskReportParameter =
                                (IRuntimeParameter)report.GetRuntimeParameters()[parameterName];

                            parsedParametersName = parsedParametersName.Insert(pos, (taskReportParameter.Value != null) ?
                                taskReportParameter.Value.ToString() : "(" + parameterName + ")");
                        }
                    }
                    else
                    {
                        // With neither a snapshot nor a report, every placeholder becomes its name
                        // in parentheses.
                        parsedParametersName = parsedParametersName.Insert(pos, "(" + parameterName + ")");
                        continue;
                    }
                }
                else
                    break;
            }

            StringBuilder generatedName = new StringBuilder(parsedParametersName);
            // Replace changes every occurrence, so order matters when one keyword contains
            // another. The full-name keyword is handled before the report-name and folder
            // keywords, and full date and full month come before date and month.
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartReportFullName), name);

            // When services supplies an IReportNamingService, the report-name and folder keywords
            // get that service's answers for name; otherwise both keywords are replaced by name
            // itself.
            bool nameGenerated = false;
            if (services != null)
            {
                IReportNamingService NamingService =
                    (IReportNamingService)services.GetService(typeof(IReportNamingService));
                if (NamingService != null)
                {
                    generatedName.Replace(
                        GetNameTemplatePartFormDescription(Strings.PartReportName),
                        NamingService.QueryReportName(name));
                    generatedName.Replace(
                        GetNameTemplatePartFormDescription(Strings.PartReportFolder),
                        NamingService.QueryReportFolder(name));
                    nameGenerated = true;
                }
            }
            if (!nameGenerated)
            {
                generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartReportName),
                    name);
                generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartReportFolder),
                    name);
            }

            // Long and short date and time strings follow the current culture. Numeric parts use
            // CurrentUICulture without padding, so month 3 becomes "3" and minute 5 becomes "5".
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartFullDate),
                datetime.ToLongDateString());
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartDate),
                datetime.ToShortDateString());
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartTime),
                datetime.ToLongTimeString());
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartYear),
                datetime.Year.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartFullMonth),
                datetime.ToString("MMMM", CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartMonth),
                datetime.Month.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartDay),
                datetime.Day.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartHour),
                datetime.Hour.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartMinute),
                datetime.Minute.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartSecond),
                datetime.Second.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartMillisecond),
                datetime.Millisecond.ToString(CultureInfo.CurrentUICulture));
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartDayOfWeekFull),
                datetime.ToString("dddd", CultureInfo.CurrentUICulture));
            // The export type is written as the display name TypeUtilities gives for that
            // ExportType value.
            generatedName.Replace(GetNameTemplatePartFormDescription(Strings.PartExportType),
                TypeUtilities.GetEnumValueDisplayName(exportType, typeof(ExportType)));

            // Replace directory delimiters and invalid path chars
            foreach (char c in Path.GetInvalidPathChars())
            {
                generatedName.Replace(c, '.');
            }
            generatedName.Replace(':', '.');
            generatedName.Replace('*', '.');
            generatedName.Replace('?', '.');
            generatedName.Replace('/', '.');
            generatedName.Replace(';', '.');

            return generatedName.ToString();
        }

        /// <summary>
        /// Resolves only parameter placeholders, by the rules of ParseParametersToString. Name,
        /// date and export-type keywords stay as written and no characters are replaced, so path
        /// separators in the template survive.
        /// </summary>
        public static string GenerateFolderFromTemplate(
            string template, IServiceProvider services,
            Report report, ReportDataSnapshot snapshot 
        )
        {
            Constraints.CheckNotNull(template, "template");

            StringBuilder generatedName = new StringBuilder(
                ParseParametersToString(template, snapshot, report, services));
            return generatedName.ToString();
        }

        /// <summary>
        /// Performs the same parameter pass as the start of GenerateNameFromTemplate. It returns
        /// the template with every placeholder it finds replaced, dropped or turned into "(name)".
        /// </summary>
        private static string ParseParametersToString(string template, ReportDataSnapshot snapshot,
            Report report, IServiceProvider services)
        {
            //в начале обрабатываем параметры
            string parsedParametersName = template;
            int pos = 0;
            while (true)
            {
                string parameterNameTemplate = GetNameTemplatePartFormDescription(Strings.PartReportParameter);
                string parameterNamePrefix = parameterNameTemplate.Substring(0, (parameterNameTemplate.IndexOf(':') + 1));
                pos = parsedParametersName.IndexOf(parameterNamePrefix, pos);
                if (pos == -1)
                    break;
                int pos1 = parsedParametersName.IndexOf('}', pos + 1);
                if ((pos1 > pos) && (pos1 != 0))
                {
                    string parameterName = parsedParametersName.Substring(
                        pos, (pos1 - pos));
                    int p = parameterName.IndexOf(":"); //берём имя параметра, а не описание
                    if (p != -1)
                        parameterName = parameterName.Substring(p + 1);
                    parsedParametersName = parsedParametersName.Remove(pos, (pos1 - pos + 1));
                    if (snapshot != null)
                    {
                        foreach (ParameterValue parameterValue in
                            snapshot.QueryParameters())
                        {
                            if (parameterValue.Name == parameterName)
                            {
                                parsedParametersName = (parameterValue.Value != null) ?
                                    parsedParametersName.Insert(pos, (parameterValue.Value != null) ?
                                    parameterValue.Value.ToString() : String.Empty) :
                                    parsedParametersName.Insert(pos, "(" + parameterName + ")");

                                break;
                            }
                        }
                    }
                    else if (report != null)
                    {
                        //Если нет параметров отчета (мы только что его создали) то
                        //берем по типу параметров из провайдера параметров (передался в метод в методе services)
                        IDataSourcesAndParametersDescriptorsProvider provider =
                            (IDataSourcesAndParametersDescriptorsProvider)(services != null ? services.GetService(
                                typeof(IDataSourcesAndParametersDescriptorsProvider)) : null);
                        if (provider != null)
                        {
                            //теперь подставляем параметры
                            IRuntimeParameter taskReportParameter =
                                (IRuntimeParameter)report.GetRuntimeParameters()[parameterName];

                            parsedParametersName = parsedParametersName.Insert(pos, (taskReportParameter.Value != null) ?
                                taskReportParameter.Value.ToString() : "(" + parameterName + ")");
                        }
                    }
                    else
                    {
                        parsedParametersName = parsedParametersName.Insert(pos, "(" + parameterName + ")");
                        continue;
                    }
                }
                else
                    break;
            }
            return parsedParametersName;
        }

        /// <summary>
        /// Returns the name inside the first parameter placeholder only, leaving the template
        /// unchanged, or an empty string when there is no prefix or no '}' after it.
        /// </summary>
        public static string GetParameterName(string template)
        {
            string parsedParametersName = template;
            int pos = 0;
            string parameterNameTemplate = GetNameTemplatePartFormDescription(Strings.PartReportParameter);
            string parameterNamePrefix = parameterNameTemplate.Substring(0, (parameterNameTemplate.IndexOf(':') + 1));
            pos = parsedParametersName.IndexOf(parameterNamePrefix, pos);
            string parameterName = string.Empty;
            // When the prefix is absent, pos is -1 and the '}' search starts at 0; the pos != -1
            // test below then rejects the result.
            int pos1 = parsedParametersName.IndexOf('}', pos + 1);
            if ((pos1 > pos) && (pos1 != 0) && (pos != -1))
            {
                parameterName = parsedParametersName.Substring(
                    pos, (pos1 - pos));
                int p = parameterName.IndexOf(":"); //берём имя параметра, а не описание
                if (p != -1)
                    parameterName = parameterName.Substring(p + 1);
            }
            return parameterName;
         }

        /// <summary>
        /// Проверка доступного места в папке
        /// </summary>
        /// <param name="path">Полный путь до отчета</param>
        /// <param name="freespacePersent">Процент свободного места</param>
        /// <returns>Результат проверки</returns>
        public static bool CheckFreeSpace(string path, int freespacePersent)
        {
            if (!string.IsNullOrEmpty(path) && freespacePersent > 0)
            {
                // Получение букавы диска
                string drive = (path.Length < 2) ? path : path.Substring(0, 1);

                try
                {
                    // Проверка если буква диска
                    if (Regex.IsMatch(drive, @"[A-Za-z]"))
                    {
                        // The check passes only while the integer free percentage exceeds 100
                        // minus freespacePersent. With 30 GB free of 100 GB the ratio is 30. A
                        // freespacePersent of 80 gives 30 <= 20, false, so the check passes; 20
                        // gives 30 <= 80, so it fails.
                        DriveInfo info = new DriveInfo(drive);

                        long totalFreeSpace = info.TotalSize;

                        // Соотношение свободного места
                        if (((info.TotalFreeSpace * 100) / totalFreeSpace) <= (100 - freespacePersent))
                            return false;
                    }                    
                }
                catch (ArgumentException)
                {
                    ReportingLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Warning, 0,
                        Strings.GetFreeSpaceError);
                    return false;
                }
                catch (IOException)
                {
                    ReportingLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Warning, 0,
                        Strings.GetFreeSpaceError);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Проверяет корректность ftp-адреса.
        /// </summary>
        /// <param name="ftpUri">ftp-адрес</param>
        /// <returns></returns>
        public static bool IsValidFtpUri(string ftpUri)
        {
            Constraints.ParameterNotNullOrEmpty(ftpUri, "ftpUri");
            try
            {
                Uri uri = new Uri(ftpUri);

                // Проверка на корректность Uri.Scheme - все возможные значения:
                // UriSchemeFile, UriSchemeFtp, UriSchemeGopher, UriSchemeHttp,
                // UriSchemeHttps, UriSchemeMailto, UriSchemeNews, UriSchemeNntp
                // UriSchemeUri
                if (String.Equals(uri.Scheme.ToString(), Uri.UriSchemeFtp))
                    return true;

            }
            catch (UriFormatException)
            {               
                ReportingLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning, 0,
                    Strings.UriFtpFormatException);
                //не нужно ничего делать. Возвращаем false. Если строка была ftp-адресом, но синтаксически неверным -
                //методы-вызыватели проверят метод на соответствие true и false и сообщат пользователю об ошибке
            }
            return false;
        }
     }
}
