using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
	/// <summary>
	/// Менеджер условий.
	/// </summary>
	public sealed class ClientAlarmConditionsManager : ITaggedObjectConditionsAccess, IConditionChangedCallback, IDisposable
	{
		private readonly CheckConditionAccess m_checkAccess;
		private readonly Guid m_subscriberId;

		private IDirectConditionsAccessTreeNode m_directAccessNode;

		/// <summary>
		/// Local overrides are keyed by tag length, tag and condition: tag "T1" and
		/// condition "Hi" give "2:T1Hi".
		/// </summary>
		private readonly Dictionary<string, IAlarmCondition> m_localConditions;

		private ConditionNotificationsManager m_notificationManager;

		/// <summary>
		/// Новый экземпляр <see cref = "ClientAlarmConditionsManager" />.
		/// </summary>
		/// <param name = "directAccessNode">Узел дерева объектов, в котором находится менеджер условий тревог.</param>
		/// <param name = "checkAccess">Делегат для проверки прав доступа пользователя.</param>
		public ClientAlarmConditionsManager(IDirectConditionsAccessTreeNode directAccessNode, CheckConditionAccess checkAccess)
		{
			Constraints.ParameterNotNull(directAccessNode, "directAccessNode");
			Constraints.ParameterNotNull(directAccessNode.DirectConditionsAccess, "DirectConditionsAccess");
			Constraints.ParameterNotNull(checkAccess, "checkAccess");

			m_directAccessNode = directAccessNode;

			m_subscriberId = Guid.NewGuid();
			// This subscribes to all server condition changes under a fresh id. Dispose unadvises
			// with that same id.
			m_directAccessNode.DirectConditionsAccess.AdviseAll(m_subscriberId, this);
			m_localConditions = new Dictionary<string, IAlarmCondition>();
            m_checkAccess = checkAccess;

			m_notificationManager = new ConditionNotificationsManager(directAccessNode, checkAccess);
		}

		#region ITaggedObjectConditionsAccess Members

		/// <summary>
		/// Узнает существует ли условие тревоги по имени.
		/// </summary>
		/// <param name = "tag">Имя тега.</param>
		/// <param name = "condition">Имя условия тревоги.</param>
		/// <returns>True, если условие тревоги существует.</returns>
		public bool ConditionExist(string tag, string condition)
		{
			return m_directAccessNode.DirectConditionsAccess.GetCondition(tag, condition) != null;
		}

		/// <summary>
		/// Возвращает аларм (условие тревоги) по имени тега и аларма.
		/// </summary>
		/// <param name = "tag">Имя тега.</param>
		/// <param name = "condition">Имя аларма.</param>
		/// <returns>Аларм.</returns>
		public IAlarmCondition GetCondition(string tag, string condition)
		{
			IAlarmCondition ac;
			string name = GetLocalKey(tag, condition);
			// A locally stored condition takes precedence over the server copy.
			lock (m_localConditions)
			{
				if (!m_localConditions.TryGetValue(name, out ac))
				{
					ac = m_directAccessNode.DirectConditionsAccess.GetCondition(tag, condition);
				}
			}

			// Access is checked only for a found condition. A missing one returns null without a
			// check.
			if (ac != null)
			{
				CheckAccess(tag, condition);
			}
			return ac;
		}

		/// <summary>
		/// Проверяет права пользователя на данный аларм.
		/// </summary>
		/// <param name = "tag">Имя тега.</param>
		/// <param name = "condition">Имя аларма.</param>
		private void CheckAccess(string tag, string condition)
		{
			if (!m_checkAccess(tag, condition))
			{
				throw new ProjectSecurityException(String.Format(Strings.ConditionAccessDenied, (m_directAccessNode as INamed).FullName + "." + tag + "." + condition));
			}
		}

		/// <summary>
		/// Устанавливает новый аларм на узле.
		/// </summary>
		/// <param name = "tag">Имя тега.</param>
		/// <param name = "alarmCondition">Устанавливаемый аларм.</param>
		public void SetCondition(string tag, IAlarmCondition alarmCondition)
		{
			if (alarmCondition == null)
			{
				return;
			}

			// Access is checked before existence, so a denied user gets an exception even for an
			// unknown condition.
			CheckAccess(tag, alarmCondition.Name);

			IAlarmCondition oldAc;
			bool existOldAc;
			string name = GetLocalKey(tag, alarmCondition.Name);
			lock (m_localConditions)
			{
				existOldAc = m_localConditions.TryGetValue(name, out oldAc);
			}

			// A condition is stored only if it is already local or exists on the server. Otherwise
			// the error is logged and nothing changes.
			if (!existOldAc && !ConditionExist(tag, alarmCondition.Name))
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, 0, string.Format(Strings.ClientConditionNotFound, GetAlarmFullName(tag, alarmCondition.Name)));
				return;
			}

			lock (m_localConditions)
			{
				m_localConditions[name] = alarmCondition;
			}

			// A disabled condition is still stored locally but raises no notifications.
			if (!alarmCondition.Enabled)
			{
				return;
			}
			// With no previous local value, every property counts as changed.
			ChangeMask mask = oldAc != null ? PropertyChangeMaskHelper.Compare(oldAc, alarmCondition) : PropertyChangeMaskHelper.GetAllPropertiesChangedMask();
			if (PropertyChangeMaskHelper.HasChanges(mask))
			{
				SendNotifications(m_directAccessNode.ConditionsAccess, tag, alarmCondition.Name, mask);
			}
		}

		/// <summary>
		/// Подписывает callback на получение нотификаций по конкретному аларму.
		/// </summary>
		/// <param name = "tag">Имя тега. Может принимать имя группы.</param>
		/// <param name = "condition">Имя аларма. Может быть null.</param>
		/// <param name = "callback">Callback.</param>
		public void Advise(string tag, string condition, IConditionChangedCallback callback)
		{
            m_notificationManager.Advise(tag, condition, callback);
		}

		/// <summary>
		/// Отписывает callback от получения нотификаций по конкретному алярму.
		/// </summary>
		/// <param name = "tag">Имя тега. Может принимать имя группы.</param>
		/// <param name = "condition">Имя аларма. Может быть null.</param>
		/// <param name = "callback">Callback.</param>
		public void Unadvise(string tag, string condition, IConditionChangedCallback callback)
		{
            m_notificationManager.Unadvise(tag, condition, callback);
		}

        public void AckUnActiveUnAckedAlarm(string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID, string comment)
        {
            throw new NotImplementedException();
        }

        public void GetConditionType(string tagName, string conditionTypeName, out AlarmConditionType conditionType)
        {
            throw new NotImplementedException();
        }

        public List<IAlarmLogItem> GetUnActiveUnAckedAlarms(ITaggedObjectTreeNode node, string tagName, string conditionTypeName)
        {
            throw new NotImplementedException();
        }

        public void AckUnActiveUnAckedAlarms(string tagName, List<IAlarmLogItem> alarmLogItems, string acknowledgerId, string comment)
        {
            throw new NotImplementedException();
        }
        #endregion IConditionsAccess Members

        #region IConditionChangedCallback Members

        public void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
        {
            string name = GetLocalKey(tag, condition);
            IAlarmCondition localCondition;
            bool existLocal;
            lock (m_localConditions)
            {
                existLocal = m_localConditions.TryGetValue(name, out localCondition);
            }
            if (existLocal)
            {
                // A disabled local condition suppresses notifications for this change entirely.
                if (!localCondition.Enabled) return;

                IAlarmCondition serverCondition = m_directAccessNode.DirectConditionsAccess.GetCondition(tag, condition);

                ChangeMask newMask;
                bool isIdentity;

                // If the merge finds local and server identical, the local entry is dropped and
                // later reads go to the server.
                IAlarmCondition resultCondition = MergeConditions(tag, localCondition, serverCondition, out newMask, out isIdentity);
                lock (m_localConditions)
                {
                    if (isIdentity)
                    {
                        m_localConditions.Remove(name);
                    }
                    else
                    {
                        m_localConditions[name] = resultCondition;
                    }
                }
                // When a local entry exists, the merged mask replaces the mask the server sent.
                changeMask = newMask;
            }
            if (PropertyChangeMaskHelper.HasChanges(changeMask))
            {
                SendNotifications(m_directAccessNode.ConditionsAccess, tag, condition, changeMask);
            }
		}

		public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag)
		{
			throw new NotImplementedException();
		}

		#endregion IConditionChangedCallback Members

		/// <summary>
		/// Освобождает занятые ресурсы.
		/// </summary>
		public void Dispose()
		{
			// The null checks let Dispose run more than once without repeating the unadvise or the
			// inner dispose.
			if (m_directAccessNode != null)
			{
				m_directAccessNode.DirectConditionsAccess.UnadviseAll(m_subscriberId, this);
				m_directAccessNode = null;
			}
			if (m_notificationManager != null)
			{
				m_notificationManager.Dispose();
				m_notificationManager = null;
			}
			lock (m_localConditions)
			{
				m_localConditions.Clear();
			}
		}

		// Сравнение новых данных о тревоге и старых и
		// установка маски изменений, а так же пропуск какиъ-либо тревог при
		// сравнении тревог с одинаковым параметрами.
		private IAlarmCondition MergeConditions(string tag, IAlarmCondition localCondition, IAlarmCondition serverCondition, out ChangeMask newMask, out bool isIdentity)
		{
			// Only the listed properties are compared. The positions passed as false are never
			// flagged here.
			newMask = PropertyChangeMaskHelper.CreateChangeMask(
				localCondition.Active != serverCondition.Active,
				!PropertyChangeMaskHelper.Compare(localCondition.ActiveSubCondition, serverCondition.ActiveSubCondition),
				localCondition.Quality != serverCondition.Quality,
				false, false, false,
				localCondition.SubCondLastActive != serverCondition.SubCondLastActive,
				localCondition.CondLastActive != serverCondition.CondLastActive,
				localCondition.LastInactive != serverCondition.LastInactive,
				false, false,
				localCondition.Message != serverCondition.Message);
			isIdentity = !PropertyChangeMaskHelper.HasChanges(newMask);

			// The result always starts from server state, and local acknowledgement and enablement
			// are then layered on top.
			ClientAlarmCondition r = new ClientAlarmCondition((ObjectTreeNode)m_directAccessNode, tag, serverCondition, (IAlarmLogExtention)serverCondition);
			if (localCondition.Acked != r.Acked)
			{
				if (localCondition.Acked)
				{
					// A local acknowledgement survives if the server is inactive, or shows the
					// same activation (same Active and SubCondLastActive). A new activation drops
					// it and flags IsAcked.
					if (!serverCondition.Active || localCondition.Active == serverCondition.Active && localCondition.SubCondLastActive == serverCondition.SubCondLastActive)
					{
						r.Acked = true;
						r.LastAckTime = localCondition.LastAckTime;
						r.AcknowledgerID = localCondition.AcknowledgerID;
						r.Comment = localCondition.Comment;
					}
					else
					{
						newMask |= ChangeMask.IsAcked;
					}
				}
				else
				{
					// When the server is acked and the local copy is not, the server state wins
					// and IsAcked is flagged.
					newMask |= ChangeMask.IsAcked;
				}
				isIdentity = false;
			}
			if (localCondition.Enabled != r.Enabled)
			{
				// A server-side disable wins and is flagged. Otherwise the local Enabled value is
				// kept.
				if (!r.Enabled)
				{
					newMask |= ChangeMask.Enabled;
				}
				else
				{
					r.Enabled = localCondition.Enabled;
				}
				isIdentity = false;
			}
			return r;
		}

		/// <summary>
		/// Возвращает полное имя аларма.
		/// </summary>
		/// <param name = "tag">Имя тега.</param>
		/// <param name = "alarm">Имя аларма.</param>
		/// <returns>Полное имя аларма.</returns>
		private string GetAlarmFullName(string tag, string alarm)
		{
			return String.Format("{0}.{1}.{2}", (m_directAccessNode as INamed).FullName, tag, alarm);
		}

		private static string GetLocalKey(string tag, string condition)
		{
			string t = tag ?? string.Empty;
			return t.Length + ":" + t + condition;
		}

		private void SendNotifications(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
		{
            m_notificationManager.OnConditionStateChanged(sender, tag, condition, changeMask);
		}
	}

    #region Класс AlarmProxy

    /// <summary>
    /// Прокси аларма.
    /// </summary>
    public sealed class AlarmProxy
    {
        #region Конструкторы
        /// <summary>
        /// Создает прокси аларма.
        /// </summary>
        /// <param name="node"> Узел, относительно которого будут построены все ссылки. </param>
        /// <param name="tag"> Тег. </param>
        /// <param name="condition"> Аларм. </param>
        public AlarmProxy(ObjectTreeNode node, string tag, string condition)
        {
            Node = node;
            Tag = tag;
            Condition = condition;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Возвращает Node, в контексте которого действует данный прокси.
        /// </summary>
        public ObjectTreeNode Node { get; private set; }

        /// <summary>
        /// Возвращает путь тега, связанного с этим прокси.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// Возвращает имя Condition, связанного с этим прокси.
        /// </summary>
        public string Condition { get; private set; }
        #endregion
    }

    #endregion
}
