using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.ObjectModel.Resources;
using System.ServiceModel;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Serves tag attribute values and the operative-data hash: the backup queries the primary, and
    /// the primary answers from its first reservation item.
    /// </summary>
    public sealed class ReservationObjectTagsAttributeValuesService : IReservationTagsAttributeValues
    {
        private readonly Project m_owner;

        /// <summary>
        /// Конструктор класса ReservationObjectTagsAttributeValuesService.
        /// </summary>
        /// <param name="owner">Проект-владелец.</param>
        public ReservationObjectTagsAttributeValuesService(Project owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Выполняет запрос копии атрибутов у мастера
        /// </summary>
        /// <param name="fullName">Полное имя объекта.</param>
        /// <param name="tagsName">Список названий атрибутов, для которых запрашиваются значения.</param>
        /// <returns>Данные об атрибутах объекта.</returns>
        public List<TagAttributeValues> QueryAttributeValues(String fullName, List<String> tagsName)
        {
            // The query goes to the primary through the slave helper; null and empty results are
            // both normalised below.
            var result = m_owner.SlaveModeDataHelper.QueryAttributeValues(fullName, tagsName);
            if ((result != null) && (result.Count > 0))
            {
                return result;
            }

            return new List<TagAttributeValues>();
        }

        /// <summary>
        /// Метод проверяет соответствие рабочих данных основного и дублирующего серверов.
        /// </summary>
        public Boolean CheckOperativeDataExchangeConfiguration()
        {
            // Only the backup compares hashes; the primary counts as always consistent, and any
            // other role counts as inconsistent.
            if (m_owner.IsServerStatusSlave())
            {
                Int32 slaveItemsHash = GetItemsHashCode();
                Int32 masterItemsHash = GetItemsHashCodesFromMaster();

                // Equal hashes are taken as matching configuration. Different data could still
                // give the same Int32 hash.
                Boolean result = slaveItemsHash.Equals(masterItemsHash);
                return result;
            }
            else if (m_owner.IsServerStatusMaster())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Метод предназначен для получения хэш-кода элементов компонента у мастера.
        /// </summary>
        /// <returns>Код хэш соответствия тегов</returns>
        public Int32 GetItemsHashCodesFromMaster()
        {
            Int32 result = m_owner.SlaveModeDataHelper.GetItemsHashCode();
            return result;
        }

        /// <summary>
        /// Метод предназначен для получения хэш-кода для всех элементов компонента.
        /// </summary>
        /// <returns>Код хэш соответствия тегов</returns>
        public Int32 GetItemsHashCode()
        {
            // Only the first reservation item that has a ReservationManager counts; any further
            // reservation items are ignored.
            foreach (IProjectItem projectItem in m_owner.ProjectItems)
            {
                LocalProjectItem localProjectItem = projectItem as LocalProjectItem;

                if (localProjectItem != null && (localProjectItem.ProjectItemType == ProjectItemType.Normal))
                {
                    ReservationManager reservationManager = (ReservationManager)localProjectItem.GetService(typeof(ReservationManager));

                    if (reservationManager != null)
                    {
                        return reservationManager.GetItemsHashCode();
                    }
                }
            }

            // 0 when there is no reservation item; a backup and a primary that both lack one
            // therefore compare as equal.
            return 0;
        }

        /// <summary>
        /// Возвращает атрибуты указанного объекта.
        /// </summary>
        /// <param name="objectFullName">Полное имя объекта.</param>
        /// <param name="tagsName">Список названий атрибутов, для которых запрашиваются значения.</param>
        /// <returns>Данные об атрибутах объекта.</returns>
        public List<TagAttributeValues> GetObjectTagsAttributeValues(String objectFullName, List<String> tagsName)
        {
            // Picks the first reservation item even if it has no manager, unlike GetItemsHashCode,
            // which moves on to later items.
            IProjectItem projectItem = null;
            foreach (IProjectItem item in m_owner.ProjectItems)
            {
                LocalProjectItem localProjectItem = item as LocalProjectItem;
                if (localProjectItem != null && (localProjectItem.ProjectItemType == ProjectItemType.Normal))
                {
                    projectItem = item;
                    break;
                }
            }

            if (projectItem != null)
            {
                ReservationManager reservationManager = (ReservationManager)((IServiceProvider)projectItem).GetService(typeof(ReservationManager));
                if (reservationManager != null)
                {
                    return reservationManager.GetObjectTagsAttributeValues(objectFullName, tagsName);
                }
            }

            // Never null: no reservation item or no manager gives an empty list.
            return new List<TagAttributeValues>();
        }
    }
}
