/*
 * Holds the settings for a CSV export: the shared export data, columns and temporary file name,
 * plus the value separator.
 */
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params
	{
    internal class CsvExporterParameters<TDataType> : ExporterParametersBase<TDataType>
            where TDataType : class, new()
        {
        /// <summary>
        /// Character placed between values; nothing sets it here, so an unset value stays '\0'.
        /// </summary>
        public char Delemiter { get; set; }
        }
	}
