using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.SCADA.WebControl.Lib;


namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    /// <summary>
    /// Провайдер службы, хранящей записи активных тревог клиентов.
    /// </summary>
    class ActiveAlarmsManager: ServiceHandlerManagerBase, IServiceProvider
    {
        #region Private fields

        /// <summary>
        /// Список текущих записей.
        /// </summary>
        private readonly List<ActiveAlarmsEntry> _alarms = new List<ActiveAlarmsEntry>();

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор. 
        /// </summary>
        public ActiveAlarmsManager(ApplicationService owner)
            :
                base(owner)
        {
        }
        #endregion

        #region IServiceProvider members

        /// <summary>
        /// Проверяет, предоставляет ли провайдер службу данных службу <paramref name="serviceType"/>.
        /// </summary>
        /// <param name="serviceType">Тип требуемой службы. Допустим тип <see cref="ActiveAlarmsManager"/>,
        /// все остальные будут отвергнуты.</param>
        /// <returns>В случае успешной проверки возвращается ссылка на провайдера. В противном случае - 
        /// <see langword="null"/>.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType != typeof(ActiveAlarmsManager))
                return null;

            return this;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Последовательность текущих записей.
        /// </summary>
         public override IEnumerable<OpenedViewInfo> OpenedViews
         {
             // A snapshot is copied with ToList, under the list's lock.
             get { lock (_alarms) return _alarms.Select(entry => new OpenedViewInfo(entry.UserName, entry.LastAccess)).ToList(); }
         }
        #endregion

        #region Methods

        public ActiveAlarmsEntry GetAlarmsEntry (string projectName, string userName)
        {
            lock (_alarms)
            {
                // The disposed check is made under the same lock as the list.
                if (m_disposed)
                    throw new ObjectDisposedException("Session");

                // The lookup returns the first entry that matches both project and user name and
                // marks it as recently used.
                foreach (var entry in _alarms.Where(entry => entry.ProjectName == projectName && entry.UserName ==  userName).ToList())
                {
                    entry.UpdateLastAccess();
                    return entry;
                }
                // The entry is created and added under the same lock, so calls made at once for
                // the same pair share one entry.
                var result = new ActiveAlarmsEntry(Owner,projectName);
                _alarms.Add(result);
                return result;
            }
        }

        #endregion
    }
}
