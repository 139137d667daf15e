/*
 * Carries points for the backup file cache: a row collection or a single point, plus a flag
 * marking the final flush.
 */
using System;
using System.Data;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Аргументы события - отправки данных в файловый кэш
    /// </summary>
    public class SendPointsToBackFileCacheEventArgs : EventArgs
    {
        public DataRowCollection RowsToFileCach { get; private set; }
        public EnergyCityData OnePoint{ get; private set; }
        public bool FinalData { get; private set; }
        /// <summary>
        /// The writer sets either rows or _thePoint and passes null for the other; finalPoints is
        /// true only during Dispose.
        /// </summary>
        public SendPointsToBackFileCacheEventArgs(DataRowCollection rows, EnergyCityData _thePoint, bool finalPoints)
        {
            RowsToFileCach = rows;
            FinalData = finalPoints;
            OnePoint = _thePoint;
        }
    }
}
