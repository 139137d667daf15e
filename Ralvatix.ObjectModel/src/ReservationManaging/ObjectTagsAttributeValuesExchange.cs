using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.Tools.HostFramework;
using System.Security.Permissions;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Обеспечивает обмен значениями атрибутов между основным и дублирующим серверами
    /// </summary>
    public class ObjectTagsAttributeValuesExchange : MarshalByRefObject
    {
        // Версия.
        public const Int32 Version = 1;

        #region Обеспечение бесконечной длительности жизни в режиме реализации модели взаимодействия удаленных объектов MarshalByRefObject

        /// <summary>
        /// Получает объект обслуживания времени существования, который будет управлять политикой времени существования для данной экземпляра.
        /// </summary>
        /// <returns>
        /// Объект обслуживания времени существования схемы ObjRef.
        /// </returns>
        /// <exception cref="T:System.Security.Permissions.SecurityPermission">
        ///   <see cref="T:System.Security.Permissions.SecurityPermission"/> брошен, когда вызывающий скрипт или модуль не имеет требуемое разрешение.
        /// </exception>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            // Returning null gives this remote object an infinite lease, so it is never
            // disconnected for inactivity.
            return null;
        }

        #endregion

        #region ServerProject

        /// <summary>
        /// Возвращает текущий проект сервера дублирующей системы.
        /// </summary>
        /// <value>Текущий проект.</value>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public static Project Project
        {
            get
            {
                // Read the shared project once so the check and the returned value agree.
                Project project = Project.Instance;
                if (project == null)
                {
                    // All methods go through this getter, so an unloaded project always surfaces
                    // as this exception type.
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }

                return project;
            }
        }

        #endregion ServerProject

        /// <summary>
        /// Возвращает значения атрибутов для указанного объекта.
        /// </summary>
        /// <param name="objectFullName">Полное имя объекта.</param>
        /// <param name="tagsName">Список названий атрибутов, для которых запрашиваются значения.</param>
        /// <returns>Значения атрибутов.</returns>
        /// <exception cref="ObjectModelServerException">Проект еще не загружен.</exception>
        public List<TagAttributeValues> GetAttributeValues(String objectFullName, List<String> tagsName)
        {
            Project project = Project;
            IReservationTagsAttributeValues reserveTagsAttributeValuesService = (IReservationTagsAttributeValues)project.GetService(typeof(IReservationTagsAttributeValues));

            if (reserveTagsAttributeValuesService != null)
            {
                // Object name and tag names are passed through unchanged to the reservation
                // service.
                List<TagAttributeValues> result = reserveTagsAttributeValuesService.GetObjectTagsAttributeValues(objectFullName, tagsName);

                // Null and empty results are both turned into a fresh empty list, so remote
                // callers never receive null.
                if ((result != null) && (result.Count > 0))
                {
                    return result;
                }
            }

            return new List<TagAttributeValues>();
        }

        /// <summary>
        /// Возвращает хэш-код содержимого коллекции OperativeData.
        /// </summary>
        /// <param name="hash">Хэш-код содержимого коллекции OperativeData.</param>
        public void GetItemsHashCode(out Int32 hash)
        {
            Project project = Project;
            IReservationTagsAttributeValues reserveTagsAttributeValuesService = (IReservationTagsAttributeValues)project.GetService(typeof(IReservationTagsAttributeValues));

            // The hash is compared by the backup against its own value to decide whether both
            // servers hold matching operative data.
            hash = reserveTagsAttributeValuesService.GetItemsHashCode();
        }
    }
}
