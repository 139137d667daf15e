/*
 * Adds Excel options to the shared export parameters: the target file name, whether a header row
 * is printed, and whether events are coloured.
 */
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params
	{
	#region Параметры для экспортера Excel (XlsExporterParams)

	/// <summary>
	/// TDataType must be a class with a parameterless constructor.
	/// </summary>
	internal class XlsExporterParameters<TDataType> : ExporterParametersBase<TDataType>
			where TDataType : class, new()
		{
		public string OutputFileName { get; set; }
		public bool PrintHeader { get; set; }
		public bool ColorEvents { get; set; }
		}
	#endregion
	}
