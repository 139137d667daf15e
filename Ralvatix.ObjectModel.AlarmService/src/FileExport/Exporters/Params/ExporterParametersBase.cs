using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params
	{
    /// <summary>
    /// Базоывй класс для параметров, необходимых при конструировании 
    /// экспортера в файл.
    /// </summary>
    /// <typeparam name="TDataObject">Тип экпортируемых данных.</typeparam>
    #region Параметры для экспортера (ExporterParams)
  internal class ExporterParametersBase<TDataObject>
    {
    /// <summary>
    /// Коллецкция данных для экспорта.
    /// </summary>
    public IEnumerable<TDataObject> Data { get; set; }
    /// <summary>
    /// Коллекция полей, значения для которых должны экспортироваться.
    /// </summary>
    public IEnumerable<ColumnPrintSettings> Columns { get; set; }
    
    /// <summary>
    /// Классы событий для контроля протокола событий.
    /// </summary>
    public IAlarmManager AlarmManager { get; set; }
    
    /// <summary>
    /// Имя временного файла.
    /// </summary>
    public string TmpFileName { get; set; }
    }
    #endregion 
	}
