#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel
{
    /// <summary>
    /// Класс реализующий интерфейс обмена данными с примитивными
    /// объектами конфигурации.
    /// </summary>
    public class TaggedObjectRuntime : IDisposable, IObjectTreeNodeProvider, ITaggedObjectDataAccess,
        ITaggedObjectConditionsAccess, IDirectConditionsAccess, IWorkingStatusAccess, IReserveUpdateDataAccess
    {
        #region Fields

        private readonly TaggedObjectPrimaryTreeNode m_node;
        private readonly Dictionary<string, TagInfo> m_tagNameToTagInfo;
        private ConditionNotificationsManager m_notificationManager;
        private bool m_pushInitialValuesNeeded = true;
        private readonly Dictionary<string,List<IAttributeChangedCallback>> m_tagAttributeToCallback = new Dictionary<string,List<IAttributeChangedCallback>>();

        /// <summary>
        /// Словарь,содержащий информацию о связанных тегах тегах примитивных объектов
        /// Ключ - имя тега, значение - класс,
        /// содержащий информацию о свойствах тега,
        /// путь до объекта связанного тега и имя связанного тега.
        /// </summary>
        protected readonly Dictionary<string, TagRuntimeBindingInfo> m_boundTagsMap = new Dictionary<string, TagRuntimeBindingInfo>();

        /// <summary>
        /// Словарь подписчиков тегов рантайма примитивного объекта, привязанные к
        /// текущему объекту. Ключом является имя тега текущего объекта, значением является
        /// коллекция информации о тегах рантайма, подписанных на текущий тег.
        /// </summary>
        private readonly Dictionary<string, IList<TagRuntimeBindingInfo>> m_tagsSubscribersMap = new Dictionary<string, IList<TagRuntimeBindingInfo>>();

		#endregion

        #region Constructor

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="node">Объект узла дерева объектов, представляющий примитивный объект.</param>
		public TaggedObjectRuntime(TaggedObjectPrimaryTreeNode node)
        {
            Constraints.CheckNotNull(node, "node");
            m_node = node;

            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                // Without the database service the tag map stays null and the notification manager
                // is never created, so almost every later call on this instance throws.
                return;
            }

            // Дескрипторы тегов объекта.
            TagDescriptorRow[] descriptorRows = databaseService.TagDescriptorTable.Select(m_node.Id);

            m_tagNameToTagInfo = new Dictionary<string,TagInfo>(descriptorRows.Length);

            // The stored descriptors are indexed by name; when two share a name, the first one
            // wins.
            Dictionary<string, TagDescriptor> descriptosMap = new Dictionary<string, TagDescriptor>(m_node.StoredObject.TagDescriptors.Count);
            foreach (TagDescriptor descriptor in m_node.StoredObject.TagDescriptors)
            {
                if (!descriptosMap.ContainsKey(descriptor.Name))
                {
                    descriptosMap.Add(descriptor.Name, descriptor);
                }
            }

            // Only database rows that have both a tag table and a matching stored descriptor get a
            // tag entry; rows whose type is missing from the library are logged and skipped.
            foreach (TagDescriptorRow descriptorRow in descriptorRows)
            {
                // Таблица (тип) тега, к которому относится данный дескриптор.
                TagTable table = databaseService.GetTagTable(descriptorRow.TypeId);
                if (table != null)
                {
                    if (descriptosMap.ContainsKey(descriptorRow.Name))
                    {
                        TagDescriptor descriptor = descriptosMap[descriptorRow.Name];
                        if (descriptor != null)
                        {
                            TagInfo info = new TagInfo(descriptorRow.Id, table);
                            if (descriptor.TagDescriptorType != null)
                            {
                                info.TagTable.UpdateMap(descriptor.TagDescriptorType);
                            }

                            // On duplicate row names the first row is kept.
                            if (!m_tagNameToTagInfo.ContainsKey(descriptorRow.Name))
                            {
                                m_tagNameToTagInfo.Add(descriptorRow.Name, info);
                            }
                        }
                    }
                }
                else
                {
                    if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                    {
                        Log.Warnings.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format(
                            Strings.TagDescriptorTypeNotFoundInLibrary,
                            m_node.ProjectItem.Name, m_node.FullName, descriptorRow.Name
                            ));
                    }
                }
            }

            // Every condition change goes through the object's permission check before subscribers
            // are notified.
            m_notificationManager = new ConditionNotificationsManager(m_node, (tag, condition) => AlarmConditionPremissionsHelper.CheckConditionPremission(m_node, tag, condition));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Возвращает значение, указывающее, следует ли всегда отправлять
        /// оповещения о новых значениях тегов. В классе <see cref="TaggedObjectRuntime"/>
        /// возвращает <see langword="false"/>.
        /// </summary>
        protected virtual bool IsAlwaysSendNotifications
        {
            get { return false; }
        }

        /// <summary>
        /// Служит для получения узла дерева объектов, с которым связан
        /// данный объект.
        /// </summary>
        public ObjectTreeNode ObjectTreeNode
        {
            get { return m_node; }
        }

        #endregion

        #region ITaggedObjectDataAccess Members

        /// <summary>
        /// Возвращает значение, указывающее, определенное ли значение координаты
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="attribute">Имя координаты</param>
        /// <returns></returns>
        public bool ValueExist(string tag, string attribute)
        {
            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                return false;
            }

            return info.TagTable.IsAttributeValueExist(info.Id, attribute);
        }

        /// <summary>
        /// Устанавливает новое значение координаты тега объекта.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="attribute">Имя координаты.</param>
        /// <param name="value">Новое значение координаты.</param>
        public void SetValue(string tag, string attribute, AttributeValue value)
        {
            DoSetValueInternal(tag, attribute, ref value, true, false, null);
        }

        /// <summary>
        /// Получает значение координаты тега объекта.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="attribute">Имя координаты.</param>
        /// <returns>Значение координаты либо неопределенное значение, если тег не найден.</returns>
        public AttributeValue GetValue(string tag, string attribute)
        {
            TagInfo info;
            if (!TryGetTagInfo(tag, out info))
            {
                // An unknown tag yields an undefined value with zero quality rather than an
                // exception.
                return new AttributeValue(AttributeValue.TypeCode.Undefined) { Quality = 0 } ;
            }

            return info.TagTable.GetAttributeValue(info.Id, attribute);
        }
        /// <summary>
        /// Подписываает указанный обработчик на событие изменения определенного
        /// значения данного примитивного объекта.
        /// </summary>
        /// <param name="tag">Имя тега примитивного объекта.</param>
        /// <param name="attribute">Имя координаты примитивного объекта.</param>
        /// <param name="callback">Подписываемый обработчик.</param>
        public void Advise(string tag, string attribute, IAttributeChangedCallback callback)
        {
            // The key combines the tag length, the tag and the attribute, so distinct pairs never
            // share one callback list.
            string key = MakeCallbackKey(tag, attribute);
            lock (m_tagAttributeToCallback)
            {
                List<IAttributeChangedCallback> list;
                if (m_tagAttributeToCallback.TryGetValue(key, out list))
                {
                    list.Add(callback);
                    return;
                }
                list = new List<IAttributeChangedCallback>(1) { callback };
                m_tagAttributeToCallback[key] = list;
            }
        }

        /// <summary>
        /// Отписывает указанный обработчик от обработки события изменения определенного
        /// значения данного примитивного объекта.
        /// </summary>
        /// <param name="tag">Имя тега примитивного объекта.</param>
        /// <param name="attribute">Имя координаты примитивного объекта.</param>
        /// <param name="callback">Обработчик, который требуется отписать.</param>
		public void Unadvise(string tag, string attribute, IAttributeChangedCallback callback)
        {
            string key = MakeCallbackKey(tag, attribute);
            lock (m_tagAttributeToCallback)
            {
                List<IAttributeChangedCallback> list;
                if (m_tagAttributeToCallback.TryGetValue(key, out list))
                {
                    // Only the first registration of this same instance is removed; a callback
                    // registered twice needs two calls.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (ReferenceEquals(list[i], callback))
                        {
                            list.RemoveAt(i);
                            break;
                        }
                    }

                    // An empty list is dropped so the dictionary does not keep a key for every
                    // pair that was ever subscribed.
                    if (list.Count == 0)
                    {
                        m_tagAttributeToCallback.Remove(key);
                    }
                }
            }
        }
        #endregion

        #region ITaggedObjectConditionsAccess Members

        /// <summary>
        /// Возвращает значение, указывающее существует ли условие тревожного события
        /// у тега объекта.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="condition">Имя условия.</param>
        /// <returns>Значение <see langword="true"/>, если тревожное событие существует,
        /// в противном случае - <see langword="false"/>.</returns>
        public bool ConditionExist(string tag, string condition)
        {
            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                return false;
            }

            return info.TagTable.IsConditionExist(info.Id, condition);
        }

        /// <summary>
        /// Служит для получения условия тревожного события,
        /// которое произошло для определенного тега объекта.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="condition">Имя тревожного события, которое необходимо
        /// получить.</param>
        /// <returns>Необходимое ТС или <see langword="null"/>, если указанное тревожное событие
        /// не было активировано.</returns>
        IAlarmCondition ITaggedObjectConditionsAccess.GetCondition(string tag, string condition)
        {
            TagInfo info;
            if (!TryGetTagInfo(tag, out info))
            {
                return null;
            }

            // The explicit interface version checks the caller's permission for the condition; the
            // public GetCondition below does not.
            AlarmConditionPremissionsHelper.CheckPremission(m_node, tag, condition);
            return info.TagTable.GetCondition(this.ObjectTreeNode, tag, info.Id, condition);
        }

        /// <summary>
        /// Указывает, что обнаружено новое тревожное событие для указанного
        /// тега примитивного объекта. При вызове данного метода оповещения
        /// о произошедшем событии не отправляются.
        /// Отправка оповещений о изменении состояния производится при вызове
        /// метода <see cref="SetValue"/>
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="alarmCondition">ТС, обнаруженное для указанного тега.</param>
        void ITaggedObjectConditionsAccess.SetCondition(string tag, IAlarmCondition alarmCondition)
        {
            // A null condition is ignored before the permission check.
            if (alarmCondition == null)
            {
                return;
            }

            // Управление доступом к тревожным событиям (ТС).
            AlarmConditionPremissionsHelper.CheckPremission(m_node, tag, alarmCondition.Name);

            SetCondition(tag, alarmCondition);
        }

        /// <summary>
        /// Сохраняет тревожное событие для указанного тега.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="alarmCondition">ТС, обнаруженное для указанного тега.</param>
        public virtual void SetCondition(string tag, IAlarmCondition alarmCondition)
        {
            DoSetConditionInternal(tag, alarmCondition);
        }

        /// <summary>
        /// Служит для добавления тревожного события в журнал.
        /// </summary>
        /// <param name="tagName">Имя тега, у которого произошло ТС.</param>
        /// <param name="alarmItem">Элемент журнала тревожных событий, подлежащий сохранению.</param>
        public void SaveLastCondition(string tagName, IAlarmLogItem alarmItem)
        {
            // An undefined status means reservation is off, so the server writes its own log; a
            // master writes it and also forwards it, and a slave writes only what comes from the
            // master.
            if (ReservationStatus == ServerStatusEnum.Undefined || ReservationStatus == ServerStatusEnum.Master)
            {
                // Сохранение в локальной базе данных.
                DoSaveLastConditionInternal(tagName, alarmItem);
            }

            if (ReservationStatus == ServerStatusEnum.Master)
            {
                // Передача ТС резервному серверу.
                IProjectItem projectItem = m_node.ProjectItem;
                // The cast throws if the service is not a ReservationManager, and a missing
                // manager fails on the next line.
                ReservationManager manager = (ReservationManager)projectItem.GetService(typeof(ReservationManager));
                manager.SaveLastConditionForReserve(alarmItem);
            }
        }


        /// <summary>
        /// Stores an alarm item received from the master. Only a slave writes it; on a master or an
        /// undefined status the call does nothing, so the log is never written twice.
        /// </summary>
        public void SaveLastConditionFromMaster(string tagName, IAlarmLogItem alarmItem)
        {
            if (ReservationStatus == ServerStatusEnum.Slave)
            {
                // Сохранение в локальной базе данных.
                DoSaveLastConditionInternal(tagName, alarmItem);
            }
        }

        #endregion

        #region IDirectConditionsAccess Members   

        /// <summary>
        /// Устанавливает обработчик для определенного условия тревожного события,
        /// которое может произойти для указанного тега.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="condition">Имя тревожного события, которое необходимо обрабатывать.</param>
        /// <param name="callback">Подписываемый обработчик ТС.</param>
        public void Advise(string tag, string condition, IConditionChangedCallback callback)
        {
            m_notificationManager.Advise(tag, condition, callback);
        }

        /// <summary>
        /// Удаляет обработчик для определенного условия тревожного события,
        /// которое может произойти для указанного тега.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="condition">Имя ТС, которое больше не требуется обрабатывать.</param>
        /// <param name="callback">Обработчик ТС, который требуется отписать.</param>
        public void Unadvise(string tag, string condition, IConditionChangedCallback callback)
        {
            m_notificationManager.Unadvise(tag, condition, callback);
        }
        public IAlarmCondition GetCondition(string tag, string condition)
        {
            TagInfo info;
            if (!TryGetTagInfo(tag, out info))
            {
                return null;
            }

            return info.TagTable.GetCondition(this.ObjectTreeNode, tag, info.Id, condition);
        }
        void IDirectConditionsAccess.AdviseAll(Guid subscriberId, IConditionChangedCallback callback)
        {
            m_notificationManager.AdviseAll(subscriberId, callback);
        }

        void IDirectConditionsAccess.UnadviseAll(Guid subscriberId, IConditionChangedCallback callback)
        {
            m_notificationManager.UnadviseAll(subscriberId, callback);
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Освобождает ресурсы, занятые данным объектом.
        /// </summary>
        public virtual void Dispose()
        {
            // Очищаем внутренние коллекции.
            if (m_tagNameToTagInfo != null)
            {
                m_tagNameToTagInfo.Clear();
            }

            foreach (IList<IAttributeChangedCallback> list in m_tagAttributeToCallback.Values)
            {
                list.Clear();
            }
            m_tagAttributeToCallback.Clear();

            m_boundTagsMap.Clear();
            m_tagsSubscribersMap.Clear();

            // При выходе из зоны сервера выполняется утилизация данного экземпляра.
            // Поэтому следует закрывать все открытые соединения с сервером.
            ConditionNotificationsManager notificationManager = m_notificationManager;
            // The field is cleared before Dispose is called, so a callback made during disposal
            // finds no manager and cannot dispose it a second time.
            if (notificationManager != null)
            {
                // Во избежание возможной рекурсии сначала сбрасываем переменную.
                m_notificationManager = null;
                notificationManager.Dispose();
            }
        }
        #endregion

        #region Protected Methods and Properties

        /// <summary>
        /// Значение, указывающее, нужно ли отправлять первоначальные значения
        /// тегов при старте проекта в DesignMode.В данном классе возвращает
        /// значение <see langword="true"/>, так как первоначальные значения
        /// необходимо отправить.
        /// </summary>
        protected bool PushInitialValuesNeeded
        {
            get { return m_pushInitialValuesNeeded; }
            set { m_pushInitialValuesNeeded = value; }
        }

        /// <summary>
        /// Отправляет оповещение о произошедшем событии объекту, реализующему
        /// интерфейс <see cref="IAlarmManager"/> указанного проекта.
        /// </summary>
        /// <param name="notification">Отправляемое оповещение.</param>
        protected void SendEvent(IEventNotification notification)
        {
            IAlarmManager alarmManager =
                m_node.GetService(typeof(IAlarmManager)) as IAlarmManager;
            if (alarmManager != null)
            {
                using (IEventRegistrator registrator = alarmManager.GetEventRegistrator())
                {
                    registrator.RegisterEvent(notification);
                }
            }
            else
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        Strings.IAlarmManagerNotFound);
                }
            }

        }

        /// <summary>
        /// Производит определенные действия при изменении состояния
        /// проекта, которому принадлежит данный объект. В данном классе
        /// реализовано связывание тегов объектов конфигурации (при переходе
        /// в состояние <see cref="ProjectItemState.Binding"/>) и отправка
        /// начальных значений при переходе в состояние <see cref="ProjectItemState.Starting"/>.
        /// </summary>
        /// <param name="state">Новое состояние проекта.</param>
        protected internal virtual void OnDesignModeChanging(ProjectItemState state)
        {
            // Tag tables are rebuilt from the current descriptors before binding, because the
            // object's structure may have changed since the runtime was created.
            if (state == ProjectItemState.Binding)
            {
                // Структура объекта могла измениться.
                // Поэтому вызываем метод обновления рантайма перед операцией связывания.
                PerformUpdateRuntime();
                PerformBinding();
            }
            else if (state == ProjectItemState.Starting)
            {
                // Initial values are sent at start only after binding has filled the subscriber
                // map.
                PushInitialValues();
            }

        }

        #endregion

        #region Protected  Methods

        /// <summary>
        /// Вызывается перед выполнением установки значения какой-либо координаты примитивного тега.
        /// </summary>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="attributeName">Имя координаты.</param>
        /// <param name="value">Устанавливаемое значение координаты.</param>
        /// <returns></returns>
        protected virtual bool OnBeforeAttributeValueSetting(string tagName, string attributeName
            , AttributeValue value)
        {
            return true;
        }

        /// <summary>
        /// Вызывается при выполнении установки значения какой-либо координаты примитивного тега
        /// только в том случае, когда удается успешно установить значение.
        /// </summary>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="attributeName">Имя координаты.</param>
        /// <param name="value">Установленное значение координаты.</param>
        protected virtual void OnAttributeValueSetting(string tagName, string attributeName
            , AttributeValue value)
        {
        }
        /// <summary>
        /// Вызывается при выполнении установки значения какой-либо координаты примитивного тега
        /// только в том случае, когда удается успешно установить значение.
        /// </summary>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="attributeName">Имя координаты.</param>
        /// <param name="value">Установленное значение координаты.</param>
        protected virtual void OnAttributeValueSetting(string tagName, string attributeName
          , AttributeValue value, Dictionary<string, AttributeValue> collectionNameValueAttribut)
        {
        }


        /// <summary>
        /// Вызывается при выполнении установки значения какой-либо координаты
        /// примитивного тега вне зависимости от того, удалось ли выполнить установку
        /// значения.
        /// </summary>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="attributeName">Имя координаты.</param>
        /// <param name="value">Устанавливаемое значение.</param>
        protected virtual void OnAttributeValueSettingAlways(string tagName, string attributeName
            , AttributeValue value)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Пытается получить информацию о теге с указанным именем.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="info">Объект, содержащий информацию о теге.</param>
        /// <returns>Значение <see langword="true"/>, если соответствующий тег присутствует
        /// у данного объекта.</returns>
        private bool TryGetTagInfo(string tag, out TagInfo info)
        {
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tag));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Заполняет начальные значения тегов.
        /// </summary>
        private void PushInitialValues()
        {
            if (m_pushInitialValuesNeeded)
            {
                ITaggedObject store = m_node.StoredObject;
                if (store == null)
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format(Strings.NodeIsEmpty, m_node.ProjectItem.Name,
                            m_node.FullName));
                    }
                    return;
                }


                foreach (TagDescriptor descriptor in store.TagDescriptors)
                {
                    // Отправляем начальные значения координат для подписчиков.
                    PushInitialTagValueIfNeeded(descriptor);

                    // Вычисляются условия тревожных сообщений.
                    CalculateConditionsAndTagHandlersOnStart(descriptor);
                }
            }
        }
        /// <summary>
        /// Lets each attribute's tag table compute its alarm conditions and handlers once the
        /// project starts.
        /// </summary>
        private void CalculateConditionsAndTagHandlersOnStart(TagDescriptor tagDescriptor)
        {
            string tagName = tagDescriptor.Name;
            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tagName, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }
                return;
            }

            foreach (AttributeDescriptor attributeDescriptor in tagDescriptor.AttributeDescriptors)
            {
                info.TagTable.OnStartRuntime(this, tagName, info.Id, attributeDescriptor.Name,
                     m_node.ProjectItem.Name, m_node.FullName);
            }
        }

        private void PushInitialTagValueIfNeeded(TagDescriptor tagDescriptor)
        {
            // Проверяем есть ли для этого тега подписчики.
            if (!m_tagsSubscribersMap.ContainsKey(tagDescriptor.Name))
            {
                // Нет зачем его поддерживать.
                return;
            }

            TagDescriptorType type = tagDescriptor.TagDescriptorType;
            if (type == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        Strings.TagDescriptorTypeNotSpecified);
                }
                return;
            }

            foreach (AttributeDescriptor attributeDescriptor in type.AttributeDescriptors)
            {
                AttributeValue value = GetValue(tagDescriptor.Name, attributeDescriptor.Name);

                // Each initial value starts its own chain of caller info, so cycle detection works
                // from this attribute.
                InitialCallerInfo callerInfo =
                    new InitialCallerInfo(m_node.Id, tagDescriptor.Name, attributeDescriptor.Name);

                UpdateSubscribers(tagDescriptor.Name, attributeDescriptor.Name, ref value, callerInfo);
            }
        }

        /// <summary>
        /// Сохраняет значение в таблице (типе) тега примитивного объекта,
        /// к которому относится данный объект. При успешной записи значения
        /// вызывает метод обработки события изменения значения тега примитивного объекта.
        /// </summary>
        /// <param name="tag">Имя тега.</param>
        /// <param name="attribute">Имя координаты.</param>
        /// <param name="value">Записываемое значение координаты.</param>
        /// <param name="notify">Признак необходимости отправки текущим объектом
        /// оповещений об изменении значения его тегов. Значение <see langword="true"/>
        /// позволяет произвести отправку оповещения, в противном случае отправка
        /// оповещений не производится.</param>
        protected void SetValueInternal(string tag, string attribute, AttributeValue value, bool notify)
        {
            DoSetValueInternal(tag, attribute, ref value, notify, true, null);
        }

        /// <summary>
        /// Сохраняет тревожное событие для указанного тега в таблице тегов
        /// объекта <see cref="m_node"/>, который соответствует таблице
        /// данного объекта. При обнаружении нового события отсылает оповещения
        /// о данном событии добавленным обработчикам.
        /// </summary>
        /// <param name="tag">Имя тега, к которому относится тревожное событие.</param>
        /// <param name="alarmCondition">Новое тревожное событие. Если данный
        /// параметр есть <see langword="null"/> - метод завершается немедленно, при этом
        /// исключение ссылки <see cref="NullReferenceException"/> не возникает.</param>
        private void DoSetConditionInternal(string tag, IAlarmCondition alarmCondition)
        {
            if (alarmCondition == null)
            {
                return;
            }

            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tag));
                }
                return;
            }

            ChangeMask mask = info.TagTable.SetCondition(this, info.Id, alarmCondition);
            if (mask != ChangeMask.None)
            {
                m_notificationManager.OnConditionStateChanged(this, tag, alarmCondition.Name, mask);
            }
        }




        /// <summary>
        /// Сохраняет тревожное событие для указанного тега в таблице тегов
        /// объекта <see cref="m_node"/>, который соответствует таблице
        /// данного объекта. 
        /// </summary>
        /// <param name="tag">Имя тега, к которому относится тревожное событие.</param>
        /// <param name="alarmItem">Последний Это <see cref="IAlarmLogItem"/> из таблицы тревожных событий.
        /// Если данный параметр есть <see langword="null"/> - метод завершается немедленно, при этом
        /// исключение ссылки <see cref="NullReferenceException"/> не возникает.</param>
        private void DoSaveLastConditionInternal(string tag, IAlarmLogItem alarmItem)
        {
            if (alarmItem == null)
            {
                return;
            }

            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tag));
                }
                return;
            }

            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                return;
            }

            if (databaseService.IsRecordingAlarmLog)
            {
                // Количество ТС в журнале.
                int count = databaseService.ConditionsLogTable.GetSavedConditionsCount();

                // Максимальное количество записей журнала.
                int maxCount = 10000;

                // Проверка на привышение журнала ТС.
                if (count + 1 > maxCount)
                {
                    databaseService.ConditionsLogTable.DeleteConditionsBySourceId(alarmItem.SourceId);
                }

                // Запись ТС в журнал событии.
                databaseService.ConditionsLogTable.SaveCondition(alarmItem.TreeNodeId, alarmItem);
                m_notificationManager.OnSavedConditionStateChanged(this, tag, alarmItem);
            }
        }

        /// <summary>
        /// Получает тип указанного тревожного события для указанного тега.
        /// </summary>
        /// <param name="tagName">Имя тега, для которого следует получить тип тревожного события.</param>
        /// <param name="conditionTypeName">Имя типа тревожного события.</param>
        /// <param name="conditionType">Полученный тип тревожного события для указанного тега, если
        /// операция выполнилась успешно, в противном случае - <see langword="null"/>.</param>
        public void GetConditionType(string tagName, string conditionTypeName,
            out AlarmConditionType conditionType)
        {
            TagInfo tagInfo;
            if (!m_tagNameToTagInfo.TryGetValue(tagName, out tagInfo))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }
                conditionType = null;
                return;
            }

            AlarmConditionType type = tagInfo.TagTable.GetAlarmConditionType(conditionTypeName);
            conditionType = type;
        }

        /// <summary>
        /// Возвращает список активированных, но не квитированных тревожных сообщений данного тега
        /// </summary>
        /// <param name="node">Узел</param>
        /// <param name="tagName">Имя тега</param>
        /// <param name="conditionTypeName">Имя типа тревожного события</param>
        /// <returns>Список <see cref="IAlarmLogItem"/> активированных, но не квитированных тревожных сообщений данного тега.</returns>
        public List<IAlarmLogItem> GetUnActiveUnAckedAlarms(ITaggedObjectTreeNode node, string tagName, string conditionTypeName)
        {
            TagInfo tagInfo;
            if (!m_tagNameToTagInfo.TryGetValue(tagName, out tagInfo))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }
                return null;
            }

            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                return null;
            }

            // Returns null rather than an empty list when the tag is unknown, the database service
            // is missing or alarm logging is off, so callers have to check for null.
            if (databaseService.IsRecordingAlarmLog)
            {
                // The cast throws if the node passed in is not a primary tree node.
                string nodeFullName = ((TaggedObjectPrimaryTreeNode)node).FullName;

                return databaseService.ConditionsLogTable.GetUnActiveUnAckedConditions(nodeFullName, tagName, conditionTypeName);
            }

            return null;
        }

        /// <summary>
        /// Квитирует неподтвержденные сообщения по ТС
        /// </summary>
        /// <param name="tagName">Имя тега</param>
        /// <param name="alarmLogItems">Коллекция <see cref="IAlarmLogItem"/> тревожных сообщений данного тега</param>
        /// <param name="acknowledgerId">Идентификатор квитировавшего пользователя</param>
        /// <param name="comment">Комментарий</param>
        public void AckUnActiveUnAckedAlarms(string tagName, List<IAlarmLogItem> alarmLogItems, string acknowledgerId, string comment)
        {
            TagInfo tagInfo;
            if (!m_tagNameToTagInfo.TryGetValue(tagName, out tagInfo))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }
                return;
            }

            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                return;
            }

            if (databaseService.IsRecordingAlarmLog && alarmLogItems.Count > 0)
            {
                // Удаляем все неподтвержденные сообщения для данного объекта.
                string sourceId = alarmLogItems[0].SourceId;
                databaseService.ConditionsLogTable.DeleteAllConditionsBySourceId(sourceId);

                // Оповещаем слушателей о том, что удялены ТС.
                foreach (var item in alarmLogItems)
                {
                    m_notificationManager.OnSavedConditionStateChanged(this, tagName, item);
                }
            }
        }

        /// <summary>
        /// Квитирует сообщение по ТС
        /// </summary>
        /// <param name="tagName">Имя тега</param>
        /// <param name="alarmLogItem">Простановка квитирования на элементв журнала тревожных событий</param>
        /// <param name="acknowledgerID">Идентификатор квитировавшего пользователя</param>
        /// <param name="comment">Комментарий</param>
        public void AckUnActiveUnAckedAlarm(string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID, string comment)
        {
            TagInfo tagInfo;
            if (!m_tagNameToTagInfo.TryGetValue(tagName, out tagInfo))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }
                return;
            }

            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                return;
            }

            if (databaseService.IsRecordingAlarmLog)
            {
                // Удаляем текущее неподтвержденное сообщение.
                databaseService.ConditionsLogTable.DeleteCondition(tagInfo.Id, alarmLogItem);
                m_notificationManager.OnSavedConditionStateChanged(this, tagName, alarmLogItem);
            }
        }

        public List<IAlarmLogItem> GetSavedConditions()
        {
            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                return null;
            }

            // Returns null when logging is off or there is no log table.
            if (databaseService.IsRecordingAlarmLog && databaseService.ConditionsLogTable != null)
            {
                return databaseService.ConditionsLogTable.GetSavedConditions();
            }
            else
            {
                return null;
            }
        }

        public IAlarmLogItem GetSavedConditionById(Guid alarmLogItemId)
        {
            IDataBaseService databaseService = (IDataBaseService)m_node.GetService(typeof(IDataBaseService));
            if (databaseService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
                        StringUtilities.Format("Не удается получить сервис IDataBaseService у объекта {0}.{1}",
                        m_node.ProjectItem.Name, m_node.FullName));
                }
                return null;
            }
            if (databaseService.IsRecordingAlarmLog)
            {
                return databaseService.ConditionsLogTable.GetSavedConditionById(alarmLogItemId);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Вспомогательный метод для установки значения для указанного тега и координаты.
        /// </summary>
        /// <param name="tag">Имя тега, для которого необходимо установить значение.</param>
        /// <param name="attribute">Имя координаты тега, для которой необходимо установить значение.</param>
        /// <param name="value">Устанавливаемое значение.</param>
        /// <param name="notify"><see langword="true"/>, если необходимо вызвать обработчик для событий изменения
        /// координаты тега; <see langword="false"/> в противном случае.</param>
        /// <param name="suppressReadOnly">Обязательная запись контралеруемы координат</param>
        protected void DoSetValueInternal(string tag, string attribute, ref AttributeValue value, bool notify, bool suppressReadOnly, InitialCallerInfo initialCallerInfo, Dictionary<string,AttributeValue> collectionAttribute)
        {
            InitialCallerInfo callerInfo;
            if (initialCallerInfo != null)
            {
                // A value arriving through a binding carries the tag and attribute where the
                // change started; when it comes back to that same point it stops here, so a
                // two-way binding or a cycle of bindings does not loop forever.
                if (initialCallerInfo.TaggedObjectId == m_node.Id && initialCallerInfo.TagName == tag && initialCallerInfo.AttributeName == attribute)
                {
                    return;
                }
                callerInfo = initialCallerInfo;
            }
            else
            {
                // A change with no caller info starts here, so this tag and attribute become the
                // origin that every bound object downstream compares against.
                callerInfo = new InitialCallerInfo(m_node.Id, tag, attribute);
            }

            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tag));
                }
                return;
            }

            // The pre-set hook can veto the write, but only when notify is true; internal writes
            // made with notify false always reach the tag table.
            if (notify && !OnBeforeAttributeValueSetting(tag, attribute, value))
            {
                // Выполняем операцию установки значения только если есть возможность
                // записать значение.   
                return;
            }

            bool newValueSet = info.TagTable.SetAttributeValue(this, tag, info.Id,
                 attribute, m_node.ProjectItem.Name, m_node.FullName, ref value, suppressReadOnly);


            // Propagation to bound tags, subscribers and callbacks runs only when the table
            // reports a real change, unless a derived class forces every write to be sent.
            if (newValueSet || IsAlwaysSendNotifications)
            {
                OnNewAttributeValueSet(notify, tag, attribute, ref value, callerInfo, collectionAttribute);
            }
            // This hook runs after every notified write, even when the table kept the old value.
            if (notify)
            {
                OnAttributeValueSettingAlways(tag, attribute, value);
            }
        }
        /// <summary>
        /// Вспомогательный метод для установки значения для указанного тега и координаты.
        /// </summary>
        /// <param name="tag">Имя тега, для которого необходимо установить значение.</param>
        /// <param name="attribute">Имя координаты тега, для которой необходимо установить значение.</param>
        /// <param name="value">Устанавливаемое значение.</param>
        /// <param name="notify"><see langword="true"/>, если необходимо вызвать обработчик для событий изменения
        /// координаты тега; <see langword="false"/> в противном случае.</param>
        /// <param name="suppressReadOnly">Обязательная запись контралеруемы координат</param>
        protected void DoSetValueInternal(string tag, string attribute, ref AttributeValue value, bool notify, bool suppressReadOnly, InitialCallerInfo initialCallerInfo)
        {
            InitialCallerInfo callerInfo;
            if (initialCallerInfo != null)
            {
                // A value arriving through a binding carries the tag and attribute where the
                // change started; when it comes back to that same point it stops here, so a
                // two-way binding or a cycle of bindings does not loop forever.
                if (initialCallerInfo.TaggedObjectId == m_node.Id && initialCallerInfo.TagName == tag && initialCallerInfo.AttributeName == attribute)
                {
                    return;
                }
                callerInfo = initialCallerInfo;
            }
            else
            {
                // A change with no caller info starts here, so this tag and attribute become the
                // origin that every bound object downstream compares against.
                callerInfo = new InitialCallerInfo(m_node.Id, tag, attribute);
            }

            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tag, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Не найден тег {0}.{1}.{2}",
                        m_node.ProjectItem.Name, m_node.FullName, tag));
                }
                return;
            }

            if (notify && !OnBeforeAttributeValueSetting(tag, attribute, value))
            {
                // Выполняем операцию установки значения только если есть возможность
                // записать значение.   
                return;
            }

            bool newValueSet = info.TagTable.SetAttributeValue(this, tag, info.Id,
                 attribute, m_node.ProjectItem.Name, m_node.FullName, ref value, suppressReadOnly);


            if (newValueSet || IsAlwaysSendNotifications)
            {
                OnNewAttributeValueSet(notify, tag, attribute, ref value, callerInfo);
            }
            if (notify)
            {
                OnAttributeValueSettingAlways(tag, attribute, value);
            }
        }
        #endregion

        /// <summary>
        /// The order matters: the derived-class hook runs first, then pushed bindings, then pulling
        /// subscribers, and last the direct callbacks.
        /// </summary>
        private void OnNewAttributeValueSet(bool notify, string tag, string attribute, ref AttributeValue value,
       InitialCallerInfo callerInfo, Dictionary<string, AttributeValue> collectionAttribute)
        {
            if (notify)
            {
                OnAttributeValueSetting(tag, attribute, value, collectionAttribute);
            }

            UpdateDependentAttribute(tag, attribute, ref value, callerInfo);

            UpdateSubscribers(tag, attribute, ref value, callerInfo);

            SendCallBackAttributeChange(tag, attribute);
        }


        private void OnNewAttributeValueSet(bool notify, string tag, string attribute, ref AttributeValue value,
            InitialCallerInfo callerInfo)
        {
            if (notify)
            {
                OnAttributeValueSetting(tag, attribute, value);
            }

            UpdateDependentAttribute(tag, attribute, ref value, callerInfo);

            UpdateSubscribers(tag, attribute, ref value, callerInfo);

            SendCallBackAttributeChange(tag, attribute);
        }

        /// <summary>
        /// Builds a map from each subscriber attribute name to the current value of the matching
        /// source attribute on this tag, so a save-all subscriber receives every bound attribute
        /// together with the one that changed.
        /// </summary>
        private Dictionary<string, AttributeValue> GetCollectionAttributeValue(TagRuntimeBindingInfo binderInfo, string tagName)
        {
            var bindings = binderInfo.AttributeBindingDictionary;
            // ToDictionary throws if two source attributes are bound to the same subscriber
            // attribute.
            Dictionary<string, AttributeValue> attributeValues = bindings.ToDictionary(kvp => kvp.Value, kvp => GetValue(tagName, kvp.Key));
            return attributeValues;
        }

        private void UpdateSubscribers(string tag, string attribute, ref AttributeValue value, InitialCallerInfo callerInfo)
        {
            IList<TagRuntimeBindingInfo> bindingInfos;
            if (m_tagsSubscribersMap.TryGetValue(tag, out bindingInfos))
            {
                foreach (TagRuntimeBindingInfo bindingInfo in bindingInfos)
                {
                    string subscriberAttributeName = bindingInfo.GetAttributeBinding(attribute);
                    if (!string.IsNullOrEmpty(subscriberAttributeName))
                    {
                        // A frequency of zero means no rate limit, so each change goes straight to
                        // the aperture check.
                        if (bindingInfo.Frequency == 0)
                        {
                            if (bindingInfo.IsSaveAll)
                            {
                                if (bindingInfo.Aperture != 0)
                                {
                                    // Aperture acts as a dead band: with an aperture of 0.5 and a
                                    // last sent value of 10.0, a new value of 10.4 is dropped and
                                    // 10.6 is sent and becomes the new reference. The comparison
                                    // is strict, so a difference of exactly 0.5 is dropped.
                                    if (Math.Abs(value.FastPeekAsDouble - bindingInfo.LastChangedValue) > bindingInfo.Aperture)
                                    {
                                        bindingInfo.LastChangedValue = value.FastPeekAsDouble;
                                        bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                            ref value, true, false, callerInfo, GetCollectionAttributeValue(bindingInfo, tag));
                                    }
                                }
                                else
                                {
                                    bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                        ref value, true, false, callerInfo, GetCollectionAttributeValue(bindingInfo, tag));
                                }
                            }
                            else
                            {
                                if (bindingInfo.Aperture != 0)
                                {
                                    if (Math.Abs(value.FastPeekAsDouble - bindingInfo.LastChangedValue) > bindingInfo.Aperture)
                                    {
                                        bindingInfo.LastChangedValue = value.FastPeekAsDouble;
                                        bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                            ref value, true, false, callerInfo);
                                    }
                                }
                                else
                                {
                                    bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                        ref value, true, false, callerInfo);
                                }
                            }
                        }
                        else
                        {
                            // Frequency is a minimum gap in milliseconds: with a frequency of 500,
                            // a change 300 ms after the last send is dropped, not queued, so a
                            // value that then stops changing is never sent.
                            if (Math.Abs(DateTime.UtcNow.Subtract(bindingInfo.LastChangedDate).TotalMilliseconds) >= new TimeSpan(TimeSpan.TicksPerMillisecond * bindingInfo.Frequency).TotalMilliseconds)
                            {
                                if (bindingInfo.IsSaveAll)
                                {
                                    if (bindingInfo.Aperture != 0)
                                    {
                                        if (Math.Abs(value.FastPeekAsDouble - bindingInfo.LastChangedValue) > bindingInfo.Aperture)
                                        {
                                            bindingInfo.LastChangedValue = value.FastPeekAsDouble;
                                            bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                                ref value, true, false, callerInfo, GetCollectionAttributeValue(bindingInfo, tag));
                                        }
                                    }
                                    else
                                    {
                                        bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                            ref value, true, false, callerInfo, GetCollectionAttributeValue(bindingInfo, tag));
                                    }
                                }
                                else
                                {
                                    if (bindingInfo.Aperture != 0)
                                    {
                                        if (Math.Abs(value.FastPeekAsDouble - bindingInfo.LastChangedValue) > bindingInfo.Aperture)
                                        {
                                            bindingInfo.LastChangedValue = value.FastPeekAsDouble;
                                            bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, subscriberAttributeName,
                                                ref value, true, false, callerInfo);
                                        }
                                    }
                                    else
                                    {
                                        bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName,
                                                                                           subscriberAttributeName,
                                                                                           ref value, true, false,
                                                                                           callerInfo);
                                    }
                                }
                                // The timestamp moves forward whenever the gap has passed, even
                                // when the aperture check then drops the value, so a dropped value
                                // still starts a new frequency window.
                                bindingInfo.LastChangedDate = DateTime.UtcNow;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateDependentAttribute(string tag, string attribute, ref AttributeValue value, InitialCallerInfo callerInfo)
        {
            TagRuntimeBindingInfo bindingInfo;
            if (m_boundTagsMap.TryGetValue(tag, out bindingInfo))
            {
                // Проверяем существует ли координата целевого тега.
                string targetAttributeName = bindingInfo.GetAttributeBinding(attribute);
                if (targetAttributeName != null)
                {
                    if (bindingInfo.IsSaveAll)
                    {
                        bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, targetAttributeName,
                            ref value, true, false, callerInfo, GetCollectionAttributeValue(bindingInfo, tag));
                    }
                    else
                    {
                        bindingInfo.TaggedObjectRuntime.DoSetValueInternal(bindingInfo.TagName, targetAttributeName, ref value, true, false, callerInfo);
                    }
                }
            }
        }

        /// <summary>
        /// The callbacks are copied under the lock and invoked outside it, so a callback may call
        /// Advise or Unadvise on this object without deadlocking or changing the list while it is
        /// being walked.
        /// </summary>
        private void SendCallBackAttributeChange(string tag, string attribute)
        {
            IAttributeChangedCallback[] callbackArray = null;
            lock (m_tagAttributeToCallback)
            {
                List<IAttributeChangedCallback> callbackList;
                if (m_tagAttributeToCallback.TryGetValue(MakeCallbackKey(tag, attribute), out callbackList))
                {
                    callbackArray = callbackList.ToArray();
                }
            }
            if (callbackArray != null)
            {
                foreach (IAttributeChangedCallback callback in callbackArray)
                {
                    callback.OnAttributeChanged(this, tag, attribute);
                }
            }
        }
        private static string MakeCallbackKey(string tag, string attribute)
        {
            string safeTag = tag ?? string.Empty;
            return safeTag.Length.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + safeTag + attribute;
        }

        private void PerformBinding()
        {
            // Для каждого тега выполняем привязывание данных
            ITaggedObject store = m_node.StoredObject;
            if (store == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Strings.NodeIsEmpty, m_node.ProjectItem.Name,
                        m_node.FullName));
                }
                return;
            }
            foreach (TagDescriptor tagDescriptor in store.TagDescriptors)
            {
                ProcessTagBinding(tagDescriptor, store);
            }
        }

        private void PerformUpdateRuntime()
        {
            ITaggedObject store = m_node.StoredObject;
            if (store == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Strings.NodeIsEmpty, m_node.ProjectItem.Name,
                        m_node.FullName));
                }
                return;
            }

            Dictionary<string, TagDescriptor> map = new Dictionary<string, TagDescriptor>(store.TagDescriptors.Count);

            foreach (TagDescriptor tagDescriptor in store.TagDescriptors)
            {
                map[tagDescriptor.Name] = tagDescriptor;
            }

            foreach (KeyValuePair<string, TagInfo> pair in m_tagNameToTagInfo)
            {
                // A tag in the runtime map that no longer has a stored descriptor is skipped.
                TagDescriptor tagDescriptor;
                if (!map.TryGetValue(pair.Key, out tagDescriptor) || tagDescriptor == null)
                {
                    continue;
                }

                if (tagDescriptor.TagDescriptorType != null)
                {
                    pair.Value.TagTable.UpdateMap(tagDescriptor.TagDescriptorType);
                }
            }
        }

        /// <summary>
        /// A binder can push values to the remote tag, pull values from it, or do both; each
        /// direction is registered on its own side.
        /// </summary>
        private void ProcessTagBinding(TagDescriptor tagDescriptor, ITaggedObject taggedObject)
        {
            TagBinder tagBinder = tagDescriptor.TagBinderInternal;
            if (tagBinder == null)
            {
                // Дескриптор не имеет привязки.
                return;
            }

            TagDescriptor boundTagDescriptor;
            TaggedObjectPrimaryTreeNode boundTagObjectNode;
            if (!GetBoundTagDescriptorAndObjectNode(tagBinder, taggedObject, tagDescriptor.Name,
                out boundTagDescriptor, out boundTagObjectNode))
            {
                return;
            }

            // Pushing is registered here: this object keeps the remote runtime and writes into it.
            AddBoundTagsMapEntryIfNeeded(boundTagObjectNode, tagDescriptor.Name,
                boundTagDescriptor.Name, tagBinder);

            // Pulling is registered on the remote runtime, which then calls this object whenever
            // its tag changes.
            SubscribeToDataChangeNotificationIfNeeded(boundTagObjectNode, tagDescriptor.Name,
                boundTagDescriptor.Name, tagBinder);
        }

        private void SubscribeToDataChangeNotificationIfNeeded(TaggedObjectHolderTreeNode boundTagObjectNode,
            string tagName, string boundTagName, TagBinder binder)
        {
            if (binder.Direction == DataExchangeDirection.GetFromRemote
                || binder.Direction == DataExchangeDirection.GetFromRemoteAndSetToRemote)
            {
                TaggedObjectRuntime boundTagRuntime = boundTagObjectNode.DataAccess as TaggedObjectRuntime;
                if (boundTagRuntime != null)
                {
                    // Подписываем данный объект среды воркспейса на получение событий
                    // изменения данных координат указанного тега для указанных координат.
                    boundTagRuntime.SubscribeToDataChangeNotification(boundTagName,
                        this, tagName, StringPair.MakeSwappedArray(binder.GetAttributePairs()), binder);
                }
                else
                {
                    string boundTagProjectItemName =
                        boundTagObjectNode.ProjectItem != null
                        ? boundTagObjectNode.ProjectItem.Name
                        : Strings.SomeProjectItem;

                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format(Strings.CouldntGetTaggedObjectRuntime,
                            boundTagProjectItemName, boundTagObjectNode.FullName
                            ));
                    }
                    return;
                }
            }
        }

        private void AddBoundTagsMapEntryIfNeeded(ITaggedObjectTreeNode boundTagObjectNode,
            string tagName, string boundTagName, TagBinder binder)
        {
            if (binder.Direction == DataExchangeDirection.SetToRemote
                || binder.Direction == DataExchangeDirection.GetFromRemoteAndSetToRemote)
            {
                TaggedObjectRuntime boundTagRuntime = boundTagObjectNode.DataAccess as TaggedObjectRuntime;
                if (boundTagRuntime == null)
                {
                    if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                            StringUtilities.Format(Strings.CouldntGetTaggedObjectRuntime,
                            m_node.ProjectItem.Name, m_node.FullName));
                    }
                    return;
                }

                // A later binder for the same tag replaces the earlier entry; this path sets
                // neither aperture nor frequency.
                m_boundTagsMap[tagName] = new TagRuntimeBindingInfo(boundTagRuntime, boundTagName,
                    binder.GetAttributePairs(), binder.m_isSaveAll);
            }
        }

        private bool GetBoundTagDescriptorAndObjectNode(ObjectBinder binder, object context,
            string tagName, out TagDescriptor boundTagDescriptor, out TaggedObjectPrimaryTreeNode boundTagObjectNode)
        {
            boundTagObjectNode = null;

            // Получаем целевой тег.
            boundTagDescriptor = binder.Locator.Find(context) as TagDescriptor;
            if (boundTagDescriptor == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Strings.FailedToFindBoundTag,
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }

                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Information))
                {
                    Log.Warnings.TraceData(TraceEventType.Information, 0,
                        StringUtilities.Format(Strings.FailedToFindBoundTag,
                        m_node.ProjectItem.Name, m_node.FullName, tagName));
                }

                return false;
            }

            // The bound tag's node is two owner levels up from its descriptor; any other shape
            // counts as not found.
            boundTagObjectNode = boundTagDescriptor.Owner != null
                ? boundTagDescriptor.Owner.Owner as TaggedObjectPrimaryTreeNode
                : null;

            if (boundTagObjectNode == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        Strings.CouldntGetTaggedObjectPrimaryTreeNode);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers a subscriber on one of this object's tags. Nothing checks for duplicates, so
        /// binding twice sends every change twice.
        /// </summary>
        private void SubscribeToDataChangeNotification(string tagName, TaggedObjectRuntime subscriber,
            string subscriberTagName, ICollection<StringPair> attributePairs, TagBinder tagBinder)
        {
            TagInfo info;
            if (!m_tagNameToTagInfo.TryGetValue(tagName, out info))
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Strings.TagNotFound, m_node.ProjectItem.Name,
                        m_node.FullName, tagName));
                }

                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Information))
                {
                    Log.Warnings.TraceData(TraceEventType.Information, 0,
                        StringUtilities.Format(Strings.TagNotFound, m_node.ProjectItem.Name,
                        m_node.FullName, tagName));
                }

                return;
            }

            IList<TagRuntimeBindingInfo> bindingInfoList;
            int freq = 0;

            // Only a frequency-based exchange strategy sets a rate limit; any other strategy
            // leaves the frequency at 0, which means no limit.
            var strategyFrequency = tagBinder.ExchangeStrategy as ExchangeStrategyWithFrequency;
            if (strategyFrequency != null)
            {
                freq = strategyFrequency.Frequency;
            }
            TagRuntimeBindingInfo bindingInfo = new TagRuntimeBindingInfo(subscriber, subscriberTagName, attributePairs, tagBinder.IsSaveAll, tagBinder.Aperture, freq);

            if (m_tagsSubscribersMap.TryGetValue(tagName, out bindingInfoList))
            {
                bindingInfoList.Add(bindingInfo);

            }
            else
            {
                bindingInfoList = new List<TagRuntimeBindingInfo> { bindingInfo };
                m_tagsSubscribersMap[tagName] = bindingInfoList;
            }
        }

        #region Nested Types

        /// <summary>
        /// Holds one binding to a tag of another runtime. It maps this side's attribute names to
        /// the other side's, and keeps the last value and time sent for the aperture and frequency
        /// filters.
        /// </summary>
        protected sealed class TagRuntimeBindingInfo : IEquatable<TagRuntimeBindingInfo>
        {
            #region Fields
            private readonly TaggedObjectRuntime _taggedObjectRuntime;
            private readonly string _tagName;
            private readonly bool _isSaveAll;

            internal readonly Dictionary<string, string> AttributeBindingDictionary;
            #endregion

            #region Constructors


            public TagRuntimeBindingInfo(TaggedObjectRuntime taggedObjectRuntime, string tagName,
                ICollection<StringPair> attributePairs, bool isSaveAll)
            {
                _taggedObjectRuntime = taggedObjectRuntime;
                _tagName = tagName;
                _isSaveAll = isSaveAll;
                Aperture = 0;
                Frequency = 0;

                AttributeBindingDictionary = new Dictionary<string, string>(attributePairs.Count);

                foreach (StringPair pair in attributePairs)
                {
                    AttributeBindingDictionary[pair.First] = pair.Second;
                }
            }

            public TagRuntimeBindingInfo(TaggedObjectRuntime taggedObjectRuntime, string tagName,
                ICollection<StringPair> attributePairs, bool isSaveAll, double aperture, int frequency)
            {
                _taggedObjectRuntime = taggedObjectRuntime;
                _tagName = tagName;
                _isSaveAll = isSaveAll;
                Aperture = aperture;
                Frequency = frequency;

                AttributeBindingDictionary = new Dictionary<string, string>(attributePairs.Count);

                foreach (StringPair pair in attributePairs)
                {
                    AttributeBindingDictionary[pair.First] = pair.Second;
                }
            }

            #endregion

            /// <summary>
            /// Equality compares only the tag name and the runtime instance; the attribute map and
            /// the filters are ignored, and a null argument throws.
            /// </summary>
            public bool Equals(TagRuntimeBindingInfo other)
            {
                return _tagName == other._tagName && ReferenceEquals(_taggedObjectRuntime, other._taggedObjectRuntime);
            }

            public string GetAttributeBinding(string attributeName)
            {
                string value;
                AttributeBindingDictionary.TryGetValue(attributeName, out value);
                return value;
            }

            #region Properties

            public TaggedObjectRuntime TaggedObjectRuntime
            {
                get { return _taggedObjectRuntime; }
            }

            public string TagName
            {
                get { return _tagName; }
            }

            public bool IsSaveAll
            {
                get { return _isSaveAll; }
            }

            public int Frequency { get; set; }
            public double Aperture { get; set; }
            public double LastChangedValue { get; set; }
            public DateTime LastChangedDate { get; set; }

            #endregion

        }

        /// <summary>
        /// Records the object, tag and attribute where a change started, so a change passed along
        /// bindings can tell when it has come back to its origin.
        /// </summary>
        protected sealed class InitialCallerInfo
        {
            private readonly Guid _taggedObjectId;
            private readonly string _tagName;
            private readonly string _attributeName;

            public InitialCallerInfo(Guid taggedObjectId, string tagName, string attributeName)
            {
                _taggedObjectId = taggedObjectId;
                _tagName = tagName;
                _attributeName = attributeName;
            }

            public Guid TaggedObjectId
            {
                get { return _taggedObjectId; }
            }

            public string TagName
            {
                get { return _tagName; }
            }

            public string AttributeName
            {
                get { return _attributeName; }
            }
        }

        /// <summary>
        /// Pairs a tag's database row id with its type table; the value itself lives in the table
        /// and is reached through the id.
        /// </summary>
        private struct TagInfo
        {
            public readonly long Id;
            public readonly TagTable TagTable;

            public TagInfo(long id, TagTable tagTable)
            {
                Id = id;
                TagTable = tagTable;
            }
        }
        #endregion


        /// <summary>
        /// Возфвращает структуру описывающую состояние работоспособности узла
        /// </summary>
        /// <returns></returns>
        public virtual WorkingStatus GetCurrentStatus()
        {
            return m_currentStatus;
        }

        /// <summary>
        /// Возфвращает значение, указывающее, нуждписле описываемый объект
        /// в предоставлении информации о работоспособности
        /// </summary>
        /// <returns></returns>
        public virtual bool IsUseWorkingStatus()
        {
            return false;
        }

        /// <summary>
        /// Добавляет обработчик
        /// </summary>
        /// <param name="subscriberId"></param>
        /// <param name="callback"></param>
        public void AdviseAll(Guid subscriberId, IWorkingStatusChangedCallback callback)
        {
            Constraints.ParameterNotNull(callback, "callback");
            lock (m_idToWorkingStatusCallback)
            {
                // Add throws if the same subscriber id is registered twice.
                m_idToWorkingStatusCallback.Add(subscriberId, callback);
            }
        }

        /// <summary>
        /// Удаляет обработчик
        /// </summary>
        /// <param name="subscriberId"></param>
        /// <param name="callback"></param>
        public void UnadviseAll(Guid subscriberId, IWorkingStatusChangedCallback callback)
        {
            Constraints.ParameterNotNull(callback, "callback");
            lock (m_idToWorkingStatusCallback)
            {
                // Removal is by id only; the callback argument is checked for null but not
                // compared.
                m_idToWorkingStatusCallback.Remove(subscriberId);
            }
        }
        [Browsable(false)]
        public string StatusAccessName
        {
            get { return ObjectTreeNode.FullName; }
        }

        /// <summary>
        /// Свойство для сослки на ServerStatus
        /// Если master или slave, объект по параметрам резервирования
        /// Иначе undefined
        /// </summary>
        protected ServerStatusEnum ReservationStatus
        {
            get
            {
                Project project = Project.Instance;

                // When reservation is not supported the status is Undefined, so every server acts
                // alone.
                if (project.IsReservationSupport)
                {
                    ServerStatusEnum currentRole = project.GetResevationStatus();
                    return currentRole;
                }
                else
                {
                    return ServerStatusEnum.Undefined;
                }
            }
        }


        /// <summary>
        /// Обработчик изменения работоспособности
        /// </summary>
        public void OnWorkingStatusChanged(IWorkingStatusAccess sender)
        {
            IWorkingStatusChangedCallback[] callbacks;
            lock (m_idToWorkingStatusCallback)
            {
                // The callbacks are copied under the lock and called outside it.
                callbacks = m_idToWorkingStatusCallback.Values.ToArray();
            }

            foreach (IWorkingStatusChangedCallback callback in callbacks)
            {
                callback.OnWorkingStatusChanged(sender);
            }
        }

        /// <summary>
        /// Возвращает флаг, указывающий, нужно ли обновлять данные 
        /// после восстановления работы объекта
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSupportUpdateData()
        {
            return false;
        }

        /// <summary>
        /// Текущий статус
        /// </summary>
        private WorkingStatus m_currentStatus = new WorkingStatus(DateTime.Now, WorkingStatusEnum.Undefined);

        /// <summary>
        /// Коллекция обработчиков. Ключом, ищ id
        /// </summary>
        private readonly Dictionary<Guid, IWorkingStatusChangedCallback> m_idToWorkingStatusCallback = new Dictionary<Guid, IWorkingStatusChangedCallback>();


        /// <summary>
        /// Проверяет имя owner'a
        /// </summary>
        /// <param name="ownerName"></param>
        /// <returns></returns>
        public virtual bool CheckOwner(string ownerName)
        {
            return false;
        }

        public string ObjectAccessName
        {
            get { return ObjectTreeNode.FullName; }
        }

        /// <summary>
        /// Сохраняет значение INPUT координаты на мастере резервирования.
        /// </summary>
        /// <param name="tagName">Имя тега</param>
        /// <param name="attributeName">Имя координаты</param>
        /// <param name="value">Установливаемое значение</param>
        public void SetValueFromMaster(string tagName, string attributeName, AttributeValue value)
        {
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
            // AttributeValue may be a value type, in which case this null check never fails.
            Constraints.CheckNotNull(value, "value");

            // Input values are forwarded only from the master; on any other status the call does
            // nothing.
            if (ReservationStatus == ServerStatusEnum.Master)
            {
                var browser = new ObjectModelBrowser(m_node);
                IProjectItem projectItem = browser.ProjectItem;

                ReservationManager manager = (ReservationManager)projectItem.GetService(typeof(ReservationManager));
                if (manager != null)
                {
                    manager.SaveInputValueFromMaster(m_node.FullName, tagName, attributeName, value);
                }
            }
        }

        /// <summary>
        /// Возвращает информацию о хеш-кодах элементов объекта.
        /// </summary>
        /// <returns>Хеш-коды элементов объекта</returns>
        public virtual void GetItemsHashCodes(out List<ObjectItemsHashCodes> listHashes)
        {
            listHashes = null;
        }

        /// <summary>
        /// Возвращает информацию о значениях элементов объекта.
        /// </summary>
        /// <param name="objectFullName">Полный путь к объекту</param>
        /// <param name="tagsName">Имена тегов</param>
        /// <returns>Устанавливаемые значения тегов объекта</returns>
        public virtual void GetNewData(string objectFullName, List<string> tagsName, out List<TagAttributeValues> attributeValues)
        {
            attributeValues = null;
        }
    }
}
