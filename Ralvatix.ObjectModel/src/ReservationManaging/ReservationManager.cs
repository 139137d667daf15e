using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Менеджер резервирования.
    /// </summary>
    [Serializable]
    public sealed class ReservationManager : ProjectItemBoundObject, IReservationManager, IWorkingStatusChangedCallback, IWorkingStatus
    {
        #region Fields
        /// <summary>
        /// Время последнего изменения входных значений на мастере.
        /// </summary>
        private DateTime m_lastMasterInputChangeTime;

        /// <summary>
        /// Время последнего изменения входных значений на слейве.
        /// </summary>
        private DateTime m_lastSlaveInputChangeTime;

        /// <summary>
        /// Время последнего значения подтверждения на мастере.
        /// </summary>
        private DateTime m_lastMasterAckChangeTime;

        /// <summary>
        /// Время последнего значения подтверждения на слейве.
        /// </summary>
        private DateTime m_lastSlaveAckChangeTime;

        /// <summary>
        /// Время последнего парметра истории на сервере мастере.
        /// </summary>
        private DateTime m_lastMasterAlarmLogChangeTime;

        /// <summary>
        /// Время последнего парметра истории на сервере слейве.
        /// </summary>
        private DateTime m_lastSlaveAlarmLogChangeTime;

        /// <summary>
        ///  Время последнего значения параметра исходных данных на мастере. 
        /// </summary>
        private DateTime m_lastMasterDataSourcesParametersChangeTime;

        /// <summary>
        ///  Время последнего значения параметра исходных данных на слейве. 
        /// </summary>
        private DateTime m_lastSlaveDataSourcesParametersChangeTime;
        #endregion
        #region IProjectItemBoundObject Methods
        /// <summary>
        /// Обеспечивает доступ к сервису.
        /// </summary>
        /// <param name="serviceType"> Тип сервиса.</param>
        /// <returns> Сервис.</returns>
        public override object GetService(Type serviceType)
        {
            // Only a request for exactly this type is served. Interfaces and base types get null.
            if (serviceType != typeof(ReservationManager))
            {
                return null;
            }

            return this;
        }
        #endregion
        #region Fields
        /// <summary>
        /// Последнее вычисленное состояние работоспособности
        /// </summary>
        private WorkingStatus m_lastWorkingStatus = new WorkingStatus(DateTime.MinValue, WorkingStatusEnum.Undefined);

        /// <summary>
        /// Входные значения, которые были изменены пользователем
        /// </summary>
        private List<InputUserValue> m_inputUserData = new List<InputUserValue>();

        /// <summary>
        /// Значения подтверждения требований на мастер-сервере
        /// </summary>
        private List<AcknowledgmentValue> m_acknowledgmentValues = new List<AcknowledgmentValue>();

        /// <summary>
        /// Условия подтверждаемые на мастер-сервере
        /// </summary>
        private List<AckConditionValue> m_ackConditions = new List<AckConditionValue>();

        /// <summary>
        /// Историческая информация накопленная на мастер-сервере
        /// </summary>
        private List<IAlarmLogItem> m_alarmsLogValues = new List<IAlarmLogItem>();

        /// <summary>
        /// Исходные данные для отчётов
        /// </summary>
        private List<DataSourcesParametersItem> m_dataSourcesParametersValues = new List<DataSourcesParametersItem>();

        /// <summary>
        /// Состояния работоспособности сервисов и объектов по их именам
        /// </summary>
        private Dictionary<string, WorkingStatus> m_workingStatusMap = new Dictionary<string, WorkingStatus>();

        /// <summary>
        /// Идентификатор подписчика на изменения состояния работоспособности
        /// </summary>
        private readonly Guid m_subscriberId = new Guid("{95B51154-681C-4638-B268-91F680D5CB86}");

        /// <summary>
        /// Объект синхронизации
        /// </summary>
        private readonly object m_syncObject = new object();
        #endregion

        /// <summary>
        /// Уникальный идентификатор объекта. Равен Guid{977382EA-8CB1-4b83-9117-DCC6285D4620}
        /// </summary>
        public static readonly Guid Id = new Guid("{977382EA-8CB1-4b83-9117-DCC6285D4620}");

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ReservationManager()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>        
        /// <param name="info"> Serialization information.</param>
        /// <param name="context"> Streaming context data.</param>
        private ReservationManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Признак, указывающий, используется в проекте резервирование.
        /// </summary>
        /// <returns> Если <c> true </c>, то резервирование используется, в противном случае - нет.</returns>
        public bool IsReservation
        {
            get 
            {
                Project project = Project.Instance;
                // This is false when no project instance exists.
                return (project != null) && (project.IsReservationSupport);
            }
        }


        /// <summary>
        /// Определяет, является ли сервер в данный момент мастером
        /// </summary>
        public bool IsServerStatusMaster
        {
            get
            {
                Project project = Project.Instance;
                return (project != null) && (project.IsServerStatusMaster());
            }
        }

        /// <summary>
        /// Определяет, является ли сервер в данный момент слейвом
        /// </summary>
        public bool IsServerStatusSlave
        {
            get
            {
                Project project = Project.Instance;
                return (project != null) && (project.IsServerStatusSlave());
            }
        }

        /// <summary>
        /// Получение статуса для историч серверов
        /// </summary>
        /// <param name="serverId">
        /// идентификатор сервера
        /// </param>
        /// <param name="computerName">
        /// имя компьютера
        /// </param>
        /// <returns>
        /// <c> true </c>, если указанный клиент разрешен для посылания запросов к историческому серверу;
        /// <c> false </c>, если нет или сервис истории недоступен.
        /// </returns>
        public bool GetHistoryOwnerStatus(
            Guid serverId,
            string computerName)
        {
            IHistoryOwnerHelper historicalServiceHelper = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(IHistoryOwnerHelper)) as IHistoryOwnerHelper;
            // This returns false when no history owner helper is registered.
            if (historicalServiceHelper == null)
            {
                return false;
            }
            bool result = historicalServiceHelper.GetHistoryOwnerStatus(serverId, computerName);
            return result;
        } 

        /// <summary>
        /// Получает резервированные исторческие данные
        /// </summary>
        /// <param name="historyTagInfo"> Информация о теге исторического параметра</param>
        /// <param name="startTime"> Начальное время</param>
        /// <param name="endTime"> Конечное время </param>
        /// <param name="numberOfValues"> Количество значений </param>
        /// <param name="bounds"> Нужно ли выкинуть uncertain/bad значения за границами интервала запроса, чтобы они не влияли на вычисления?</param>
        /// <returns> Возвращает интогрированные значения</returns>
        public List<AttributeValue> GetHistoryValues(
            HistoryTagInfo historyTagInfo,
            DateTime startTime,
            DateTime endTime,
            int numberOfValues,
            Boolean bounds)
        {

            IHistoricalServiceHelperEx historicalServiceHelper = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(IHistoricalServiceHelperEx)) as IHistoricalServiceHelperEx;
            // This returns an empty list rather than null when no historical service helper is
            // registered.
            if (historicalServiceHelper == null)
            {
                return new List<AttributeValue>();
            }

            ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            List<AttributeValue> result = historicalServiceHelper.GetHistoryValues(
                rootNode, 
                historyTagInfo, 
                startTime, 
                endTime, 
                numberOfValues, 
                bounds);
            return result;
        } 
        /// <summary>
        /// Получает значения атрибутов тегов объекта для резервирования.
        /// </summary>
        /// <param name="objectFullName"> Полное имя объекта.</param>
        /// <param name="tagsName"> Имена тегов.</param>
        /// <returns> Список значений атрибутов.</returns>
        public List<TagAttributeValues> GetObjectTagsAttributeValues(
            string objectFullName, 
            List<string> tagsName)
        {
            List<TagAttributeValues> resultValues = new List<TagAttributeValues>();

            // Объект дерева 
            if ((string.IsNullOrEmpty(objectFullName) == false) && (tagsName != null) && (tagsName.Count > 0))
            {
                ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

                // The first node that both supports data update and owns the object answers. Later
                // nodes are not asked.
                foreach (IReserveUpdateDataAccessTreeNode updateDataTreeNode in GetReservationUpdateDataObjectTreeNodeEnumerator(rootNode))
                {                    
                    if (updateDataTreeNode.StoredObject != null)
                    {
                        // Происходит ли обновление данных
                        bool reservationNodeIsSupportUpdateData = updateDataTreeNode.ReserveUpdateDataAccess.IsSupportUpdateData();
                         
                        // Определяет, является ли узел владельцем объекта
                        bool reservationNodeObjectIsOwner = updateDataTreeNode.ReserveUpdateDataAccess.CheckOwner(objectFullName);
                        if (reservationNodeIsSupportUpdateData && reservationNodeObjectIsOwner)
                        {                       
                            // The out parameter replaces resultValues, so whatever GetNewData
                            // returns is what the caller gets.
                            updateDataTreeNode.ReserveUpdateDataAccess.GetNewData(objectFullName, tagsName, out resultValues);
                            break;
                        }
                    }
                }
            }

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, objectFullName + " GetObjectTagsAttributeValues " + resultValues.Count);
            return resultValues;
        }

        /// <summary>
        /// Получает хэш код объекта
        /// </summary>
        /// <returns>Хэш код</returns>
        public int GetItemsHashCode()
        {
            List<ObjectItemsHashCodes> itemsHashCodes = new List<ObjectItemsHashCodes>();
            ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

            foreach (IReserveUpdateDataAccessTreeNode updateDataTreeNode in GetReservationUpdateDataObjectTreeNodeEnumerator(rootNode))
            {                    
                if (updateDataTreeNode.StoredObject != null)
                {
                    // Происходит ли обновление данных
                    bool reservationNodeIsSupportUpdateData = updateDataTreeNode.ReserveUpdateDataAccess.IsSupportUpdateData();         

                    if (reservationNodeIsSupportUpdateData)
                    {                       
                        List<ObjectItemsHashCodes> reserveDataList;
                        updateDataTreeNode.ReserveUpdateDataAccess.GetItemsHashCodes(out reserveDataList);
                        if ((reserveDataList != null) && (reserveDataList.Count > 0))
                        {
                            itemsHashCodes.AddRange(reserveDataList);
                        }
                    }
                }
            }
         
            // The result is the XOR of every item hash from every node that supports data update.
            // Node and item order do not matter, and an item that appears twice cancels out. For
            // example, values 5 and 3 give 6, and 5 with 5 gives 0. With no items the result is 0.
            int hashCode = 0;
            if (itemsHashCodes.Count > 0)
            { 
                foreach (ObjectItemsHashCodes itemsHashCode in itemsHashCodes)
                {
                    foreach (KeyValuePair<string, int> pair in itemsHashCode.ItemsHashCodesDictionary)
                    {
                        hashCode ^= pair.Value;
                    }
                }                
            }

            return hashCode;
        }

        /// <summary>
        /// Определяет, находится ли менеджер резервирования в рабочем состоянии.
        /// </summary>
        /// <returns> Признак </returns>
        private WorkingStatus GetWorkingStatus()
        {
            // Сосояние работоспособности по умолчанию неопределенное
            WorkingStatus workingStatus = new WorkingStatus();

            // An empty or null map gives Undefined.
            if ((m_workingStatusMap != null) && (m_workingStatusMap.Count > 0))
            {
                int operabilityCount = 0;
                int nonOperabilityCount = 0;
                // The loop runs over a copy of the map so it can be counted while
                // OnWorkingStatusChanged replaces values. Replacing a value under a key does not
                // change the key set.
                List<KeyValuePair<string, WorkingStatus>> keyValuePairs;
                lock (m_syncObject)
                {
                    keyValuePairs = new List<KeyValuePair<string, WorkingStatus>>(m_workingStatusMap);
                }
                for (int i = 0; i < keyValuePairs.Count; i++)
                {
                    WorkingStatus item = keyValuePairs[i].Value;
                    if (item.Value == WorkingStatusEnum.Operability)
                    {
                        operabilityCount += 1;
                    }

                    if (item.Value == WorkingStatusEnum.Nonoperability)
                    {
                        nonOperabilityCount += 1;
                    }
                }

                // Operability requires every entry to be Operability. Nonoperability wins if any
                // entry is Nonoperability. Any other mix leaves the default WorkingStatus.
                if ((nonOperabilityCount == 0) && (operabilityCount == keyValuePairs.Count))
                {
                    workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Operability);
                }

                // Если хотябы один модуль не исправен, то статус неработоспособности
                if (nonOperabilityCount > 0)
                {
                    workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Nonoperability);
                }
            }
            else
            {
                workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Undefined);
            }     

            return workingStatus;
        }

        /// <summary>
        /// Вызывается, когда изменяется состояние проекта.
        /// </summary>
        /// <param name="state">Состояние.</param>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);
            // Рагестрирует статусы достуа ко всем объектам
            switch (state)
            {
                case ProjectItemState.Runtime:
                {
                    break;
                }

                // Subscriptions are made while the project is starting, and Stopping removes them.
                case ProjectItemState.Starting:
                {
                    AdviseChangeItemsStatus();
                    break;
                }
            }

            if (state == ProjectItemState.Stopping)
            {
                UnadviseChangeItemsStatus();
            }
        }

        /// <summary>
        /// Отменяет всех слушателей состояния объекта
        /// </summary>
        private void UnadviseChangeItemsStatus()
        {
            // Статусы объектов
            ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            foreach (IProjectItemBoundObject service in ProjectItem.ListServices)
            {
                if (service is IWorkingStatusAccess)
                {
                    IWorkingStatusAccess workingStatusAccessStare = (IWorkingStatusAccess)service;
                    bool serviceUseWorkingStatus = workingStatusAccessStare.IsUseWorkingStatus();
                    if (serviceUseWorkingStatus)
                    {
                        string serviceName = workingStatusAccessStare.StatusAccessName;

                        // Services are unsubscribed only if their name is in the map, which means
                        // they were registered at start. Tree objects, in contrast, are
                        // unsubscribed whatever their status use.
                        if (m_workingStatusMap.ContainsKey(serviceName))
                        {
                            workingStatusAccessStare.UnadviseAll(m_subscriberId, this);
                        }
                    }
                }
            }

            foreach (IWorkingStatusAccessTreeNode objectTreeNode in GetObjectTreeNodeEnumerator(rootNode))
            {
                if (objectTreeNode.StoredObject != null)
                {
                    // Отменяем подписку на изменения состояния 
                    objectTreeNode.WorkingStatusAccess.UnadviseAll(m_subscriberId, this);
                }
            }
        }

        /// <summary>
        /// Регистрирует справки об изменении статусов всех объектов
        /// </summary>
        private void AdviseChangeItemsStatus()
        {
            // The map is rebuilt on each start, so stale entries from an earlier run are dropped.
            // Services are added first and then tree objects, both keyed by name. If a name is
            // already present, the first status stays in the map.
            m_workingStatusMap = new Dictionary<string, WorkingStatus>();

            // Статусы объектов
            ObjectTreeNode rootNode = ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            foreach (IProjectItemBoundObject service in ProjectItem.ListServices)
            {
                if (service is IWorkingStatusAccess)
                {
                    IWorkingStatusAccess workingStatusAccessStare = (IWorkingStatusAccess)service;
                    bool serviceUseWorkingStatus = workingStatusAccessStare.IsUseWorkingStatus();
                    if (serviceUseWorkingStatus)
                    {
                        WorkingStatus serviceWorkingStatus = workingStatusAccessStare.GetCurrentStatus();
                        string serviceName = workingStatusAccessStare.StatusAccessName;
                        if (!m_workingStatusMap.ContainsKey(serviceName))
                        {
                            m_workingStatusMap.Add(serviceName, serviceWorkingStatus);
                        }

                        // Subscription happens even when the name was already in the map.
                        workingStatusAccessStare.AdviseAll(m_subscriberId, this);
                    }
                }
            }

            foreach (IWorkingStatusAccessTreeNode objectTreeNode in GetObjectTreeNodeEnumerator(rootNode))
            {
                if (objectTreeNode.StoredObject != null)
                {
                    ObjectTreeNode treeNode = (ObjectTreeNode)objectTreeNode;
                    bool objectUseWorkingStatus = objectTreeNode.WorkingStatusAccess.IsUseWorkingStatus();
                    if (objectUseWorkingStatus)
                    {
                        // Состояние сервиса
                        WorkingStatus objectWorkingStatus = objectTreeNode.WorkingStatusAccess.GetCurrentStatus();

                        if (!m_workingStatusMap.ContainsKey(treeNode.FullName))
                        {
                            m_workingStatusMap.Add(treeNode.FullName, objectWorkingStatus);
                        }

                        objectTreeNode.WorkingStatusAccess.AdviseAll(m_subscriberId, this);
                    }
                }
            }
        }

        /// <summary>
        /// Получает перечислитель объектов <see cref="IWorkingStatusAccessTreeNode" /> для всех объектов объектного дерева.
        /// </summary>
        /// <param name="rootNode"> Корневой узел объектного дерева.</param>
        /// <returns> Перечислитель объектов <see cref="ObjectTreeNode" /> объектного дерева.</returns>
        private static IEnumerable<IWorkingStatusAccessTreeNode> GetObjectTreeNodeEnumerator(ObjectTreeNode rootNode)
        {
            Constraints.CheckNotNull(rootNode, "rootNode");
            
            // The tree is walked depth-first. Each non-folder node of the required interface comes
            // before its children, and the children of folders are walked too. The recursion depth
            // equals the tree depth.
            foreach (ObjectTreeNode node in rootNode.Nodes)
            {
                if (node.IsFolder == false)
                {
                    if (node as IWorkingStatusAccessTreeNode != null)
                    {
                        yield return (IWorkingStatusAccessTreeNode)node;
                    }
                }

                foreach (IWorkingStatusAccessTreeNode childNode in GetObjectTreeNodeEnumerator(node))
                {
                    yield return childNode;
                }
            }
        }

        /// <summary>
        /// Получает перечислитель объектов <see cref="IReserveUpdateDataAccessTreeNode" /> для всех объектов объектного дерева.
        /// </summary>
        /// <param name="rootNode"> Корневой узел объектного дерева.</param>
        /// <returns> Перечислитель объектов <see cref="ObjectTreeNode" /> объектного дерева.</returns>
        private static IEnumerable<IReserveUpdateDataAccessTreeNode> GetReservationUpdateDataObjectTreeNodeEnumerator(ObjectTreeNode rootNode)
        {
            Constraints.CheckNotNull(rootNode, "rootNode");
            
            // This uses the same depth-first walk as GetObjectTreeNodeEnumerator but yields nodes
            // that carry reservation update data access.
            foreach (ObjectTreeNode node in rootNode.Nodes)
            {
                if (node.IsFolder == false)
                {
                    if (node as IReserveUpdateDataAccessTreeNode != null)
                    {
                        yield return (IReserveUpdateDataAccessTreeNode)node;
                    }
                }

                foreach (IReserveUpdateDataAccessTreeNode childNode in GetReservationUpdateDataObjectTreeNodeEnumerator(node))
                {
                    yield return childNode;
                }
            }
        }        


        #region Input User Values
        /// <summary>
        /// Сохраняет входные значения, которые были изменены пользователем на мастер-сервере
        /// </summary>
        /// <param name="objectNodeFullName">Полное имя объекта </param>
        /// <param name="tagName">Имя тега</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <param name="value">Значение</param>
        public void SaveInputValueFromMaster(
                        string objectNodeFullName, 
                        string tagName,
                        string attributeName,
                        AttributeValue value)
        {
            Constraints.CheckNotNullOrEmpty(objectNodeFullName, "objectNodefullName");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
            Constraints.CheckNotNull(value, "value");
            
            InputUserValue inputValue = new InputUserValue(objectNodeFullName, tagName, attributeName, value);
            ReservationMasterLog.Trace.TraceData(
                    TraceEventType.Information,
                    0,
                    string.Format(Strings.SaveInputUserValueFromMaster, inputValue.ToString()));

            // This caps the queue. Once it holds more than 100 entries, everything queued so far
            // is dropped rather than trimmed, and those values never reach the standby server.
            lock (m_syncObject)
            {
                if (m_inputUserData.Count > 100)
                {
                    m_inputUserData.Clear();
                }

                // A duplicate, as decided by InputUserValue equality, is neither queued again nor
                // moves the change time. That way the standby server does not see a new batch for a
                // repeated value.
                if (!m_inputUserData.Contains(inputValue))
                {
                    m_inputUserData.Add(inputValue);
                    // The change time moves only when something is actually queued. The standby server
                    // compares it with its own read time to decide whether to fetch.
                    m_lastMasterInputChangeTime = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Обновляем входные данные, значениями с мастера
        /// </summary>
        /// <param name="values"> Входные значения, которые были обновлены</param>
        public void UpdateInputUserValues(List<InputUserValue> values)
        {
            if (values != null &&
                values.Count > 0)
            {
                ReservationSlaveLog.Trace.TraceData(
                                        TraceEventType.Information,
                                        0,
                                        string.Format(Strings.UpdateInputUserValues, values.Count));

                ObjectModelBrowser modelBrowser = new ObjectModelBrowser(ProjectItem);
                modelBrowser.GoToPrimaryObjectTree();
                foreach (InputUserValue value in values)
                {
                    modelBrowser.GoToNodeWithFullName(value.ObjectNodeFullName);

                    ITaggedObjectTreeNode taggedTreeNode = (ITaggedObjectTreeNode)modelBrowser.Node;

                    // The cast above is a direct cast, so a navigated node that is not tagged
                    // throws rather than reaching this null check.
                    if (taggedTreeNode != null)
                    {
                        ITaggedObjectDataAccess taggedObjectDataAccess = taggedTreeNode.DataAccess;
                        if (taggedObjectDataAccess != null)
                        {
                            taggedObjectDataAccess.SetValue(value.TagName, value.AttributeName, value.AttributeValue);
                            ReservationSlaveLog.Trace.TraceData(
                                TraceEventType.Information, 
                                0, 
                                string.Format(Strings.SetValueInputUserValue, value.ToString()));
                        }
                    }
                }

                // The slave time is stamped once per non-empty batch, after all values are
                // applied.
                m_lastSlaveInputChangeTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Возвращает время последнего изменения входных значений на слейве.
        /// </summary>
        /// <returns> Возвращает  время </returns>
        public DateTime GetLastChangeInputUserValuesSlaveTime()
        {
            return m_lastSlaveInputChangeTime;
        }

        /// <summary>
        /// Возвращает время последнего изменения входных значений на мастере.
        /// </summary>
        /// <returns> Возвращает время </returns>
        public DateTime GetLastChangeInputUserValuesMasterTime()
        {
            return m_lastMasterInputChangeTime;
        }

        /// <summary>
        /// Получает входные значения, которые были изменены пользователем
        /// </summary>
        /// <param name="lastMasterChangeTime"> Время последнего считывания</param>
        /// <returns> Возвращает изменённые входные значения </returns>
        public List<InputUserValue> GetLastChangeInputUserValues(DateTime lastMasterChangeTime)
        {
            Constraints.CheckNotNull(lastMasterChangeTime, "lastMasterChangeTime");
            
            List<InputUserValue> values = new List<InputUserValue>();

            // Items are handed out only when the caller passes back exactly the master change time
            // it last read. A stale or mismatched time returns an empty list and leaves the queue
            // untouched, so the caller has to re-read the master time before retrying.
            if (m_lastMasterInputChangeTime.Equals(lastMasterChangeTime))
            {
                // This locks the shared synchronisation object, so the copy and the Clear do not
                // overlap a concurrent Save on the same list.
                lock (m_syncObject)
                {
                    foreach (InputUserValue inputUserValue in m_inputUserData)
                    {
                        values.Add(inputUserValue);
                    }

                    // The queue is emptied once it has been copied, so each batch is delivered
                    // once. A second call with the same time returns nothing until a new value
                    // moves the master change time on.
                    m_inputUserData.Clear();
                }
            }

            return values;
        }
        #endregion

        #region AcknowledgmentValues
        /// <summary>
        /// Возвращает время последнего значения подтверждения на слейве.
        /// </summary>
        /// <returns> Возвращает время </returns>
        public DateTime GetLastChangeAckValuesSlaveTime()
        {
            return m_lastSlaveAckChangeTime;
        }

        /// <summary>
        /// Возвращает  время последнего значения подтверждения на мастере.
        /// </summary>
        /// <returns> Возвращает время </returns>
        public DateTime GetLastChangeAckValuesMasterTime()
        {
            return m_lastMasterAckChangeTime;
        }

        /// <summary>
        /// Обновляем значения подтверждения,  значениями с мастера
        /// </summary>
        /// <param name="values"> Входные значения, которые были обновлены</param>
        public void UpdateAcknowledgmentValues(List<AcknowledgmentValue> values)
        {
            if (values != null &&
                values.Count > 0)
            {
                ReservationSlaveLog.Trace.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    string.Format(Strings.UpdateAcknowledgmentValues, values.Count));

                ObjectModelBrowser modelBrowser = new ObjectModelBrowser(ProjectItem);
                modelBrowser.GoToPrimaryObjectTree();
                foreach (AcknowledgmentValue value in values)
                {
                    // OwnerPresentationFullName is split at its last dot. The part before it is
                    // the node path and the part after it is the presentation name. For example,
                    // "A.B.P" gives node "A.B" and presentation "P". A name with no dot makes
                    // lastIndex -1, and Remove then throws.
                    int lastIndex = value.OwnerPresentationFullName.LastIndexOf(".", StringComparison.Ordinal);
                    string nodePath = value.OwnerPresentationFullName.Remove(lastIndex);
                    modelBrowser.GoToNode(nodePath);
                    ITaggedObjectTreeNode taggedTreeNode = (ITaggedObjectTreeNode)modelBrowser.Node;                        

                    if (taggedTreeNode != null)
                    {
                        ITaggedObject taggedObject = taggedTreeNode.PeekObject();
                        // Substring keeps the dot, and TrimStart removes it.
                        string presentationName = value.OwnerPresentationFullName.Substring(lastIndex).TrimStart('.');
                        IPresentation presentation = taggedObject.Presentations[presentationName];
                        if (presentation != null)
                        {
                            if (this.ProjectItem != null)
                            {
                                IAlarmAcknowledgementService alarmAcknowledgementService = (IAlarmAcknowledgementService)((IServiceProvider)this.ProjectItem).GetService(typeof(IAlarmAcknowledgementService));
                                if (alarmAcknowledgementService != null)
                                {
                                    if (value.UseUnactiveAlarms)
                                    {
                                        alarmAcknowledgementService.AckWithUnactiveConditions(presentation, value.AcknowledgementArea, value.AcknowledgerId, value.Comment);
                                    }
                                    else
                                    {
                                        alarmAcknowledgementService.AckConditions(presentation, value.AcknowledgementArea, value.AcknowledgerId, value.Comment);
                                    }
                                }
                            }
                        }
                    }
                }

                // The slave acknowledgement time is updated once per non-empty batch, whether or
                // not any item found its node or presentation.
                m_lastSlaveAckChangeTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Получает значения подтверждения
        /// </summary>
        /// <param name="lastMasterChangeTime"> Время последнего считывания</param>
        /// <returns> Возвращает изменённые входные значения </returns>
        public List<AcknowledgmentValue> GetLastChangeAckValues(DateTime lastMasterChangeTime)
        {
            Constraints.CheckNotNull(lastMasterChangeTime, "lastMasterChangeTime");
            
            List<AcknowledgmentValue> values = new List<AcknowledgmentValue>();

            // The same handshake applies here. The acknowledgement time is shared with the
            // condition queue, so a fetch here with a matching time also matches for
            // GetLastChangeAckСonditionsValues.
            if (m_lastMasterAckChangeTime.Equals(lastMasterChangeTime) && m_acknowledgmentValues.Count > 0)
            {
                lock (new object())
                {
                    foreach (AcknowledgmentValue alarmItem in m_acknowledgmentValues)
                    {
                        values.Add(alarmItem);
                    }

                    m_acknowledgmentValues.Clear();
                }
            }

            return values;
        }
        #endregion

        #region ACK_Conditions

        /// <summary>
        /// Сохраняет условия, для их подтверждения на слейве
        /// </summary>
        /// <param name="taggedObjectFullName">Полное имя объекта</param>
        /// <param name="tagName">Имя тега объекта</param>
        /// <param name="condition">Условие</param>
        /// <param name="acknowledgerId">Ид. подтверждающего</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="ackServerTime">Серверное время подтверждения</param>
        public void SaveAckCondition(
            string taggedObjectFullName, 
            string tagName, 
            IAlarmCondition condition, 
            string acknowledgerId, 
            string comment,
            DateTime ackServerTime)
        {
            Constraints.CheckNotNullOrEmpty(taggedObjectFullName, "taggedObjectFullName");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNull(condition, "condition");
            Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
            Constraints.CheckNotNull(comment, "comment");
            
            AckConditionValue ackValue = new AckConditionValue(taggedObjectFullName, tagName, condition, acknowledgerId, comment, false, ackServerTime);

            // Once there are more than 100 pending conditions, the whole backlog is discarded
            // before the new one is added.
            if (m_ackConditions.Count > 100)
            {
                m_ackConditions.Clear();
            }

            if (!m_ackConditions.Contains(ackValue))
            {
                m_ackConditions.Add(ackValue);
                // This writes the same change time used by SaveAckConditions. Either kind of
                // acknowledgement makes both the area and the condition queues look changed to the
                // reader.
                m_lastMasterAckChangeTime = DateTime.UtcNow;
            }                
        }

        /// <summary>
        /// Сохраняет условия, для их подтверждения на слейве
        /// </summary>
        /// <param name="taggedObjectFullName">Полное имя объекта</param>
        /// <param name="tagName">Имя тега объекта</param>
        /// <param name="alarmLogItem">Условие из истории</param>
        /// <param name="acknowledgerId">Ид. подтверждающего</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="ackServerTime">Серверное время подтверждения</param>
        public void SaveAckUnActiveCondition(
            string taggedObjectFullName,
            string tagName,
            IAlarmLogItem alarmLogItem,
            string acknowledgerId,
            string comment, 
            DateTime ackServerTime)
        {
            Constraints.CheckNotNullOrEmpty(taggedObjectFullName, "taggedObjectFullName");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNull(alarmLogItem, "alarmLogItem");
            Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
            Constraints.CheckNotNull(comment, "comment");
            
            // The true flag marks the value as built from a history item. On the standby server,
            // UpdateAckСonditionsValues then casts Condition to IAlarmLogItem instead of
            // IAlarmCondition.
            AckConditionValue ackValue = new AckConditionValue(taggedObjectFullName, tagName, alarmLogItem, acknowledgerId, comment, true, ackServerTime);

            if (m_ackConditions.Count > 100)
            {
                m_ackConditions.Clear();
            }

            if (!m_ackConditions.Contains(ackValue))
            {
                m_ackConditions.Add(ackValue);
                m_lastMasterAckChangeTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Сохраняет областьy условий для их подтверждения
        /// </summary>
        /// <param name="ownerPresentationFullName">Полное имя представления</param>
        /// <param name="acknowledgementArea">Область требований, которые подтверждаются</param>
        /// <param name="acknowledgerId">Ид. подтверждающего</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="useUnactiveAlarms">Нужно ли подтверждать не активные условия</param>
        /// <param name="ackServerTime">Серверное время подтверждения</param>
        public void SaveAckConditions(
            string ownerPresentationFullName,
            IAcknowledgementArea acknowledgementArea, 
            string acknowledgerId,
            string comment,
            bool useUnactiveAlarms,
            DateTime ackServerTime)
        {
            Constraints.CheckNotNullOrEmpty(ownerPresentationFullName, "ownerPresentationFullName");
            Constraints.CheckNotNull(acknowledgementArea, "acknowledgementArea");
            Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
            Constraints.CheckNotNull(comment, "comment");
            Constraints.CheckNotNull(useUnactiveAlarms, "useUnactiveAlarms");
            
            Project project = Project.Instance;
            if (project != null)
            {
                // Acknowledgement areas are queued only while this server is master. On any other
                // status, or with no project, the call does nothing.
                if (project.IsServerStatusMaster())
                {
                    AcknowledgmentValue ackValue = new AcknowledgmentValue(ownerPresentationFullName, acknowledgementArea,
                                    acknowledgerId, comment, useUnactiveAlarms, ackServerTime);

                    ReservationMasterLog.Trace.TraceData(
                        TraceEventType.Information,
                        0,
                        string.Format(Strings.SaveAckValueFromMaster, ackValue.ToString()));

                    if (m_acknowledgmentValues.Count > 100)
                    {
                        m_acknowledgmentValues.Clear();
                    }

                    if (!m_acknowledgmentValues.Contains(ackValue))
                    {
                        m_acknowledgmentValues.Add(ackValue);
                        m_lastMasterAckChangeTime = DateTime.UtcNow;
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает подтверждённые условия
        /// </summary>
        /// <param name="lastMasterChangeTime"> Время последнего считывания</param>
        /// <returns> Возвращает подтверждённые условия </returns>
        public List<AckConditionValue> GetLastChangeAckСonditionsValues(DateTime lastMasterChangeTime)
        {
            Constraints.CheckNotNull(lastMasterChangeTime, "lastMasterChangeTime");
            
            List<AckConditionValue> values = new List<AckConditionValue>();

            // Conditions are handed out only for a matching master acknowledgement time and a
            // non-empty queue. Delivered conditions are removed.
            if (m_lastMasterAckChangeTime.Equals(lastMasterChangeTime) && m_ackConditions.Count > 0)
            {
                lock (new object())
                {
                    foreach (AckConditionValue condition in m_ackConditions)
                    {
                        values.Add(condition);
                    }

                    m_ackConditions.Clear();
                }
            }

            return values;
        }

        /// <summary>
        /// Обновляем значения подтверждения условий,  значениями с мастера
        /// </summary>
        /// <param name="values"> Входные значения, которые были обновлены</param>
        public void UpdateAckСonditionsValues(List<AckConditionValue> values)
        {
            if (values != null &&
                values.Count > 0)
            {
                ReservationSlaveLog.Trace.TraceData(
                                        TraceEventType.Information,
                                        0,
                                        string.Format(Strings.UpdateAckСonditionsValues, values.Count));

                ObjectModelBrowser modelBrowser = new ObjectModelBrowser(ProjectItem);
                modelBrowser.GoToPrimaryObjectTree();
                foreach (AckConditionValue value in values)
                {
                    string path = value.TaggedObjectFullName;
                    modelBrowser.GoToNode(path);
                    ITaggedObjectTreeNode taggedTreeNode = (ITaggedObjectTreeNode)modelBrowser.Node;

                    // Для тэговых объектов
                    if (taggedTreeNode != null)
                    {
                        if (this.ProjectItem != null)
                        {
                            IAlarmAcknowledgementService alarmAcknowledgementService = (IAlarmAcknowledgementService)((IServiceProvider)this.ProjectItem).GetService(typeof(IAlarmAcknowledgementService));
                            if (alarmAcknowledgementService != null)
                            {
                                if (value.UseUnactiveAlarms)
                                {
                                    // UseUnactiveAlarms selects how Condition is cast. It must
                                    // agree with the flag set in SaveAckUnActiveCondition or
                                    // SaveAckCondition, otherwise the cast throws.
                                    alarmAcknowledgementService.AckCondition(taggedTreeNode, value.TagName, (IAlarmLogItem)value.Condition, value.AcknowledgerId, value.Comment);
                                }
                                else
                                {
                                    alarmAcknowledgementService.AckCondition(taggedTreeNode, value.TagName, (IAlarmCondition)value.Condition, value.AcknowledgerId, value.Comment);
                                }
                            }
                        }
                    }
                }
            }

            // This is stamped even when values is null or empty, unlike the other Update methods,
            // which stamp only after applying something.
            m_lastSlaveAckChangeTime = DateTime.UtcNow;
        }   
        #endregion

        #region Alarms History
        /// <summary>
        /// Сохраняет последнее состояние условий для сообщения в шину резервирования сервера
        /// </summary>
        /// <param name="alarmItem"> Накопленная информация о тревоге </param>
        public void SaveLastConditionForReserve(IAlarmLogItem alarmItem)
        {
            // The alarm history queue has a larger cap than the others. Past 1000 items it is
            // cleared in full.
            if (m_alarmsLogValues.Count > 1000)
            {
                m_alarmsLogValues.Clear();
            }

            // The same alarm item is queued once, using IAlarmLogItem equality. Only a new item
            // advances the master alarm log time.
            if (!m_alarmsLogValues.Contains(alarmItem))
            {
                m_alarmsLogValues.Add(alarmItem);
                m_lastMasterAlarmLogChangeTime = DateTime.UtcNow;
            }            
        }

        /// <summary>
        /// Возвращает время последнего состояния условия на сервере мастере.
        /// </summary>
        /// <returns> Возвращает время </returns>
        public DateTime GetLastChangeAlarmLogMasterTime()
        {
            return m_lastMasterAlarmLogChangeTime;
        }

        /// <summary>
        /// Возвращает время последнего состояния условия на сервере слейве.
        /// </summary>
        /// <returns> Возвращает время </returns>
        public DateTime GetLastChangeAlarmLogSlaveTime()
        {
            return m_lastSlaveAlarmLogChangeTime;
        }

        /// <summary>
        /// Обновляем состояние условий, значениями с мастера
        /// </summary>
        /// <param name="values">Значения исторических событий</param>
        public void UpdateAlarmLogValues(List<IAlarmLogItem> values)
        {
            if (values != null && values.Count > 0)
            {
                ObjectModelBrowser modelBrowser = new ObjectModelBrowser(ProjectItem);
                modelBrowser.GoToPrimaryObjectTree();
                foreach (IAlarmLogItem value in values)
                {
                    modelBrowser.GoToNode(value.TreeNodeId);
                    ITaggedObjectTreeNode taggedTreeNode = (ITaggedObjectTreeNode)modelBrowser.Node;

                    if (taggedTreeNode != null)
                    {
                        ITaggedObjectDataAccess objectDataAccess = taggedTreeNode.DataAccess;
                        if (objectDataAccess != null)
                        {
                            // This is a direct cast, so it assumes every tagged object's data
                            // access also implements IDirectConditionsAccess. If one does not, the
                            // cast throws and the rest of the batch is skipped.
                            IDirectConditionsAccess conditionsAccess = (IDirectConditionsAccess)objectDataAccess;
                            conditionsAccess.SaveLastConditionFromMaster(value.TagName, value);
                        }
                    }
                }

                // The slave time is stamped before logging and only for a non-empty batch,
                // including when no item matched a node.
                m_lastSlaveAlarmLogChangeTime = DateTime.UtcNow;

                ReservationSlaveLog.Trace.TraceData(
                    TraceEventType.Information,
                    0,
                    string.Format(Strings.UpdateAlarmLogValues, values.Count));
            }
        }

        /// <summary>
        /// Получает значения для историчевской информации, если время последнего получения значений совпадает
        /// со временем последней информации сенерированной на мастер-сервере.
        /// </summary>
        /// <param name="lastMasterChangeTime"> Время последнего считывания</param>
        /// <returns> Возвращает изменённые в истории условия. </returns>        
        public List<IAlarmLogItem> GetLastChangeAlarmLogValues(DateTime lastMasterChangeTime)
        {
            Constraints.CheckNotNull(lastMasterChangeTime, "lastMasterChangeTime");
            
            List<IAlarmLogItem> values = new List<IAlarmLogItem>();
            // History items are released only for a matching master time and are cleared once
            // copied.
            if (m_lastMasterAlarmLogChangeTime.Equals(lastMasterChangeTime) && m_alarmsLogValues.Count > 0)
            {
                lock (new object())
                {
                    foreach (IAlarmLogItem alarmItem in m_alarmsLogValues)
                    {
                        values.Add(alarmItem);
                    }

                    m_alarmsLogValues.Clear();
                }
            }

            return values;
        }
        #endregion 

        #region Data Sources Parameters
        /// <summary>
        /// Сохраняет параметры из исходных данных для резервирования
        /// </summary>
        /// <param name="newValue"> Новое значение</param>
        public void SaveLastDataSourcesParametersForReserve(DataSourcesParametersItem newValue)
        {
            // Report parameters are collected only while this server is master. On the standby
            // server the value is ignored.
            if (this.IsServerStatusMaster)
            {
                // Above 100 pending items the queue is dropped entirely.
                if (m_dataSourcesParametersValues.Count > 100)
                {
                    m_dataSourcesParametersValues.Clear();
                }

                if (!m_dataSourcesParametersValues.Contains(newValue))
                {
                    m_dataSourcesParametersValues.Add(newValue);
                    m_lastMasterDataSourcesParametersChangeTime = DateTime.UtcNow;
                }                    
            }
        }

        /// <summary>
        /// Обновляем параметры из исходных данных значениями с сервера
        /// </summary>
        /// <param name="lastDataSourcesParametersValues"> Новые значения</param>
        public void UpdateDataSourcesParametersValues(List<DataSourcesParametersItem> lastDataSourcesParametersValues)
        {
            if (lastDataSourcesParametersValues != null &&
                lastDataSourcesParametersValues.Count > 0)
            {
                ObjectModelBrowser modelBrowser = new ObjectModelBrowser(ProjectItem);
                modelBrowser.GoToPrimaryObjectTree();

                foreach (DataSourcesParametersItem dataSourcesParametersValue in lastDataSourcesParametersValues)
                {
                    modelBrowser.GoToNodeWithFullName(dataSourcesParametersValue.TreeNodeId);
                    ITaggedObjectTreeNode taggedTreeNode = (ITaggedObjectTreeNode)modelBrowser.Node;

                    if (taggedTreeNode != null)
                    {
                        // This assumes the stored object is a TaggedObject. Any other type makes
                        // the cast throw.
                        TaggedObject taggedObject = (TaggedObject)taggedTreeNode.StoredObject;
                        IPresentation presentation = taggedObject.Presentations[dataSourcesParametersValue.PresentationName];
                        // A missing presentation leaves this null, and the item is skipped.
                        IDataSourcesAndParametersDescriptorsProvider dataSourcesAndParametersDescriptorsProvider = presentation;
                        if (dataSourcesAndParametersDescriptorsProvider != null)
                        {
                            IDataSourcesAndParametersRuntimeProvider dataSourcesAndParametersRuntimeProvider = dataSourcesAndParametersDescriptorsProvider.GetRuntimeProvider();
                            if (dataSourcesAndParametersRuntimeProvider != null)
                            {
                                dataSourcesAndParametersRuntimeProvider.SetRuntimeParameterValue(dataSourcesParametersValue.RuntimeParameterValue);
                            }
                        }
                    }
                }

                // This is stamped once per non-empty batch, whether or not any parameter was
                // applied.
                m_lastSlaveDataSourcesParametersChangeTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Получает значения параметров из исходных данных
        /// </summary>
        /// <param name="lastMasterChangeTime"> Время последнего считывания</param>
        /// <returns> Возвращает изменённые значения параметров. </returns>
        public List<DataSourcesParametersItem> GetLastChangeDataSourcesParametersValues(DateTime lastMasterChangeTime)
        {
            Constraints.CheckNotNull(lastMasterChangeTime, "lastMasterChangeTime");
            
            List<DataSourcesParametersItem> values = new List<DataSourcesParametersItem>();
            // Unlike the other Get methods, this does not compare lastMasterChangeTime. Any
            // non-empty queue is returned and cleared whatever time the caller passes.
            if (m_dataSourcesParametersValues.Count > 0)
            {
                lock (new object())
                {
                    foreach (DataSourcesParametersItem alarmItem in m_dataSourcesParametersValues)
                    {
                        values.Add(alarmItem);
                    }

                    m_dataSourcesParametersValues.Clear();
                }
            }

            return values;
        }

        /// <summary>
        /// Возвращает время последнего обновления параметра исходных данных на слейве.
        /// </summary>
        /// <returns> Возвращает  время обновления </returns>
        public DateTime GetLastChangeDataSourcesParametersSlaveTime()
        {
            return m_lastSlaveDataSourcesParametersChangeTime;
        }

        /// <summary>
        /// Возвращает время последнего обновления параметра исходных данных на мастере.
        /// </summary>
        /// <returns> Возвращает  время обновления </returns>
        public DateTime GetLastChangeDataSourcesParametersMasterTime()
        {
            return m_lastMasterDataSourcesParametersChangeTime;
        }
        #endregion

        /// <summary>
        /// Посылается при изменении работоспособности сервиса
        /// </summary>
        /// <param name="sender">
        /// отправитель
        /// </param>
        public void OnWorkingStatusChanged(IWorkingStatusAccess sender)
        {
            WorkingStatus status = sender.GetCurrentStatus();
            string serviceName = sender.StatusAccessName;
            // Changes from senders that were not registered in AdviseChangeItemsStatus are ignored
            // for the map. The overall status is still recomputed and the event still raised.
            if (m_workingStatusMap.ContainsKey(serviceName))
            {
                lock (m_syncObject)
                {
                    if (m_workingStatusMap[serviceName].Value != status.Value)
                    {
                        if (status.Value == WorkingStatusEnum.Nonoperability)
                        {
                            // Регистрируем в лог статус неработоспособности модуля
                            string key = serviceName;

                            ObjectModelLog.Trace.TraceData(
                                TraceEventType.Information,
                                0,
                                string.Format(Strings.RegisterNonoperabilityStatus, key, TypeUtilities.GetEnumValueDisplayName(status.Value, typeof(WorkingStatusEnum))));
                        }
                    }

                    // The stored status is replaced even when only the time changed. Only a change
                    // of value to Nonoperability is logged.
                    m_workingStatusMap[serviceName] = status;
                }
            }

            WorkingStatus workingStatus = GetWorkingStatus();
            
                // A log entry is written only when the overall value differs from the last
                // computed one.
                if (workingStatus.Value != m_lastWorkingStatus.Value)
                {
                    ObjectModelLog.Trace.TraceData(
                        TraceEventType.Information,
                        0,
                        string.Format(Strings.RegisterStatus, ProjectItem.Name, TypeUtilities.GetEnumValueDisplayName(workingStatus.Value, typeof(WorkingStatusEnum))));
                }

            m_lastWorkingStatus = workingStatus;

            // The event fires on every notification, not only when the overall value changes.
            if (ChangeWorkingState != null)
            {
                ChangeWorkingState(this, new WorkingStatusEventArgs(workingStatus));
            }
        }

        #region Определяет, функционирует ли система
        /// <summary>
        /// Вычисление работоспособности вызывается без лишней нотификации
        /// </summary>
        public void DirectUpdateWorkingStatus()
        {
            WorkingStatus workingStatus = GetWorkingStatus();

                if (workingStatus.Value != m_lastWorkingStatus.Value)
                {
                    ObjectModelLog.Trace.TraceData(
                        TraceEventType.Information,
                        0,
                        string.Format(Strings.RegisterStatus, ProjectItem.Name, TypeUtilities.GetEnumValueDisplayName(workingStatus.Value, typeof(WorkingStatusEnum))));
                }

            m_lastWorkingStatus = workingStatus;
            // Посылаем

            if (ChangeWorkingState != null)
            {
                ChangeWorkingState(this, new WorkingStatusEventArgs(workingStatus));
            }
        }

        /// <summary>
        /// Сообщает, что статус рабочего состояния изменился.
        /// </summary>
        public event WorkingStatusChangedEventHandler ChangeWorkingState;

        /// <summary>
        /// Покахывает работоспособность "синхронно"        
        /// </summary>
        /// <returns>состояние работоспособности</returns>
        public WorkingStatus CalculateWorkingStatus()
        {
            WorkingStatus workingStatus = GetWorkingStatus();

            // This updates the cached status just as the notification path does, but raises no
            // event.
            if (workingStatus.Value != m_lastWorkingStatus.Value)
            {
                ObjectModelLog.Trace.TraceData(
                    TraceEventType.Information,
                    0,
                    string.Format(Strings.RegisterStatus, ProjectItem.Name, TypeUtilities.GetEnumValueDisplayName(workingStatus.Value, typeof(WorkingStatusEnum))));
            }

            m_lastWorkingStatus = workingStatus;
            return m_lastWorkingStatus;
        }
        #endregion
    }
}
