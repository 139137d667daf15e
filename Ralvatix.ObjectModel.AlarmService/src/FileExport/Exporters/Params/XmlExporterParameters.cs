/*
 * Adds an event-colouring flag to the shared export parameters for XML output.
 */
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params
	{
	internal class XmlExporterParameters<TDataType> : ExporterParametersBase<TDataType>
            where TDataType : class, new()
		{
		/// <summary>
		/// Stays false unless set.
		/// </summary>
		public bool ColorEvents { get; set; }
		}
    }
