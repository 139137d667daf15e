/*
 * Builds runtime data sources and parameters from a descriptor provider found among the owner's
 * services, and tears them down again. All of this state sits in two lists and a timer field
 * guarded by one lock. StartRuntime creates sources first, then parameters, and hooks each
 * parameter's DataChanged to OnParameterDataChanged, which re-raises it as ParameterDataChanged.
 * It then advises the sources to the update timer, if the services offer one, and calls the
 * provider's AdviceToDataProvider last. StopRuntime unadvises and disposes in the same
 * source-then-parameter order and clears both lists, while the getters hand out copies of the
 * lists. The static GetCycles works on descriptors alone, building a directed dependency edge list
 * and returning the items that lie on loops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Среда исполнения источников данных и параметров: по описаниям поставщика
    /// (IDataSourcesAndParametersDescriptorsProvider) создает источники данных и параметры
    /// времени исполнения, подписывает источники на таймер обновления (IDataSourcesUpdateTimer,
    /// если он есть среди сервисов) и сообщает об изменении значений параметров.
    /// </summary>
    public class DataSourcesAndParametersRuntimeProvider : IDataSourcesAndParametersRuntimeProvider
    {
        /// <summary>
        /// May be null; both GetDescriptorsProvider and the timer lookup in StartRuntime handle
        /// that by finding nothing.
        /// </summary>
        private readonly IServiceProvider m_services;
        private readonly TraceSource m_trace;
        /// <summary>
        /// One lock covers IsRun, both lists and m_timer, so Start, Stop, the getters and the
        /// lookup in SetRuntimeParameterValue never see a half-built or half-cleared state.
        /// </summary>
        private readonly object m_sync = new object();

        private readonly List<DataSource> m_dataSources = new List<DataSource>();
        private readonly List<IRuntimeParameter> m_parameters = new List<IRuntimeParameter>();
        /// <summary>
        /// Kept from StartRuntime so StopRuntime unadvises the sources from the same timer instance
        /// they were advised to.
        /// </summary>
        private IDataSourcesUpdateTimer m_timer;

        /// <summary>
        /// Создает среду исполнения.
        /// </summary>
        /// <param name="services">сервисы владельца; из них берутся поставщик описаний
        /// (IDataSourcesAndParametersDescriptorsProvider, либо сам владелец, если он его реализует)
        /// и таймер обновления (IDataSourcesUpdateTimer)</param>
        /// <param name="trace">журнал для ошибок создания источников и параметров</param>
        public DataSourcesAndParametersRuntimeProvider(IServiceProvider services, TraceSource trace)
        {
            m_services = services;
            m_trace = trace;
        }

        /// <summary>
        /// Запущена ли среда (созданы ли источники и параметры).
        /// </summary>
        public bool IsRun { get; private set; }

        /// <summary>
        /// Изменилось значение параметра времени исполнения.
        /// </summary>
        public event EventHandler<ParamChangeEventArgs> ParameterDataChanged;

        /// <summary>
        /// Создает источники данных и параметры по описаниям поставщика. Повторный вызов ничего не делает.
        /// </summary>
        public void StartRuntime()
        {
            lock (m_sync)
            {
                if (IsRun)
                    return;
                // Set before the provider lookup, so a run without any provider still counts as
                // started: a second StartRuntime returns early, and StopRuntime just clears the
                // flag over empty lists.
                IsRun = true;

                IDataSourcesAndParametersDescriptorsProvider provider = GetDescriptorsProvider(m_services);
                if (provider == null)
                    return;

                // Сначала источники: параметры, связанные с источниками, при создании читают их данные.
                if (provider.DataSourceDescriptors != null)
                {
                    foreach (DataSourceDescriptor descriptor in provider.DataSourceDescriptors)
                    {
                        // Each descriptor has its own try, so one failing source is traced and
                        // skipped while the rest are still created; a null result is dropped
                        // without a trace.
                        try
                        {
                            DataSource dataSource = provider.CreateDataSource(descriptor, this);
                            if (dataSource != null)
                                m_dataSources.Add(dataSource);
                        }
                        catch (Exception exception)
                        {
                            TraceError(exception);
                        }
                    }
                }

                if (provider.ParameterDescriptors != null)
                {
                    foreach (IParameterDescriptor descriptor in provider.ParameterDescriptors)
                    {
                        try
                        {
                            IRuntimeParameter parameter = RuntimeParameterStrategyFactory.CreateRuntimeParameter(descriptor, this, provider);
                            // The handler is attached before the parameter is stored, and
                            // StopRuntime detaches it again before disposal.
                            parameter.DataChanged += OnParameterDataChanged;
                            m_parameters.Add(parameter);
                        }
                        catch (Exception exception)
                        {
                            TraceError(exception);
                        }
                    }
                }

                // Looked up only after every source exists, so all successfully created sources
                // are advised; sources whose creation failed never reach the list and are not
                // advised.
                m_timer = m_services == null ? null : m_services.GetService(typeof(IDataSourcesUpdateTimer)) as IDataSourcesUpdateTimer;
                if (m_timer != null)
                {
                    foreach (DataSource dataSource in m_dataSources)
                        dataSource.AdviseToTimer(m_timer);
                }

                // Called only after sources, parameters and timer subscriptions are all in place.
                provider.AdviceToDataProvider();
            }
        }

        /// <summary>
        /// Отписывает и освобождает источники и параметры. Повторный вызов ничего не делает.
        /// </summary>
        public void StopRuntime()
        {
            lock (m_sync)
            {
                if (!IsRun)
                    return;
                IsRun = false;

                // Each source is unadvised and disposed inside its own try, so an exception from
                // one source is traced and the loop goes on with the next.
                foreach (DataSource dataSource in m_dataSources)
                {
                    try
                    {
                        if (m_timer != null)
                            dataSource.UnadviseFromTimer(m_timer);
                        dataSource.Dispose();
                    }
                    catch (Exception exception)
                    {
                        TraceError(exception);
                    }
                }
                m_dataSources.Clear();
                m_timer = null;

                foreach (IRuntimeParameter parameter in m_parameters)
                {
                    // Detached before Dispose, so anything the parameter raises while being
                    // disposed is no longer forwarded to ParameterDataChanged.
                    parameter.DataChanged -= OnParameterDataChanged;
                    try
                    {
                        parameter.Dispose();
                    }
                    catch (Exception exception)
                    {
                        TraceError(exception);
                    }
                }
                m_parameters.Clear();
            }
        }

        #region IDataSourcesAndParametersRuntimeProvider Members

        /// <summary>
        /// Источники данных времени исполнения (пусто, пока среда не запущена).
        /// </summary>
        public IDataSourcesCollection GetDataSources()
        {
            lock (m_sync)
            {
                // The list is copied under the lock, so a later Start or Stop does not change a
                // collection already handed out.
                return new DataSourcesCollection(new List<DataSource>(m_dataSources));
            }
        }

        /// <summary>
        /// Параметры времени исполнения (пусто, пока среда не запущена).
        /// </summary>
        public IRuntimeParametersCollection GetRuntimeParameters()
        {
            lock (m_sync)
            {
                return new RuntimeParametersCollection(new List<IRuntimeParameter>(m_parameters));
            }
        }

        /// <summary>
        /// Always empty: this provider has no child providers.
        /// </summary>
        public IEnumerable<IDataSourcesAndParametersRuntimeProvider> GetChaildProviders()
        {
            return new List<IDataSourcesAndParametersRuntimeProvider>(0);
        }

        /// <summary>
        /// Задает значение параметра (поиск по идентификатору, затем по имени).
        /// </summary>
        public void SetRuntimeParameterValue(ParameterValue runtimeParameterValue)
        {
            Constraints.ParameterNotNull(runtimeParameterValue, "runtimeParameterValue");

            IRuntimeParameter parameter;
            lock (m_sync)
            {
                // An Id match counts only for a non-empty Id; otherwise, or when no Id matches,
                // the first parameter with an equal Name is used. For example, Id = Guid.Empty
                // with Name "A" selects the first parameter named "A".
                parameter = m_parameters.Find(item => item.ParameterID == runtimeParameterValue.Id && runtimeParameterValue.Id != Guid.Empty)
                            ?? m_parameters.Find(item => item.Name == runtimeParameterValue.Name);
            }
            // Called outside the lock; a value that matches no parameter is ignored without error.
            if (parameter != null)
                parameter.SetValue(runtimeParameterValue.Value);
        }

        #endregion

        /// <summary>
        /// Источники данных и параметры, входящие в циклы зависимостей: источник зависит от
        /// параметров, которые он использует (GetExplotableParameters), параметр - от источника,
        /// к которому привязаны его значение по умолчанию или список доступных значений.
        /// </summary>
        /// <param name="provider">поставщик описаний (представление)</param>
        /// <returns>описания источников и параметров в циклах; пусто, если циклов нет</returns>
        public static List<INamed> GetCycles(IDataSourcesAndParametersDescriptorsProvider provider)
        {
            Constraints.ParameterNotNull(provider, "provider");

            // Each pair is a directed edge (from, to): a source points to each parameter it uses,
            // and a parameter points to the source its bound value refers to.
            var branches = new List<KeyValuePair<INamed, INamed>>();
            var parameters = new Dictionary<string, INamed>();
            if (provider.ParameterDescriptors != null)
            {
                foreach (IParameterDescriptor parameter in provider.ParameterDescriptors)
                {
                    // Keyed by name: null names are skipped, and for duplicate names the first
                    // descriptor wins while later ones take no part in the graph.
                    if (parameter.Name != null && !parameters.ContainsKey(parameter.Name))
                        parameters.Add(parameter.Name, parameter);
                }
            }

            var dataSources = new List<DataSourceDescriptor>();
            if (provider.DataSourceDescriptors != null)
            {
                foreach (DataSourceDescriptor dataSource in provider.DataSourceDescriptors)
                {
                    dataSources.Add(dataSource);
                    // A null result counts as no parameters, and names without a matching
                    // parameter add no edge.
                    foreach (string name in dataSource.GetExplotableParameters() ?? new string[0])
                    {
                        INamed parameter;
                        if (name != null && parameters.TryGetValue(name, out parameter))
                            branches.Add(new KeyValuePair<INamed, INamed>(dataSource, parameter));
                    }
                }
            }

            foreach (INamed item in parameters.Values)
            {
                var parameter = (IParameterDescriptor)item;
                // Both the default value and the list of available values can bind to a source, so
                // each adds its own edge. For example, source S using parameter P plus P's default
                // bound to S gives S→P and P→S, which close a loop.
                AddBinding(branches, parameter, parameter.DefaultValueType, parameter.DefaultValue, dataSources, provider);
                AddBinding(branches, parameter, parameter.AvailableValueType, parameter.AvailableValue, dataSources, provider);
            }

            // With no edges at all, an empty list is returned without building a graph.
            return branches.Count == 0 ? new List<INamed>(0) : new OrientedGraph<INamed>(branches).GetCycles();
        }

        private static void AddBinding(List<KeyValuePair<INamed, INamed>> branches, IParameterDescriptor parameter,
            ParameterValueType valueType, object value, List<DataSourceDescriptor> dataSources, object context)
        {
            var binderValue = value as ParameterBinderValue;
            // Only a value of type Binded that carries a binder with a locator can name a source;
            // anything else adds no edge.
            if (valueType != ParameterValueType.Binded || binderValue == null || binderValue.Binder == null || binderValue.Binder.Locator == null)
                return;

            object target;
            try
            {
                target = binderValue.Binder.Locator.Find(context);
            }
            catch (Exception)
            {
                // Неразрешимая привязка - не зависимость; о ней сообщают другие проверки.
                return;
            }

            // The locator may return a descriptor directly or a runtime IDataSource; the latter is
            // mapped back to the descriptor with the same Id.
            var dataSource = target as DataSourceDescriptor;
            if (dataSource == null && target is IDataSource)
                dataSource = dataSources.Find(item => item.Id == ((IDataSource)target).Id);
            // Only descriptors found in this provider's list become edges, so a binding that
            // resolves to a source outside it is ignored.
            if (dataSource != null && dataSources.Contains(dataSource))
                branches.Add(new KeyValuePair<INamed, INamed>(parameter, dataSource));
        }

        private static IDataSourcesAndParametersDescriptorsProvider GetDescriptorsProvider(IServiceProvider services)
        {
            // The owner itself may implement the provider interface, and that is checked before
            // asking it for the service.
            var provider = services as IDataSourcesAndParametersDescriptorsProvider;
            if (provider == null && services != null)
                provider = services.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider)) as IDataSourcesAndParametersDescriptorsProvider;
            return provider;
        }

        private void OnParameterDataChanged(object sender, EventArgs e)
        {
            var parameter = sender as IRuntimeParameter;
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // the call with a null delegate.
            var handler = ParameterDataChanged;
            if (parameter == null || handler == null)
                return;

            IRuntimeParameterValue value = parameter.Value;
            // Without a result value, subscribers still get the parameter's id and name with a
            // null value, so they learn that it changed.
            ParameterValue parameterValue = value != null && value.ResultValue != null
                ? value.ResultValue
                : new ParameterValue(parameter.ParameterID, parameter.Name, null);
            handler(this, new ParamChangeEventArgs(parameterValue, DateTime.UtcNow));
        }

        private void TraceError(Exception exception)
        {
            // With no trace source, errors are dropped; each one is logged at Error level with
            // event id 0.
            if (m_trace != null)
                m_trace.TraceData(TraceEventType.Error, 0, exception);
        }
    }
}
