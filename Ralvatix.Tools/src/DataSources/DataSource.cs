/*
 * Wraps a data query behind a stored DataTable. Derived classes supply QueryData, and each
 * non-null result replaces the stored table and raises DataChanged. Callers read through
 * QueryTable or QuerySource. Once the source is advised to an update timer, QueryTable returns the
 * stored table as is, and timer ticks re-run the query whenever the configured refresh period has
 * passed. Parameter values come from the runtime provider when one is present, otherwise from an
 * empty collection. A flag is set while DataChanged handlers run, so reads made from inside a
 * handler return the new table instead of querying again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Источник данных.
    /// </summary>
    public abstract class DataSource : IDataSource
    {
        #region Закрытые, Защищенные поля 

        // Дата последнего обращения к компоненту.
        private DateTime m_lastQueryTime;

        // Хранимая таблица данных
        private volatile DataTable m_table;

        // Возвращать хранимую таблицу или обратиться к источнику
        private bool m_isSendEvent;

        #endregion

        #region Конструктор, Финализатор

        /// <summary>
        /// The descriptor is required, but the runtime provider may be null. The stored table
        /// starts as the descriptor's schema, so any read before the first successful query returns
        /// that table.
        /// </summary>
        protected DataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            Constraints.ParameterNotNull(dataSourceDescriptor, "dataSourceDescriptor");

            DataSourceDescriptor = dataSourceDescriptor;
            DataRuntimeProvider = dataRuntimeProvider;
            m_lastQueryTime = DateTime.MinValue;
            m_table = dataSourceDescriptor.QuerySchema();
            Id = dataSourceDescriptor.Id;
            IsAdvised = false;
        }

        #endregion

        #region Свойства, индексаторы 

        /// <summary>
        /// Copied from the descriptor once, at construction.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Получить имя источника данных.
        /// </summary>
        public string Name
        {
            get
            {
                return DataSourceDescriptor.Name;
            }
        }

        /// <summary>
        /// Получить имя таблицы источника данных.
        /// </summary>
        public string TableName
        {
            get
            {
                return DataSourceDescriptor.TableName;
            }
        }

        /// <summary>
        /// Возвращет дескриптор источника данных.
        /// </summary>
        protected DataSourceDescriptor DataSourceDescriptor { get; private set; }

        /// <summary>
        /// Получает значение, указывающее, подключен ли компонент к каким-либо каналам уведомлениям.
        /// </summary>
        protected bool IsAdvised { get; private set; }

        /// <summary>
        /// Провайдер источников данных и параметров в рантайме
        /// </summary>
        private IDataSourcesAndParametersRuntimeProvider DataRuntimeProvider { get; set; }

        #endregion

        #region Методы 

        /// <summary>
        /// Вернуть таблицу данных.
        /// </summary>
        /// <returns>Таблица данных.</returns>
        public DataTable QueryTable()
        {
            // Passing null makes the overload fetch parameter values from the runtime provider.
            return QueryTable(null);
        }

        /// <summary>
        /// Вернуть таблицу данных.
        /// </summary>
        /// <param name="parametersCollection">Коллекция фактических параметров запроса.</param>
        /// <returns>Таблица данных.</returns>
        public virtual DataTable QueryTable(ParameterValuesCollection parametersCollection)
        {
            // Parameters passed in take precedence. Runtime values are looked up only when the
            // argument is null.
            ParameterValuesCollection realParams = parametersCollection ??
                  GetParameterValues();

            // While advised to a timer, the ticks keep the table current, so it is returned
            // without a query. While DataChanged handlers run, a query would re-enter
            // QueryDataInternal, so it is skipped as well.
            if (!IsAdvised && !m_isSendEvent)
            {
                QueryDataInternal(realParams);
            }

            return m_table;
        }

        /// <summary>
        /// Обновить таблицу данных.
        /// </summary>
        /// <param name="table">Таблица данных.</param>
        public void UpdateTable(DataTable table)
        {
            UpdateTable(table, null);
        }

        /// <summary>
        /// Вернуть таблицу данных источника.
        /// </summary>
        /// <returns>Таблица данных.</returns>
        public DataTable QuerySource()
        {
            // Unlike QueryTable, this queries on every call even when advised to a timer, except
            // from inside a DataChanged handler. It always uses runtime parameter values.
            if (!m_isSendEvent)
            {
                QueryDataInternal(GetParameterValues());
            }

            return m_table;
        }


        /// <summary>
        /// Обновить таблицу данных.
        /// </summary>
        /// <param name="table">Таблица данных.</param>
        /// <param name="parametersCollection">Коллекция фактических параметров запроса.</param>
        public virtual void UpdateTable(DataTable table, ParameterValuesCollection parametersCollection)
        {
            ParameterValuesCollection realParams = parametersCollection ??
                                GetParameterValues();

            // The base UpdateData does nothing, so writing a table back only has an effect in a
            // derived class that overrides it.
            UpdateData(table, realParams);
        }

        /// <summary>
        /// Получить схему таблицы данных.
        /// </summary>
        public DataTable QuerySchema(bool fullRefresh)
        {
            // Goes straight to the descriptor; the stored table is left unchanged.
            return DataSourceDescriptor.QuerySchema(fullRefresh);
        }

        public void AdviseToTimer(IDataSourcesUpdateTimer updateTimer)
        {
            Constraints.ParameterNotNull(updateTimer, "updateTimer");

            // Проверяем, необходимо ли отслеживать обновление
            if (DataSourceDescriptor.RefreshPeriod == 0 && DataSourceDescriptor.RefreshPeriodParameter.Length == 0)
            {
                // With neither a fixed period nor a period parameter, there is nothing to
                // schedule. The source stays unadvised, so QueryTable keeps querying on each call.
                return;
            }

            // Each tick runs OnTimerTick, which checks the elapsed time before deciding whether to
            // query.
            updateTimer.TimerTick += OnTimerTick;

            IsAdvised = true;
        }

        public void UnadviseFromTimer(IDataSourcesUpdateTimer updateTimer)
        {
            Constraints.ParameterNotNull(updateTimer, "updateTimer");

            // Проверяем, необходимо ли отслеживать обновление
            if (DataSourceDescriptor.RefreshPeriod == 0 && DataSourceDescriptor.RefreshPeriodParameter.Length == 0)
            {
                // Uses the same test as AdviseToTimer, so a source that was never subscribed is
                // left unchanged.
                return;
            }

            updateTimer.TimerTick -= OnTimerTick;
            IsAdvised = false;
        }

        /// <summary>
        /// Обновить таблицу данных.
        /// </summary>
        /// <param name="data">Таблица данных.</param>
        protected virtual void UpdateData(DataTable data, ParameterValuesCollection parameters)
        {
        }

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the null check and
        /// the call cannot lead to invoking null.
        /// </summary>
        protected void OnDataChanged()
        {
            EventHandler handler = DataChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler DataChanged;

        private void QueryDataInternal(ParameterValuesCollection parameters)
        {
            // When QueryData returns null, the previous table is kept and no event is raised.
            DataTable newData = QueryData(parameters);
            if (newData == null) return;

            // меняем ссылку на таблицу на вновь созданную
            m_table = newData;
            // отослать событие, что данные изменились
            m_isSendEvent = true;

            // The finally block clears the flag even when a handler throws, so later reads query
            // again. The handler's exception still reaches the caller.
            try
            {
                // Сообщить всем о готовности данных
                OnDataChanged();
            }
            finally
            {
                m_isSendEvent = false;
            }
        }

        /// <summary>
        /// Обработчик тиков таймера.
        /// </summary>
        /// <param name="sender">Объект-источник события.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            DateTime curTime = DateTime.UtcNow;
            // m_lastQueryTime starts at MinValue, so the first tick always queries. Only
            // timer-driven queries update it, so reads through QueryTable or QuerySource do not
            // delay the next timed query. Math.Abs keeps a backward clock step from blocking
            // queries.
            TimeSpan deltaTime = curTime - m_lastQueryTime;
            double milliseconds = Math.Abs(deltaTime.TotalMilliseconds);

            int refreshPeriod = GetRefreshPeriod();
            // Example: a period of 5 in minutes gives 300000 ms. A tick 200000 ms after the last
            // timed query does nothing, while one at 300000 ms or later queries.
            int refreshPeriodConverted = ConvertToMilliseconds(refreshPeriod, DataSourceDescriptor.RefreshPeriodTimeUnit);

            if (milliseconds >= refreshPeriodConverted)
            {
                ParameterValuesCollection parameters = GetParameterValues();
                QueryDataInternal(parameters);
                // Stamped with the tick's start time, and only after the query has returned.
                m_lastQueryTime = curTime;
            }
        }

        private int GetRefreshPeriod()
        {
            // A named parameter takes precedence over the fixed period, and its runtime value is
            // read again on every tick.
            if (DataSourceDescriptor.RefreshPeriodParameter.Length > 0)
            {
                ParameterValuesCollection parameters = GetParameterValues();
                ParameterValue paramValue = parameters[DataSourceDescriptor.RefreshPeriodParameter];

                try
                {
                    // The unboxing cast works only when the value is a boxed int. Any exception
                    // here, including one from a value of another numeric type, is logged, and the
                    // fixed RefreshPeriod is used instead.
                    return (int)paramValue.Value;
                }
                catch
                {
                    Log.System.TraceData(TraceEventType.Error, 0, Strings.CannotReceiveRefreshPeriodParameterValue);
                }
            }

            return DataSourceDescriptor.RefreshPeriod;
        }

        private int ConvertToMilliseconds(int refreshPeriod, TimeUnit timeUnit)
        {
            int value = refreshPeriod;
            // Second, Minute and Hour are scaled. Any other unit leaves the number unchanged, so
            // it is compared as milliseconds.
            switch (timeUnit)
            {
                case TimeUnit.Second:
                    value = refreshPeriod * 1000;
                    break;

                case TimeUnit.Minute:
                    value = refreshPeriod * 60 * 1000;
                    break;

                case TimeUnit.Hour:
                    // Example: 2 hours gives 2 * 3600000 = 7200000.
                    value = refreshPeriod * 60 * 60 * 1000;
                    break;
            }

            return value;
        }

        private ParameterValuesCollection GetParameterValues()
        {
            // With no provider, or a provider that returns no runtime parameters, an empty
            // collection is returned rather than null.
            if (DataRuntimeProvider != null)
            {
                IRuntimeParametersCollection runParameters = DataRuntimeProvider.GetRuntimeParameters();
                if (runParameters != null)
                {
                    return ParametersHelper.GetParameterValues(runParameters);
                }
            }

            return new ParameterValuesCollection(new List<ParameterValue>());
        }

        /// <summary>
        /// Подготовить таблицу данных.
        /// </summary>
        protected abstract DataTable QueryData(ParameterValuesCollection parameters);

        #endregion

        #region Члены IDisposable

        /// <summary>
        /// Выполнить определяемые приложением задачи, связанные с удалением или
        /// сбросом неуправляемых ресурсов.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion
        
        #region IVisitable Members

        public void AcceptVisitor(Visitor visitor)
        {
            var children = new ArrayList();

            // The descriptor is the only child offered, and only when the visitor asks to descend.
            if (visitor.IsGoChild())
            {
                children.Add(DataSourceDescriptor);
            }

            visitor.Visit(this, children.ToArray());
        }

        #endregion
    }
}
