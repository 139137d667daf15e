/*
 * A read-only record of one tag sample. It holds the tag, group and data type ids, a trend flag,
 * the collection time and write time, quality and value, plus a source value, source time, state
 * and validation algorithm. Each of the three constructors fills a different subset of fields, and
 * any field it does not set keeps its default (0, false, DateTime.MinValue or null). All three
 * reject a null value, and the first two also reject a null source value. The current-data
 * container keys samples by IdTag and compares them by TimeStamp, while EnergyCityFinder builds
 * instances from table rows using the id-based constructor.
 */
namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System;

    using Ralvatix.Tools.Utilities;

    using WT.Data;

    public class EnergyCityData
    {
        #region field

        //server tag id in WT 
        private long m_idTag;
        
        // id group server tag
        private long m_idGroup;

        // тип данных в TAG_INFO
        private long m_idDataType;

        private DateTime m_timeStamp;

        private DateTime m_timeStampWt;

        private int m_quality;

        private Object m_value;

        private bool m_isTrend;

        private Object m_sourceValue;

        /// <summary>
        /// This field is filled from the constructors' sourceTime argument and exposed as
        /// ValidationSourceTime.
        /// </summary>
        private DateTime m_validationtimestamp;

        private int m_state;

        private int m_validationAlgType;


        #endregion field

        #region .ctor

        /// <summary>
        /// The group id, data type id and trend flag are copied from the KeeperTag. The null checks
        /// on value and sourcevalue run before tag is dereferenced.
        /// </summary>
        public EnergyCityData( KeeperTag tag, DateTime timeStamp, DateTime timeStampWt, int qulity,
                                 object value, object sourcevalue, DateTime sourceTime, int state, int validationAlg)
        {
            Constraints.CheckNotNull(value, "Value");
            Constraints.CheckNotNull(sourcevalue, "SourceValue");
            m_idTag = tag.ID;
            m_idGroup = tag.IdGroupTagWt;
            m_idDataType = tag.IdDataTypeInDb;
            m_isTrend = tag.IsTrend;
            m_timeStamp = timeStamp;
            m_timeStampWt = timeStampWt;
            m_quality = qulity;
            m_value = value;

            m_sourceValue = sourcevalue;
            m_validationtimestamp = sourceTime;
            m_state = state;
            m_validationAlgType = validationAlg;
        }

        /// <summary>
        /// Only the tag id is given here, so IdGroup and IdDataType stay 0 and IsTrend stays false.
        /// </summary>
        public EnergyCityData(long idTag, DateTime timeStamp, DateTime timeStampWt, int qulity,
                                 object value, object sourcevalue, DateTime sourceTime, int state , int validationAlg)
        {
            Constraints.CheckNotNull(value, "Value");
            Constraints.CheckNotNull(sourcevalue, "SourceValue");

            m_idTag = idTag;
            m_timeStamp = timeStamp;
            m_timeStampWt = timeStampWt;
            m_quality = qulity;
            m_value = value;

            m_sourceValue = sourcevalue;
            m_validationtimestamp = sourceTime;
            m_state = state;
            m_validationAlgType = validationAlg;
        }




        /// <summary>
        /// The validation fields keep their defaults here: SourceValue is null,
        /// ValidationSourceTime is DateTime.MinValue, and State and ValidationAlgorithm are 0.
        /// </summary>
        public EnergyCityData(long tagId, long groupWtId, long dataTypeId, bool isTrend,
                                DateTime timeStamp, DateTime timeStampWt, int quality, object value)
        {
            Constraints.CheckNotNull(value, "Value");
            m_idTag = tagId;
            m_idGroup = groupWtId;
            m_idDataType = dataTypeId;
            m_isTrend = isTrend;
            m_timeStamp = timeStamp;
            m_timeStampWt = timeStampWt;
            m_quality = quality;
            m_value = value;
        }

        #endregion .ctor

        #region properties

        /// <summary>
        /// Идентификатор тега записи energyCity
        /// </summary>
        public long IdTag
        {
            get
            {
                return m_idTag;
            }
        }

        /// <summary>
        /// Идентификатор группы тега в Компасе
        /// </summary>
        public long IdGroup 
        {
            get
            {
                return m_idGroup;
            }
        }

        /// <summary>
        /// Идентификатор типа данных в Компасе
        /// </summary>
        public long IdDataType
        {
            get
            {
                return m_idDataType;
            }
        }

        /// <summary>
        /// Время сборки данных 
        /// </summary>
        public DateTime TimeStamp
        {
            // This is the value the current-data container compares to decide whether a new sample
            // replaces the stored one.
            get
            {
                return m_timeStamp;
            }
        }

        /// <summary>
        /// Временная метка в момент записи в Компас
        /// </summary>
        public DateTime TimeStampWt
        {
            get 
            {
                return m_timeStampWt;
            }
        }


        /// <summary>
        ///Качество данных
        /// </summary>
        public int Quality
        {
            get
            {
                return m_quality;
            }
        }


        /// <summary>
        /// Значение
        /// </summary>
        public object Value
        {
            get
            {
                return m_value;
            }
        }

        /// <summary>
        /// Признак трендового тега.
        /// </summary>
        public bool IsTrend
        {
            get
            {
                return m_isTrend;
            }
        }

        /// <summary>
        /// Алгоритм проверки по умолчанию текущий.
        /// </summary>
        public int ValidationAlgorithm
        {
            // Returns whatever the constructor received. The constructor without a validation
            // argument leaves it at 0.
            get
            {
                return m_validationAlgType;
            }
        }

        public int State
        {
            get
            {
                return m_state;
            }
        }

        public DateTime ValidationSourceTime
        {
            get
            {
                return m_validationtimestamp;
            }
        }

        public object SourceValue
        {
            get
            {
                return m_sourceValue;
            }
        }

        #endregion properties
    }
}
