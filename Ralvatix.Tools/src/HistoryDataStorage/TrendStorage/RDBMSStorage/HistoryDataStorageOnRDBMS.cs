using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.RDBMSStorage
{
    /// <summary>
    /// Хранилище исторических данных сигналов в реляционной БД.
    /// </summary>
    public class HistoryDataStorageOnRDBMS<T> : IHistoryDataStorage<T> where T : struct, ITimed
    {
        /// <summary>
        /// Идентификатор хранилища исторических данных сигналов.
        /// </summary>
        public string ID { get; private set; }

        #region constructors

        /// <summary>
        /// Создает экземпляр хранилища.
        /// </summary>
        /// <param name="storageID">Идентификатор хранилища.</param>
        /// <param name="connectionString">Строка соединения с БД.</param>
        /// <param name="dbFormatter">Средство форматирования данных для БД <see cref="RawDbFormatter"/>.</param>
        public HistoryDataStorageOnRDBMS(string storageID, string connectionString, IDbFormatter<ITimed> dbFormatter)
        {
            Constraints.CheckNotNull(storageID, "storageID");

            ID = storageID;
            // Only the connection object is created here; it is not opened until Open is called,
            // so IsClosed reports true right after construction.
            m_connection = new SqlConnection(connectionString);
            m_formatter = dbFormatter;
        }

        /// <summary>
        /// This constructor sets neither the connection nor the formatter, so members that use them
        /// need the other constructor.
        /// </summary>
        public HistoryDataStorageOnRDBMS(string id, IStreamService streamService, AttributeValue.TypeCode attributeType)
        {
            ID = id;
            this.streamService = streamService;
            this.attributeType = attributeType;
        }

        #endregion

        #region Implementation of IHistoryDataStorage

        public void Dispose()
        {
            m_connection.Dispose();
        }

        /// <summary>
        /// Возвращает количество данных в хранилище
        /// </summary>
        public int Count
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Возвращает состояние хранилища.
        /// </summary>
        /// <value>При <b>true</b> - закрыто, при <b>false</b> - открыто.</value>
        public bool IsClosed
        {
            get { return m_connection.State == ConnectionState.Closed; }
        }

        /// <summary>
        /// Добавляет последовательность точек в хранилище.
        /// </summary>
        /// <param name="points">Точки <see cref="ITimed"/>, которые необходимо добавить в хранилище.</param>
        public virtual void AppendRange(IList<T> points)
        {
            Constraints.CheckNotNull(points, "points");
            if (points.Count < 1) return;

            foreach (T point in points)
            {
                // Points are written one call per point through the formatter on the shared
                // connection, in list order.
                m_formatter.Write(m_connection, ID, point);
            }
        }

        /// <summary>
        /// Читает необработанные данные из хранилища истории.
        /// </summary>
        /// <param name="startTime">Временная метка начала запрошенных данных.</param>
        /// <param name="endTime">Временная метка окончания запрошенных данных.</param>
        /// <param name="count">Максимальное число возвращаемых значений. Должно быть больше 0.</param>
        /// <param name="includeBounds">Если <see langword="true"/>, то будут включены граничные (ключевые) точки, 
        /// если <see langword="false"/> - только точки попадающие в выборку весь интервал времени (без расширения).</param>
        /// <returns>Запрашиваемые данные</returns>
        public virtual IList<T> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            IList<T> points = null;

            return points;
        }

        /// <summary>
        /// Вставляет данные в хранилище истории. 
        /// </summary>
        /// <param name="points">Точки для вставки.</param>
        public virtual void InsertRange(IList<T> points)
        {
            Constraints.CheckNotNull(points, "points");
            int count = points.Count;
            if(count == 0)
                return;
        }

        /// <summary>
        /// Заменяет данные в хранилище истории, если вставляемое значение уже существует в хранилище. 
        /// </summary>
        /// <param name="points">Точки для замены.</param>
        public virtual void ReplaceRange(IList<T> points)
        {
            Constraints.CheckNotNull(points, "points");
            int count = points.Count;
            if (count == 0)
                return;
        }

        /// <summary>
        /// Метод вставляет точки если в базе данных такие точки отсутствуют, а также заменяет точки, если такие уже есть в базе
        /// </summary>
        /// <param name="points">Точки данных для вставки\замены</param>
        public void InsertReplaceRange(IList<T> points)
        {
            Constraints.CheckNotNull(points, "points");
            int count = points.Count;
            if (count == 0)
                return;
        }

        /// <summary>
        /// Удаляет данные из хранилища.
        /// </summary>
        /// <param name="startTime">Временная метка начала удаляемых  данных.</param>
        /// <param name="endTime">Временная метка окончания удаляемых  данных..</param>
        public virtual void RemoveRange(DateTime startTime, DateTime endTime)
        {
        }

        public ITrendStorageContainer Container
        {
            get { return null; }
        }

        public void Open()
        {
            m_connection.Open();
            // The count query is run only to fail early if the table named by ID cannot be reached
            // on the opened connection.
            using (SqlCommand command = new SqlCommand("select count(*) from " + QuotedTableName, (SqlConnection)m_connection))
                command.ExecuteScalar();
        }

        #endregion

        #region Implementation of ITrendStorage

        /// <summary>
        /// Удаляет все данные из хранилища исторических данных.
        /// </summary>
        public void Clear()
        {
            // Truncate removes every row of the table named by ID.
            using (SqlCommand command = new SqlCommand("truncate table " + QuotedTableName, (SqlConnection)m_connection))
                command.ExecuteNonQuery();
        }

        #endregion

        #region Implementation of IHistoryDataStorage<T>

        /// <summary>
        /// Возвращает список значений временных меток интервалов, которые зависят от настроек OPCServer'a по максимально количеству точек на интервал и т.д...
        /// </summary>
        public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Имя таблицы хранилища, экранированное для подстановки в SQL.
        /// </summary>
        private string QuotedTableName
        {
            get
            {
                // The ID is split on dots so a schema-qualified name gets each part bracketed; for
                // example "dbo.Trend" becomes "[dbo].[Trend]".
                string[] parts = ID.Split('.');
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = "[" + parts[i].Trim('[', ']').Replace("]", "]]") + "]";
                return string.Join(".", parts);
            }
        }

        private readonly IDbConnection m_connection;
        private readonly IDbFormatter<ITimed> m_formatter;

        private IStreamService streamService;
        private AttributeValue.TypeCode attributeType;

    }


}
