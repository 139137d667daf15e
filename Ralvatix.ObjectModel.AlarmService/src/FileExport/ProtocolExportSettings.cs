using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.FileExport
{
    /// <summary>
    /// Представляет набор экспортных настроек
    /// </summary>
    [Serializable]
    internal class EventsFileExportSettingsDictionary : IEventsFileExportSettingsDictionary
    {
        /// <summary>
        /// The dictionary passed to the constructor is stored by reference, so later changes made
        /// by the caller to that dictionary are visible through this object.
        /// </summary>
        private readonly Dictionary<string, EventsProtocolFileExportOptions> m_optionsDictionary;

        /// <summary>
        /// Созадает новый экземпляр класса
        /// </summary>
        public EventsFileExportSettingsDictionary()
        {
            m_optionsDictionary = new Dictionary<string, EventsProtocolFileExportOptions>();
        }

        /// <summary>
        /// Созадает новый экземпляр класса
        /// </summary>
        public EventsFileExportSettingsDictionary(
            Dictionary<string, EventsProtocolFileExportOptions> options)
        {
            m_optionsDictionary = options;
        }

        /// <summary>
        /// Возвращает количество сохраненных опций
        /// </summary>
        public int Count
        {
            get
            {
                return m_optionsDictionary.Count;
            }
        }

        /// <summary>
        /// Возвращает набор имен сохраненных опций
        /// </summary>
        public string[] Names()
        {
            var result = new string[m_optionsDictionary.Count];
            m_optionsDictionary.Keys.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Возвращает сохраненные опции с указанным именем
        /// </summary>
        public IEventsProtocolFileExportOptions GetSettings(string name)
        {
            // A null or empty name, or an unknown name, yields null rather than an exception;
            // callers must check the result.
            if (string.IsNullOrEmpty(name) || !m_optionsDictionary.ContainsKey(name))
            {
                return null;
            }

            // The stored instance itself is returned, not a clone, so changes made through the
            // result alter the saved settings.
            return m_optionsDictionary[name];
        }
    }

    /// <summary>
    /// Представляет экспортные настройки
    /// </summary>
    [Serializable]
    public class EventsProtocolFileExportOptions : IEventsProtocolFileExportOptions, ICloneable
    {
        private string m_description = string.Empty;
        private ColumnPrintSettings[] m_columnSetting = new ColumnPrintSettings[0];
        private bool m_headerOnPages;
        private string m_name = string.Empty;
        private string m_exportFolder = string.Empty;
        /// <summary>
        /// The default template is folder marker, short date, " - ", time, a space, then the export
        /// name, giving a name inside the "Export" subfolder.
        /// </summary>
        private string m_fileNameTemplate = FileExportUtilities.GetNameTemplatePartFormDescription(Strings.PartFileExportFolder) +
                                            FileExportUtilities.GetNameTemplatePartFormDescription(Strings.PartDate) + " - " +
                                            FileExportUtilities.GetNameTemplatePartFormDescription(Strings.PartTime) + " " +
                                            FileExportUtilities.GetNameTemplatePartFormDescription(Strings.PartFileExportName);
        private bool m_isColoringEvents;
        private ExportFileFormats m_OutputFormat;

        /// <summary>
        /// Создает новый экземпляр класса
        /// </summary>
        public EventsProtocolFileExportOptions()
        {
            // Columns start from the helper's default set, and Name takes the localized base name;
            // other fields keep their initialisers.
            m_columnSetting = EventsProtocolColumnsHelper.GetColumns();
            m_name = Strings.FileExportBaseName;
        }

        /// <summary>
        /// Возвращает и устанавливает настройки колонок для экспорта областей
        /// </summary>
		public ColumnPrintSettings[] ColumnsSettings
        {
            get 
            { 
                return m_columnSetting; 
            }
            set
            {
                m_columnSetting = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает шаблон имени файла экспорта
        /// </summary>
        public string FileNameTemplate
        {
            get
            {
                return m_fileNameTemplate;
            }
            set
            {
                m_fileNameTemplate = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает шаблон полного или относительного пути к папке с файлами экспорта
        /// </summary>
        public string ExportFolder
        {
            get
            {
                return m_exportFolder;
            }

            set
            {
                m_exportFolder = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает описание
        /// </summary>
        public string Description
        {
            get 
            { 
                return m_description; 
            }
            set
            {
                m_description = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает признак необходимости вывода заголовка на каждой странице протокола
        /// </summary>
        public bool PrintHeaderOnPages
        {
            get
            {
                return m_headerOnPages;
            }

            set
            {
                m_headerOnPages = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает базовое имя файла, в котором сохранены настройки отчета
        /// </summary>
        public string Name
        {
            get 
            { 
                return m_name; 
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает необходимость окрашивания событий в соответствии с настройками отображения
        /// </summary>
        public bool IsColoringEvents
        {
            get
            {
                return m_isColoringEvents;
            }

            set
            {
                m_isColoringEvents = value;
            }
        }

        /// <summary>
        /// Возвращает и устанавливает формат вывода файла
        /// </summary>
        public ExportFileFormats OutputFormat
        {
            get { return m_OutputFormat; }
            set { m_OutputFormat = value; }
        }

        /// <summary>
        /// Возвращает строковое представление данных
        /// </summary>
        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Создает новый экземпляр класса, который является полной копией текущего объекта.
        /// </summary>
        public Object Clone()
        {
            // MemberwiseClone copies the strings and flags; only the column array needs a deep
            // copy, because its elements are mutable and would otherwise be shared.
            var clone = (EventsProtocolFileExportOptions)MemberwiseClone();
            clone.m_columnSetting = GetClonedSettings();
            return clone;
        }

        private ColumnPrintSettings[] GetClonedSettings()
        {
            // Assumes no element is null; a null column setting throws NullReferenceException at
            // the Clone call below.
            var clonedSettings = new ColumnPrintSettings[m_columnSetting.Length];

            for (var i = 0; i < m_columnSetting.Length; i++)
            {
                clonedSettings[i] = (ColumnPrintSettings)m_columnSetting[i].Clone();
            }

            return clonedSettings;
        }
    }
}
