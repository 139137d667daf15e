using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.SyncReaders;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Binding;
using System.Threading.Tasks;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Объект, обеспечивающий функционал исторического сервера.
    /// </summary>
    [Serializable]
    public class HistoricalManager : ProjectItemBoundObject, IHistoricalManager, INamed, IWorkingStatusAccess
    {
        /// <summary>
        /// Number of passes GetHistorySourcesEnumerator makes over the runtime map. The loop only
        /// does work while the 1-based attempt number is below this value, so at 3 there are at
        /// most two real attempts.
        /// </summary>
        private const int MaxOperationAttempts = 3;
        /// <summary>
        /// Used for two things: the pause in milliseconds after a failed snapshot attempt, and the
        /// multiplier that turns the status period in seconds into the timer interval (1000 * 30 =
        /// 30000 ms).
        /// </summary>
        private const int AttemptTimeout = 1000;

        /// <summary>
        /// One step in a binding chain: the tagged object, tag and attribute reached at that step.
        /// Each reader lookup walks these steps from the requested attribute towards the attribute
        /// it is bound to.
        /// </summary>
        private struct AttributeBindingData
        {
            public readonly ITaggedObject TaggedObject;
            public readonly string Tag;
            public readonly string Attribute;

            public AttributeBindingData(ITaggedObject taggedObject, string tag, string attribute)
            {
                TaggedObject = taggedObject;
                Tag = tag;
                Attribute = attribute;
            }
        }

        #region Внутреннее состояние
        /// <summary>
        /// Fixed identifier of the historical manager type. Changing it would break anything that
        /// looks the manager up by this value.
        /// </summary>
        public readonly static Guid Id = new Guid("{2E0B5E20-545F-4452-8709-5AB87BD05932}");
        /// <summary>
        /// Starts as Unknown and stays Unknown until the status timer first fires or storage
        /// opening fails. Subscribers polling early will see Unknown.
        /// </summary>
        private ObjectModel.ReservationManaging.WorkingStatus m_currentStatus = new ObjectModel.ReservationManaging.WorkingStatus((DateTime.UtcNow), WorkingStatusEnum.Undefined);
        /// <summary>
        /// Latest status of each runtime group, keyed by group name. Entries are added only in
        /// InitWorkingStatusTimer and are updated by the groups' ChangeWorkingState events.
        /// </summary>
        private Dictionary<string, ObjectModel.ReservationManaging.WorkingStatus> m_workingStatusSettingsGroupsMap = new Dictionary<string, ObjectModel.ReservationManaging.WorkingStatus>();
        private TimerThread m_workingStatusTimerThread;
        private readonly object m_workingStatusSyncObject;
        private int m_workingStatusPeriod;
        private DateTime m_lastStatusTime;

        /// <summary>
        /// Guards snapshots of m_settingsGroupsToSourcesMap in GetHistorySourcesEnumerator, and the
        /// status count in the timer tick.
        /// </summary>
        private readonly object m_syncObject = new object();

        private readonly Dictionary<Guid, IWorkingStatusChangedCallback> m_idToWorkingStatusCallback = new Dictionary<Guid, IWorkingStatusChangedCallback>();
        private HistorySourceCollection m_sources;
        private HistorySettingsGroupCollection m_settingsGroups;

        /// <summary>
        /// Backing lists that get serialized. The collections in m_sources and m_settingsGroups
        /// wrap these same lists, so an edit through either view changes what gets saved.
        /// </summary>
        private readonly IList<IHistorySource> m_sourceList = new List<IHistorySource>();
        private readonly IList<IHistorySettingsGroup> m_settingsGroupList = new List<IHistorySettingsGroup>();
        /// <summary>
        /// Online sources created on demand for nodes that have no stored history. Access is locked
        /// on m_settingsGroupList, not on this list.
        /// </summary>
        private readonly List<OnlineHistorySource> m_onlineSources = new List<OnlineHistorySource>();

        private IHistorySettingsGroup m_defaultSettingsGroup;
        /// <summary>
        /// Built on Starting and set to null on Stopped. Between those states, code that enumerates
        /// it (reader queries, Advise, status timer) would throw, so those paths rely on
        /// m_sourceRuntimesReady or on the state order.
        /// </summary>
        private Dictionary<HistorySettingsGroupRuntime, List<HistorySourceRuntime>> m_settingsGroupsToSourcesMap;
        /// <summary>
        /// Readers and writers return null or false while this is false. It is false during
        /// build-up and teardown of the runtimes, so readers never see a map that is half built or
        /// already disposed.
        /// </summary>
        private bool m_sourceRuntimesReady;
        /// <summary>
        /// Set from group-creation tasks when any storage fails to open. It forces the Broke status
        /// and is reset only in ClearSourceRuntimes.
        /// </summary>
        private bool m_isOpenStorageError;
        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор без параметров.
        /// </summary>
        public HistoricalManager()
        {
            // The collections must be bound to the lists before anything uses them. The
            // serialization constructor skips this, and OnCompleteLoading calls it instead after
            // the lists are restored.
            Initialize();
            m_workingStatusSyncObject = new object();
        }

        /// <summary>
        /// Конструктор для сериализации.
        /// </summary>
        /// <param name="info"> Объект, содержащий сериализованные данные о сериализуемом объекте. </param>
        /// <param name="context"> Описание источника и получателя данного потока. </param>
        protected HistoricalManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }

            // Each list is restored only if present in the stream. An older or partial stream
            // leaves an empty list rather than throwing.
            if (SerializationUtilities.IsValueExists("SourceListTyped", info))
            {
                m_sourceList = (IList<IHistorySource>)info.GetValue("SourceListTyped", typeof(IList<IHistorySource>));
            }

            if (SerializationUtilities.IsValueExists("SettingsGroups", info))
            {
                m_settingsGroupList = (IList<IHistorySettingsGroup>)info.GetValue("SettingsGroups", typeof(IList<IHistorySettingsGroup>));
            }
            // The status lock is created in both constructors. It is readonly, so it cannot be
            // assigned later, for example in OnCompleteLoading.
            m_workingStatusSyncObject = new object();
        }
        #endregion

        #region Сериализация
        /// <summary>
        /// Заполняет данными объект сериализации переданными в параметре info. 
        /// </summary>
        /// <param name="info">
        /// Класс со свойствами и значениями, которые потребуются для сериализации класса.
        ///      Микрософтовский класс для сериализации любых объектов с помощью рефлексии.
        /// </param>
        /// <param name="context">
        /// Класс содержащий информацию о месте хранения потока.
        ///      Микрософтовский класс слой хранения потока.
        /// </param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("SourceListTyped", m_sourceList);
            info.AddValue("SettingsGroups", m_settingsGroupList);
        }
        #endregion

        #region События

        /// <summary>
        /// Происходит при изменении коллекции исторических источников.
        /// </summary>
        public event CollectionChangeEventHandler HistorySourcesChanged;

        /// <summary>
        /// Происходит при необходимости повторного запроса данных.
        /// </summary>
        public event EventHandler RestartQueryData;

        /// <summary>
        /// Происходит при изменении коллекции настроечных групп.
        /// </summary>
        public event CollectionChangeEventHandler HistorySettingsGroupsChanged;

        /// <summary>
        /// Происходит при ошибке ввода-вывода тренда.
        /// </summary>
        public event EventHandler<HistorySourceIOErrorEventArgs> IOError;

        #endregion

        #region Свойства

        /// <summary>
        /// Получает коллекцию исторических источников.
        /// </summary>
        [Browsable(false)]
        public IHistorySourceCollection HistorySources
        {
            get
            {
                return m_sources;
            }
        }

        /// <summary>
        /// Получает коллекцию исторических источников.
        /// </summary>
        [Browsable(false)]
        internal HistorySourceCollection Sources
        {
            get
            {
                return m_sources;
            }
        }

        /// <summary>
        /// Получает коллекцию настроечных групп.
        /// </summary>
        [Browsable(false)]
        public IHistorySettingsGroupCollection HistorySettingsGroups
        {
            get
            {
                return m_settingsGroups;
            }
        }

        #endregion

        #region Методы

        #region Методы, переопределенные на уровне базового класса ProjectItemBoundObject

        /// <summary>
        /// Выполняется при изменении объекта проекта.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            // Makes sure at least one settings group exists once attached to a project. Other code
            // uses index 0 as the fallback group when a group is removed.
            if ((ProjectItem != null) && (m_settingsGroupList.Count == 0))
            {
                m_settingsGroupList.Add(GetDefaultSettingsGroup());
            }
        }

        /// <summary>
        /// Выполняется после завершения загрузки объекта проекта из сериализованных данных.
        /// </summary>
        /// <param name="loadingType"> Значение, определяющее тип текущей операции сериализации. </param>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Rebinds m_sources and m_settingsGroups to the lists the deserializer filled. Without
            // it the collections would wrap nothing or stale lists.
            Initialize();
            base.OnCompleteLoading(loadingType);
        }

        /// <summary>
        /// Выполняется перед изменениием состояния объекта (design-time или run-time).
        /// </summary>
        /// <param name="state">
        /// Состояние, в которое будет переведен объект.
        /// </param>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);

            // Lifecycle order: create runtimes and open storages (Starting), subscribe and start
            // timers (Started), reverse those steps on Stopping, then dispose on Stopped. Each
            // step assumes the previous one ran.
            switch (state)
            {
                case ProjectItemState.Binding:
                    CreateSourceRuntimes();
                    break;
                case ProjectItemState.Starting:
                    AdviseSourceRuntimes();
                    break;
                case ProjectItemState.Stopping:
                    UnadviseSourceRuntimes();
                    break;
                case ProjectItemState.Clearing:
                    ClearSourceRuntimes();
                    break;
            }
        }

        /// <summary>
        /// Возвращает объекты, предоставляющие объекту определенные услуги,
        /// которые можно смоделировать для текущего поставщика услуг.
        /// </summary>
        /// <param name="serviceType"> Тип запрашиваемой услуги. </param>
        /// <returns> Запрашиваемый объект услуги или <c>null</c>. </returns>
        public override object GetService(Type serviceType)
        {
            return serviceType == typeof(IHistoricalManager) ? this : null;
        }

        /// <summary>
        /// Создает копию объекта без подписчиков на события.
        /// </summary>
        /// <returns> Копия объекта. </returns>
        public override object Clone()
        {
            var clone = (HistoricalManager)base.Clone();
            // Event subscribers are cleared so the copy does not notify the original's listeners.
            // RestartQueryData is not cleared here.
            clone.HistorySourcesChanged = null;
            clone.HistorySettingsGroupsChanged = null;
            clone.IOError = null;
            return clone;
        }

        #endregion

        #region Методы, переопределенные на уровне интефейса IHistoricalManager

        /// <summary>
        /// Получить предыдушее значение аттрибута, на нулевой Tick присвоить false
        /// </summary>
        /// <param name="locator">Локатор для поиска объекта</param>
        /// <param name="client">Node объекта, который вызвал метод</param>
        /// <param name="tag">Тэг элемента, для котоырого запрашивается история</param>
        /// <param name="attribute">Аттрибут элемента</param>
        /// <param name="settingsGroupName">Имя заданной группы настроек</param>
        /// <param name="attributeValue">Значение истории</param>
        /// <returns>Возвращает true если значение качества каждой точки значения не равно Bad </returns>
        public bool GetLatestPointValue(ObjectTreeNodeLocator locator, object client, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue)
        {
            Constraints.CheckNotNull(locator, "locator");
            Constraints.CheckNotNull(client, "client");
            Constraints.CheckNotNullOrEmpty(tag, "tag");
            Constraints.CheckNotNullOrEmpty(attribute, "attribute");
            Constraints.CheckNotNullOrEmpty(settingsGroupName, "settingsGroupName");

            try
            {
                Guid settingsGroupId;

                // An unknown group name throws here. The outer catch turns that into a logged
                // false result, not an exception for the caller.
                if (!FindHistorySettingsGroupByName(settingsGroupName, out settingsGroupId))
                {
                    throw new Exception(string.Format(Strings.HistorySettingsGroupNotFound, settingsGroupName));
                }

                //// Не читаем историю верменно, если таблица источников в стадии загрузки или очистки
                if (m_sourceRuntimesReady)
                {
                    var taggedObjTreeNode = this.GetObjectTreeNode(locator, tag, attribute, client);
                    if (taggedObjTreeNode != null)
                    {
                        // This does not check for null. When no runtime is found, the exception
                        // ends up in the catch and the method returns false.
                        var hSourceRuntime = this.QueryHistorySourceRuntime(taggedObjTreeNode, tag, attribute, settingsGroupName);
                        AttributeValue[] avValue;
                        hSourceRuntime.ReadRaw(DateTime.UtcNow, DateTime.UtcNow, 1, true, out avValue);

                        if (avValue.Any())
                        {
                            attributeValue = avValue[0];
                        }
                        else
                        {
                            attributeValue = default(AttributeValue);
                        }
                        return avValue.Any() && avValue.All(x => x.ValueType != AttributeValue.TypeCode.Undefined);
                    }
                }
                attributeValue = default(AttributeValue);
                return false;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceInformation(ex.ToString());
                attributeValue = default(AttributeValue);
                return false;
            }
        }

        /// <summary>
        /// Выполняет запрос синхронного ридера к тренду.
        /// </summary>
        /// <param name="nodeLocator"> Локатор объекта. </param>
        /// <param name="context"> Фасад на указанный контейнер. </param>
        /// <param name="tag"> Tаг запрашиваемого независимого объекта. </param>
        /// <param name="attribute"> Атрибут тэга запрашиваемого независимого объекта. </param>
        /// <param name="historySettingsGroupName"> Адрес настроечной группы. </param>
        /// <returns> Объект синхронного ридера или <c> null </c> в случае неудачной попытки получения синхронного ридера. </returns>
        public IHistorySyncReaderEx QueryHistorySyncReader(ObjectTreeNodeLocator nodeLocator, object context,
            string tag, string attribute, string historySettingsGroupName)
        {
            CheckParameters(nodeLocator, tag, attribute, historySettingsGroupName);

            // Не читаем историю верменно, если таблица источников в стадии загрузки или очистки
            if (!m_sourceRuntimesReady)
            {
                return null;
            }

            var taggedObjTreeNode = GetObjectTreeNode(nodeLocator, tag, attribute, context);

            if (taggedObjTreeNode == null)
            {
                return null;
            }

            var hSourceRuntime = QueryHistorySourceRuntime(taggedObjTreeNode, tag, attribute, historySettingsGroupName);

            if (hSourceRuntime != null)
            {
                return new Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders.HistorySyncReaderWrapper(new SyncReaders.HistorySyncReaderWrapper(hSourceRuntime));
            }

            // Reached only when no history runtime matches in the requested group, the default
            // group, or any group.
            var treeNodeReader = QueryTaggedObjectSyncReader(taggedObjTreeNode, tag, attribute);
            if (treeNodeReader != null)
            {
                return treeNodeReader;
            }

            // Возвращает онлайновое представление тренда для теневого реконфига
            return QueryOnlineHistorySourceSyncReader(taggedObjTreeNode, tag, attribute);
        }

        /// <summary>
        /// Выполняет запрос синхронного райтера к тренду.
        /// </summary>
        /// <param name="nodeLocator"> Локатор объекта. </param>
        /// <param name="context"> Фасад на указанный контейнер. </param>
        /// <param name="tag"> Tаг запрашиваемого независимого объекта. </param>
        /// <param name="attribute"> Атрибут тэга запрашиваемого независимого объекта. </param>
        /// <param name="historySettingsGroupName"> Адрес настроечной группы. </param>
        /// <returns> Объект синхронного райтера. Если входные параметры не корректны, то будет получено исключение типа ArgumentException.
        /// Если исторический сервер не содержит указанного тэга, то возвращается значение null. </returns>
        public IHistorySyncWriter QueryHistorySyncWriter(ObjectTreeNodeLocator nodeLocator, object context,
            string tag, string attribute, string historySettingsGroupName)
        {
            CheckParameters(nodeLocator, tag, attribute, historySettingsGroupName);

            // Не читаем историю верменно, если таблица источников в стадии загрузки или очистки
            if (!m_sourceRuntimesReady)
            {
                return null;
            }

            Guid settingsGroupId;

            // Unlike the reader query, an unknown group name throws here instead of returning
            // null.
            if (!FindHistorySettingsGroupByName(historySettingsGroupName, out settingsGroupId))
            {
                throw new Exception(string.Format(Strings.HistorySettingsGroupNotFound, historySettingsGroupName));
            }

            var taggedObjectNode = (ObjectTreeNode)this.GetObjectTreeNode(nodeLocator, tag, attribute, context);

            if (taggedObjectNode == null)
            {
                return null;
            }

            // Writers match the exact group only, with no fallback to the default group and no
            // walk along bindings. A source that is not recorded in that group gives null.
            return GetHistorySourcesEnumerator().
                FirstOrDefault(sourceRuntime =>
                    sourceRuntime.Node.TreeNodeId.Equals(taggedObjectNode.Id) &&
                    sourceRuntime.Node.ProjectItemId.Equals(taggedObjectNode.ProjectItem.Id) &&
                    sourceRuntime.Tag.Equals(tag) &&
                    sourceRuntime.Attribute.Equals(attribute) &&
                    sourceRuntime.SettingsGroupId.Equals(settingsGroupId));
        }

        /// <summary>
        /// Выполняет запрос асинхронного ридера к тренду.
        /// </summary>
        /// <param name="nodeLocator"> Локатор объекта. </param>
        /// <param name="context"> Фасад на указанный контейнер. </param>
        /// <param name="tag"> Tаг запрашиваемого независимого объекта. </param>
        /// <param name="attribute"> Атрибут тэга запрашиваемого независимого объекта. </param>
        /// <param name="historySettingsGroupName"> Адрес настроечной группы. </param>
        /// <returns> Объект асинхронного ридера или <c>null</c> в случае неудачной попытки получения асинхронного ридера. </returns>
        public IHistoryAsyncReader1Ex QueryHistoryAsyncReader(ObjectTreeNodeLocator nodeLocator,
            object context, string tag, string attribute, string historySettingsGroupName)
        {
            CheckParameters(nodeLocator, tag, attribute, historySettingsGroupName);

            // Не читаем историю верменно, если таблица источников в стадии загрузки или очистки
            if (!m_sourceRuntimesReady)
            {
                return null;
            }

            var taggedObjTreeNode = GetObjectTreeNode(nodeLocator, tag, attribute, context);

            if (taggedObjTreeNode == null)
            {
                return null;
            }

            var hSourceRuntime = QueryHistorySourceRuntime(taggedObjTreeNode, tag, attribute, historySettingsGroupName);

            // The async reader falls back only to the object's custom reader. There is no online
            // source fallback as in the sync reader.
            return hSourceRuntime != null
                ? hSourceRuntime.GetAsyncReader()
                : QueryTaggedObjectAsyncReader(taggedObjTreeNode, tag, attribute);
        }

        /// <summary>
        /// Выполняет запрос ервсиса загрузки внешних ресурсов.
        /// </summary>
        /// <param name="historySettingsGroupName"> Адрес настроечной группы. </param>
        /// <returns> Объект сервиса загрузки внешних ресурсов или <c>null</c> в случае неудачной попытки. </returns>
        public IExternalResourcesLoadingController QueryExternalResourcesLoadingController(string historySettingsGroupName)
        {
            Constraints.CheckNotNull(historySettingsGroupName, "historySettingsGroupName");

            Guid groupId;

            if (!FindHistorySettingsGroupByName(historySettingsGroupName, out groupId))
            {
                throw new Exception(string.Format(Strings.HistorySettingsGroupNotFound, historySettingsGroupName));
            }

            // Returns the runtime of the named group, or one whose Id is Guid.Empty. Groups with
            // no built runtimes are absent from the map, and so give null.
            return m_settingsGroupsToSourcesMap
                .Where(pair => pair.Key.Id.Equals(Guid.Empty) || pair.Key.Id.Equals(groupId))
                    .Select(pair => pair.Key).FirstOrDefault();
        }

        /// <summary>
        /// Удаляет все исторические тренды из всех настроечных групп.
        /// </summary>
        /// <param name="sources">
        ///     The sources.
        /// </param>
        public void ClearDataHistorySources(IList<IHistorySource> sources)
        {
            // Сделать настроечные группы - map<Source, File> 
            var m_settingsGroupsToSourcesMap = new Dictionary<Guid, HistorySettingsGroupRuntime>(m_settingsGroups.Count);

            // Пробежаться по исходникам
            foreach (IHistorySource source in sources)
            {
                HistorySettingsGroupRuntime parrentGroupRuntime;
                if (!m_settingsGroupsToSourcesMap.TryGetValue(source.SettingsGroupId, out parrentGroupRuntime))
                {
                    // Создать группу
                    var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(source.SettingsGroupId);
                    parrentGroupRuntime = new HistorySettingsGroupRuntime(this, settingsGroup);

                    // Each group's storage is opened once for writing, on the first source that
                    // belongs to it. Later sources of the same group reuse that runtime.
                    parrentGroupRuntime.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName,  AccessMode.ReadWrite);

                    // Добавить группу в map
                    m_settingsGroupsToSourcesMap.Add(source.SettingsGroupId, parrentGroupRuntime);
                }
                else
                {
                    parrentGroupRuntime = m_settingsGroupsToSourcesMap[source.SettingsGroupId];
                }
                // Добавить в группу
                try
                {
                    // A failure clearing one source is logged, and the loop moves on to the rest.
                    parrentGroupRuntime.HistorySettingsGroupStorage.ClearHistorySource(StringUtilities.GuidToName(source.Id),
                        HistorySourceHelper.GetAttributeType(source));
                }
                catch (Exception ex)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
            }
            // Закрыть все группы
            foreach (HistorySettingsGroupRuntime at in m_settingsGroupsToSourcesMap.Values)
            {
                at.Dispose();
            }
        }

        /// <summary>
        /// Получить все идентификаторы хранилища.
        /// </summary>
        /// <param name="settingsGroupId">
        ///     Идентификатор группы
        /// </param>
        /// <returns>
        ///  Возвращает идентификатор хранилища 
        /// </returns>
        public string GetStorageId(Guid settingsGroupId)
        {
            // Unknown ids fall back to the default group, so this always opens some storage. An
            // error gives an empty string.
            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(settingsGroupId);
            var storageId = string.Empty;

            using (var runtimeGroup = new HistorySettingsGroupRuntime(this, settingsGroup))
            {
                runtimeGroup.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName, AccessMode.Read);
                try
                {
                    // Получить историю
                    storageId = runtimeGroup.HistorySettingsGroupStorage.GetStorageId();
                }
                catch (Exception ex)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
                finally
                {
                    runtimeGroup.CloseStorage();
                }
            }
            return storageId;
        }

        /// <summary>
        /// Получить исторические тренды привязанные к истории.
        /// </summary>
        /// <param name="settingsGroupId">
        ///     Идентификатор группы
        /// </param>
        /// <returns>
        ///  Возвращает исторические тренды
        /// </returns>
        public List<IHistorySource> GetHistorySourcesByGroupId(Guid settingsGroupId)
        {
            var result = new List<IHistorySource>(); ;

            // Keeps only sources of the group whose node still resolves, and whose tag and
            // attribute descriptors still exist. Stale bindings are left out of replication and
            // checks.
            foreach (IHistorySource hSource in m_sources)
            {
                if (hSource.SettingsGroupId.Equals(settingsGroupId))
                {
                    var taggedObject = (ITaggedObjectTreeNode)((Locator)hSource.Node).Find(null);
                    if (taggedObject != null)
                    {
                        var tDescriptor = taggedObject.StoredObject.TagDescriptors[hSource.Tag];
                        if (tDescriptor != null && tDescriptor.AttributeDescriptors[hSource.Attribute] != null)
                        {
                            result.Add(hSource);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Попользуется в независимом хранилище для репликации БД.
        /// </summary>
        /// <param name="settingsGroupId">Идентификатор группы</param>
        public void ReplicateStorage(Guid settingsGroupId)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(settingsGroupId);

            using (var runtimeGroup = new HistorySettingsGroupRuntime(this, settingsGroup))
            {
                runtimeGroup.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName, AccessMode.ReadWrite);
                var groupName = runtimeGroup.Name;
                try
                {
                    // Если используется репликация с записью перьев в БД
                    // Проверяем тип хранилища на предмет механизма репликации
                    if (runtimeGroup.HistorySettingsGroupStorage is IReplicationStorage)
                    {
                        var replicationStorage = (IReplicationStorage)runtimeGroup.HistorySettingsGroupStorage;

                        // Дополняем источниками список источников в группе
                        var historySources = GetHistorySourcesByGroupId(settingsGroupId);
                        var tagsMetaData = ConvertHistorySourceToTagMetaData(historySources);

                        // Реплицируем хранилище
                        replicationStorage.ReplicateStorage(settingsGroupId, groupName, tagsMetaData);
                    }
                }
                catch (Exception ex)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
                finally
                {
                    runtimeGroup.CloseStorage();
                    stopWatch.Stop();
                }
            }
        }

        /// <summary>
        /// Конвертер исторических источников в метаданные тэгов независимого хранилища
        /// </summary>
        /// <param name="historySources">Исторические трнеды</param>
        /// <returns>Коллекция метаданных тэгов</returns>
        private List<TagMetaData> ConvertHistorySourceToTagMetaData(List<IHistorySource> historySources)
        {
            var result = new List<TagMetaData>();

            // Null or empty input gives an empty list, not null.
            if (historySources != null && historySources.Count > 0)
            {
                foreach (var itemHistorySource in historySources)
                {
                    var tagMetaData = new TagMetaData();

                    tagMetaData.AttributeType =
                        HistorySourceHelper.GetAttributeType(itemHistorySource);
                    tagMetaData.Name = GetSourceName(itemHistorySource);
                    tagMetaData.NameId = StringUtilities.GuidToName(itemHistorySource.Id);
                    result.Add(tagMetaData);
                }
            }

            return result;
        }

        /// <summary>
        /// Получить имя исторического источника.
        /// </summary>
        /// <param name="historySource"> Исторический источник. </param>
        /// <returns> Имя исторического источника. </returns>
        public string GetSourceName(IHistorySource historySource)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            // Produces "node.tag.attribute", using the node's ToString. FindHistorySource compares
            // against this exact format.
            return string.Format("{0}.{1}.{2}", historySource.Node, historySource.Tag, historySource.Attribute);
        }

        /// <summary>
        /// Проверить настроечную группу.
        /// </summary>
        /// <param name="settingsGroupId">
        /// Идентификатор группы
        /// </param>
        /// <param name="troubleMessage">
        /// Значение сбоя
        /// </param>
        /// <returns>
        /// Готовность группы
        /// </returns>
        public bool CheckHistorySettingsGroup(Guid settingsGroupId, out string troubleMessage)
        {
            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(settingsGroupId);

            // Получить тренды
            var hSources = GetHistorySourcesByGroupId(settingsGroupId);
            var tags = ConvertHistorySourceToTagMetaData(hSources);

            string message;

            // The tags passed here come from GetHistorySourcesByGroupId, so sources with stale
            // bindings are not checked.
            var result = settingsGroup.CheckHistorySettingsGroup(out message, tags, ProjectItem.Id);

            troubleMessage = message;

            return result;
        }

        /// <summary>
        /// Прочитать данные после обработки источников истории
        /// </summary>
        /// <param name="settingsGroupId">
        /// Идентификатор группы
        /// </param>
        /// <param name="groupRuntime">
        /// Рантайм группы
        /// </param>
        /// <returns>
        /// Готовность группы
        /// </returns>
        public bool AfterGetDataFromHistory(Guid settingsGroupId, out HistorySettingsGroupRuntime groupRuntime)
        {
            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(settingsGroupId);

            groupRuntime = new HistorySettingsGroupRuntime(this, settingsGroup);
            return groupRuntime.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName, AccessMode.Read);
        }

        /// <summary>
        /// Закрыть хранилище значений атрибута.
        /// </summary>
        /// <param name="groupRuntime">
        ///     The group Runtime.
        /// </param>
        public void BeforeGetDataFromHistory(HistorySettingsGroupRuntime groupRuntime)
        {
            // Only closes the storage. The runtime itself is not disposed here.
            groupRuntime.CloseStorage();
        }

        /// <summary>
        /// Открыть хранилице для чтения из резерва
        /// </summary>
        /// <param name="settingsGroupId">
        /// Идентификатор группы
        /// </param>
        /// <param name="groupRuntime">
        /// Выходной параметр для передачии в функцию чтения
        /// </param>
        /// <param name="reserveStoragePath">
        /// Путь к хранилищу значений атрибута в резерве.
        /// </param>
        /// <param name="masterStorageId">
        /// Идентификатор мастера
        /// </param>
        public void AfterGetDataFromHistoryForReserve(Guid settingsGroupId, out HistorySettingsGroupRuntime groupRuntime,
            string reserveStoragePath, string masterStorageId)
        {
            // Stays null if no registered factory matches the group's storage type, or if the
            // reserve path fails CheckPath.
            groupRuntime = null;
            // Считываем идентификатор типа стораджа с настроенной группы
            var storageTypeId =
                ((HistorySettingsGroup)FindSettingsGroupById(settingsGroupId)).HistorySettingsGroupStorage.TypeId;

            // Создаем билдер для группы
            var settingsGroupBuilder = new HistorySettingsGroupBuilder(Guid.NewGuid().ToString());

            var settingGroupStorageFactories = new List<IHistorySettingGroupStorageFactory>(HistorySettingsGroupStorageManager.GetRegisteredFactories()).ToArray();

            // Ищем фабрику по идентификатору
            IHistorySettingGroupStorageFactory resultFactory = null;
            // В установочном файле проверить расширение 
            foreach (var itemFactory in settingGroupStorageFactories)
            {
                if (itemFactory.Id.Equals(storageTypeId))
                {
                    resultFactory = itemFactory;
                }
            }

            if (resultFactory != null)
            {
                // The builder is asked for a group twice. The first group exists only so the
                // factory can make the reserve storage; the second group carries that reserve
                // storage.
                var tempSettingsGroup = settingsGroupBuilder.CreateSettingsGroup();
                settingsGroupBuilder.SettingsGroupReserveStorage = resultFactory.Create(tempSettingsGroup);

                var temp1 = settingsGroupBuilder.CreateSettingsGroup();

                if (PathUtilities.CheckPath(reserveStoragePath))
                {
                    temp1.HistorySettingsGroupReserveStorage.SetStoragePath(reserveStoragePath);
                    groupRuntime = new HistorySettingsGroupRuntime(this, temp1);
                    // The caller owns the returned runtime, which is opened read-only on the
                    // reserve storage.
                    groupRuntime.OpenReserveStorageForRead(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName, AccessMode.Read);
                }
            }
        }

        /// <summary>
        /// Вызывается после обработки источников истории после неожиданного отключения
        /// </summary>
        /// <param name="groupRuntime">
        /// Рантайм группы
        /// </param>
        public void AfterGetDataFromHistoryForProjectReserve(HistorySettingsGroupRuntime groupRuntime)
        {
            Constraints.CheckNotNull(groupRuntime, "groupRuntime");

            groupRuntime.OpenReserveStorageForRead(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName,
                AccessMode.Read);
        }

        /// <summary>
        /// Произвести запрос к хранилищу в резервном пути хранилища.
        /// </summary>
        /// <param name="historySource">Исторический тренд.</param>
        /// <param name="startDateTime">Точка начала временного интервала</param>
        /// <param name="endDateTime">Точка окончания временного интервала</param>
        /// <param name="pointsCount">Количество точек</param>
        /// <param name="includeBounds"> Если атрибут <c>true</c>, то помимо запрашиваемых данных будут возвращены также значения, </param>
        /// <param name="values">
        /// Результат выполнения запроса.
        ///  Если при чтении истории возникли ошибки, то будет возвращен массив,
        ///  размерность которого соответствует <c> pointsCount </c> со значениями качества <c> Bad </c>.
        ///  Если в период исследуемого времени история не велась, то будет возвращен пустой массив. </param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataFromHistorySourcesFromReserveStorageEx(IHistorySource historySource, DateTime startDateTime,
            DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values,
            HistorySettingsGroupRuntime reserveGroupRuntime)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            Constraints.CheckNotNull(reserveGroupRuntime, "reserveGroupRuntime");
            // Starts as an empty array, so a failed open or read returns no points, not null.
            values = new AttributeValue[0];
            // Read.

            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // Read.
            try
            {
                // Открыть тренд на чтение
                var trBuilder = reserveGroupRuntime.HistorySettingsGroupReserveStorage.OpenHistorySource(
                    StringUtilities.GuidToName(historySource.Id), HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                // Прочитать историю
                values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(), pointsCount, includeBounds);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                // Закрыть тренд
                if (reserveGroupRuntime.HistorySettingsGroupReserveStorage != null)
                {
                    reserveGroupRuntime.HistorySettingsGroupReserveStorage.CloseHistorySource(
                        StringUtilities.GuidToName(historySource.Id));
                }

                // Завершить подсчет прошедщего времени.
                stopWatch.Stop();
            }
            // Returns the time spent. The data is in values.
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Получить данных исторического тренда.
        /// </summary>
        /// <param name="historySource">Исторический тренд.</param>
        /// <param name="startDateTime">Точка начала временного интервала</param>
        /// <param name="endDateTime">Точка окончания временного интервала</param>
        /// <param name="pointsCount">Количество точек</param>
        ///<param name="includeBounds">
        ///  Если параметр <c>true</c>, то помимо значений, попадающих в указанное время, на начало и конец интервала <c></c> будут добавлены 
        ///  точки, ближайшие к началу и к концу интервала времени, причем их количество будет увеличиваться. Например, если в интервале времени
        ///  не попало ни одного значения, то вернуться первое значение до этого интервала и первое значение после. Если попало одно - то два 
        ///  значения до и два значения после, после - когда попадает несколько значений и тд.
        /// </param>
        /// <param name="values">3
        /// Результат выполнения запроса.
        ///  Если при чтении истории возникли ошибки, то будет возвращен массив,
        ///  размерность которого соответствует <c> pointsCount </c> со значениями качества <c> Bad </c>.
        ///  Если в период исследуемого времени история не велась, то будет возвращен пустой массив.
        /// </param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataFromHistorySourcesEx(IHistorySource historySource, DateTime startDateTime,
                DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, HistorySettingsGroupRuntime groupRuntime)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            Constraints.CheckNotNull(groupRuntime, "groupRuntime");
            values = new AttributeValue[0];

            // Read.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Read.
            try
            {
                // Открыть тренд на чтение
                var trBuilder = groupRuntime.HistorySettingsGroupStorage.OpenHistorySource(
                    StringUtilities.GuidToName(historySource.Id), HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                // Прочитать историю
                values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(), pointsCount, includeBounds);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                // Закрыть тренд
                if (groupRuntime.HistorySettingsGroupStorage != null)
                {
                    groupRuntime.HistorySettingsGroupStorage.CloseHistorySource(
                        StringUtilities.GuidToName(historySource.Id));
                }

                // Завершить подсчет прошедщего времени.
                stopWatch.Stop();
            }
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Получить данных исторического тренда.
        /// </summary>
        /// <param name="historySource">Исторический тренд.</param>
        /// <param name="startDateTime">Точка начала временного интервала</param>
        /// <param name="endDateTime">Точка окончания временного интервала</param>
        /// <param name="pointsCount">Количество точек</param>
        ///<param name="includeBounds">
        ///  Если параметр <c>true</c>, то помимо значений, попадающих в указанное время, на начало и конец интервала <c></c> будут добавлены 
        ///  точки, ближайшие к началу и к концу интервала времени, причем их количество будет увеличиваться. Например, если в интервале времени
        ///  не попало ни одного значения, то вернуться первое значение до этого интервала и первое значение после. Если попало одно - то два 
        ///  значения до и два значения после, после - когда попадает несколько значений и тд.
        /// </param>
        /// <param name="values">3
        /// Результат выполнения запроса.
        ///  Если при чтении истории возникли ошибки, то будет возвращен массив,
        ///  размерность которого соответствует <c> pointsCount </c> со значениями качества <c> Bad </c>.
        ///  Если в период исследуемого времени история не велась, то будет возвращен пустой массив.
        /// </param>
        /// <param name="reserveStoragePath">Путь к хранилищу значений атрибута в резерве.</param>
        /// <param name="masterStorageId">Идентификатор хранилища значений атрибута.</param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataHistoryFromAnotherStorageEx(HistorySource historySource, DateTime startDateTime,
            DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, string reserveStoragePath, string masterStorageId, HistorySettingsGroupRuntime groupRuntime)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            Constraints.CheckNotNull(reserveStoragePath, "reserveStoragePath");
            values = new AttributeValue[0];

            // Read.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                // Получили ID резервного хранилища
                var reserveId = groupRuntime.HistorySettingsGroupReserveStorage.GetStorageId();
                if (masterStorageId.Equals(reserveId))
                {
                    // Открыть тренд на чтение
                    var trBuilder = groupRuntime.HistorySettingsGroupReserveStorage.OpenHistorySource(
                        StringUtilities.GuidToName(historySource.Id),
                        HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                    // Прочитать историю
                    values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(), pointsCount,
                        includeBounds);

                    trBuilder.Dispose();
                }
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                // Закрыть тренд
                if (groupRuntime.HistorySettingsGroupReserveStorage != null)
                {
                    groupRuntime.HistorySettingsGroupReserveStorage.CloseHistorySource(
                        StringUtilities.GuidToName(historySource.Id));
                }

                // Завершить подсчет прошедщего времени.
                stopWatch.Stop();
            }
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Получает данные исторического тренда для одного атрибута тэга по заданному интервалу.
        /// </summary>
        /// <param name="fullHistorySourceName">
        ///  Полное имя исторического источника, включающее в себя имя тэга, имя атрибута и аддрес объекта-владельца.
        /// </param>
        /// <param name="settingsGroupId">
        /// The settings group id.
        /// </param>
        /// <param name="startDateTime">
        /// The start date Time.
        /// </param>
        /// <param name="endDateTime">
        ///  Начало интервала исследования.
        /// </param>
        /// <param name="pointsCount">
        ///  Количество точек, которые будут считаны с тренда. 
        ///  Сбор данных разбивается на интервалы, длительность которого: <c> timeSpan / (pointsCount - 1) </c>.
        /// </param>
        /// <param name="includeBounds">
        ///  Если параметр <c>true</c>, то помимо значений, попадающих в указанное время, на начало и конец интервала <c></c> будут добавлены 
        ///  точки, ближайшие к началу и к концу интервала времени, причем их количество будет увеличиваться. Например, если в интервале времени
        ///  не попало ни одного значения, то вернуться первое значение до этого интервала и первое значение после. Если попало одно - то два 
        ///  значения до и два значения после, после - когда попадает несколько значений и тд.
        /// </param>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataFromHistorySource(string fullHistorySourceName, Guid settingsGroupId,
            DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values)
        {
            Constraints.CheckNotNull(fullHistorySourceName, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            values = new AttributeValue[0];

            // Read.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // A missing source or group returns an empty result and a near-zero time, with no
            // exception.
            var historySource = FindHistorySource(fullHistorySourceName, settingsGroupId);

            if (historySource != null)
            {
                // Получить настроечную группу
                var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(settingsGroupId);
                if (settingsGroup != null)
                {
                    using (var groupRuntime = new HistorySettingsGroupRuntime(this, settingsGroup))
                    {
                        groupRuntime.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName, AccessMode.Read);

                        // Read.
                        try
                        {
                            // Открыть тренд на чтение
                            var trBuilder = groupRuntime.HistorySettingsGroupStorage.OpenHistorySource(
                                StringUtilities.GuidToName(historySource.Id),
                                HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                            // Прочитать историю
                            values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(), pointsCount,
                                includeBounds);
                        }
                        catch (Exception ex)
                        {
                            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                        }
                        finally
                        {
                            // Закрыть тренд
                            if (groupRuntime.HistorySettingsGroupStorage != null)
                            {
                                groupRuntime.HistorySettingsGroupStorage.CloseHistorySource(
                                    StringUtilities.GuidToName(historySource.Id));
                            }

                            // The storage opened here is closed here too, unlike the Ex variants,
                            // which leave it to the caller.
                            groupRuntime.CloseStorage();

                            // Завершить подсчет прошедщего времени.
                            stopWatch.Stop();
                        }
                    }
                }
            }
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Позволяет найти первый исторический источник с указанным названием 
        /// </summary>
        /// <param name="fullHistorySourceName"> Полное имя исторического источника, включающее в себя имя тэга, имя атрибута и аддрес объекта-владельца. </param>
        /// <param name="settingsGroupId"> Идентификатор настроечной группы для поиска </param>
        /// <returns> Возвращает первый исторический источник с указанным названием и идентификатором настроечной группы </returns>
        /// <exception cref="Exception"> Возвращается при неверных параметрах входа </exception>
        public IHistorySource FindHistorySource(string fullHistorySourceName, Guid settingsGroupId)
        {
            Constraints.CheckNotNullOrEmpty(fullHistorySourceName, "fullHistorySourceName");
            Constraints.CheckNotNullOrEmptyGuid(settingsGroupId, "settingsGroupId");

            // Linear scan that formats each source's name for the comparison. The first match in
            // the group wins.
            return HistorySources.FirstOrDefault(historySource => GetSourceName(historySource).Equals(fullHistorySourceName) &&
                                                                  historySource.SettingsGroupId.Equals(settingsGroupId));
        }

        public Guid GetSettingsGroupIdByName(string settingsGroupName)
        {
            Constraints.CheckNotNullOrEmpty(settingsGroupName, "settingsGroupName");

            // Gives Guid.Empty when no group has that name.
            return (from settingsGroup in m_settingsGroupList
                    where settingsGroup.Name.Equals(settingsGroupName)
                    select settingsGroup.Id).FirstOrDefault();
        }

        /// <summary>
        /// Получить данных исторического тренда.
        /// </summary>
        /// <param name="historySource">Исторический тренд.</param>
        /// <param name="startDateTime">Точка начала временного интервала</param>
        /// <param name="endDateTime">Точка окончания временного интервала</param>
        /// <param name="pointsCount">Количество точек</param>
        ///<param name="includeBounds">
        ///  Если параметр <c>true</c>, то помимо значений, попадающих в указанное время, на начало и конец интервала <c></c> будут добавлены 
        ///  точки, ближайшие к началу и к концу интервала времени, причем их количество будет увеличиваться. Например, если в интервале времени
        ///  не попало ни одного значения, то вернуться первое значение до этого интервала и первое значение после. Если попало одно - то два 
        ///  значения до и два значения после, после - когда попадает несколько значений и тд.
        /// </param>
        /// <param name="values">
        /// Результат выполнения запроса.
        ///  Если при чтении истории возникли ошибки, то будет возвращен массив,
        ///  размерность которого соответствует <c> pointsCount </c> со значениями качества <c> Bad </c>.
        ///  Если в период исследуемого времени история не велась, то будет возвращен пустой массив.
        /// </param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataFromHistorySources(IHistorySource historySource, DateTime startDateTime,
            DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            values = new AttributeValue[0];

            // Read.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Read.
            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(historySource.SettingsGroupId);
            using (var groupRuntime = new HistorySettingsGroupRuntime(this, settingsGroup))
            {
                groupRuntime.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName, AccessMode.Read);
                try
                {
                    // Открыть тренд на чтение
                    var trBuilder = groupRuntime.HistorySettingsGroupStorage.OpenHistorySource(StringUtilities.GuidToName(historySource.Id),
                        HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                    // Прочитать историю
                    values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(), pointsCount, includeBounds);
                }
                catch (Exception ex)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
                finally
                {
                    // Закрыть тренд
                    if (groupRuntime.HistorySettingsGroupStorage != null)
                    {
                        groupRuntime.HistorySettingsGroupStorage.CloseHistorySource(
                            StringUtilities.GuidToName(historySource.Id));
                    }

                    groupRuntime.CloseStorage();

                    // Завершить подсчет прошедщего времени.
                    stopWatch.Stop();
                }
            }
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Получить данных исторического тренда.
        /// </summary>
        /// <param name="historySource">Исторический тренд.</param>
        /// <param name="startDateTime">Точка начала временного интервала</param>
        /// <param name="endDateTime">Точка окончания временного интервала</param>
        /// <param name="pointsCount">Количество точек</param>
        ///<param name="includeBounds">
        ///  Если параметр <c>true</c>, то помимо значений, попадающих в указанное время, на начало и конец интервала <c></c> будут добавлены 
        ///  точки, ближайшие к началу и к концу интервала времени, причем их количество будет увеличиваться. Например, если в интервале времени
        ///  не попало ни одного значения, то вернуться первое значение до этого интервала и первое значение после. Если попало одно - то два 
        ///  значения до и два значения после, после - когда попадает несколько значений и тд.
        /// </param>
        /// <param name="values">3
        /// Результат выполнения запроса.
        ///  Если при чтении истории возникли ошибки, то будет возвращен массив,
        ///  размерность которого соответствует <c> pointsCount </c> со значениями качества <c> Bad </c>.
        ///  Если в период исследуемого времени история не велась, то будет возвращен пустой массив.
        /// </param>
        /// <param name="reserveStoragePath">Путь к хранилищу значений атрибута в резерве.</param>
        /// <param name="masterStorageId">Идентификатор хранилища значений атрибута.</param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataHistoryFromAnotherStorage(HistorySource historySource, DateTime startDateTime,
            DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, string reserveStoragePath, string masterStorageId)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            Constraints.CheckNotNull(reserveStoragePath, "reserveStoragePath");
            values = new AttributeValue[0];

            // Read.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            //Считывание данных чтобы получить ИД
            // Считываем идентификатор типа стораджа с настроенной группы
            var storageTypeId =
                ((HistorySettingsGroup)(FindSettingsGroupById(historySource.SettingsGroupId))).HistorySettingsGroupStorage.TypeId;

            // Создаем билдер для группы
            var settingsGroupBuilder = new HistorySettingsGroupBuilder(Guid.NewGuid().ToString());
            var settingGroupStorageFactories = new List<IHistorySettingGroupStorageFactory>(HistorySettingsGroupStorageManager.GetRegisteredFactories()).ToArray();

            // Ищем фабрику по идентификатору
            IHistorySettingGroupStorageFactory resultFactory = null;
            // В установочном файле проверить расширение 
            foreach (var itemFactory in settingGroupStorageFactories)
            {
                if (itemFactory.Id.Equals(storageTypeId))
                {
                    resultFactory = itemFactory;
                }
            }

            if (resultFactory != null)
            {
                var tempSettingsGroup = settingsGroupBuilder.CreateSettingsGroup();
                settingsGroupBuilder.SettingsGroupReserveStorage = resultFactory.Create(tempSettingsGroup);

                var temp1 = settingsGroupBuilder.CreateSettingsGroup();

                if (PathUtilities.CheckPath(reserveStoragePath))
                {
                    temp1.HistorySettingsGroupReserveStorage.SetStoragePath(reserveStoragePath);
                    using (var groupRuntime = new HistorySettingsGroupRuntime(this, temp1))
                    {
                        groupRuntime.OpenReserveStorageForRead(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName,
                            AccessMode.Read);
                        try
                        {
                            // Получили ID резервного хранилища
                            var reserveId = groupRuntime.HistorySettingsGroupReserveStorage.GetStorageId();
                            if (masterStorageId.Equals(reserveId))
                            {
                                // Открыть тренд на чтение
                                var trBuilder = groupRuntime.HistorySettingsGroupReserveStorage.OpenHistorySource(
                                    StringUtilities.GuidToName(historySource.Id),
                                    HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                                // Прочитать историю
                                values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(),
                                    pointsCount, includeBounds);

                                trBuilder.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                        }
                        finally
                        {
                            // Закрыть тренд
                            if (groupRuntime.HistorySettingsGroupReserveStorage != null)
                            {
                                groupRuntime.HistorySettingsGroupReserveStorage.CloseHistorySource(
                                    StringUtilities.GuidToName(historySource.Id));
                            }

                            // Закрыть хранилище
                            groupRuntime.CloseStorage();

                            // Завершить подсчет прошедщего времени.
                            stopWatch.Stop();
                        }
                    }
                }
            }
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Получить данных исторического тренда.
        /// </summary>
        /// <param name="historySource">Исторический тренд.</param>
        /// <param name="startDateTime">Точка начала временного интервала</param>
        /// <param name="endDateTime">Точка окончания временного интервала</param>
        /// <param name="pointsCount">Количество точек</param>
        ///<param name="includeBounds">
        ///  Если параметр <c>true</c>, то помимо значений, попадающих в указанное время, на начало и конец интервала <c></c> будут добавлены 
        ///  точки, ближайшие к началу и к концу интервала времени, причем их количество будет увеличиваться. Например, если в интервале времени
        ///  не попало ни одного значения, то вернуться первое значение до этого интервала и первое значение после. Если попало одно - то два 
        ///  значения до и два значения после, после - когда попадает несколько значений и тд.
        /// </param>
        /// <param name="values">3
        /// Результат выполнения запроса.
        ///  Если при чтении истории возникли ошибки, то будет возвращен массив,
        ///  размерность которого соответствует <c> pointsCount </c> со значениями качества <c> Bad </c>.
        ///  Если в период исследуемого времени история не велась, то будет возвращен пустой массив.
        /// </param>
        /// <returns>
        /// Значение типа <c> TimeSpan </c>, показывающее, сколько заняла операция запроса.
        /// </returns>
        public TimeSpan GetDataFromHistorySourcesFromReserveStorage(HistorySource historySource, DateTime startDateTime,
                DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(startDateTime, "startDateTime");
            Constraints.CheckNotNull(endDateTime, "endDateTime");
            Constraints.CheckNotNull(pointsCount, "pointsCount");
            Constraints.CheckNotNull(includeBounds, "includeBounds");
            values = new AttributeValue[0];

            // Read.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(historySource.SettingsGroupId);

            // This runtime is opened on the reserve storage and is not disposed in this method.
            var groupRuntime = new HistorySettingsGroupRuntime(this, settingsGroup);
            groupRuntime.OpenReserveStorageForRead(StringUtilities.GuidToName(ProjectItem.Id),
                ProjectItem.FileName, AccessMode.Read);
            // Read.
            try
            {
                // Открыть тренд на чтение
                var trBuilder = groupRuntime.HistorySettingsGroupReserveStorage.OpenHistorySource(
                    StringUtilities.GuidToName(historySource.Id),
                    HistorySourceHelper.GetAttributeType(historySource), AccessMode.Read);

                // Прочитать историю
                values = trBuilder.Read(startDateTime.ToUniversalTime(), endDateTime.ToUniversalTime(), pointsCount, includeBounds);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                // Закрыть тренд
                if (groupRuntime.HistorySettingsGroupReserveStorage != null)
                {
                    groupRuntime.HistorySettingsGroupReserveStorage.CloseHistorySource(
                        StringUtilities.GuidToName(historySource.Id));
                }

                // Завершить подсчет прошедщего времени.
                stopWatch.Stop();
            }
            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Удаляет указанное значение из архива
        /// </summary>
        /// <param name="historySource"> Исторический тренд, из которого удаляется значение. </param>
        /// <param name="pointValue"> Значение, отметка времени которого задает удаляемую точку. </param>
        public void DeletePointFormTrendStorage(HistorySource historySource, AttributeValue pointValue)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(pointValue, "pointValue");

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var settingsGroup = (HistorySettingsGroup)FindSettingsGroupById(historySource.SettingsGroupId);

            // Opened for writing to remove one point, and closed again as GetDataFromHistorySources does.
            var groupRuntime = new HistorySettingsGroupRuntime(this, settingsGroup);
            groupRuntime.OpenStorage(StringUtilities.GuidToName(ProjectItem.Id), ProjectItem.FileName,
                AccessMode.ReadWrite);
            try
            {
                ((IHistorySyncUpdate)groupRuntime.HistorySettingsGroupStorage.OpenHistorySource(
                   StringUtilities.GuidToName(historySource.Id),
                   HistorySourceHelper.GetAttributeType(historySource), AccessMode.Write)).RemoveRange(pointValue.TimeStamp, pointValue.TimeStamp);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                // Закрыть тренд
                if (groupRuntime.HistorySettingsGroupStorage != null)
                {
                    groupRuntime.HistorySettingsGroupStorage.CloseHistorySource(
                        StringUtilities.GuidToName(historySource.Id));
                }

                groupRuntime.CloseStorage();
                groupRuntime.Dispose();

                // Завершить подсчет прошедщего времени.
                stopWatch.Stop();
            }
        }

        public IList<IHistorySource> ScanInvalidHistorySources()
        {
            List<IHistorySource> result = new List<IHistorySource>();
            foreach (IHistorySource hs in this.m_sources)
            {
                if (!CheckValidHistorySource(hs, this))
                {
                    result.Add(hs);
                }
            }
            return result;
        }

        public IList<IHistorySource> ScanInvalidHistorySources(IList<IHistorySource> listForCheck)
        {
            List<IHistorySource> result = new List<IHistorySource>();
            if (listForCheck != null && listForCheck.Count != 0)
            {
                foreach (IHistorySource hs in listForCheck)
                {
                    if (!CheckValidHistorySource(hs, this))
                    {
                        result.Add(hs);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Valid only if the attribute exists, its node resolves without context, and its attribute
        /// type is known (not Unknown).
        /// </summary>
        private static bool CheckValidHistorySource(IHistorySource historySource, object context)
        {
            // Здесь общий вопрос - в каком состоянии должен быть тренд, когда проверяется его допустимость.
            // На текщий момент тренды проверяются и при загрузке проекта и перед удалением выбранных объектов.
            // В последнем случае объекты еще присутствуют в проекте, поэтому их можно найти.
            if (!AttributeBindingHelper.CheckExistingAttribute(historySource.Node, historySource.Tag, historySource.Attribute, context))
            {
                return false;
            }

            var node = (ITaggedObjectTreeNode)((Locator)historySource.Node).FindAbsoluteWithoutContext();

            if ((node == null) || (node.StoredObject == null))
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Не удалось определить тип атрибута тега");
                return false;
            }

            var tDescriptor = node.StoredObject.TagDescriptors[historySource.Tag];
            if (tDescriptor == null)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Не удалось определить тип атрибута тега");
                return false;
            }

            var aDescriptor = tDescriptor.AttributeDescriptors[historySource.Attribute];
            if (aDescriptor == null)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Не удалось определить тип атрибута тега");
                return false;
            }

            return aDescriptor.ValueType != AttributeValue.TypeCode.Undefined;
        }

        /// <summary>
        /// Вызывается на сервере при любом изменении коллекции исторических источников.
        /// </summary>
        /// <param name="node">Удаляемый или добавляемый объект, если действие с
        /// коллекцией связано с добавлением или удалением элементов.</param>
        /// <param name="action">Одно из значений <see cref="CollectionChangeEventArgs"/>, описывающее изменение коллекции.</param>
        protected internal virtual void OnHistorySourcesChanging(IHistorySource node, CollectionChangeAction action)
        {
        }

        /// <summary>
        /// Вызывается на сервере при любом изменении коллекции исторических источников.
        /// </summary>
        /// <param name="source">Удаляемый или добавляемый объект, если действие с
        /// коллекцией связано с добавлением или удалением элементов.</param>
        /// <param name="action">Одно из значений <see cref="CollectionChangeEventArgs"/>, описывающее изменение коллекции.</param>
        protected internal virtual void OnHistorySourcesChanged(IHistorySource source, CollectionChangeAction action)
        {
            // Marks the project dirty on every change to the source collection, so it gets saved.
            IsDirty = true;

            if (HistorySourcesChanged != null)
            {
                HistorySourcesChanged(m_sources, new CollectionChangeEventArgs(action, source));
            }
        }

        /// <summary>
        /// Вызывается на сервере при любом изменении в коллекции настроечных групп.
        /// </summary>
        /// <param name="node">Node удаляемого или добавляемого объекта, если действие с
        /// коллекцией связано с добавлением или удалением элементов.</param>
        /// <param name="action">Одно из значений <see cref="CollectionChangeEventArgs"/>, описывающее изменение коллекции.</param>
        protected internal virtual void OnHistorySettingsGroupsChanging(IHistorySettingsGroup node, CollectionChangeAction action)
        {
        }

        /// <summary>
        /// Вызывается на сервере при любом изменении в коллекции настроечных групп.
        /// </summary>
        /// <param name="source">Удаляемый или добавляемый объект, если действие с
        /// коллекцией связано с добавлением или удалением элементов.</param>
        /// <param name="action">Одно из значений <see cref="CollectionChangeEventArgs"/>, описывающее изменение коллекции.</param>
        protected internal virtual void OnHistorySettingsGroupsChanged(IHistorySettingsGroup source, CollectionChangeAction action)
        {
            if (action == CollectionChangeAction.Remove)
            {
                // When a group is removed, its sources are moved to group 0. A source that already
                // has a twin in group 0 is dropped instead, so no duplicates remain.
                var tempHistorySources = new List<IHistorySource>();

                // Удаляем все HistorySources, которые относились к данной группе
                for (var index = 0; index < HistorySources.Count; index++)
                {
                    if (HistorySources[index].SettingsGroupId.Equals(source.Id))
                    {
                        var currentSource = HistorySources[index];
                        if (!CheckDefaultSettingsGroups(currentSource.Node, currentSource.Tag, currentSource.Attribute,
                            HistorySettingsGroups[0].Id))
                        {
                            HistorySources[index] = new HistorySource(currentSource.Node, currentSource.Tag,
                               currentSource.Attribute, HistorySettingsGroups[0].Id);
                        }
                        else
                        {
                            tempHistorySources.Add(HistorySources[index]);
                        }
                    }
                }

                if (tempHistorySources.Count > 0)
                {
                    foreach (IHistorySource at in tempHistorySources)
                    {
                        HistorySources.Remove(at);
                    }
                }
            }

            IsDirty = true;

            if (HistorySettingsGroupsChanged != null)
            {
                // The sender passed is the source collection, not the group collection.
                HistorySettingsGroupsChanged(m_sources, new CollectionChangeEventArgs(action, source));
            }
        }

        /// <summary>
        /// Если есть атрибут с такими же HintPath, Tag, Attr, в группе HistorySettingGroups[0]
        /// </summary>
        /// <param name="locator"></param>
        /// <param name="tag"></param>
        /// <param name="attribute"></param>
        /// <param name="groupSettingsId"></param>
        /// <returns></returns>
        private bool CheckDefaultSettingsGroups(ObjectTreeNodeLocator locator, string tag, string attribute, Guid groupSettingsId)
        {
            // Cast throws if any item is not a HistorySource.
            return HistorySources.Cast<HistorySource>().Any(histSource => histSource.SettingsGroupId.Equals
                (groupSettingsId) && histSource.Node.Equals(locator) && histSource.Tag == tag && histSource.Attribute == attribute);
        }
        #endregion

        #region Внутренние методы
        internal void RaiseTrendIOError(string message, IHistorySource historySource)
        {
            if (IOError != null)
            {
                IOError(this, new HistorySourceIOErrorEventArgs(message, historySource));
            }
        }

        /// <summary>
        /// Создается в режиме проектирования, выводит сообщение об ошибке
        /// </summary>
        private static void LogNodeNotFoundOnQuerySyncReader(Locator nodeLocator, object context,
            string tag, string attribute)
        {
            // The hint path is only formatted when one of the two logs would record it.
            if (HistoricalServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Error) ||
                Ralvatix.Tools.Logging.Log.Warnings.Switch.ShouldTrace(TraceEventType.Error))
            {
                var hintPath = nodeLocator.GetHintPath(context);

                string errorMessage = StringUtilities.Format(Strings.NodeNotFound, hintPath,
                    tag, attribute);

                if (HistoricalServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, errorMessage);
                }

                if (Ralvatix.Tools.Logging.Log.Warnings.Switch.ShouldTrace(TraceEventType.Error))
                {
                    Ralvatix.Tools.Logging.Log.Warnings.TraceData(
                        TraceEventType.Error, 0, errorMessage);
                }
            }
        }

        /// <summary>
        ///     Logs the history source runtime not found..
        /// </summary>
        /// <param name="eventType">
        ///     Type of the event.
        /// </param>
        /// <param name="taggedObjTreeNode">
        ///     The tagged object tree node.
        /// </param>
        /// <param name="tag">
        ///     The tag.
        /// </param>
        /// <param name="attribute">
        ///     The attribute.
        /// </param>
        private static void LogHistorySourceRuntimeNotFound(TraceEventType eventType, ITaggedObjectTreeNode taggedObjTreeNode, string tag,
            string attribute)
        {
            if (HistoricalServiceLog.Trace.Switch.ShouldTrace(eventType) ||
                Ralvatix.Tools.Logging.Log.Warnings.Switch.ShouldTrace(eventType))
            {
                var objNode = taggedObjTreeNode as ObjectTreeNode;
                var root = objNode != null ? objNode.FullName : string.Empty;
                string source = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}", root, tag, attribute);
                string errorMessage = string.Format(CultureInfo.CurrentCulture,
                     Strings.TrendItemNotFound, source);
                if (HistoricalServiceLog.Trace.Switch.ShouldTrace(eventType))
                {
                    HistoricalServiceLog.Trace.TraceData(eventType, 0, errorMessage);
                }
                if (Log.Warnings.Switch.ShouldTrace(eventType))
                {
                    Log.Warnings.TraceData(eventType, 0, errorMessage);
                }
            }
        }

        /// <summary>
        ///     Logs the object custom sync reader not found.
        /// </summary>
        /// <param name="eventType">
        ///     Type of the event.
        /// </param>
        /// <param name="taggedObjTreeNode">
        ///     The tagged object tree node.
        /// </param>
        /// <param name="tag">
        ///     The tag.
        /// </param>
        /// <param name="attribute">
        ///     The attribute.
        /// </param>
        private static void LogObjectCustomSyncReaderNotFound(TraceEventType eventType, ITreeNode taggedObjTreeNode, string tag,
            string attribute)
        {
            if (HistoricalServiceLog.Trace.Switch.ShouldTrace(eventType) ||
                Ralvatix.Tools.Logging.Log.Warnings.Switch.ShouldTrace(eventType))
            {
                var objNode = taggedObjTreeNode as ObjectTreeNode;
                var root = objNode != null ? objNode.FullName : string.Empty;
                string source = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}", root, tag, attribute);
                string errorMessage = string.Format(CultureInfo.CurrentCulture,
                     Strings.ObjectCustomSyncReaderNotFound, source);
                if (HistoricalServiceLog.Trace.Switch.ShouldTrace(eventType))
                {
                    HistoricalServiceLog.Trace.TraceData(eventType, 0, errorMessage);
                }
            }
        }

        /// <summary>
        ///     Logs the invalid history source.
        /// </summary>
        /// <param name="source">
        ///     The source.
        /// </param>
        /// <param name="error">
        ///     The error.
        /// </param>
        private static void LogInvalidHistorySource(IHistorySource source, Exception error)
        {
            string errorMessage = string.Format(
                CultureInfo.CurrentCulture,
                "Трендируемый элемент {0}.{1}.{2} не действителен.",
                ((Locator)source.Node).SavedHintPath,
                source.Tag,
                source.Attribute);

            if (error != null)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
                    errorMessage, source.Node, error);
            }
            else
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
                    errorMessage, source.Node);
            }
        }

        /// <summary>
        /// Выполняет запрос асинхронного ридера к объекту, предоставленному в параметрах.
        /// </summary>
        /// <param name="node"> Объект, у которого будет выполнен запрос асинхронного ридера. </param>
        /// <param name="tag"> Tаг запрашиваемого независимого объекта. </param>
        /// <param name="attribute"> Атрибут тэга запрашиваемого независимого объекта. </param>
        /// <returns> Объект асинхронного ридера указанного объекта или <c>null</c> в случае неудачной попытки. </returns>
        private static IHistoryAsyncReader1Ex QueryTaggedObjectAsyncReader(ITreeNode node, string tag, string attribute)
        {
            // Walks at most 10 binding steps and returns the first reader that is found along the
            // way.
            var bindingAttrQueue = GetBindingAttributesEnumerable(new HistoricalManager.AttributeBindingData(node.StoredObject, tag, attribute), 10);

            foreach (var bindingAttrData in bindingAttrQueue)
            {
                var bindingNode = (ITaggedObjectTreeNode)bindingAttrData.TaggedObject.Owner;
                var objReader = bindingNode.DataAccess as ICustomHistorySource2;
                if (objReader != null && objReader.IsAsyncSupported)
                {
                    try
                    {
                        var resultReader = objReader.QueryHistoryAsyncReader(bindingAttrData.Tag, bindingAttrData.Attribute);

                        return new SyncReaders.HistoryAsyncReaderWrapper(new AsyncReaderWrapper(resultReader));
                    }
                    catch (OPCException) // Не обработанный OPCException способен уронить весь клиент.
                    {
                    }
                }
            }

            return null;
        }

        public IHistorySyncReaderEx QueryTaggedObjectSyncReader(ITreeNode taggedObjectNode, string tag, string attribute)
        {
            var bindingAttrQueue = GetBindingAttributesEnumerable(new HistoricalManager.AttributeBindingData(taggedObjectNode.StoredObject, tag, attribute), 10);

            foreach (var bindingAttrData in bindingAttrQueue)
            {
                var bindingNode = (ITaggedObjectTreeNode)bindingAttrData.TaggedObject.Owner;

                if (TaggedObjectSyncReader.SupportsCustomSyncReader(bindingNode, tag, attribute))
                {
                    try
                    {
                        return new TaggedObjectSyncReader(bindingNode, ((ICustomHistorySource)bindingNode.DataAccess).QueryHistorySyncReader(bindingAttrData.Tag, bindingAttrData.Attribute));
                    }
                    catch (OPCException) // Не обработанный OPCException способен уронить весь клиент.
                    {
                    }
                }
            }

            LogObjectCustomSyncReaderNotFound(TraceEventType.Warning, taggedObjectNode, tag, attribute);

            return null;
        }

        public HistorySourceRuntime QueryHistorySourceRuntime(ITaggedObjectTreeNode taggedObjectNode, string tag,
            string attribute, string historySettingsGroupName)
        {
            // Если не определили имя группы, то используем дефолтное.
            var defSettingsGroupName = GetDefaultSettingsGroup().Name;

            // An empty name means the default group. Then the lookup tries the requested group,
            // the default group, and finally any group.
            if (historySettingsGroupName.Length == 0)
            {
                historySettingsGroupName = defSettingsGroupName;
            }

            var result = QueryHistorySourceRuntimeWithSettings(taggedObjectNode, tag, attribute,
                historySettingsGroupName);

            if (result != null)
            {
                return result;
            }

            if (historySettingsGroupName != defSettingsGroupName)
            {
                result = QueryHistorySourceRuntimeWithSettings(taggedObjectNode, tag, attribute,
                    defSettingsGroupName);

                if (result != null)
                {
                    return result;
                }
            }

            result = QueryHistorySourceRuntimeWithSettings(taggedObjectNode, tag, attribute, null);

            if (result != null)
            {
                return result;
            }

            LogHistorySourceRuntimeNotFound(TraceEventType.Information, taggedObjectNode, tag, attribute);

            return null;
        }

        #endregion

        private HistorySourceRuntime QueryHistorySourceRuntimeWithSettings(
            ITaggedObjectTreeNode taggedObjectNode, string tag, string attribute, string historySettingsGroupName)
        {
            // Guid.Empty here means any group. That happens when the name is null or empty.
            var settingsGroupId = Guid.Empty;

            if (!string.IsNullOrEmpty(historySettingsGroupName) && !FindHistorySettingsGroupByName(historySettingsGroupName, out settingsGroupId))
            {
                LogHistorySourceRuntimeNotFound(TraceEventType.Warning, taggedObjectNode, tag, attribute);
                return null;
            }

            var bindingAttrQueue = GetBindingAttributesEnumerable(new HistoricalManager.AttributeBindingData(taggedObjectNode.StoredObject, tag, attribute), 10);

            foreach (var bindingAttrData in bindingAttrQueue)
            {
                var treeNodeId = ((ObjectTreeNode)bindingAttrData.TaggedObject.Owner).Id;
                var projectItemId = bindingAttrData.TaggedObject.ProjectItem.Id;
            
                // Copied so the lambda captures this step's data and not the loop variable.
                var bindingAttrDataCopy = bindingAttrData;

                var result = GetHistorySourcesEnumerator()
                    .FirstOrDefault(sourceRuntime =>
                    sourceRuntime.Node.TreeNodeId.Equals(treeNodeId) &&
                    sourceRuntime.Node.ProjectItemId.Equals(projectItemId) &&
                    sourceRuntime.Tag.Equals(bindingAttrDataCopy.Tag) &&
                    sourceRuntime.Attribute.Equals(bindingAttrDataCopy.Attribute) &&
                    (settingsGroupId.Equals(Guid.Empty) || sourceRuntime.SettingsGroupId.Equals(settingsGroupId)));

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        ///     Финдер операций с группами настроек
        /// </summary>
        /// <param name="setttingsGroupName">
        /// Имя группы
        /// </param>
        /// <param name="settingsGroupId">
        /// Идентификатор группы
        /// </param>
        /// <returns>
        /// Найдена ли группа
        /// </returns>
        private bool FindHistorySettingsGroupByName(string setttingsGroupName, out Guid settingsGroupId)
        {
            // Throws on null. A blank name is read as the default group.
            if (string.IsNullOrEmpty(setttingsGroupName.Trim()))
            {
                setttingsGroupName = GetDefaultSettingsGroup().Name;
            }

            var result = m_settingsGroupList.FirstOrDefault(x => x.Name.Equals(setttingsGroupName));
            settingsGroupId = result != null ? result.Id : Guid.Empty;

            return result != null;
        }

        /// <summary>
        /// Выполняет запрос к онлайновому тренду на получение его синхронного ридера. Если такового не существует, то он создается.
        /// </summary>
        /// <param name="taggedObjectNode"> Объект, у которого будет выполнен запрос синхронного ридера. </param>
        /// <param name="tag">Tаг запрашиваемого независимого объекта. </param>
        /// <param name="attribute"> Атрибут тэга запрашиваемого независимого объекта. </param>
        /// <returns> Объект синхронного ридера указанного объекта. </returns>
        private IHistorySyncReaderEx QueryOnlineHistorySourceSyncReader(ITaggedObjectTreeNode taggedObjectNode,
            string tag, string attribute)
        {
            // Locked on m_settingsGroupList, the same lock ClearSourceRuntimes takes before
            // clearing online sources.
            lock (m_settingsGroupList)
            {
                ObjectTreeNode objectNode = (ObjectTreeNode)taggedObjectNode;

                var onlineSource = m_onlineSources.FirstOrDefault(
                    source => source.TreeNodeId.Equals(objectNode.Id) &&
                              source.TaggedObjectNode.ProjectItem.Id.Equals(objectNode.ProjectItem.Id) &&
                              source.Tag.Equals(tag) &&
                              source.Attribute.Equals(attribute));

                if (onlineSource == null)
                {
                    onlineSource =
                        new OnlineHistorySource(taggedObjectNode, objectNode.Id, tag, attribute, 10000);

                    m_onlineSources.Add(onlineSource);
                }

                return new Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders.HistorySyncReaderWrapper(new SyncReaders.HistorySyncReaderWrapper(onlineSource));
            }
        }

        private static void CheckParameters(ObjectTreeNodeLocator nodeLocator, string tag, string attribute, string historySettingsGroupName)
        {
            Constraints.CheckNotNull(nodeLocator, "nodeLocator");
            Constraints.CheckNotNullOrEmpty(tag, "tag");
            Constraints.CheckNotNullOrEmpty(attribute, "attribute");
            // The group name may be empty, and empty means the default group. Only null is
            // rejected.
            Constraints.CheckNotNull(historySettingsGroupName, "historySettingsGroupName");
        }

        /// <summary>
        /// Находит узел объекта по локатору.
        /// </summary>
        /// <param name="nodeLocator">Locator для поиска объекта</param>
        /// <param name="tag">The tag.</param>
        /// <param name="attribute">The attribute.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// Node объекта, который вызвал Find
        /// </returns>
        public ITaggedObjectTreeNode GetObjectTreeNode(ObjectTreeNodeLocator nodeLocator,
            string tag, string attribute, object context)
        {

            // The cast throws if the found node is not tagged.
            var taggedObjTreeNode = (ITaggedObjectTreeNode)nodeLocator.BaseLocator.Find(context);

            if (taggedObjTreeNode != null)
            {
                return taggedObjTreeNode;
            }

            LogNodeNotFoundOnQuerySyncReader(nodeLocator, context, tag, attribute);

            return null;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // Создаем контейнер HistorySources и связываем с него Collection
            m_sources = new HistorySourceCollection(this, m_sourceList);

            m_settingsGroups = new HistorySettingsGroupCollection(this, m_settingsGroupList);
        }

        /// <summary>
        /// Gets the default settings group.
        /// </summary>
        /// <returns>
        /// Дэфолтная группа
        /// </returns>
        private IHistorySettingsGroup GetDefaultSettingsGroup()
        {
            if (m_defaultSettingsGroup == null)
            {
                var tempDefaultGroup = new HistorySettingsGroupBuilder(Strings.DefaultSettingsGroup);
                // Under a race, only the first group created is kept, so every caller gets the
                // same default instance.
                Interlocked.CompareExchange(ref m_defaultSettingsGroup, tempDefaultGroup.CreateSettingsGroup(), null);
            }

            return m_defaultSettingsGroup;
        }

        /// <summary>
        /// Находит настроечную группу по идентификатору.
        /// </summary>
        /// <param name="settingsGroupId">Идентификатор</param>
        /// <returns>
        /// Найденная группа или дэфолтная группа, если группа не найдена
        /// </returns>
        private IHistorySettingsGroup FindSettingsGroupById(Guid settingsGroupId)
        {
            foreach (var itemGroup in m_settingsGroupList)
            {
                if (itemGroup.Id == settingsGroupId)
                {
                    return itemGroup;
                }
            }
            // Unknown ids never give null. They get the default group, which may not be in the
            // list.
            return GetDefaultSettingsGroup();
        }

        /// <summary>
        /// Создает рантаймы для истоничнков и закрывает хранилища в случае неудачи
        /// </summary>
        private void CreateSourceRuntimes()
        {
            m_settingsGroupsToSourcesMap =
                new Dictionary<HistorySettingsGroupRuntime, List<HistorySourceRuntime>>(m_settingsGroupList.Count);
            var errorSettingsGroupsNames = new List<string>();

            var tasks = new Task[m_settingsGroupList.Count];
            int countTask = 0;
            for (int i = 0; i < m_settingsGroupList.Count; i++)
            {
                var group = m_settingsGroupList[i];
                // One task for each group. The error list and the map are shared, so the workers
                // lock them.
                var task = new Task(() =>
                {
                    CreateRuntimeGroup(group, errorSettingsGroupsNames);
                });
                tasks[i] = task;
                countTask++;
            }
            for (int i = 0; i < countTask; i++)
            {
                var item = tasks[i];
                if (item != null)
                {
                    item.Start();
                }
            }
            // Wait for all groups before setting readiness. If a task throws, WaitAll throws and
            // readiness stays false.
            Task.WaitAll(tasks);

            // Показываем сообщение об ошибках
            if (errorSettingsGroupsNames.Count > 0)
            {
                ShowErrorMessage(errorSettingsGroupsNames);
                // With some failed groups, readiness is kept only if at least one group built
                // runtimes.
                if (m_isOpenStorageError == true)
                {
                    m_currentStatus = new ObjectModel.ReservationManaging.WorkingStatus((DateTime.UtcNow), WorkingStatusEnum.Nonoperability);
                    if (m_settingsGroupsToSourcesMap.Count > 0)
                    {
                        m_sourceRuntimesReady = true;
                    }
                    else
                    {
                        m_sourceRuntimesReady = false;
                    }
                }
            }
            else
            {
                m_sourceRuntimesReady = true;
            }
        }

        private void CreateRuntimeGroup(IHistorySettingsGroup group, List<string> errorSettingsGroupsNames)
        {
            Constraints.CheckNotNull(group, "group");
            Constraints.CheckNotNull(errorSettingsGroupsNames, "errorSettingsGroupsNames");

            // Открываем файл
            bool isErrorOpenStorage = false;
            var runtimeGroup = new HistorySettingsGroupRuntime(this, group);

            var projectName = StringUtilities.GuidToName(ProjectItem.Id);
            AccessMode modeStorage;
            // Groups with trending off are opened read-only.
            if (runtimeGroup.IsTrendingOn)
            {
                modeStorage = AccessMode.ReadWrite;
            }
            else
            {
                modeStorage = AccessMode.Read;
            }

            var currentSources = new List<IHistorySource>();

            // Создаем историю для группы
            foreach (IHistorySource item in m_sources)
            {
                if (item.SettingsGroupId.Equals(runtimeGroup.Id))
                {
                    currentSources.Add(item);
                }
            }
            // Groups with no sources never open storage and get no runtime.
            if (currentSources.Count > 0)
            {
                var resultOpenedStorage = runtimeGroup.OpenStorage(projectName, ProjectItem.FileName, modeStorage);
                var runtimeSources = new List<HistorySourceRuntime>();

                if (resultOpenedStorage == false)
                {
                    lock (errorSettingsGroupsNames)
                    {
                        errorSettingsGroupsNames.Add(runtimeGroup.Name);
                    }
                    isErrorOpenStorage = true;
                    m_isOpenStorageError = true;
                }
                else
                {
                    // Запуск процесса репликации

                    var stopWatch = new Stopwatch();
                    // Если выполняется репликация с записью, то реплицируем историю
                    if (runtimeGroup.HistorySettingsGroupStorage is IReplicationStorage)
                    {
                        stopWatch.Start();

                        var replicationStorage = (IReplicationStorage)runtimeGroup.HistorySettingsGroupStorage;

                        var historySources = GetHistorySourcesByGroupId(runtimeGroup.Id);
                        var tagsMetaData = ConvertHistorySourceToTagMetaData(historySources);

                        // Реплицируем хранилище
                        replicationStorage.ReplicateStorage(runtimeGroup.Id, runtimeGroup.Name, tagsMetaData);
                        stopWatch.Stop();
                        HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Репликация перьев в БД:  " + group.Name + " " + stopWatch.ElapsedMilliseconds);

                        ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, "Репликация перьев в БД: " + group.Name + " " + stopWatch.ElapsedMilliseconds);
                        Trace.WriteLine("Репликация перьев в БД: " + group.Name + " " + stopWatch.ElapsedMilliseconds);
                    }


                    stopWatch.Reset();
                    // Создание перьев: 
                    stopWatch.Start();
                    // Пробуем создавать рантайм для источников группы
                    if (currentSources.Count > 0)
                    {
                        var tasks = new Task[currentSources.Count];
                        int countTask = 0;
                        for (int i = 0; i < currentSources.Count; i++)
                        {
                            var source = currentSources[i];
                            var task = new Task(() =>
                            {
                                CreateRuntimeSource(source, runtimeGroup, runtimeSources);
                            });
                            tasks[i] = task;
                            countTask++;
                        }
                        for (int i = 0; i < countTask; i++)
                        {
                            var item = tasks[i];
                            if (item != null)
                            {
                                item.Start();
                            }
                        }
                        Task.WaitAll(tasks);
                    }
                    stopWatch.Stop();
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, "Создание перьев: " + group.Name + " " + stopWatch.ElapsedMilliseconds);
                    ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, "Создание перьев: " + group.Name + " " + stopWatch.ElapsedMilliseconds);
                    Trace.WriteLine("Создание перьев: " + group.Name + " " + stopWatch.ElapsedMilliseconds);
                }
                if (isErrorOpenStorage == false)
                {
                    // The storage is closed once the runtimes exist. Sources are expected to
                    // reopen what they need.
                    runtimeGroup.CloseStorage();
                }


                // Кладем в мапу
                if (runtimeSources.Count > 0)
                {
                    lock (m_settingsGroupsToSourcesMap)
                    {
                        m_settingsGroupsToSourcesMap[runtimeGroup] = runtimeSources;
                    }
                }
                else
                {
                    // Left out of the map (its storage failed to open or no source runtime was made), it is not
                    // cleared at Stop: the task queue that OpenStorage started ends here.
                    runtimeGroup.Dispose();
                }
            }
        }

        private void CreateRuntimeSource(IHistorySource source, HistorySettingsGroupRuntime runtimeGroup, List<HistorySourceRuntime> runtimeSources)
        {
            // Invalid sources are only logged and skipped. They do not fail the group.
            if (!CheckValidHistorySource(source, this))
            {
                LogInvalidHistorySource(source, null);
            }
            else
            {
                try
                {
                    var runtimeSource = new HistorySourceRuntime(this, source, runtimeGroup);
                    lock (runtimeSources)
                    {
                        runtimeSources.Add(runtimeSource);
                    }
                }
                catch (Exception ex)
                {
                    LogInvalidHistorySource(source, ex);
                }
            }
        }

        private static void ShowErrorMessage(IList<string> errorFileNames)
        {
            // Показываем список файлов, которые не смогли открыть
            var messageText = new StringBuilder();
            messageText.Append(Strings.CannotOpenOrCreateFiles);

            messageText.Append(Environment.NewLine);
            for (var i = 0; i < errorFileNames.Count - 1; i++)
            {
                messageText.Append(errorFileNames[i] + ", ");
            }
            // Assumes at least one name; with two names the result is "a, b".
            messageText.Append(errorFileNames[errorFileNames.Count - 1]);

            MessageBox.Show(
                messageText.ToString(),
                HostConfiguration.Instance.Name,
                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(null));
        }

        /// <summary>
        /// Закрывает хранилища и очищает рантаймы
        /// </summary>
        private void ClearSourceRuntimes()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // оглавление должно стать неготовым, чтобы нельзя было читать старые источники
            m_sourceRuntimesReady = false;

            // Очищаем коллекцию удаленных и делаем их диспоуз
            foreach (var item in m_onlineSources)
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception ex)
                {
                    Log.TraceError(HistoricalServiceLog.Trace, ex);
                }
            }

            lock (m_settingsGroupList)
            {
                m_onlineSources.Clear();
            }

            int countTask = 0;
            var tasks = new Task[m_settingsGroupsToSourcesMap.Count];
            foreach (var item in m_settingsGroupsToSourcesMap)
            {
                var settingsGroup = item.Key;
                var sourceRuntimes = item.Value;
                var task = new Task(() =>
                {
                    ClearSettingsGroup(settingsGroup, sourceRuntimes);
                });
                tasks[countTask] = task;
                countTask++;
            }
            for (int i = 0; i < tasks.Length; i++)
            {
                var task = tasks[i];
                if(task != null)
                {
                    task.Start();
                }
            }
            Task.WaitAll(tasks);
            // After this, the map is null until the next Starting.
            m_settingsGroupsToSourcesMap = null;
            m_isOpenStorageError = false;
            stopWatch.Stop();
            HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "ClearSourceRuntimes: " + stopWatch.ElapsedMilliseconds);
        }

        private static void ClearSettingsGroup(HistorySettingsGroupRuntime historySettingsGroupRuntime, List<HistorySourceRuntime> historySourcesRuntime)
        {
            Constraints.CheckNotNull(historySourcesRuntime, "historySourcesRuntime");
            Constraints.CheckNotNull(historySettingsGroupRuntime, "historySettingsGroupRuntime");

            int countTask = 0;
            var tasks = new Task[historySourcesRuntime.Count];
            for (int i = 0; i < historySourcesRuntime.Count; i++)
            {
                var historySource = historySourcesRuntime[i];
                var task = new Task(() =>
                    {
                        DisposeHistorySourceRuntime(historySource);
                    });
                tasks[i] = task;
                countTask++;
            }
            for (int i = 0; i < countTask; i++)
            {
                var item = tasks[i];
                if (item != null)
                {
                    item.Start();
                }
            }
            // Source runtimes are disposed before their group storage is closed.
            Task.WaitAll(tasks);
            historySettingsGroupRuntime.CloseStorage();
            historySettingsGroupRuntime.Dispose();
        }

        private static void DisposeHistorySourceRuntime(HistorySourceRuntime source)
        {
            try
            {
                source.Dispose();
            }
            catch (Exception ex)
            {
                Log.TraceError(HistoricalServiceLog.Trace, ex);
            }
        }

        /// <summary>
        /// Выполняет подписку на все рантаймы в проекте.
        /// </summary>
        private void AdviseSourceRuntimes()
        {
            // Подписка локальных источников
            var enumerator = GetHistorySourcesEnumerator();
            // Count forces a full snapshot and throws if the map is null.
            if (enumerator != null && enumerator.Count() > 0)
            {
                foreach (var item in enumerator)
                {
                    if (item != null)
                    {
                        item.Advise();
                    }
                }
            }

            // Timers start after all sources are subscribed. The status timer starts last.
            foreach (var item in m_settingsGroupsToSourcesMap.Keys)
            {
                item.StartTimers();
            }
            InitWorkingStatusTimer();
        }

        /// <summary>
        /// Выполняет отписку от всех рантаймов в проекте.
        /// </summary>
        private void UnadviseSourceRuntimes()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // The status timer stops first, so no tick reads groups that are being stopped.
            DisposeWorkingStatusTimer();

            foreach (var item in m_settingsGroupsToSourcesMap.Keys)
            {
                item.StopTimers();
            }

            var enumerator = GetHistorySourcesEnumerator();
            if (enumerator != null && enumerator.Count() > 0)
            {
                foreach (var item in enumerator)
                {
                    if (item != null)
                    {
                        item.Unadvise();
                    }
                }
            }
            stopWatch.Stop();
            HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, "UnadviseSourceRuntimes: " + stopWatch.ElapsedMilliseconds);
        }

        private IList<HistorySourceRuntime> GetHistorySourcesEnumerator()
        {
            var result = new List<HistorySourceRuntime>();

            // Takes a copy of every non-null runtime, all under lock. On an exception it waits 1 s
            // and retries. It returns whatever the last attempt collected, which may be partial or
            // empty.
            for (int attemptOperation = 0, attemptNumber = 0; attemptOperation < MaxOperationAttempts; attemptOperation++)
            {
                attemptNumber++;
                if (attemptNumber < MaxOperationAttempts)
                {
                    try
                    {
                        lock (m_syncObject)
                        {
                            result.Clear();
                            foreach (var settingGroupPair in m_settingsGroupsToSourcesMap)
                            {
                                // Each list is copied, so concurrent Adds made by creation tasks
                                // do not break the enumeration.
                                var historySourcesRuntime = new List<HistorySourceRuntime>(settingGroupPair.Value);

                                if (historySourcesRuntime != null && historySourcesRuntime.Count > 0)
                                {
                                    foreach (var sourceRuntime in historySourcesRuntime)
                                    {
                                        if (sourceRuntime != null)
                                        {
                                            result.Add(sourceRuntime);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, "GetHistorySourcesEnumerator" + ex.Message, ex);
                        Thread.Sleep(AttemptTimeout);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Перечисляет цепочку привязанных атрибутов, начиная с указанного.
        /// </summary>
        /// <param name="attributeBindingData"> Объект, тэг и атрибут, с которых начинается поиск. </param>
        /// <param name="nestingLevel"> Глубина вложенности поиска </param>
        private static IEnumerable<AttributeBindingData> GetBindingAttributesEnumerable(
            AttributeBindingData attributeBindingData, int nestingLevel)
        {
            var taggedObject = attributeBindingData.TaggedObject;
            var tag = attributeBindingData.Tag;
            var attribute = attributeBindingData.Attribute;

            for (int currentNestingLevel = 0;
                currentNestingLevel < nestingLevel;
                currentNestingLevel++)
            {
                // Stops when the object or tag no longer exists. The first step itself is yielded
                // only if the tag exists.
                if ((taggedObject == null) || (taggedObject.TagDescriptors[tag] == null))
                {
                    //// Если тэг не найден, то перечисление завершается.
                    yield break;
                }

                yield return new AttributeBindingData(taggedObject, tag, attribute);

                // The check currentNestingLevel == nestingLevel is never true inside the loop, so
                // only the missing binder ends it here.
                if ((taggedObject.TagDescriptors[tag].TagBinder == null) ||
                    (currentNestingLevel == nestingLevel))
                {
                    // Если тэг не привязан, то перечисление завершается.
                    yield break;
                }

                //// Биндинг на атрибутах, поэтому берем TagDescriptor на его родителя.
                var binderTagDescriptor =
                    ((ObjectBinder)
                     taggedObject.TagDescriptors[tag].TagBinder).Locator.Find(taggedObject) as TagDescriptor;

                if (binderTagDescriptor == null)
                {
                    // Ну биндер может не присоединиться, вообщем, бывает такое.
                    yield break;
                }

                bool isFind = false;

                //// Тут надо запомнить аттрибуты биндинга, чтобы перейти одним "шагом"
                //// далее по цепочке за привязанным атрибутом.
                foreach (StringPair attrBindingPair in taggedObject.TagDescriptors[tag].TagBinder.GetAttributePairs())
                {
                    // Follows only the binding pair whose first name equals the current attribute.
                    // Without such a pair the chain ends.
                    if (attrBindingPair.First == attribute)
                    {
                        taggedObject = binderTagDescriptor.Owner as ITaggedObject;
                        tag = binderTagDescriptor.Name;
                        attribute = attrBindingPair.Second;
                        isFind = true;
                        break;
                    }
                }

                if(!isFind)
                {
                    yield break;
                }
            }
        }
        #region Реализация интерфейса IWorkingStatusAccess
        /// <summary>
        /// Получить результат проверки состояния
        /// </summary>
        /// <returns></returns>
        public ObjectModel.ReservationManaging.WorkingStatus GetCurrentStatus()
        {
            return m_currentStatus;
        }

        /// <summary>
        /// нужно ли применять счетчик ошибки
        /// </summary>
        /// <returns></returns>
        public bool IsUseWorkingStatus()
        {
            return true;
        }

        /// <summary>
        /// Инициализация потока проверки
        /// </summary>
        private void InitWorkingStatusTimer()
        {
            // A storage open error means the status is Broke right away and no timer starts.
            if (m_isOpenStorageError == true)
            {
                m_currentStatus = new ObjectModel.ReservationManaging.WorkingStatus((DateTime.UtcNow), WorkingStatusEnum.Nonoperability);
            }
            else
            {
                m_workingStatusPeriod = 30;

                lock (m_workingStatusSyncObject)
                {
                    if (m_workingStatusTimerThread == null)
                    {
                        m_lastStatusTime = DateTime.MinValue;
                        // The first tick fires immediately. Ticks then come every 30000 ms.
                        m_workingStatusTimerThread = new TimerThread(0, AttemptTimeout * m_workingStatusPeriod,
                            string.Format("Ralvatix.ObjectModel.HistoricalServiceHistoricalManager[{0}]", Name));
                        foreach (var item in m_settingsGroupsToSourcesMap.Keys)
                        {
                            if (!m_workingStatusSettingsGroupsMap.ContainsKey(item.Name))
                            {
                                // Starts as Broke at DateTime.MinValue. The tick skips that
                                // timestamp, so a group counts as broken only after it has
                                // reported.
                                m_workingStatusSettingsGroupsMap.Add(item.Name, new ObjectModel.ReservationManaging.WorkingStatus(m_lastStatusTime, WorkingStatusEnum.Nonoperability));
                                item.ChangeWorkingState += OnGroupRuntimeWorkingStatusChanged;
                            }

                        }

                        m_workingStatusTimerThread.Tick += OnWorkingStatusTimerThreadTick;
                        m_workingStatusTimerThread.Start();
                    }
                }
            }
            // This runs last, so the first check happens about 30 s after start. That holds even
            // though m_lastStatusTime was just set to MinValue.
            m_lastStatusTime = DateTime.UtcNow;
        }

        private void OnGroupRuntimeWorkingStatusChanged(object sender, WorkingStatusEventArgs e)
        {
            var group = (HistorySettingsGroupRuntime)sender;

            if (group != null)
            {
                var groupName = group.Name;
                if (m_workingStatusSettingsGroupsMap.ContainsKey(groupName))
                {
                    m_workingStatusSettingsGroupsMap[groupName] = e.Status;
                }
            }
        }

        /// <summary>
        /// Проверка состояния
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkingStatusTimerThreadTick(object sender, EventArgs e)
        {
            try
            {
                var currDateTime = DateTime.UtcNow;
                // Status is recalculated only when at least 30 s have passed since the last timer
                // start. Nothing in this method refreshes m_lastStatusTime.
                if (Math.Abs((currDateTime - m_lastStatusTime).TotalSeconds) >= m_workingStatusPeriod)
                {
                    int counter = 0;
                    // Copied outside the lock, while group events may still be writing to the map.
                    var workingStatusSettingsGroupsMap = new Dictionary<string, ObjectModel.ReservationManaging.WorkingStatus>(m_workingStatusSettingsGroupsMap);
                    lock (m_syncObject)
                    {
                        if (workingStatusSettingsGroupsMap.Count > 0)
                        {
                            foreach (var keyValue in workingStatusSettingsGroupsMap.ToList())
                            {
                                if (keyValue.Value.Value == WorkingStatusEnum.Nonoperability)
                                {
                                    if (keyValue.Value.LastChangingTime != DateTime.MinValue)
                                    {
                                        counter++;
                                        HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, "Settings group:" + keyValue.Key + " status: " + keyValue.Value.Value);
                                    }

                                }
                            }
                        }
                    }
                    if (counter == 0)
                    {
                        m_currentStatus = new ObjectModel.ReservationManaging.WorkingStatus(currDateTime, WorkingStatusEnum.Operability);
                    }
                    else
                    {
                        m_currentStatus = new ObjectModel.ReservationManaging.WorkingStatus(currDateTime, WorkingStatusEnum.Nonoperability);
                    }

                    // Выводим ошибку
                    if (m_currentStatus.Value != WorkingStatusEnum.Operability)
                    {
                        HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, "WorkingStatus Historical manager" + m_currentStatus.Value);
                    }

                    // Subscribers are notified on every recalculation, even when nothing changed.
                    OnWorkingStatusChanged(this);
                }
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        private void DisposeWorkingStatusTimer()
        {
            if (m_workingStatusTimerThread != null)
            {
                foreach (var item in m_settingsGroupsToSourcesMap.Keys)
                {
                    item.ChangeWorkingState -= OnGroupRuntimeWorkingStatusChanged;
                }
                m_workingStatusTimerThread.Dispose();
                m_workingStatusTimerThread = null;
            }
        }

        /// <summary>
        /// Подписка на статус
        /// </summary>
        /// <param name="subscriberId">сабскрайбер</param>
        /// <param name="callback">колбэк</param>
        public void AdviseAll(Guid subscriberId, IWorkingStatusChangedCallback callback)
        {
            Constraints.ParameterNotNull(callback, "callback");
            lock (m_idToWorkingStatusCallback)
            {
                // Add throws if this subscriber id is already registered.
                m_idToWorkingStatusCallback.Add(subscriberId, callback);
            }
        }

        /// <summary>
        /// Отписка на статус
        /// </summary>
        /// <param name="subscriberId">сабскрайбер</param>
        /// <param name="callback">колбэк</param>
        public void UnadviseAll(Guid subscriberId, IWorkingStatusChangedCallback callback)
        {
            Constraints.ParameterNotNull(callback, "callback");
            lock (m_idToWorkingStatusCallback)
            {
                // Removes by id only. The callback passed in is only checked for null.
                m_idToWorkingStatusCallback.Remove(subscriberId);
            }
        }

        /// <summary>
        /// Получить статус
        /// </summary>
        [Browsable(false)]
        public string StatusAccessName { get { return ToString(); } }

        /// <summary>
        /// Вызвать колбэк
        /// </summary>
        /// <param name="sender"></param>
        public void OnWorkingStatusChanged(IWorkingStatusAccess sender)
        {
            IWorkingStatusChangedCallback[] result;
            lock (m_idToWorkingStatusCallback)
            {
                // Callbacks are copied under the lock and then called outside it, so a callback
                // can subscribe or unsubscribe without deadlocking.
                result = m_idToWorkingStatusCallback.Values.ToArray();
            }

            foreach (var item in result)
            {
                item.OnWorkingStatusChanged(sender);
            }
        }
        #endregion
        #endregion


        #region INamed Members

        /// <summary>
        /// Получает или задает имя элемента.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return Strings.HistoricalManager;
            }
            // The setter ignores its value. The name always comes from resources.
            set
            {
            }
        }

        /// <summary>
        /// Получает полный путь к элементу со всеми родительскими объектами.
        /// </summary>
        [Browsable(false)]
        public string FullName
        {
            get
            {
                return Project.Instance.Name + "." + ProjectItem.Name + "." + Name;
            }
        }

        /// <summary>
        /// Получает значение, определяющее нужно ли показывать имя элемента в UI.
        /// </summary>
        [Browsable(false)]
        public bool IsVisibleName
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
