/*
 * Holds at most one EnergyCityData per tag id and keeps only the sample with the latest TimeStamp.
 * AddData stores the first sample for a new tag directly and sends later samples through
 * UpdateData. UpdateData replaces the stored sample when the new TimeStamp is equal or newer, so
 * on a tie the most recent arrival wins. Enumeration yields the dictionary's values, which means
 * the container must not be changed while it is being enumerated.
 */
namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System.Collections;
    using System.Collections.Generic;

    using DataBase.Tools.Resources;
    using DataBase.Tools.WT.Data;

    using Ralvatix.Tools.Utilities;

    
    
    class EnergyCityCurrentDataContainer : IEnumerable<EnergyCityData>
    {
        #region field


        private readonly Dictionary<long, EnergyCityData> m_dataById = new Dictionary<long, EnergyCityData>();

        #endregion field

        #region IEnumerable<EnergyCityData> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<EnergyCityData>)this).GetEnumerator();
        }

        IEnumerator<EnergyCityData> IEnumerable<EnergyCityData>.GetEnumerator()
        {
            return m_dataById.Values.GetEnumerator();
        }

        #endregion

        #region private methods

        private void UpdateData(EnergyCityData newData)
        {
            // AddData has already ruled out a missing key, so this early return only matters if
            // UpdateData is called from somewhere else.
            if( false == m_dataById.ContainsKey( newData.IdTag) )
            {
                return;
            }
            EnergyCityData oldData = m_dataById[newData.IdTag];

            // Сохраняем, только если timestamp не меньше, чем тот, что в контейнере
            if( oldData.TimeStamp <= newData.TimeStamp )
            {
                // Because the comparison uses <=, a sample with the same TimeStamp overwrites the
                // stored one. An older sample is dropped without any notice.
                m_dataById[newData.IdTag] = newData;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Добавляет данные в контейнер.
        /// </summary>
        public void AddData(EnergyCityData data)
        {
            if( false == m_dataById.ContainsKey(data.IdTag) )
            {
                m_dataById.Add( data.IdTag, data );
                return;
            }

            UpdateData( data );
        }

        /// <summary>
        /// Проверяет наличие данных в коннтейнере.
        /// </summary>
        public bool IsDataForWrite()
        {
            return m_dataById.Count != 0;
        }


        /// <summary>
        /// Удаляет данные из контейнера по данным EnergyCityData.
        /// </summary>
        public void RemoveData(EnergyCityData data)
        {
            // The entry is removed by IdTag alone, so a newer sample stored after the caller read
            // this one is removed as well. A tag that is not present is ignored.
            m_dataById.Remove( data.IdTag );
        }

        #endregion public methods
    }
}
