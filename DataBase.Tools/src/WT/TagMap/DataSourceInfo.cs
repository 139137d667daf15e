using System;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools.WT.TagMap
{
    public class DataSourceInfo
    {
        /// <summary>
        /// All fields are readonly and set only in the constructor, so an instance never changes
        /// after creation; a new setting needs a new instance.
        /// </summary>
        private readonly ComponentSourceType m_sourseType;
        private readonly string m_opcServerName;
        private readonly bool m_useAsyncMode;
        /// <summary>
        /// Stored as given; the constructor does not check for a zero or negative period.
        /// </summary>
        private readonly TimeSpan m_reInitTagPeriod;

        public DataSourceInfo(ComponentSourceType sourseType,
                              string opcServerName,
                              bool useAsyncMode,
                              TimeSpan reInitTagPeriod)
        {
            m_sourseType = sourseType;
            m_opcServerName = opcServerName;
            m_useAsyncMode = useAsyncMode;
            m_reInitTagPeriod = reInitTagPeriod;
        }

        /// <summary>
        /// Тип сервера
        /// </summary>
        public ComponentSourceType SourseType
        {
            get { return m_sourseType; }
        }

        /// <summary>
        /// Имя сервера
        /// </summary>
        public string OPCServerName
        {
            get { return m_opcServerName; }
        }

        /// <summary>
        /// Использовать асинхронный режим чтения данных с ВУ 
        /// </summary>
        public bool UseAsyncMode
        {
            get { return m_useAsyncMode; }
        }

        /// <summary>
        /// Интервал через которое происходила попытка повторной инициализации OPC серера
        /// </summary>
        public TimeSpan ReInitTagPeriod
        {
            get { return m_reInitTagPeriod; }
        }
    }
}
