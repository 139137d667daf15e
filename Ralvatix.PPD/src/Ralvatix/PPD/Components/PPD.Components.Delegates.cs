using System;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.Components
{
    /// <summary>
    /// Загрузка данных тэга в очередь
    /// </summary>
    public delegate void SwapLoadDataInToQueue(Guid vID, out SDataPoint[] points);

    /// <summary>
    /// Перенос точек тэга в кэш
    /// </summary>
    public delegate void SwapMoveToCash(Guid vID, out Int32 ptsIntoCash);

    /// <summary>
    /// Восстановление точек тэга из подкачки
    /// </summary>
    public delegate SDataPoint[] SwapRestoreTagDelegate(Guid vID, Boolean bMoveToCash, out Int32 nInCashLeft);

    /// <summary>
    /// Передача данных тэга в подкачку
    /// </summary>
    public delegate void SwapTagDataDelegate(Guid vID, SDataPoint[] pData, Boolean bFreezed);
}
